/*
 * Turns the syntax of programs, functions, extern functions, function blocks, methods, abstract
 * methods and method prototypes into semantic declarations. Each Declare method follows the same
 * pattern: it creates a name symbol and a scope, builds the declaration and links the symbol back
 * to it, declares variables from the directly nested non-erroneous declaration sections, and sets
 * a CallableTypeDeclaration as its Type. Two shared helpers add implicit variables to the local
 * scope: a "this" variable and a return variable named after the callable. Declarations that have
 * a body also get their using-directive imports and are returned paired with a
 * PouDeclarationBuilder that holds the code body.
 */
namespace EVRARO.ST.Semantic.Builders;

using JetBrains.Annotations;
using Extensions;
using Model;
using Model.Declarations;
using Model.Declarations.Types;
using Symbols;
using System;
using System.Collections.Generic;
using System.Linq;
using Syntax.Tree;

/// <summary>
/// Holds no state beyond the collaborators injected through the constructor, so one instance can
/// declare any number of callables.
/// </summary>
internal class PouDeclBuilder
{
    /// <summary>
    /// Passed on to every DeclareVariablesInSections call to build variable initializers.
    /// </summary>
    [NotNull]
    private IInitializerBuilder InitializerBuilder { get; }

    /// <summary>
    /// Passed on to variable declaration and to return-type resolution.
    /// </summary>
    [NotNull]
    private IExpressionBuilder ExpressionBuilder { get; }

    /// <summary>
    /// Used to look up or create program scopes and to resolve using directives.
    /// </summary>
    [NotNull]
    private IScopeTable ScopeTable { get; }

    /// <summary>
    /// Used only for function blocks, to declare the fields of their generated struct type.
    /// </summary>
    [NotNull]
    private TypeBuilder TypeBuilder { get; }

    /// <summary>
    /// Root that using directives are resolved against.
    /// </summary>
    [NotNull]
    private NamespaceDeclaration GlobalNamespace { get; }

    public PouDeclBuilder([NotNull] IInitializerBuilder initializerBuilder,
                          [NotNull] IExpressionBuilder expressionBuilder,
                          [NotNull] IScopeTable scopeTable,
                          [NotNull] TypeBuilder typeBuilder,
                          [NotNull] NamespaceDeclaration globalNamespace)
    {
        // Each dependency is checked for null so that a missing one fails at construction rather
        // than partway through a later declaration.
        InitializerBuilder = initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
        ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
        ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
        GlobalNamespace = globalNamespace ?? throw new ArgumentNullException(nameof(globalNamespace));
        TypeBuilder = typeBuilder ?? throw new ArgumentNullException(nameof(typeBuilder));
    }

