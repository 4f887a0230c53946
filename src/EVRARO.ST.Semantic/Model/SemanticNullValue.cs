/*
 * Constant NULL literal node. It is an r-value and never an l-value, has the null type, has no
 * children and serializes to an empty byte array.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// The debugger shows the literal text NULL for this node.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{" + nameof(Text) + "}")]
    internal class SemanticNullValue : SemanticNode, ISemanticNullValue
    {
        public SemanticNullValue([NotNull] Location location) : base(location)
        {
        }

        public bool IsLValue => false;

        public bool IsRValue => true;

        public bool IsConstant => true;

        /// <summary>
        /// The value is obtained by letting the null type interpret the text NULL.
        /// </summary>
        public T GetValue<T>() => Type.GetLiteralValue<T>(Text);

        public byte[] GetBytes() => Array.Empty<byte>();

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            // This path always fails with a default result, regardless of IsConstant; a value is
            // available only through GetValue.
            expressionEvalResult = default;
            return false;
        }

        public ITypeDeclaration Type => NullTypeDeclaration.Instance;

        public bool IsTypeDefined => true;

        public override IEnumerable<ISemanticNode> ChildNodes => Array.Empty<ISemanticNode>();

        public string Text => "NULL";

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
