/*
 * An array initializer built from an ordered list of element initializers that is never null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
    [PublicAPI]
    public interface ISemanticArrayInitializer : ISemanticInitializer
    {
        [NotNull]
        IReadOnlyList<ArrayElementInitializer> ElementInitializers { get; }
    }
}
