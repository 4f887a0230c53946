using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	internal abstract class Declaration : SemanticNode, IDeclaration
	{
		protected Declaration(
			[NotNull] IScope containingScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(declarationLocation)
		{
			ContainingScope = containingScope ?? throw new ArgumentNullException(nameof(containingScope));
			Symbol          = symbol ?? throw new ArgumentNullException(nameof(symbol));
			Pragmas         = pragmas ?? Array.Empty<IPragma>();

			// Stored once at construction, so a renamed scope is not reflected later; subclasses
			// can still override the property.
			FullyQualifiedName = GetFullyQualifiedName(containingScope, symbol.Name);
		}

		[NotNull]
		public ISymbol Symbol { get; }

		[NotNull]
		public virtual string Name => Symbol.Name;

		[NotNull]
		public virtual string FullyQualifiedName { get; }

		public abstract DeclarationKind Kind { get; }

		public virtual IScope ContainingScope { get; }

		public abstract INamespaceDeclaration ContainingNamespace { get; }

		public virtual ITypeDeclaration Type => UndefinedTypeDeclaration.Instance;

		public IReadOnlyCollection<IPragma> Pragmas { get; }

		public virtual bool Equals(IDeclaration other) => ReferenceEquals(this, other);

		public override bool Equals(object obj) => Equals(obj as IDeclaration);

		public override int GetHashCode() => base.GetHashCode();

		private static string GetFullyQualifiedName(
			[NotNull] IScope containingScope,
			[NotNull] string name
		)
		{
			var scopeName = containingScope.FullyQualifiedNameExcludingInternals;

			// Example: scope "Lib.Pkg" and name "Motor" give "Lib.Pkg.Motor"; an empty scope name,
			// as EmptyScope returns, leaves just "Motor".
			return !string.IsNullOrEmpty(scopeName)
				? $"{scopeName}.{name}"
				: name;
		}
	}
}
