namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// WHILE condition DO instructions END_WHILE.
    /// </summary>
    public interface ISemanticWhileStatement : ISemanticInstruction, IConditionalInstructionList
    {
    }
}
