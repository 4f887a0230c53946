// Stand-in for the expressions syntax node classes (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    using Kind = EVRARO.ST.Syntax.Tree.SyntaxKind;

    /// <summary>
    /// The node of <see cref="ICallExpressionSyntax"/>.
    /// </summary>
    public sealed class CallExpressionSyntax : SyntaxNode, ICallExpressionSyntax
    {
        public CallExpressionSyntax()
            : base(Kind.CallExpressionSyntax)
        {
        }

        public IExpressionSyntax Callee { get; internal set; }

        public IParamListSyntax ParameterList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Callee, this.ParameterList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ICallExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INamedParamListSyntax"/>.
    /// </summary>
    public sealed class NamedParamListSyntax : SyntaxNode, INamedParamListSyntax
    {
        public NamedParamListSyntax()
            : base(Kind.NamedParamListSyntax)
        {
        }

        public IEnumerable<IParameterAssignmentSyntax> ParameterAssignments { get; internal set; } = Array.Empty<IParameterAssignmentSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ParameterAssignments);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((INamedParamListSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IUnnamedParamListSyntax"/>.
    /// </summary>
    public sealed class UnnamedParamListSyntax : SyntaxNode, IUnnamedParamListSyntax
    {
        public UnnamedParamListSyntax()
            : base(Kind.UnnamedParamListSyntax)
        {
        }

        public IEnumerable<IArgumentExpressionSyntax> ArgumentExpressions { get; internal set; } = Array.Empty<IArgumentExpressionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArgumentExpressions);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IUnnamedParamListSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArgumentExpressionSyntax"/>.
    /// </summary>
    public sealed class ArgumentExpressionSyntax : SyntaxNode, IArgumentExpressionSyntax
    {
        public ArgumentExpressionSyntax()
            : base(Kind.ArgumentExpressionSyntax)
        {
        }

        public IExpressionSyntax Expression { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Expression);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IParameterAssignmentSyntax"/>.
    /// </summary>
    public sealed class ParameterAssignmentSyntax : SyntaxNode, IParameterAssignmentSyntax
    {
        public ParameterAssignmentSyntax()
            : base(Kind.ParameterAssignmentSyntax)
        {
        }

        public IFormalParameterNameSyntax Lhs { get; internal set; }

        public ISyntaxToken ColonEqualsToken { get; internal set; }

        public IExpressionSyntax ArgumentExpression { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.ArgumentExpression);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IParameterAssignmentSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IFormalParameterNameSyntax"/>.
    /// </summary>
    public sealed class FormalParameterNameSyntax : SyntaxNode, IFormalParameterNameSyntax
    {
        public FormalParameterNameSyntax()
            : base(Kind.FormalParameterNameSyntax)
        {
        }

        public ISyntaxToken IdentifierToken { get; internal set; }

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
    /// The node of <see cref="INameOfExpressionSyntax"/>.
    /// </summary>
    public sealed class NameOfExpressionSyntax : SyntaxNode, INameOfExpressionSyntax
    {
        public NameOfExpressionSyntax()
            : base(Kind.NameOfExpressionSyntax)
        {
        }

        public IExpressionSyntax Operand { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Operand);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((INameOfExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IParenthesesExpressionSyntax"/>.
    /// </summary>
    public sealed class ParenthesesExpressionSyntax : SyntaxNode, IParenthesesExpressionSyntax
    {
        public ParenthesesExpressionSyntax()
            : base(Kind.ParenthesesExpressionSyntax)
        {
        }

        public IExpressionSyntax Expression { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Expression);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IParenthesesExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExponentiationExpressionSyntax"/>.
    /// </summary>
    public sealed class ExponentiationExpressionSyntax : SyntaxNode, IExponentiationExpressionSyntax
    {
        public ExponentiationExpressionSyntax()
            : base(Kind.ExponentiationExpressionSyntax)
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
            visitor.Accept((IExponentiationExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAdditiveExpressionSyntax"/>.
    /// </summary>
    public sealed class AdditiveExpressionSyntax : SyntaxNode, IAdditiveExpressionSyntax
    {
        public AdditiveExpressionSyntax()
            : base(Kind.AdditiveExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public ISyntaxToken OperatorToken { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IAdditiveExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IMultiplicativeExpressionSyntax"/>.
    /// </summary>
    public sealed class MultiplicativeExpressionSyntax : SyntaxNode, IMultiplicativeExpressionSyntax
    {
        public MultiplicativeExpressionSyntax()
            : base(Kind.MultiplicativeExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public ISyntaxToken OperatorToken { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IMultiplicativeExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IRelationalExpressionSyntax"/>.
    /// </summary>
    public sealed class RelationalExpressionSyntax : SyntaxNode, IRelationalExpressionSyntax
    {
        public RelationalExpressionSyntax()
            : base(Kind.RelationalExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public ISyntaxToken OperatorToken { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IRelationalExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAndExpressionSyntax"/>.
    /// </summary>
    public sealed class AndExpressionSyntax : SyntaxNode, IAndExpressionSyntax
    {
        public AndExpressionSyntax()
            : base(Kind.AndExpressionSyntax)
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
            visitor.Accept((IAndExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IOrExpressionSyntax"/>.
    /// </summary>
    public sealed class OrExpressionSyntax : SyntaxNode, IOrExpressionSyntax
    {
        public OrExpressionSyntax()
            : base(Kind.OrExpressionSyntax)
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
            visitor.Accept((IOrExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IXOrExpressionSyntax"/>.
    /// </summary>
    public sealed class XOrExpressionSyntax : SyntaxNode, IXOrExpressionSyntax
    {
        public XOrExpressionSyntax()
            : base(Kind.XOrExpressionSyntax)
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
            visitor.Accept((IXOrExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INotExpressionSyntax"/>.
    /// </summary>
    public sealed class NotExpressionSyntax : SyntaxNode, INotExpressionSyntax
    {
        public NotExpressionSyntax()
            : base(Kind.NotExpressionSyntax)
        {
        }

        public IExpressionSyntax Operand { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Operand);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((INotExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IReferenceExpressionSyntax"/>.
    /// </summary>
    public sealed class ReferenceExpressionSyntax : SyntaxNode, IReferenceExpressionSyntax
    {
        public ReferenceExpressionSyntax()
            : base(Kind.ReferenceExpressionSyntax)
        {
        }

        public IExpressionSyntax Operand { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Operand);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IReferenceExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IDereferenceExpressionSyntax"/>.
    /// </summary>
    public sealed class DereferenceExpressionSyntax : SyntaxNode, IDereferenceExpressionSyntax
    {
        public DereferenceExpressionSyntax()
            : base(Kind.DereferenceExpressionSyntax)
        {
        }

        public IExpressionSyntax Operand { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Operand);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IDereferenceExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IRotateShiftExpressionSyntax"/>.
    /// </summary>
    public sealed class RotateShiftExpressionSyntax : SyntaxNode, IRotateShiftExpressionSyntax
    {
        public RotateShiftExpressionSyntax()
            : base(Kind.RotateShiftExpressionSyntax)
        {
        }

        public ISyntaxToken OperatorKeywordToken { get; internal set; }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IRotateShiftExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IConvertExpressionSyntax"/>.
    /// </summary>
    public sealed class ConvertExpressionSyntax : SyntaxNode, IConvertExpressionSyntax
    {
        public ConvertExpressionSyntax()
            : base(Kind.ConvertExpressionSyntax)
        {
        }

        public ISyntaxToken ConvertKeywordToken { get; internal set; }

        public IExpressionSyntax Operand { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Operand);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IConvertExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IBoundExpressionSyntax"/>.
    /// </summary>
    public sealed class BoundExpressionSyntax : SyntaxNode, IBoundExpressionSyntax
    {
        public BoundExpressionSyntax()
            : base(Kind.BoundExpressionSyntax)
        {
        }

        public ISyntaxToken LowerBoundKeyword { get; internal set; }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax Rhs { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.Rhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IBoundExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ILiteralSyntax"/>.
    /// </summary>
    public sealed class LiteralSyntax : SyntaxNode, ILiteralSyntax
    {
        public LiteralSyntax()
            : base(Kind.LiteralSyntax)
        {
        }

        public ISyntaxToken LiteralToken { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ILiteralSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IPartialAccessExpressionSyntax"/>.
    /// </summary>
    public sealed class PartialAccessExpressionSyntax : SyntaxNode, IPartialAccessExpressionSyntax
    {
        public PartialAccessExpressionSyntax()
            : base(Kind.PartialAccessExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public ISyntaxToken XbwdlAccessToken { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IPartialAccessExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IIdentifierAccessSyntax"/>.
    /// </summary>
    public sealed class IdentifierAccessSyntax : SyntaxNode, IIdentifierAccessSyntax
    {
        public IdentifierAccessSyntax()
            : base(Kind.IdentifierAccessSyntax)
        {
        }

        public ISyntaxToken Identifier { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IIdentifierAccessSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IThisAccessSyntax"/>.
    /// </summary>
    public sealed class ThisAccessSyntax : SyntaxNode, IThisAccessSyntax
    {
        public ThisAccessSyntax()
            : base(Kind.ThisAccessSyntax)
        {
        }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IThisAccessSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ISuperExpressionSyntax"/>.
    /// </summary>
    public sealed class SuperExpressionSyntax : SyntaxNode, ISuperExpressionSyntax
    {
        public SuperExpressionSyntax()
            : base(Kind.SuperExpressionSyntax)
        {
        }

        public IIdentifierAccessSyntax IdentifierAccess { get; internal set; }

        public IParamListSyntax ParameterList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.IdentifierAccess, this.ParameterList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISuperExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IQualifiedEnumAccessSyntax"/>.
    /// </summary>
    public sealed class QualifiedEnumAccessSyntax : SyntaxNode, IQualifiedEnumAccessSyntax
    {
        public QualifiedEnumAccessSyntax()
            : base(Kind.QualifiedEnumAccessSyntax)
        {
        }

        public INamedTypeSyntax Type { get; internal set; }

        public IIdentifierAccessSyntax Value { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Type, this.Value);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IQualifiedEnumAccessSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IMemberAccessExpressionSyntax"/>.
    /// </summary>
    public sealed class MemberAccessExpressionSyntax : SyntaxNode, IMemberAccessExpressionSyntax
    {
        public MemberAccessExpressionSyntax()
            : base(Kind.MemberAccessExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public IExpressionSyntax MemberAccess { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.MemberAccess);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IMemberAccessExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayAccessExpressionSyntax"/>.
    /// </summary>
    public sealed class ArrayAccessExpressionSyntax : SyntaxNode, IArrayAccessExpressionSyntax
    {
        public ArrayAccessExpressionSyntax()
            : base(Kind.ArrayAccessExpressionSyntax)
        {
        }

        public IExpressionSyntax Lhs { get; internal set; }

        public IArrayIndexListSyntax IndexList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Lhs, this.IndexList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IArrayAccessExpressionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayIndexListSyntax"/>.
    /// </summary>
    public sealed class ArrayIndexListSyntax : SyntaxNode, IArrayIndexListSyntax
    {
        public ArrayIndexListSyntax()
            : base(Kind.ArrayIndexListSyntax)
        {
        }

        public IEnumerable<IArrayAccessIndexSyntax> ArrayAccessIndexs { get; internal set; } = Array.Empty<IArrayAccessIndexSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArrayAccessIndexs);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayAccessIndexSyntax"/>.
    /// </summary>
    public sealed class ArrayAccessIndexSyntax : SyntaxNode, IArrayAccessIndexSyntax
    {
        public ArrayAccessIndexSyntax()
            : base(Kind.ArrayAccessIndexSyntax)
        {
        }

        public IExpressionSyntax IndexExpression { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.IndexExpression);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }
}
