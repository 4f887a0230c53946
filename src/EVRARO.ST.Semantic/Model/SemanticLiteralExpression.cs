/*
 * Models a literal from the source text as a constant expression. It keeps the literal token,
 * reports the token's text as Text, and has the type declaration parse that text into a value.
 * Serialized bytes are computed once, on first request, and cached.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [System.Diagnostics.DebuggerDisplay("{Text}")]
    internal class SemanticLiteralExpression : SemanticNode, ISemanticConstantExpression
    {
        [NotNull]
        private ISyntaxToken LiteralToken { get; }

        [NotNull]
        private Lazy<byte[]> Bytes { get; }

        public SemanticLiteralExpression([NotNull] ISyntaxToken literalToken, [NotNull] ITypeDeclaration type)
            : base(literalToken.Location ?? throw new ArgumentNullException(nameof(literalToken)))
        {
            LiteralToken = literalToken;
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Bytes = new Lazy<byte[]>(GetBytesInternal);
        }

        public bool IsLValue => false;
        /// <summary>
        /// A literal whose type is the undefined type is not readable, so it cannot be used as a
        /// value.
        /// </summary>
        public bool IsRValue => IsTypeDefined;
        public bool IsConstant => true;
        public ITypeDeclaration Type { get; }
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);
        public string Text => LiteralToken.Text;

        public T GetValue<T>()
        {
            // The text is parsed again on every call; only the bytes are cached.
            return Type.GetLiteralValue<T>(Text);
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
            // No target type is passed, unlike SemanticIdentifierAccess, which serializes to its
            // own declared type.
            return ConstantSerializer.SerializeValueOfExpression(this, null);
        }
    }
}
