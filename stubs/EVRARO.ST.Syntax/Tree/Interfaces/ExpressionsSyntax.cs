// Stand-in for the expressions syntax interfaces (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A parameter list of a call: named or unnamed.
    /// </summary>
    public interface IParamListSyntax : ISyntaxNode
    {
    }

    /// <summary>
    /// A call <c>callee(args)</c>.
    /// </summary>
    public interface ICallExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The called expression.
        /// </summary>
        IExpressionSyntax Callee { get; }

        /// <summary>
        /// The arguments; null when the list is empty.
        /// </summary>
        IParamListSyntax ParameterList { get; }
    }

    /// <summary>
    /// A list of formal arguments <c>a := 1, b =&gt; x</c>.
    /// </summary>
    public interface INamedParamListSyntax : IParamListSyntax
    {
        /// <summary>
        /// The arguments, in order.
        /// </summary>
        IEnumerable<IParameterAssignmentSyntax> ParameterAssignments { get; }
    }

    /// <summary>
    /// A list of positional arguments.
    /// </summary>
    public interface IUnnamedParamListSyntax : IParamListSyntax
    {
        /// <summary>
        /// The arguments, in order.
        /// </summary>
        IEnumerable<IArgumentExpressionSyntax> ArgumentExpressions { get; }
    }

    /// <summary>
    /// A positional argument.
    /// </summary>
    public interface IArgumentExpressionSyntax : ISyntaxNode
    {
        /// <summary>
        /// The value.
        /// </summary>
        IExpressionSyntax Expression { get; }
    }

    /// <summary>
    /// A formal argument <c>a := x</c> or <c>a =&gt; x</c>.
    /// </summary>
    public interface IParameterAssignmentSyntax : ISyntaxNode
    {
        /// <summary>
        /// The parameter name.
        /// </summary>
        IFormalParameterNameSyntax Lhs { get; }

        /// <summary>
        /// The <c>:=</c>; null for the output form <c>=&gt;</c>.
        /// </summary>
        ISyntaxToken ColonEqualsToken { get; }

        /// <summary>
        /// The value or the output variable.
        /// </summary>
        IExpressionSyntax ArgumentExpression { get; }
    }

    /// <summary>
    /// The parameter name of a formal argument.
    /// </summary>
    public interface IFormalParameterNameSyntax : ISyntaxNode
    {
        /// <summary>
        /// The name.
        /// </summary>
        ISyntaxToken IdentifierToken { get; }
    }

    /// <summary>
    /// <c>NAMEOF(x)</c>.
    /// </summary>
    public interface INameOfExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The operand.
        /// </summary>
        IExpressionSyntax Operand { get; }
    }

    /// <summary>
    /// An expression in parentheses.
    /// </summary>
    public interface IParenthesesExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The inner expression.
        /// </summary>
        IExpressionSyntax Expression { get; }
    }

    /// <summary>
    /// <c>a ** b</c>.
    /// </summary>
    public interface IExponentiationExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The base.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The exponent.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>a + b</c> or <c>a - b</c>.
    /// </summary>
    public interface IAdditiveExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The operator (Plus or Minus).
        /// </summary>
        ISyntaxToken OperatorToken { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>a * b</c>, <c>a / b</c> or <c>a MOD b</c>.
    /// </summary>
    public interface IMultiplicativeExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The operator (Asterisk, Slash or Mod).
        /// </summary>
        ISyntaxToken OperatorToken { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// A comparison (=, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=).
    /// </summary>
    public interface IRelationalExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The operator.
        /// </summary>
        ISyntaxToken OperatorToken { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>a AND b</c> or <c>a &amp; b</c>.
    /// </summary>
    public interface IAndExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>a OR b</c>.
    /// </summary>
    public interface IOrExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>a XOR b</c>.
    /// </summary>
    public interface IXOrExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The left operand.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The right operand.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// <c>NOT a</c>.
    /// </summary>
    public interface INotExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The operand.
        /// </summary>
        IExpressionSyntax Operand { get; }
    }

    /// <summary>
    /// <c>REF(x)</c>.
    /// </summary>
    public interface IReferenceExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The operand.
        /// </summary>
        IExpressionSyntax Operand { get; }
    }

    /// <summary>
    /// <c>x^</c>.
    /// </summary>
    public interface IDereferenceExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The operand.
        /// </summary>
        IExpressionSyntax Operand { get; }
    }

    /// <summary>
    /// <c>SHL(a, n)</c>, <c>SHR</c>, <c>ROL</c> or <c>ROR</c>.
    /// </summary>
    public interface IRotateShiftExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The SHL, SHR, ROL or ROR keyword.
        /// </summary>
        ISyntaxToken OperatorKeywordToken { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The shift count.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// A conversion <c>TO_INT(x)</c>.
    /// </summary>
    public interface IConvertExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The <c>TO_...</c> token; its kind is the keyword kind of the target type.
        /// </summary>
        ISyntaxToken ConvertKeywordToken { get; }

        /// <summary>
        /// The converted value.
        /// </summary>
        IExpressionSyntax Operand { get; }
    }

    /// <summary>
    /// <c>LBOUND(a, dim)</c> or <c>UBOUND(a, dim)</c>.
    /// </summary>
    public interface IBoundExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The LBOUND or UBOUND keyword.
        /// </summary>
        ISyntaxToken LowerBoundKeyword { get; }

        /// <summary>
        /// The array.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The dimension.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// A literal (number, string, duration, date, TRUE/FALSE, NULL, typed literal).
    /// </summary>
    public interface ILiteralSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The literal token, with its type prefix and sign.
        /// </summary>
        ISyntaxToken LiteralToken { get; }
    }

    /// <summary>
    /// A partial access <c>x.%X3</c>.
    /// </summary>
    public interface IPartialAccessExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The accessed variable.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The access token with its dot, e.g. <c>.%X3</c>.
        /// </summary>
        ISyntaxToken XbwdlAccessToken { get; }
    }

    /// <summary>
    /// A plain name.
    /// </summary>
    public interface IIdentifierAccessSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The name.
        /// </summary>
        ISyntaxToken Identifier { get; }
    }

    /// <summary>
    /// <c>THIS</c>.
    /// </summary>
    public interface IThisAccessSyntax : IExpressionSyntax
    {
    }

    /// <summary>
    /// A call of the base method <c>SUPER.m(args)</c>.
    /// </summary>
    public interface ISuperExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The method name.
        /// </summary>
        IIdentifierAccessSyntax IdentifierAccess { get; }

        /// <summary>
        /// The arguments; null when the list is empty.
        /// </summary>
        IParamListSyntax ParameterList { get; }
    }

    /// <summary>
    /// A qualified enumeration value <c>Color#Red</c>.
    /// </summary>
    public interface IQualifiedEnumAccessSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The enumeration type.
        /// </summary>
        INamedTypeSyntax Type { get; }

        /// <summary>
        /// The value name.
        /// </summary>
        IIdentifierAccessSyntax Value { get; }
    }

    /// <summary>
    /// A member access <c>a.b</c>.
    /// </summary>
    public interface IMemberAccessExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The accessed expression.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The member.
        /// </summary>
        IExpressionSyntax MemberAccess { get; }
    }

    /// <summary>
    /// An array access <c>a[i, j]</c>.
    /// </summary>
    public interface IArrayAccessExpressionSyntax : IExpressionSyntax
    {
        /// <summary>
        /// The array.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The indexes.
        /// </summary>
        IArrayIndexListSyntax IndexList { get; }
    }

    /// <summary>
    /// The indexes of an array access.
    /// </summary>
    public interface IArrayIndexListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The indexes, in order.
        /// </summary>
        IEnumerable<IArrayAccessIndexSyntax> ArrayAccessIndexs { get; }
    }

    /// <summary>
    /// One index of an array access.
    /// </summary>
    public interface IArrayAccessIndexSyntax : ISyntaxNode
    {
        /// <summary>
        /// The index.
        /// </summary>
        IExpressionSyntax IndexExpression { get; }
    }
}
