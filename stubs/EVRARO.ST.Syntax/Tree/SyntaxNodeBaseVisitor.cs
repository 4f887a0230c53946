// Stand-in for EVRARO.ST.Syntax.Tree.SyntaxNodeBaseVisitor of the outside library EVRARO.ST.Syntax, which can't be had.

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// Base of the visitors of a syntax tree. A node's <see cref="ISyntaxNode.Visit{T}"/> calls the <c>Accept</c> overload of its
    /// own interface; each overload by default visits the node's children in order.
    /// </summary>
    /// <typeparam name="T">The type of the data passed along the walk.</typeparam>
    public abstract class SyntaxNodeBaseVisitor<T>
    {
        /// <summary>
        /// Visits the children of a node, in the order of <see cref="ISyntaxNode.ChildNodes"/>.
        /// </summary>
        public virtual void DefaultVisit(ISyntaxNode node, T data)
        {
            foreach (var child in node.ChildNodes)
            {
                child.Visit(this, data);
            }
        }

        /// <summary>
        /// Visits a node that has no overload of its own (the compilation unit, lists, clauses, ...).
        /// </summary>
        public virtual void Accept(ISyntaxNode node, T data) => this.DefaultVisit(node, data);

        #region Declarations

        public virtual void Accept(IUsingDirectiveSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(INamespaceDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IProgramDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IFunctionDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IExternFunctionDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IFunctionBlockDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IClassDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IInterfaceDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(ICodeBodySyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(ITaskDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        #endregion

        #region Configuration

        public virtual void Accept(IConfigDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        #endregion

        #region Types

        public virtual void Accept(ITypeDeclarationSectionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IStructTypeDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IArrayTypeDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IEnumTypeDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(INamedValueTypeDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IReferenceTypeDeclarationSyntax node, T data) => this.DefaultVisit(node, data);

        #endregion

        #region Statements

        public virtual void Accept(IStatementListSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IExpressionStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IAssignStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IUnsafeAssignStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IAssignmentAttemptStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IConditionalStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(ICaseStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IForStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IWhileStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IRepeatStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IContinueStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IExitStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IReturnStatementSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IAsmStatementSyntax node, T data) => this.DefaultVisit(node, data);

        #endregion

        #region Expressions

        public virtual void Accept(ICallExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(INamedParamListSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IUnnamedParamListSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IParameterAssignmentSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(INameOfExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IParenthesesExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IExponentiationExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IAdditiveExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IMultiplicativeExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IRelationalExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IAndExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IOrExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IXOrExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(INotExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IReferenceExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IDereferenceExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IRotateShiftExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IConvertExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IBoundExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(ILiteralSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IPartialAccessExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IIdentifierAccessSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IThisAccessSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(ISuperExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IQualifiedEnumAccessSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IMemberAccessExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        public virtual void Accept(IArrayAccessExpressionSyntax node, T data) => this.DefaultVisit(node, data);

        #endregion
    }
}
