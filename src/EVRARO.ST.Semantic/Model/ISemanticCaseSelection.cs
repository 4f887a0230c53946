/*
 * Describes one case branch of a selection: a list of subranges and the non-null instruction list
 * tied to them.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticCaseSelection : ISemanticNode
    {
        [NotNull]
        IReadOnlyList<ISemanticSubrange> CaseList { get; }

        [NotNull]
        ISemanticInstructionList Instructions { get; }
    }
}
