/*
 * Wraps an already computed value of any CLR type as a constant expression node with a given type.
 * Text comes from the value's ToString, and GetValue converts it with Convert.ChangeType.
 * Serialized bytes are built by ConstantSerializer on the first GetBytes call and then cached. The
 * node is never assignable, is readable only when its type is defined, and has no children.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [System.Diagnostics.DebuggerDisplay("{Text}")]
    internal class SemanticConstantValue<TValue> : SemanticNode, ISemanticConstantExpression
    {
        private TValue Value { get; }

        [NotNull]
        private Lazy<byte[]> Bytes { get; }

        public SemanticConstantValue(TValue value, [NotNull] ITypeDeclaration type, [NotNull] Location location)
            : base(location)
        {
            Value = value;
            Type = type;
            // Lazy defers serialization until bytes are first requested; in its default mode the
            // factory runs once and its result, or its exception, is cached.
            Bytes = new Lazy<byte[]>(GetBytesInternal);
        }

        public bool IsLValue => false;
        public bool IsRValue => IsTypeDefined;
        public bool IsConstant => true;
        public ITypeDeclaration Type { get; }
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);
        public string Text => Value.ToString();

        public TGet GetValue<TGet>()
        {
            // For a different target type, Value must implement IConvertible; a boxed int 5
            // requested as long gives 5L, while an impossible conversion throws.
            return (TGet) Convert.ChangeType(Value, typeof(TGet));
        }

        public byte[] GetBytes()
        {
            return Bytes.Value;
        }

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            return ConstantEvaluator.SafeTryGetValue(this, out expressionEvalResult);
        }

        public override IEnumerable<ISemanticNode> ChildNodes => Array.Empty<ISemanticNode>();

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }

        private byte[] GetBytesInternal()
        {
            return ConstantSerializer.Serialize(Value, Type);
        }
    }
}
