/*
 * The sections a variable declaration can belong to; Undefined is zero and so is the default.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    public enum Section
    {
        Undefined = 0,
        Input,
        Output,
        InOut,
        Static,
        Temp,
        External,
        Global,
        Return,
        This
    }
}
