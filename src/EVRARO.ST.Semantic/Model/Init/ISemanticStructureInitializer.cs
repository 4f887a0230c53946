/*
 * A structure initializer that holds its member initializers, with a try-pattern read of one named
 * member's scalar value.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Init
{
    [PublicAPI]
    public interface ISemanticStructureInitializer : ISemanticInitializer
    {
        bool TryGetScalarMemberValue<T>([NotNull] string memberName, out T value);
        [NotNull]
        IEnumerable<ISemanticMemberInitializer> MemberInitializers { get; }
    }
}
