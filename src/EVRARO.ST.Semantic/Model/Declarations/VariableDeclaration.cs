using System.Collections.Generic;
using System.Diagnostics;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
	/// <summary>
	/// Declaration of a variable
	/// </summary>
	/// <remarks>
	/// <para>Example declarations:</para>
	/// <code>
	/// VAR i : INT;
	/// VAR ch : CHR := 'A';
	/// CONSTANT AVAR : INT := 6;
	/// VAR_EXTERNAL CONSTANT MINUTE : TIME;
	/// VAR e AT %QX1 : BOOL;
	/// </code>
	/// </remarks>
	/// <seealso href="http://www.plcopen.org/pages/tc3_standards/_downloads/plcopen_xml-extension.pdf" />
	[DebuggerDisplay("{Name}:{TypeAccess.TypeSymbol.Name}")]
	internal sealed class VariableDeclaration : Declaration, IVariableDeclaration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDeclaration"/> class
		/// </summary>
		internal VariableDeclaration([NotNull] IScope scope, [NotNull] ISymbol symbol, [NotNull] Location declarationLocation,
			[NotNull] ISemanticTypeAccess type, Section section,
			StorageModifier storageModifier = StorageModifier.None,
			[CanBeNull] ISemanticInitializer initializer = null,
			[CanBeNull] IDirectAccess address = null,
			[CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
			: base(scope, symbol, declarationLocation, pragmas)
		{
			// LinkedDeclaration is not set here. Until it is assigned, the members that read it
			// treat it as absent.
			TypeAccess = type;
			Section = section;
			StorageModifier = storageModifier;
			Initializer = initializer;
			Address = address;
		}

		/// <summary>
		/// Gets the type of the variable
		/// </summary>
		public ISemanticTypeAccess TypeAccess { get; }

		/// <summary>
		/// Gets the containing namespace of the declaration
		/// </summary>
		public override INamespaceDeclaration ContainingNamespace => ((IDeclaration)ContainingScope).ContainingNamespace;

		/// <summary>
		/// Gets the type of the variable
		/// </summary>
		public override ITypeDeclaration Type => TypeAccess.Type;


		/// <summary>
		/// Gets the section of the variable (VAR_INPUT, VAR_OUTPUT etc.)
		/// </summary>
		public Section Section { get; }

		/// <summary>
		/// Gets the direct address
		/// </summary>
		[CanBeNull]
		public IDirectAccess Address { get; }

		/// <summary>
		/// Gets a declaration, which is important for the semantics of the declaration.
		/// If this variable declaration for example is of section VAR_EXTERNAL then the
		/// <see cref="LinkedDeclaration"/> is a declaration of a global variable. If the section
		/// is <see cref="Section.VarInput"/> or <see cref="Section.VarOutput"/> then the linked
		/// declaration is a global or a local variable.
		/// </summary>
		[CanBeNull]
		public IVariableDeclaration LinkedDeclaration { get; set; }

		/// <summary>
		/// Gets a value indicating whether this variable should be stored in a global memory
		/// </summary>
		public bool IsInGlobalMemory
		{
			get
			{
				// Constants never live in global memory, even in the global section.
				if (IsDeclaredConstant)
				{
					return false;
				}

				switch (Section)
				{
					// A static variable counts as global only when it is declared directly in a
					// program. Statics elsewhere fall through to false.
					case Section.Static when ContainingScope is IProgramDeclaration:
					case Section.Global:
					case Section.External:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the declaration is explicitly addressed somewhere in the code
		/// </summary>
		public bool IsDirectAddressed => (Address ?? LinkedDeclaration?.Address) != null;

		/// <summary>
		/// Gets the initializer of the declaration (may be null)
		/// </summary>
		public ISemanticInitializer Initializer { get; set; }
		/// <summary>
		/// This is the modifier as written. For VAR_EXTERNAL, IsDeclaredConstant reads the linked
		/// declaration's modifier instead.
		/// </summary>
		public StorageModifier StorageModifier { get; }

		/// <summary>
		/// Gets a value indicating whether declaration is constant
		/// </summary>
		public bool IsConstant
		{
			get
			{
				if (!IsDeclaredConstant)
					return false;

				// The variable's own initializer wins; otherwise the linked declaration's is used,
				// e.g. the global behind a VAR_EXTERNAL. Only expression initializers count.
				var initExpr = Initializer as ISemanticInitializerExpression
					?? LinkedDeclaration?.Initializer as ISemanticInitializerExpression;

				// A variable declared constant whose initializer cannot be evaluated at compile
				// time is not treated as constant.
				return initExpr != null && ConstantEvaluator.SafeTryGetValue(initExpr.Expression, out _);
			}
		}

		/// <summary>
		/// Gets a value indicating if the variable is declared constant explicitly
		/// </summary>
		public bool IsDeclaredConstant
		{
			get
			{
				// For VAR_EXTERNAL, constancy comes only from the linked global, and the
				// variable's own modifier is ignored. An unlinked external is never declared
				// constant.
				if (Section == Section.External)
					return LinkedDeclaration?.StorageModifier == StorageModifier.Constant;

				return StorageModifier == StorageModifier.Constant;
			}
		}

		/// <summary>
		/// True for VAR_INPUT CONST or VAR_EXTERNAL CONST
		/// </summary>
		public bool IsDeclaredReadOnly => StorageModifier == StorageModifier.Constant
			&& LinkedDeclaration != null && LinkedDeclaration.StorageModifier != StorageModifier.Constant;

		/// <summary>
		/// Gets the kind of the declaration
		/// </summary>
		public override DeclarationKind Kind => DeclarationKind.Variable;
		/// <summary>
		/// Children come in this order: symbol, type access, then the initializer only when
		/// present.
		/// </summary>
		public override IEnumerable<ISemanticNode> ChildNodes
		{
			get
			{
				yield return Symbol;
				yield return TypeAccess;
				if (Initializer != null)
				{
					yield return Initializer;
				}
			}
		}

		public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
			=> visitor.Visit(this, data);
	}
}
