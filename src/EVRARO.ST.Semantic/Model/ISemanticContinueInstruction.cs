namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// CONTINUE: jumps to the next iteration of the innermost loop.
    /// </summary>
    public interface ISemanticContinueInstruction : ISemanticInstruction
    {
    }
}
