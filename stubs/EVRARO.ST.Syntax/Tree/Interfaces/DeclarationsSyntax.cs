// Stand-in for the declarations syntax interfaces (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A <c>USING</c> directive.
    /// </summary>
    public interface IUsingDirectiveSyntax : ISyntaxNode
    {
        /// <summary>
        /// The namespaces that are imported.
        /// </summary>
        IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; }
    }

    /// <summary>
    /// A <c>NAMESPACE</c> declaration with its members.
    /// </summary>
    public interface INamespaceDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The (possibly dotted) namespace name.
        /// </summary>
        IQualifiedNameSyntax Name { get; }
    }

    /// <summary>
    /// A dotted name like <c>A.B.C</c>.
    /// </summary>
    public interface IQualifiedNameSyntax : ISyntaxNode
    {
        /// <summary>
        /// The identifiers of the name, outermost first.
        /// </summary>
        IEnumerable<ISyntaxToken> Identifiers { get; }
    }

    /// <summary>
    /// A comma-separated list of qualified names.
    /// </summary>
    public interface IQualifiedIdentifierListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The elements of the list.
        /// </summary>
        IEnumerable<IQualifiedIdentifierListElementSyntax> ListElements { get; }
    }

    /// <summary>
    /// One element of a qualified identifier list.
    /// </summary>
    public interface IQualifiedIdentifierListElementSyntax : ISyntaxNode
    {
        /// <summary>
        /// The name of the element.
        /// </summary>
        IQualifiedNameSyntax Name { get; }
    }

    /// <summary>
    /// The <c>IMPLEMENTS</c> clause of a class.
    /// </summary>
    public interface IImplementsListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The implemented interfaces.
        /// </summary>
        IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; }
    }

    /// <summary>
    /// The <c>EXTENDS</c> clause of an interface.
    /// </summary>
    public interface IExtendsListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The extended interfaces.
        /// </summary>
        IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; }
    }

    /// <summary>
    /// A pragma <c>{...}</c>.
    /// </summary>
    public interface IPragmaSyntax : ISyntaxNode
    {
        /// <summary>
        /// The text between the braces, trimmed.
        /// </summary>
        string PragmaContent { get; }
    }

    /// <summary>
    /// An access modifier keyword (PUBLIC, PRIVATE, PROTECTED, INTERNAL).
    /// </summary>
    public interface IAccessModifierSyntax : ISyntaxNode
    {
        /// <summary>
        /// The keyword; its kind is one of the <see cref="IecSyntaxKind"/> access modifier kinds.
        /// </summary>
        ISyntaxToken ModifierKeyword { get; }
    }

    /// <summary>
    /// A <c>PROGRAM</c> declaration.
    /// </summary>
    public interface IProgramDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The program name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The using directives of the program.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }

        /// <summary>
        /// The statements of the program.
        /// </summary>
        ICodeBodySyntax CodeBody { get; }
    }

    /// <summary>
    /// A <c>FUNCTION</c> declaration with a body.
    /// </summary>
    public interface IFunctionDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The function name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The return type; null when absent.
        /// </summary>
        ITypeSyntax ReturnType { get; }

        /// <summary>
        /// The using directives of the function.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }

        /// <summary>
        /// The statements of the function.
        /// </summary>
        ICodeBodySyntax CodeBody { get; }
    }

    /// <summary>
    /// A <c>FUNCTION EXTERN</c> declaration, which has no body.
    /// </summary>
    public interface IExternFunctionDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The function name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The return type; null when absent.
        /// </summary>
        ITypeSyntax ReturnType { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }
    }

    /// <summary>
    /// A <c>FUNCTION_BLOCK</c> declaration.
    /// </summary>
    public interface IFunctionBlockDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The function block name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The using directives of the function block.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }

        /// <summary>
        /// The statements of the function block.
        /// </summary>
        ICodeBodySyntax CodeBody { get; }
    }

    /// <summary>
    /// A <c>CLASS</c> declaration.
    /// </summary>
    public interface IClassDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The FINAL keyword; null when absent.
        /// </summary>
        ISyntaxToken FinalKeyword { get; }

        /// <summary>
        /// The ABSTRACT keyword; null when absent.
        /// </summary>
        ISyntaxToken AbstractKeyword { get; }

        /// <summary>
        /// The class name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The name after EXTENDS; null when absent.
        /// </summary>
        IQualifiedNameSyntax BaseClassName { get; }

        /// <summary>
        /// The IMPLEMENTS clause; null when absent.
        /// </summary>
        IImplementsListSyntax ImplementsList { get; }

        /// <summary>
        /// The using directives of the class.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections, methods and abstract methods, in source order.
        /// </summary>
        IEnumerable<ISyntaxNode> Declarations { get; }
    }

    /// <summary>
    /// A <c>METHOD</c> with a body.
    /// </summary>
    public interface IMethodDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The FINAL keyword; null when absent.
        /// </summary>
        ISyntaxToken FinalKeyword { get; }

        /// <summary>
        /// The OVERRIDE keyword; null when absent.
        /// </summary>
        ISyntaxToken OverrideKeyword { get; }

        /// <summary>
        /// The method name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The return type; null when absent.
        /// </summary>
        ITypeSyntax ReturnType { get; }

        /// <summary>
        /// The using directives of the method.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }

        /// <summary>
        /// The statements of the method.
        /// </summary>
        ICodeBodySyntax CodeBody { get; }
    }

    /// <summary>
    /// An ABSTRACT <c>METHOD</c>, which has no body.
    /// </summary>
    public interface IAbstractMethodDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The method name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The return type; null when absent.
        /// </summary>
        ITypeSyntax ReturnType { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }
    }

    /// <summary>
    /// An <c>INTERFACE</c> declaration.
    /// </summary>
    public interface IInterfaceDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The interface name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The EXTENDS clause; null when absent.
        /// </summary>
        IExtendsListSyntax ExtendsList { get; }

        /// <summary>
        /// The using directives of the interface.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The method prototypes.
        /// </summary>
        IEnumerable<IMethodPrototypeDeclarationSyntax> Declarations { get; }
    }

    /// <summary>
    /// A method prototype inside an interface.
    /// </summary>
    public interface IMethodPrototypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The method name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The return type; null when absent.
        /// </summary>
        ITypeSyntax ReturnType { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }
    }

    /// <summary>
    /// The statement part of a POU.
    /// </summary>
    public interface ICodeBodySyntax : ISyntaxNode
    {
        /// <summary>
        /// The statements; never null.
        /// </summary>
        IStatementListSyntax Statements { get; }
    }

    /// <summary>
    /// A top-level <c>TASK</c> declaration.
    /// </summary>
    public interface ITaskDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// The task name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The using directives of the task.
        /// </summary>
        IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; }

        /// <summary>
        /// The VAR sections.
        /// </summary>
        IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; }
    }
}
