namespace EVRARO.ST.Semantic.Model.Expressions
{
    public enum ExpressionEvalResultType
    {
        /// <summary>
        /// Undefined is the zero value, so a default result type reads as Undefined.
        /// </summary>
        Undefined = 0,
        Untouched,              //<-------------------------result is valid for every value
        SignedInteger,          //byte,sint,dint,lint
        UnsignedInteger,        //bool,byte,usint,udint,ulint,word,dword,lword
        SinglePrecisionFloat,   //real
        DoublePrecisionFloat,   //lreal
    }
}
