/*
 * Describes what is needed to call a program organization unit. It gives the declaring unit,
 * optional return and this variables, and the ordered parameter list without nulls. It also offers
 * a check for a parameter by declaration, a lookup by name that may return null, and a signature
 * string for printing.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    [PublicAPI]
    public interface ICallableTypeDeclaration : ITypeDeclaration
    {
        [NotNull]
        IPouDeclaration               PouDeclaration  { get; }
        [CanBeNull]
        IVariableDeclaration          Return          { get; }
        [CanBeNull]
        IVariableDeclaration          This            { get; }
        [NotNull, ItemNotNull]
        IReadOnlyList<IVariableDeclaration> Parameters  { get; }
        bool                             HasParameter([NotNull] IDeclaration parameter);
        [CanBeNull]
        IVariableDeclaration             GetParameter([NotNull] string name);
        [NotNull]
        string                           GetPrintableSignature();
    }
}
