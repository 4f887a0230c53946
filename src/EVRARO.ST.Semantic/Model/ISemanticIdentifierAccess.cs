/*
 * Identifier access that resolves to a non-null symbol. It has flags for read-only access and for
 * this, and a check for direct access to a given DirectAccessArea.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Model.Declarations;
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticIdentifierAccess : ISemanticExpression
    {
        /// <summary>
        /// Денотированный символ
        /// </summary>
        [NotNull]
        ISymbol AccessedSymbol { get; }


        bool IsDirectAccess(DirectAccessArea area);

        bool IsReadOnlyAccess { get; }

        bool IsThis { get; }
    }
}
