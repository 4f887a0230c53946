namespace EVRARO.ST.Semantic.Model
{
    /// <summary>
    /// The NULL literal.
    /// </summary>
    public interface ISemanticNullValue : ISemanticConstantExpression
    {
    }
}
