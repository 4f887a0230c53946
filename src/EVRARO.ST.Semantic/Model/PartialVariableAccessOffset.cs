/*
 * Immutable pair of an offset and a flag saying whether the offset is valid. Nothing here checks
 * the offset's range or ties the two values together.
 */
namespace EVRARO.ST.Semantic.Model
{
    public readonly struct PartialVariableAccessOffset
    {
        public PartialVariableAccessOffset(int offset, bool isValid)
        {
            Offset = offset;
            IsValid = isValid;
        }
        
        public int Offset { get; }
        
        public bool IsValid { get; }
    }
}
