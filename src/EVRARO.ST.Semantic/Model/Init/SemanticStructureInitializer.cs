/*
 * Represents a structure initializer as a semantic tree node that holds its member initializers
 * and can read one member's expression value by name.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
	internal class SemanticStructureInitializer : SemanticNode, ISemanticStructureInitializer
	{
		public SemanticStructureInitializer(
			[NotNull] IReadOnlyList<ISemanticMemberInitializer> memberInitializers,
			[NotNull] Location location
		)
			: base(location)
		{
			MemberInitializers = memberInitializers ?? throw new System.ArgumentNullException(nameof(memberInitializers));
		}

		public bool TryGetScalarMemberValue<T>(string memberName, out T value)
		{
			value = default;

			// Matches the member name case-insensitively under the invariant culture;
			// SingleOrDefault throws if more than one initializer matches and yields null when
			// none does.
			var memberInitializer =
				MemberInitializers.SingleOrDefault(m => m.Member.AccessedSymbol.Name.Equals(memberName, System.StringComparison.InvariantCultureIgnoreCase));
			if (memberInitializer == null)
				return false;

			// Only expression initializers yield a scalar; any other initializer kind returns
			// false with value left at default.
			if (!(memberInitializer.Initializer is ISemanticInitializerExpression expressionInitializer))
				return false;

			value = expressionInitializer.Expression.GetValue<T>();

			return true;
		}

		public IEnumerable<ISemanticMemberInitializer> MemberInitializers { get; }

		public override IEnumerable<ISemanticNode> ChildNodes => MemberInitializers;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }
	}
}
