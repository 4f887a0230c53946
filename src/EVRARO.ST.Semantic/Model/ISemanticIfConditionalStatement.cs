/*
 * IF statement that is itself the first conditional instruction list, followed by a mutable list
 * of ELSIF branches and an optional ELSE list.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticIfConditionalStatement : ISemanticInstruction, IConditionalInstructionList
    {
        [NotNull, ItemNotNull]
        IList<IConditionalInstructionList> ElseIfConditionalInstructionLists { get; }

        [CanBeNull]
        ISemanticInstructionList ElseInstructionList { get; }
    }
}
