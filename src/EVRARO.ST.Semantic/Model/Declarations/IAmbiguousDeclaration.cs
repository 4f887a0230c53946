namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;
    using JetBrains.Annotations;

    /// <summary>
    /// Is itself an IDeclaration, so it can stand where a single declaration is expected.
    /// </summary>
    internal interface IAmbiguousDeclaration : IDeclaration
    { 
        /// <summary>
        /// Cписок описаний, с которыми производилось сравнение
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IDeclaration> Declarations { get; }
    }
}
