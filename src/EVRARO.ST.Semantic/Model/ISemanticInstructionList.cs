namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    /// <summary>
    /// An ordered list of instructions, e.g. a code body or the statements of a branch.
    /// </summary>
    public interface ISemanticInstructionList : ISemanticNode, IEnumerable<ISemanticInstruction>
    {
    }
}
