using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	/// <summary>
	/// Declaration of a task
	/// </summary>
	[DebuggerDisplay("TASK_DECL {Name}")]
	internal sealed class TaskDeclaration : ScopeTypeDeclaration, ITaskDeclaration
	{
		/// <summary>
		/// Gets the imported scopes of this declaration
		/// </summary>
		[NotNull]
		public IReadOnlyList<IUsingDirective> Imports { get; private set; } = Array.Empty<IUsingDirective>();

		/// <summary>
		/// Gets variables
		/// </summary>
		[NotNull]
		public IReadOnlyList<IVariableDeclaration> Variables { get; set; } = Array.Empty<IVariableDeclaration>();


		internal TaskDeclaration([NotNull] IEditableScope localScope, [NotNull] Symbols.ISymbol symbol,
			[NotNull] Location declarationLocation, [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(localScope, symbol, declarationLocation, null, null, null, pragmas)
		{
		}


		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);

		/// <summary>
		/// Gets the kind of the declaration
		/// </summary>
		public override DeclarationKind Kind => DeclarationKind.Task;

		/// <summary>
		/// Gets the generic type of the declaration
		/// </summary>
		public override GenericDataType GenericType => GenericDataType.AnyDerived;

		/// <summary>
		/// Add specified imports to already existing ones
		/// </summary>
		/// <param name="usingDirectives"></param>
		public void AddImports(IEnumerable<IUsingDirective> usingDirectives)
		{
			// New directives go before the existing ones, so the most recently added imports come
			// first. The list is replaced, not changed in place, so a list read earlier stays as
			// it was.
			Imports = usingDirectives
				.Concat(Imports)
				.ToArray();
		}

		/// <summary>
		/// Matching is ordinal and ignores case. Returns null when nothing matches. SingleOrDefault
		/// throws if two variables differ only in case.
		/// </summary>
		public IVariableDeclaration GetVariable(string name)
			=> Variables.SingleOrDefault(v
				=> StringComparer.OrdinalIgnoreCase.Equals(name, v.Name));

		/// <summary>
		/// Base children come first, then the variables in list order.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				foreach (var c in base.ChildNodes)
				{
					yield return c;
				}
				foreach (var d in Variables)
				{
					yield return d;
				}
			}
		}
	}
}
