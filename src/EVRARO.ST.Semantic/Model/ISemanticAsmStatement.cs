/*
 * Instruction that carries an inline code body as raw text together with its language name.
 */
namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticAsmStatement : ISemanticInstruction
    {
        [NotNull]
        string Language { get; }

        [NotNull]
        string CodeBodyText { get; }
    }
}