    /// <summary>
    /// Returns the program together with a builder for its code body; programs get neither a "this"
    /// nor a return variable.
    /// </summary>
    public (ProgramDeclaration, PouDeclarationBuilder) DeclareProgram([NotNull] IProgramDeclarationSyntax programDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace)
    {
        var name = programDeclarationSyntax.Name.Text;
        var nameSymbol = new Symbol(name, programDeclarationSyntax.Name.Location);
        // Unlike every other callable here, a program's scope is fetched or created through the
        // scope table under the surrounding namespace's scope instead of being newly constructed.
        var scope = ScopeTable.GetOrCreateScope(name, surroundingNamespace.LocalScope, false);
        var programDeclaration = new ProgramDeclaration(scope, nameSymbol, programDeclarationSyntax.Location, programDeclarationSyntax.Pragmas.GetPragmas()?.ToArray());
        // The symbol is linked back before the variables are declared, so anything that resolves
        // this name during variable declaration already finds the declaration.
        nameSymbol.Declaration = programDeclaration;
        programDeclaration.Variables = programDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                               .DeclareVariablesInSections(programDeclaration, InitializerBuilder, ExpressionBuilder, false).ToArray();
        // Programs are never being used. Type just to make the typesystem happy.
        programDeclaration.Type = new CallableTypeDeclaration(programDeclaration);
        // Imports are added after the variables are declared, so the directives cannot affect the
        // variable declarations built above.
        var usingDirectives = programDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, ScopeTable);
        programDeclaration.AddImports(usingDirectives);
        var builder = new PouDeclarationBuilder(programDeclaration, programDeclarationSyntax.CodeBody);
        return (programDeclaration, builder);
    }

    /// <summary>
    /// Functions default to Public when the syntax has no access modifier, and each call gets a
    /// freshly constructed scope.
    /// </summary>
    public (FunctionDeclaration, PouDeclarationBuilder) DeclareFunction([NotNull] IFunctionDeclarationSyntax functionDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace)
    {
        var name = functionDeclarationSyntax.Name.Text;
        var nameSymbol = new Symbol(name, functionDeclarationSyntax.Name.Location);
        var scope = new Scope(name, surroundingNamespace.LocalScope, false);
        var functionDeclaration = new FunctionDeclaration(scope, nameSymbol, functionDeclarationSyntax.Location, functionDeclarationSyntax.Pragmas.GetPragmas()?.ToArray())
        {
            AccessModifier = functionDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public)
        };
        nameSymbol.Declaration = functionDeclaration;

        // The return variable is declared before the section variables, so it enters the scope
        // first, but it is appended last in Variables.
        var returnValueDeclaration = DeclareReturnVariableIfRequired(functionDeclarationSyntax.ReturnType, functionDeclaration);
        var typedVariables = functionDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                      .DeclareVariablesInSections(functionDeclaration, InitializerBuilder, ExpressionBuilder, true);
        // With no usable return type, the helper returns null and the function simply has no
        // return variable.
        if (returnValueDeclaration != null)
            typedVariables = typedVariables.Append(returnValueDeclaration);
        functionDeclaration.Variables = typedVariables.ToArray();
        // Null when no return variable was declared, which marks the function as having no return
        // value.
        functionDeclaration.ReturnTypeAccess = returnValueDeclaration?.TypeAccess;
        functionDeclaration.Type = new CallableTypeDeclaration(functionDeclaration);
        var usingDirectives = functionDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, ScopeTable);
        functionDeclaration.AddImports(usingDirectives);

        var builder = new PouDeclarationBuilder(functionDeclaration, functionDeclarationSyntax.CodeBody);
        return (functionDeclaration, builder);
    }

    /// <summary>
    /// Mirrors DeclareFunction but marks the declaration extern and returns no builder, since there
    /// is no code body; using directives are not processed.
    /// </summary>
    [NotNull]
    public FunctionDeclaration DeclareExternFunction([NotNull] IExternFunctionDeclarationSyntax functionDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace)
    {
        var name = functionDeclarationSyntax.Name.Text;
        var nameSymbol = new Symbol(name, functionDeclarationSyntax.Name.Location);
        var scope = new Scope(name, surroundingNamespace.LocalScope, false);
        var functionDeclaration = new FunctionDeclaration(scope, nameSymbol, functionDeclarationSyntax.Location, functionDeclarationSyntax.Pragmas.GetPragmas()?.ToArray())
        {
            IsExtern = true,
            AccessModifier = functionDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public)
        };
        nameSymbol.Declaration = functionDeclaration;

        var returnValueDeclaration = DeclareReturnVariableIfRequired(functionDeclarationSyntax.ReturnType, functionDeclaration);
        var typedVariables = functionDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                      .DeclareVariablesInSections(functionDeclaration, InitializerBuilder, ExpressionBuilder, true);
        if (returnValueDeclaration != null)
            typedVariables = typedVariables.Append(returnValueDeclaration);
        functionDeclaration.Variables = typedVariables.ToArray();
        functionDeclaration.ReturnTypeAccess = returnValueDeclaration?.TypeAccess;
        functionDeclaration.Type = new CallableTypeDeclaration(functionDeclaration);
        return functionDeclaration;
    }

    /// <summary>
    /// Declares the function block, its generated struct type and its variables, and returns the
    /// block with a builder for its body.
    /// </summary>
    public (FunctionBlockDeclaration, PouDeclarationBuilder) DeclareFunctionBlock([NotNull] IFunctionBlockDeclarationSyntax functionBlockDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace)
    {
        var name = functionBlockDeclarationSyntax.Name.Text;
        var pragmas = functionBlockDeclarationSyntax.Pragmas.GetPragmas()?.ToArray();
        var declarationLocation = functionBlockDeclarationSyntax.Location;
        var accessModifier = functionBlockDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public);
        IEditableScope scope = new Scope(name, surroundingNamespace.LocalScope, false);
        var functionBlockNameLocation = functionBlockDeclarationSyntax.Name.Location;

        // Builds a struct type named "$Type" in a scope nested in the function block; its fields
        // mirror the block's variables that are part of its state.
        IStructuredTypeDeclaration DeclareFunctionBlockType(FunctionBlockDeclaration functionBlock)
        {
            var typeScope = new Scope("$Type", functionBlock, true);
            var typeNameSymbol = new Symbol("$Type", functionBlockNameLocation);
            var typeDeclaration = new StructuredTypeDeclaration(typeScope, typeNameSymbol, declarationLocation, pragmas: functionBlock.Pragmas);

            var representedVariables = Enumerable.Empty<IVariableDeclarationSyntax>();
            foreach (var varDeclarationSection in functionBlockDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct))
            {
                // Sections with no keyword, or with any keyword other than VAR, VAR_INPUT or
                // VAR_OUTPUT, are left out of the struct.
                if (varDeclarationSection.SectionKeyword?.SyntaxKind is not (SyntaxKind.VarKeyword or SyntaxKind.VarInputKeyword or SyntaxKind.VarOutputKeyword))
                    continue;
                // Constant sections are skipped as well, so a VAR CONSTANT section adds no fields.
                if (varDeclarationSection.SectionModifier?.ConstantKeyword != null)
                    continue;
                // Concat only chains sequences lazily; the syntax nodes are enumerated when
                // DeclareStructFields consumes them.
                representedVariables = representedVariables.Concat(varDeclarationSection.VariableDeclarations);
            }
            // For example, a block with VAR_INPUT a, VAR_OUTPUT b and VAR CONSTANT c gets a struct
            // with fields a and b only.
            TypeBuilder.DeclareStructFields(typeDeclaration, representedVariables);

            // The struct shares the access modifier of its function block.
            typeDeclaration.AccessModifier = accessModifier;
            typeNameSymbol.Declaration = typeDeclaration;
            return typeDeclaration;
        }

        var functionBlockNameSymbol = new Symbol(name, functionBlockNameLocation);
        // The function block must exist before its type is built, because the type's scope uses
        // the block as its parent.
        var functionBlockDeclaration = new FunctionBlockDeclaration(scope, functionBlockNameSymbol, declarationLocation, pragmas);
        functionBlockDeclaration.FunctionBlockType = DeclareFunctionBlockType(functionBlockDeclaration);
        functionBlockNameSymbol.Declaration = functionBlockDeclaration;

        // The "this" variable is typed as the function block declaration itself, not its struct
        // type; it is created eagerly here and added to the scope before the section variables.
        IEnumerable<IVariableDeclaration> variables = Enumerable.Repeat(DeclareThisVariable(functionBlockDeclaration, scope), 1);
        // Unlike the struct type, Variables include every non-erroneous section, constants and all
        // other section kinds included.
        variables = variables.Concat(functionBlockDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                                    .DeclareVariablesInSections(functionBlockDeclaration, InitializerBuilder, ExpressionBuilder, false));
        // ToArray forces the concatenated sequence, fixing the order as this followed by the
        // section variables.
        functionBlockDeclaration.Variables = variables.ToArray();
        functionBlockDeclaration.AccessModifier = accessModifier;
        functionBlockDeclaration.Type = new CallableTypeDeclaration(functionBlockDeclaration);
        var usingDirectives = functionBlockDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, ScopeTable);
        functionBlockDeclaration.AddImports(usingDirectives);

        var builder = new PouDeclarationBuilder(functionBlockDeclaration, functionBlockDeclarationSyntax.CodeBody);
        return (functionBlockDeclaration, builder);
    }

    /// <summary>
    /// Methods default to Protected, and their scope is nested directly inside the class.
    /// </summary>
    public (MethodDeclaration Method, PouDeclarationBuilder Builder) DeclareMethod([NotNull] IMethodDeclarationSyntax methodDeclarationSyntax, [NotNull] ClassDeclaration classDeclaration)
    {
        var name = methodDeclarationSyntax.Name.Text;
        var nameSymbol = new Symbol(name, methodDeclarationSyntax.Name.Location);
        var accessModifier = methodDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Protected);
        IEditableScope scope = new Scope(name, classDeclaration, false);
        var methodModifiers = MethodModifiers.None;
        // Modifiers combine as flags; a method with both FINAL and OVERRIDE gets Final | Override.
        if (methodDeclarationSyntax.FinalKeyword != null) methodModifiers |= MethodModifiers.Final;
        if (methodDeclarationSyntax.OverrideKeyword != null) methodModifiers |= MethodModifiers.Override;
        var methodDeclaration = new MethodDeclaration(scope, nameSymbol, methodDeclarationSyntax.Location, methodDeclarationSyntax.Pragmas.GetPragmas()?.ToArray(), methodModifiers)
        {
            AccessModifier = accessModifier
        };
        nameSymbol.Declaration = methodDeclaration;
        // The method is registered with the class before its variables are built.
        classDeclaration.Add(methodDeclaration);
        // "this" is typed as the owning class and added to the method scope before the return and
        // section variables.
        var thisVariable = DeclareThisVariable(classDeclaration, methodDeclaration);
        var returnValueDeclaration = DeclareReturnVariableIfRequired(methodDeclarationSyntax.ReturnType, methodDeclaration);
        var typedVariables = methodDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                    .DeclareVariablesInSections(methodDeclaration, InitializerBuilder, ExpressionBuilder, true).ToList();
        if (returnValueDeclaration != null)
            typedVariables.Add(returnValueDeclaration);
        // Inserting at index 0 after appending the return variable yields the order this, section
        // variables, return variable.
        typedVariables.Insert(0, thisVariable);
        methodDeclaration.ReturnTypeAccess = returnValueDeclaration?.TypeAccess;
        methodDeclaration.Variables = typedVariables.ToArray();
        methodDeclaration.Type = new CallableTypeDeclaration(methodDeclaration);
        var usingDirectives = methodDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, ScopeTable);
        methodDeclaration.AddImports(usingDirectives);

        var builder = new PouDeclarationBuilder(methodDeclaration, methodDeclarationSyntax.CodeBody);
        return (methodDeclaration, builder);
    }

    /// <summary>
    /// Declared like a concrete method but with only the Abstract modifier; it returns null as the
    /// builder and processes no using directives.
    /// </summary>
    public (MethodDeclaration Method, PouDeclarationBuilder Builder) DeclareAbstractMethod([NotNull] IAbstractMethodDeclarationSyntax abstractMethodDeclarationSyntax, [NotNull] ClassDeclaration classDeclaration)
    {
        var name = abstractMethodDeclarationSyntax.Name.Text;
        var nameSymbol = new Symbol(name, abstractMethodDeclarationSyntax.Name.Location);
        var accessModifier = abstractMethodDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Protected);
        IEditableScope scope = new Scope(name, classDeclaration, false);
        var methodDeclaration = new MethodDeclaration(scope, nameSymbol, abstractMethodDeclarationSyntax.Location, abstractMethodDeclarationSyntax.Pragmas.GetPragmas()?.ToArray(), MethodModifiers.Abstract)
        {
            AccessModifier = accessModifier
        };
        nameSymbol.Declaration = methodDeclaration;
        classDeclaration.Add(methodDeclaration);
        var thisVariable = DeclareThisVariable(classDeclaration, methodDeclaration);
        var returnValueDeclaration = DeclareReturnVariableIfRequired(abstractMethodDeclarationSyntax.ReturnType, methodDeclaration);
        var typedVariables = abstractMethodDeclarationSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                                            .DeclareVariablesInSections(methodDeclaration, InitializerBuilder, ExpressionBuilder, true).ToList();
        if (returnValueDeclaration != null)
            typedVariables.Add(returnValueDeclaration);
        typedVariables.Insert(0, thisVariable);
        methodDeclaration.ReturnTypeAccess = returnValueDeclaration?.TypeAccess;
        methodDeclaration.Variables = typedVariables.ToArray();
        methodDeclaration.Type = new CallableTypeDeclaration(methodDeclaration);
        return (methodDeclaration, null);
    }

    /// <summary>
    /// Prototypes take no access modifier, get no imports and return no builder; like methods, they
    /// get "this" typed as the interface plus an optional return variable.
    /// </summary>
    [NotNull]
    public MethodPrototypeDeclaration DeclareMethodPrototype([NotNull] IMethodPrototypeDeclarationSyntax methodPrototypeSyntax, [NotNull] InterfaceDeclaration interfaceDeclaration)
    {
        var name = methodPrototypeSyntax.Name.Text;
        var nameSymbol = new Symbol(name, methodPrototypeSyntax.Name.Location);
        IEditableScope scope = new Scope(name, interfaceDeclaration, false);
        var methodPrototype = new MethodPrototypeDeclaration(scope, nameSymbol, methodPrototypeSyntax.Location, methodPrototypeSyntax.Pragmas.GetPragmas()?.ToArray());
        nameSymbol.Declaration = methodPrototype;
        interfaceDeclaration.Add(methodPrototype);
        var thisVariable = DeclareThisVariable(interfaceDeclaration, methodPrototype);
        var returnVariable = DeclareReturnVariableIfRequired(methodPrototypeSyntax.ReturnType, methodPrototype);
        var variables = methodPrototypeSyntax.Declarations.NonErroneousNodes(NonErroneousNodesOptions.Direct)
                                             .DeclareVariablesInSections(methodPrototype, InitializerBuilder, ExpressionBuilder, true).ToList();
        if (returnVariable != null)
            variables.Add(returnVariable);
        // The resulting order is this, section variables, then the return variable if present.
        variables.Insert(0, thisVariable);
        methodPrototype.ReturnTypeAccess = returnVariable?.TypeAccess;
        methodPrototype.Variables = variables.ToArray();
        methodPrototype.Type = new CallableTypeDeclaration(methodPrototype);
        return methodPrototype;
    }

    /// <summary>
    /// Creates the implicit "this" variable in the This section and adds it to the given scope.
    /// </summary>
    [NotNull]
    private static VariableDeclaration DeclareThisVariable([NotNull] ITypeDeclaration typeOfThis, [NotNull] IEditableScope localScope)
    {
        var nameSymbol = new Symbol("this", Text.Location.None);
        // The type access wraps a fresh symbol that is already bound to the type, so it needs no
        // name lookup to resolve; it copies the type's name and symbol location.
        var thisTypeAccess = new SemanticTypeAccess(new Symbol(typeOfThis.Name, typeOfThis.Symbol.Location)
        {
            Declaration = typeOfThis
        }, Text.Location.None);
        // The variable has no storage modifier, and the three trailing nulls leave its remaining
        // optional parts unset.
        var declaration = new VariableDeclaration(localScope, nameSymbol, Text.Location.None, thisTypeAccess, Section.This, StorageModifier.None, null, null, null);
        nameSymbol.Declaration = declaration;
        localScope.Add(declaration);
        return declaration;
    }

    /// <summary>
    /// Returns null when the return type is absent, erroneous or cannot be turned into a type
    /// access; otherwise adds the return variable to the scope.
    /// </summary>
    [CanBeNull]
    private IVariableDeclaration DeclareReturnVariableIfRequired([NotNull] ITypeSyntax returnTypeSyntax, [NotNull] IEditableScope localScope)
    {
        if (returnTypeSyntax.IsNullOrHasError())
            return null;

        // The type is resolved from the callable's own scope, so names visible there apply to the
        // return type.
        var returnTypeAccess = returnTypeSyntax.BuildTypeAccess(localScope, ExpressionBuilder);
        if (returnTypeAccess == null)
            return null;

        // The variable takes the scope's name, which is the callable's name, so a function F
        // returning INT gets a variable F in the Return section.
        var nameSymbol = new Symbol(localScope.Name, Text.Location.None);
        IVariableDeclaration declaration = new VariableDeclaration(localScope, nameSymbol, Text.Location.None, returnTypeAccess, Section.Return, StorageModifier.None, null, null, null);
        nameSymbol.Declaration = declaration;
        localScope.Add(declaration);
        return declaration;
    }
}
