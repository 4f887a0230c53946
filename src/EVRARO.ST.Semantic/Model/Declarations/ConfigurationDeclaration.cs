/*
 * Models a configuration as a scope declaration that holds its variables, task configurations and
 * program configurations. Each of these lists is empty by default and is set after construction.
 * The declaration serves as its own local scope and treats its containing scope as a namespace.
 * Children are yielded as the symbol, then variables, then tasks, then programs, which is the
 * order a visitor walking ChildNodes sees.
 */
using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	/// <summary>
	///     Defines the <c>CONFIGURATION</c> as seen in an IEC 61131-3 source file.
	/// </summary>
	[DebuggerDisplay("{Name}:T={TaskConfigurations.Count}, P={ProgramConfigurations.Count}")]
	internal sealed class ConfigurationDeclaration : ScopeDeclaration, IConfigurationDeclaration
	{
		internal ConfigurationDeclaration(
			[NotNull] IScope localScope,
			[NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null
		)
			: base(localScope, symbol, declarationLocation, pragmas)
		{
		}

		/// <summary>
		/// Returns the object itself, so lookups through LocalScope search this configuration's own
		/// declarations.
		/// </summary>
		public IScope LocalScope => this;

		public IReadOnlyList<IVariableDeclaration> Variables { get; set; } =
			System.Array.Empty<IVariableDeclaration>();

		public IReadOnlyList<ITaskConfigurationDeclaration> TaskConfigurations { get; set; } =
			System.Array.Empty<ITaskConfigurationDeclaration>();

		public IReadOnlyList<IProgramConfigurationDeclaration> ProgramConfigurations { get; set; } =
			System.Array.Empty<IProgramConfigurationDeclaration>();

		public override DeclarationKind Kind => DeclarationKind.Configuration;

		/// <summary>
		/// A direct cast, so it throws InvalidCastException if the containing scope is not a
		/// namespace declaration.
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace => (INamespaceDeclaration)ContainingScope;

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) { visitor.Visit(this, data); }

		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Symbol;

				foreach (var variable in Variables)
				{
					yield return variable;
				}

				foreach (var taskConfiguration in TaskConfigurations)
				{
					yield return taskConfiguration;
				}

				foreach (var programConfiguration in ProgramConfigurations)
				{
					yield return programConfiguration;
				}
			}
		}
	}
}
