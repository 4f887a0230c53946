/*
 * Declares a builder that maps initializer syntax and a local scope to a semantic initializer.
 */
namespace EVRARO.ST.Semantic.Builders
{
    using EVRARO.ST.Semantic.Model.Init;
    using EVRARO.ST.Syntax.Tree;

    using JetBrains.Annotations;

    internal interface IInitializerBuilder
    {
        /// <summary>
        /// The result is marked CanBeNull, so callers must handle a missing initializer.
        /// </summary>
        [CanBeNull]
        ISemanticInitializer Build([NotNull] IInitializerSyntax initializerSyntax, [NotNull] IScope localScope);
    }
}
