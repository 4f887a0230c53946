using System.Collections.Generic;
using System.Diagnostics;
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
	/// Declaration of a task configuration
	/// </summary>
	/// <remarks>
	/// <para>Example declarations:</para>
	/// <code>
	/// VAR Task1 : TaskType;
	/// VAR Task2 AT %IX0.1: TaskType;
	/// </code>
	/// </remarks>
	/// <seealso href="http://www.plcopen.org/pages/tc3_standards/_downloads/plcopen_xml-extension.pdf" />
	[DebuggerDisplay("{Name}:{Task.TypeSymbol.Name}")]
	internal class TaskConfigurationDeclaration
		: Declaration, ITaskConfigurationDeclaration, ISemanticNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskConfigurationDeclaration"/> class
		/// </summary>
		public TaskConfigurationDeclaration([NotNull] IScope containingScope, [NotNull] ISymbol symbol,
			[NotNull] Location declarationLocation, [NotNull] ISemanticTypeAccess type,
			[CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(containingScope, symbol, declarationLocation, pragmas)
		{
			// Task doubles as the variable's type access; the storage section below returns it as
			// TypeAccess.
			Task = type;
			Initializer = initializer;
		}

		/// <summary>
		/// Gets the type of the variable
		/// </summary>
		public ISemanticTypeAccess Task { get; }
		/// <summary>
		/// The declaration's type is whatever the task type access resolves to.
		/// </summary>
		public override ITypeDeclaration Type => Task.Type;

		/// <summary>
		/// Gets the containing namespace of the declaration
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace => (INamespaceDeclaration)ContainingScope.Parent;

		/// <summary>
		/// Gets the initializer of the declaration (may be null)
		/// </summary>
		public ISemanticInitializer Initializer { get; }

		/// <summary>
		/// Gets the kind of the declaration
		/// </summary>
		public override DeclarationKind Kind => DeclarationKind.Task;
		/// <summary>
		/// Children come in this order: symbol, task type, then the initializer only when present,
		/// so visitors never get a null child.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Symbol;
				yield return Task;
				if (Initializer != null)
				{
					yield return Initializer;
				}
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);

		#region IStorageDeclaration

			/// <summary>
			/// As storage, a task configuration never has an address or modifier and is never
			/// constant or read-only.
			/// </summary>
			ISemanticTypeAccess IStorageDeclaration.TypeAccess => Task;
			IDirectAccess IStorageDeclaration.Address => null;
			StorageModifier IStorageDeclaration.StorageModifier => StorageModifier.None;
			bool IStorageDeclaration.IsConstant => false;
			public bool IsDeclaredConstant => false;
			bool IStorageDeclaration.IsDeclaredReadOnly => false;

		#endregion

		#region IVariableDeclaration

			/// <summary>
			/// As a variable it always reports the global section and global memory, with no link
			/// and no direct address.
			/// </summary>
			Section IVariableDeclaration.Section => Section.Global;
			IVariableDeclaration IVariableDeclaration.LinkedDeclaration => null;
			bool IVariableDeclaration.IsInGlobalMemory => true;
			bool IVariableDeclaration.IsDirectAddressed => false;

		#endregion
	}
}
