using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Semantic.Builders
{
	internal class ClassBuilder
	{
		[NotNull]
		private IInitializerBuilder InitializerBuilder { get; }

		[NotNull]
		private IExpressionBuilder ExpressionBuilder { get; }

		[NotNull]
		private IScopeTable ScopeTable { get; }

		[NotNull]
		private NamespaceDeclaration GlobalNamespace { get; }

		[NotNull]
		private PouDeclBuilder PouDeclBuilder { get; }

		public ClassBuilder(
			[NotNull]IInitializerBuilder initializerBuilder,
			[NotNull]IExpressionBuilder expressionBuilder,
			[NotNull]IScopeTable scopeTable,
			[NotNull]NamespaceDeclaration globalNamespace,
			[NotNull]PouDeclBuilder pouDeclBuilder)
		{
			// Each dependency is checked here, so a null argument fails at construction with
			// ArgumentNullException instead of later during a build.
			InitializerBuilder = initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
			ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
			ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
			GlobalNamespace = globalNamespace ?? throw new ArgumentNullException(nameof(globalNamespace));
			PouDeclBuilder = pouDeclBuilder ?? throw new ArgumentNullException(nameof(pouDeclBuilder));
		}
		
		/// <summary>
		/// The second item holds only non-null Builder entries, so it can be shorter than Methods.
		/// It is a lazy Select over the finished list, re-run on each enumeration.
		/// </summary>
		public (ClassDeclaration ClassDecl, IEnumerable<PouDeclarationBuilder> MethodsImplBuilders) DeclareClass([NotNull]IClassDeclarationSyntax classDeclarationSyntax, [NotNull]INamespaceDeclaration surroundingNamespace)
		{
			var name = classDeclarationSyntax.Name.Text;
			var nameSymbol = new Symbol(name, classDeclarationSyntax.Name.Location);

			var pragmas = classDeclarationSyntax.Pragmas.GetPragmas();
			// The class scope is requested by class name beneath the surrounding namespace's local
			// scope.
			var localScope = ScopeTable.GetOrCreateScope(name, surroundingNamespace.LocalScope);
			
			var classModifiers = ClassModifier.None;
			// FINAL is tested first, so a class carrying both keywords is treated as Final and not
			// Abstract.
			if (classDeclarationSyntax.FinalKeyword != null)
			{
				classModifiers = ClassModifier.Final;
			}
			else if (classDeclarationSyntax.AbstractKeyword != null)
			{
				classModifiers = ClassModifier.Abstract;
			}

			ISemanticTypeAccess baseClassAccess = null;
			// The base class access stays null when no base name was written or its syntax holds
			// errors.
			if (!classDeclarationSyntax.BaseClassName.IsNullOrHasErrorDescendent())
				baseClassAccess = new SemanticTypeAccess(SemanticQualifiedAccess.FromTokens(classDeclarationSyntax.BaseClassName.Identifiers), classDeclarationSyntax.BaseClassName.Location);

			// This stays null when the class has no implements list.
			var implementsList = classDeclarationSyntax.ImplementsList?.GetImplementedInterfaces();

			// With no access modifier written, the class defaults to Public.
			var classDeclaration = new ClassDeclaration(localScope, nameSymbol, classDeclarationSyntax.Location, classModifiers, baseClassAccess, implementsList, null, pragmas?.ToArray())
			{
				AccessModifier = classDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public)
			};
			// This links the symbol back to its declaration after construction, since the
			// declaration needs the symbol first.
			nameSymbol.Declaration = classDeclaration;
			
			// Declarations are variable sections and then methods.
			var varSectionDeclns = classDeclarationSyntax.Declarations.OfType<IVarDeclarationSectionSyntax>().NonErroneousNodes();

			// first declare fields alone.
			classDeclaration.Fields = DeclareFields(varSectionDeclns, classDeclaration).ToArray();

			// Now, declare method syntax. Only now can we accurately identify the overloads of methods.
			var methodImplBuilders = classDeclarationSyntax.Declarations
				.OfType<IMethodDeclarationSyntax>()
				.Where(d => d.Name != null)
				.Select(methodDeclarationSyntax => PouDeclBuilder.DeclareMethod(methodDeclarationSyntax, classDeclaration)).ToList();

			// Abstract methods are appended after all concrete ones, so Methods lists concrete
			// methods first, then abstract ones, each group in source order.
			foreach (var abstractMethDeclnSyntax in classDeclarationSyntax.Declarations.OfType<IAbstractMethodDeclarationSyntax>().Where(d => d.Name != null))
			{
				methodImplBuilders.Add(PouDeclBuilder.DeclareAbstractMethod(abstractMethDeclnSyntax, classDeclaration));
			}
			
			classDeclaration.Methods = methodImplBuilders.Select(mab => mab.Method).ToArray();

			var usingDirectives = classDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, ScopeTable);
			classDeclaration.AddImports(usingDirectives);

			return (classDeclaration, methodImplBuilders.Select(mab => mab.Builder).Where(b => b != null));
		}
		
		/// <summary>
		/// This is a lazy iterator; the caller's ToArray runs it once. The class itself is passed
		/// as the editable scope that receives the fields. Sections without an access modifier
		/// default to Protected, and erroneous variable declarations are skipped.
		/// </summary>
		[NotNull, ItemNotNull]
		private IEnumerable<IFieldDeclaration> DeclareFields(
			[NotNull,ItemNotNull] IEnumerable<IVarDeclarationSectionSyntax> varSectionDeclarations,
			[NotNull] IEditableScope localScope)
		{
			foreach (var varSectionSyntax in varSectionDeclarations)
			{
				// Access modifier for the variables in this section
				var sectionAccessModifier = varSectionSyntax.AccessModifier.GetAccessModifier(AccessModifier.Protected);
				// Storage modifier for the variables in this section
				var sectionStorageModifier = varSectionSyntax.GetStorageModifier();
				foreach (var varDeclSyntax in varSectionSyntax.VariableDeclarations.NonErroneousNodes())
				{
					foreach (var fieldDeclaration in varDeclSyntax.DeclareFields(localScope, InitializerBuilder, ExpressionBuilder, sectionAccessModifier, sectionStorageModifier))
					{
						yield return fieldDeclaration;
					}
				}
			}
		}
	}

}
