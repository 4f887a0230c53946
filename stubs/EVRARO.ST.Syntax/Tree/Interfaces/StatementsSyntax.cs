// Stand-in for the statements syntax interfaces (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A sequence of statements.
    /// </summary>
    public interface IStatementListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The statements with their semicolons.
        /// </summary>
        IEnumerable<IStatementPartSyntax> StatementParts { get; }
    }

    /// <summary>
    /// A statement followed by its semicolon.
    /// </summary>
    public interface IStatementPartSyntax : ISyntaxNode
    {
        /// <summary>
        /// The statement; null when missing.
        /// </summary>
        IStatementSyntax Statement { get; }
    }

    /// <summary>
    /// A lone semicolon.
    /// </summary>
    public interface IEmptyStatementSyntax : IStatementSyntax
    {
    }

    /// <summary>
    /// An expression used as a statement (normally a call).
    /// </summary>
    public interface IExpressionStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The expression.
        /// </summary>
        IExpressionSyntax Expression { get; }
    }

    /// <summary>
    /// An assignment <c>lhs := rhs</c>.
    /// </summary>
    public interface IAssignStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The assigned variable.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// An unsafe assignment <c>lhs :=&amp; rhs</c>.
    /// </summary>
    public interface IUnsafeAssignStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The assigned variable.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// An assignment attempt <c>lhs ?= rhs</c>.
    /// </summary>
    public interface IAssignmentAttemptStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The assigned reference.
        /// </summary>
        IExpressionSyntax Lhs { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IExpressionSyntax Rhs { get; }
    }

    /// <summary>
    /// An IF statement.
    /// </summary>
    public interface IConditionalStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The IF condition.
        /// </summary>
        IExpressionSyntax Condition { get; }

        /// <summary>
        /// The THEN statements.
        /// </summary>
        IStatementListSyntax Statements { get; }

        /// <summary>
        /// The ELSIF clauses.
        /// </summary>
        IEnumerable<IElsifClauseSyntax> ElsifStatements { get; }

        /// <summary>
        /// The ELSE clause; null when absent.
        /// </summary>
        IElseClauseSyntax ElseStatement { get; }
    }

    /// <summary>
    /// An ELSIF clause.
    /// </summary>
    public interface IElsifClauseSyntax : ISyntaxNode
    {
        /// <summary>
        /// The condition.
        /// </summary>
        IExpressionSyntax Condition { get; }

        /// <summary>
        /// The statements.
        /// </summary>
        IStatementListSyntax Statements { get; }
    }

    /// <summary>
    /// An ELSE clause of IF or CASE.
    /// </summary>
    public interface IElseClauseSyntax : ISyntaxNode
    {
        /// <summary>
        /// The statements.
        /// </summary>
        IStatementListSyntax Statements { get; }
    }

    /// <summary>
    /// A CASE statement.
    /// </summary>
    public interface ICaseStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The selector expression.
        /// </summary>
        IExpressionSyntax CaseSelector { get; }

        /// <summary>
        /// The selections.
        /// </summary>
        IEnumerable<ICaseSelectionSyntax> CaseSelections { get; }

        /// <summary>
        /// The ELSE clause; null when absent.
        /// </summary>
        IElseClauseSyntax ElseStatement { get; }
    }

    /// <summary>
    /// A selection <c>1, 2..5 : statements</c>.
    /// </summary>
    public interface ICaseSelectionSyntax : ISyntaxNode
    {
        /// <summary>
        /// The labels.
        /// </summary>
        ICaseListSyntax CaseList { get; }

        /// <summary>
        /// The statements.
        /// </summary>
        IStatementListSyntax StatementList { get; }
    }

    /// <summary>
    /// The labels of a case selection.
    /// </summary>
    public interface ICaseListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The labels, in order.
        /// </summary>
        IEnumerable<ICommaCaseListElemSyntax> CommaCaseListElems { get; }
    }

    /// <summary>
    /// One label of a case list.
    /// </summary>
    public interface ICommaCaseListElemSyntax : ISyntaxNode
    {
        /// <summary>
        /// The label.
        /// </summary>
        ICaseListElemSyntax CaseListElem { get; }
    }

    /// <summary>
    /// A case label: a value or a range.
    /// </summary>
    public interface ICaseListElemSyntax : ISyntaxNode
    {
        /// <summary>
        /// The value or the first value of the range.
        /// </summary>
        IExpressionSyntax RangeBegin { get; }

        /// <summary>
        /// The last value of the range; null for a single value.
        /// </summary>
        IExpressionSyntax RangeEnd { get; }
    }

    /// <summary>
    /// A FOR loop.
    /// </summary>
    public interface IForStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The control variable assignment.
        /// </summary>
        IAssignStatementSyntax InitalValueAssignment { get; }

        /// <summary>
        /// The TO value.
        /// </summary>
        IExpressionSyntax FinalValue { get; }

        /// <summary>
        /// The BY value; null when absent.
        /// </summary>
        IExpressionSyntax IncrementValue { get; }

        /// <summary>
        /// The loop body.
        /// </summary>
        IStatementListSyntax Statements { get; }
    }

    /// <summary>
    /// A WHILE loop.
    /// </summary>
    public interface IWhileStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The condition.
        /// </summary>
        IExpressionSyntax Condition { get; }

        /// <summary>
        /// The loop body.
        /// </summary>
        IStatementListSyntax Statements { get; }
    }

    /// <summary>
    /// A REPEAT loop.
    /// </summary>
    public interface IRepeatStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The loop body.
        /// </summary>
        IStatementListSyntax Statements { get; }

        /// <summary>
        /// The UNTIL condition.
        /// </summary>
        IExpressionSyntax Condition { get; }
    }

    /// <summary>
    /// A CONTINUE statement.
    /// </summary>
    public interface IContinueStatementSyntax : IStatementSyntax
    {
    }

    /// <summary>
    /// An EXIT statement.
    /// </summary>
    public interface IExitStatementSyntax : IStatementSyntax
    {
    }

    /// <summary>
    /// A RETURN statement.
    /// </summary>
    public interface IReturnStatementSyntax : IStatementSyntax
    {
    }

    /// <summary>
    /// An inline assembler statement <c>ASM "lang" { code }</c>.
    /// </summary>
    public interface IAsmStatementSyntax : IStatementSyntax
    {
        /// <summary>
        /// The double-quoted language name.
        /// </summary>
        ISyntaxToken Lang { get; }

        /// <summary>
        /// The code in braces, braces included.
        /// </summary>
        ISyntaxToken CodeBody { get; }
    }
}
