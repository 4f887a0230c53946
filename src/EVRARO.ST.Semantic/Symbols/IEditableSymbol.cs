/*
 * An internal symbol whose declaration can be set; the new keyword hides the get-only Declaration
 * from ISymbol.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;

namespace EVRARO.ST.Semantic.Symbols
{
    internal interface IEditableSymbol : ISymbol
    {
        new IDeclaration Declaration    { get; set; }
    }
}
