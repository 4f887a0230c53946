// Stand-in for the statements syntax node classes (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    using Kind = EVRARO.ST.Syntax.Tree.SyntaxKind;

    /// <summary>
    /// The node of <see cref="IStatementListSyntax"/>.
    /// </summary>
    public sealed class StatementListSyntax : SyntaxNode, IStatementListSyntax
    {
        public StatementListSyntax()
            : base(Kind.StatementListSyntax)
        {
        }

        public IEnumerable<IStatementPartSyntax> StatementParts { get; internal set; } = Array.Empty<IStatementPartSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.StatementParts);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IStatementListSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IStatementPartSyntax"/>.
    /// </summary>
    public sealed class StatementPartSyntax : SyntaxNode, IStatementPartSyntax
    {
        public StatementPartSyntax()
            : base(Kind.StatementPartSyntax)
        {
        }

        public IStatementSyntax Statement { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Statement);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IEmptyStatementSyntax"/>.
    /// </summary>
    public sealed class EmptyStatementSyntax : SyntaxNode, IEmptyStatementSyntax
    {
        public EmptyStatementSyntax()
            : base(Kind.EmptyStatementSyntax)
        {
        }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExpressionStatementSyntax"/>.
    /// </summary>
    public sealed class ExpressionStatementSyntax : SyntaxNode, IExpressionStatementSyntax
    {
        public ExpressionStatementSyntax()
            : base(Kind.ExpressionStatementSyntax)
        {
        }

        public IExpressionSyntax Expression { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Expression);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IExpressionStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAssignStatementSyntax"/>.
    /// </summary>
    public sealed class AssignStatementSyntax : SyntaxNode, IAssignStatementSyntax
    {
        public AssignStatementSyntax()
            : base(Kind.AssignStatementSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IAssignStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IUnsafeAssignStatementSyntax"/>.
    /// </summary>
    public sealed class UnsafeAssignStatementSyntax : SyntaxNode, IUnsafeAssignStatementSyntax
    {
        public UnsafeAssignStatementSyntax()
            : base(Kind.UnsafeAssignStatementSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IUnsafeAssignStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAssignmentAttemptStatementSyntax"/>.
    /// </summary>
    public sealed class AssignmentAttemptStatementSyntax : SyntaxNode, IAssignmentAttemptStatementSyntax
    {
        public AssignmentAttemptStatementSyntax()
            : base(Kind.AssignmentAttemptStatementSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IAssignmentAttemptStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IConditionalStatementSyntax"/>.
    /// </summary>
    public sealed class ConditionalStatementSyntax : SyntaxNode, IConditionalStatementSyntax
    {
        public ConditionalStatementSyntax()
            : base(Kind.ConditionalStatementSyntax)
        {
        }

        public IExpressionSyntax Condition { get; internal set; }

        public IStatementListSyntax Statements { get; internal set; }

        public IEnumerable<IElsifClauseSyntax> ElsifStatements { get; internal set; } = Array.Empty<IElsifClauseSyntax>();

        public IElseClauseSyntax ElseStatement { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Condition, this.Statements, this.ElsifStatements, this.ElseStatement);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IConditionalStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IElsifClauseSyntax"/>.
    /// </summary>
    public sealed class ElsifClauseSyntax : SyntaxNode, IElsifClauseSyntax
    {
        public ElsifClauseSyntax()
            : base(Kind.ElsifClauseSyntax)
        {
        }

        public IExpressionSyntax Condition { get; internal set; }

        public IStatementListSyntax Statements { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Condition, this.Statements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IElseClauseSyntax"/>.
    /// </summary>
    public sealed class ElseClauseSyntax : SyntaxNode, IElseClauseSyntax
    {
        public ElseClauseSyntax()
            : base(Kind.ElseClauseSyntax)
        {
        }

        public IStatementListSyntax Statements { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Statements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICaseStatementSyntax"/>.
    /// </summary>
    public sealed class CaseStatementSyntax : SyntaxNode, ICaseStatementSyntax
    {
        public CaseStatementSyntax()
            : base(Kind.CaseStatementSyntax)
        {
        }

        public IExpressionSyntax CaseSelector { get; internal set; }

        public IEnumerable<ICaseSelectionSyntax> CaseSelections { get; internal set; } = Array.Empty<ICaseSelectionSyntax>();

        public IElseClauseSyntax ElseStatement { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.CaseSelector, this.CaseSelections, this.ElseStatement);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ICaseStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICaseSelectionSyntax"/>.
    /// </summary>
    public sealed class CaseSelectionSyntax : SyntaxNode, ICaseSelectionSyntax
    {
        public CaseSelectionSyntax()
            : base(Kind.CaseSelectionSyntax)
        {
        }

        public ICaseListSyntax CaseList { get; internal set; }

        public IStatementListSyntax StatementList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.CaseList, this.StatementList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICaseListSyntax"/>.
    /// </summary>
    public sealed class CaseListSyntax : SyntaxNode, ICaseListSyntax
    {
        public CaseListSyntax()
            : base(Kind.CaseListSyntax)
        {
        }

        public IEnumerable<ICommaCaseListElemSyntax> CommaCaseListElems { get; internal set; } = Array.Empty<ICommaCaseListElemSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.CommaCaseListElems);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICommaCaseListElemSyntax"/>.
    /// </summary>
    public sealed class CommaCaseListElemSyntax : SyntaxNode, ICommaCaseListElemSyntax
    {
        public CommaCaseListElemSyntax()
            : base(Kind.CommaCaseListElemSyntax)
        {
        }

        public ICaseListElemSyntax CaseListElem { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.CaseListElem);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICaseListElemSyntax"/>.
    /// </summary>
    public sealed class CaseListElemSyntax : SyntaxNode, ICaseListElemSyntax
    {
        public CaseListElemSyntax()
            : base(Kind.CaseListElemSyntax)
        {
        }

        public IExpressionSyntax RangeBegin { get; internal set; }

        public IExpressionSyntax RangeEnd { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.RangeBegin, this.RangeEnd);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IForStatementSyntax"/>.
    /// </summary>
    public sealed class ForStatementSyntax : SyntaxNode, IForStatementSyntax
    {
        public ForStatementSyntax()
            : base(Kind.ForStatementSyntax)
        {
        }

        public IAssignStatementSyntax InitalValueAssignment { get; internal set; }

        public IExpressionSyntax FinalValue { get; internal set; }

        public IExpressionSyntax IncrementValue { get; internal set; }

        public IStatementListSyntax Statements { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.InitalValueAssignment, this.FinalValue, this.IncrementValue, this.Statements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IForStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IWhileStatementSyntax"/>.
    /// </summary>
    public sealed class WhileStatementSyntax : SyntaxNode, IWhileStatementSyntax
    {
        public WhileStatementSyntax()
            : base(Kind.WhileStatementSyntax)
        {
        }

        public IExpressionSyntax Condition { get; internal set; }

        public IStatementListSyntax Statements { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Condition, this.Statements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IWhileStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IRepeatStatementSyntax"/>.
    /// </summary>
    public sealed class RepeatStatementSyntax : SyntaxNode, IRepeatStatementSyntax
    {
        public RepeatStatementSyntax()
            : base(Kind.RepeatStatementSyntax)
        {
        }

        public IStatementListSyntax Statements { get; internal set; }

        public IExpressionSyntax Condition { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Statements, this.Condition);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IRepeatStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IContinueStatementSyntax"/>.
    /// </summary>
    public sealed class ContinueStatementSyntax : SyntaxNode, IContinueStatementSyntax
    {
        public ContinueStatementSyntax()
            : base(Kind.ContinueStatementSyntax)
        {
        }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IContinueStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExitStatementSyntax"/>.
    /// </summary>
    public sealed class ExitStatementSyntax : SyntaxNode, IExitStatementSyntax
    {
        public ExitStatementSyntax()
            : base(Kind.ExitStatementSyntax)
        {
        }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IExitStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IReturnStatementSyntax"/>.
    /// </summary>
    public sealed class ReturnStatementSyntax : SyntaxNode, IReturnStatementSyntax
    {
        public ReturnStatementSyntax()
            : base(Kind.ReturnStatementSyntax)
        {
        }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IReturnStatementSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAsmStatementSyntax"/>.
    /// </summary>
    public sealed class AsmStatementSyntax : SyntaxNode, IAsmStatementSyntax
    {
        public AsmStatementSyntax()
            : base(Kind.AsmStatementSyntax)
        {
        }

        public ISyntaxToken Lang { get; internal set; }

        public ISyntaxToken CodeBody { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IAsmStatementSyntax)this, data);
        }
    }
}
