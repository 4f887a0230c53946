/*
 * Expression that reads part of another expression's value, described by an access type, an offset
 * and a bit count.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Model.Declarations.Types;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface IPartialAccessExpression : ISemanticExpression
    {
        [NotNull]
        ISemanticExpression Expression { get; }

        [NotNull]
        ITypeDeclaration AccessType { get; }

        PartialVariableAccessOffset AccessOffset { get; }

        /// <summary>
        /// The bit count is itself a non-null constant expression node, not a plain integer.
        /// </summary>
        [NotNull]
        ISemanticConstantExpression AccessOffsetBitCount { get; }
    }
}
