namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// RETURN: leaves the current program organization unit.
    /// </summary>
    public interface ISemanticReturnStatement : ISemanticInstruction
    {
    }
}
