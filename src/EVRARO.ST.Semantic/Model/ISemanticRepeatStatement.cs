namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// REPEAT instructions UNTIL condition END_REPEAT.
    /// </summary>
    public interface ISemanticRepeatStatement : ISemanticInstruction, IConditionalInstructionList
    {
    }
}
