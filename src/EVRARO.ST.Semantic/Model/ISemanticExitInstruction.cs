namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// EXIT: leaves the innermost loop.
    /// </summary>
    public interface ISemanticExitInstruction : ISemanticInstruction
    {
    }
}
