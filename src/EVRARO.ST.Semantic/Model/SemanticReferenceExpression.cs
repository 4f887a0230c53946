/*
 * Unary expression that takes a reference to its operand. It is never constant, cannot be
 * evaluated or serialized, and its type is a REF_TO type built on demand from the operand's type.
 * That built type is cached; an undefined result is not cached, so it is recomputed later. The
 * type is undefined when the operand's type is undefined or is of the AnyReference generic type.
 */
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticReferenceExpression : SemanticUnaryExpression
    {
        /// <summary>
        /// Holds the built REF_TO type after the first successful build.
        /// </summary>
        [CanBeNull]
        private IReferenceTypeDeclaration ReferenceType { get; set; }
            
        #region Constructors

        public SemanticReferenceExpression(
            [NotNull] ISemanticExpression operand,
            [NotNull] Location location)
            : base(operand, SemanticUnaryExpressionKind.Reference, location)
        {
        }

        #endregion

        #region Overrides of SemanticUnaryExpression

        /// <inheritdoc />
        public override bool IsConstant => false;

        /// <inheritdoc />
        public override T GetValue<T>() => throw new System.InvalidOperationException();

        /// <inheritdoc />
        public override byte[] GetBytes() => throw new System.InvalidOperationException();
        
        /// <inheritdoc />
        public override bool TryGetValue(out Expressions.IExpressionEvalResult expressionEvalResult)
        {
            // Evaluation always fails, with a null result.
            expressionEvalResult = null;
            return false;
        }

        /// <inheritdoc />
        public override ITypeDeclaration Type => 
              ReferenceType
            ?? (Operand.IsTypeDefined
             ? (Operand.Type.IsOfGenericType(GenericDataType.AnyReference)
                    ? UndefinedTypeDeclaration.Instance
                    : (ReferenceType = BuildReferenceType()))
             : UndefinedTypeDeclaration.Instance);

        /// <summary>
        /// Called from Type only when the operand's type is defined and is not of the AnyReference
        /// generic type.
        /// </summary>
        [NotNull]
        private IReferenceTypeDeclaration BuildReferenceType()
        {
            // A fresh symbol declared as the operand's type, so the type access points straight at
            // it.
            var symbol = new Symbols.Symbol(Operand.Type.Symbol.Name, Operand.Type.Symbol.Location) {Declaration = Operand.Type};
            var typeAccess = new SemanticTypeAccess(symbol, Location);

            // Named after the operand's fully qualified type name; for example, an operand of type
            // INT gives REF_TO INT.
            var refToName = new Symbols.Symbol("REF_TO " + Operand.Type.FullyQualifiedName, Location);
            // The declaration uses the empty scope and refers to the operand's type through the
            // type access built above.
            var refToDeclaration = new ReferenceTypeDeclaration(EmptyScope.Instance, refToName, Location, typeAccess);
            // The symbol is linked back to the declaration after the declaration is created,
            // because the declaration needs the symbol first.
            refToName.Declaration = refToDeclaration;

            return refToDeclaration;
        }

        #endregion
    }
}
