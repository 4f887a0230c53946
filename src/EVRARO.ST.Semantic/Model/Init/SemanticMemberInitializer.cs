/*
 * Pairs a member identifier access with the initializer given for that member, and throws if
 * either is null. Child nodes are yielded as the member first, then the initializer.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
	internal class SemanticMemberInitializer : SemanticNode, ISemanticMemberInitializer
	{
		public ISemanticIdentifierAccess Member { get; }

		public ISemanticInitializer Initializer { get; }

		public SemanticMemberInitializer(
			[NotNull] ISemanticIdentifierAccess member,
			[NotNull] ISemanticInitializer initializer,
			[NotNull] Location location
		)
			: base(location)
		{
			Member = member ?? throw new System.ArgumentNullException(nameof(member));
			Initializer = initializer ?? throw new System.ArgumentNullException(nameof(initializer));
		}

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Member;
				yield return Initializer;
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }
	}
}
