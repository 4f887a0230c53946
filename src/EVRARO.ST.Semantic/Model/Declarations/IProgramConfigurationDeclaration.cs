/*
 * Describes a program configuration as a declaration that refers to a required program symbol and
 * an optional task symbol.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using EVRARO.ST.Semantic.Tree;
    using EVRARO.ST.Semantic.Symbols;

    using JetBrains.Annotations;

    /// <summary>
    /// Семантическое описание конфигурации программы
    /// </summary>
    [PublicAPI]
    public interface IProgramConfigurationDeclaration : IDeclaration
    {
        [NotNull]
        ISymbol Program { get; }

        /// <summary>
        /// Marked CanBeNull, so a configuration may carry no task symbol.
        /// </summary>
        [CanBeNull]
        ISymbol Task { get; }
    }
}
