namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Tree;

    /// <summary>
    /// A statement (instruction) of a code body.
    /// </summary>
    public interface ISemanticInstruction : ISemanticNode
    {
    }
}
