// Stand-in for the category interfaces of EVRARO.ST.Syntax.Tree of the outside library EVRARO.ST.Syntax, which can't be had.

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// An expression. Every expression node implements exactly one of the expression interfaces that have an
    /// <c>Accept</c> overload in <see cref="SyntaxNodeBaseVisitor{T}"/>.
    /// </summary>
    public interface IExpressionSyntax : ISyntaxNode
    {
    }

    /// <summary>
    /// A statement.
    /// </summary>
    public interface IStatementSyntax : ISyntaxNode
    {
    }

    /// <summary>
    /// A type specification: <see cref="INamedTypeSyntax"/>, <see cref="IAnonymousArrayTypeSyntax"/>,
    /// <see cref="IAnonymousReferenceTypeSyntax"/> or <see cref="IStringDeclarationSyntax"/>.
    /// </summary>
    public interface ITypeSyntax : ISyntaxNode
    {
    }

    /// <summary>
    /// An initial value: <see cref="IExpressionInitializerSyntax"/>, <see cref="IArrayInitializerSyntax"/> or
    /// <see cref="IStructureInitializerSyntax"/>.
    /// </summary>
    public interface IInitializerSyntax : ISyntaxNode
    {
    }
}
