using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    /// <summary>
    /// Adds the declaring section, an optional linked declaration and memory placement flags to a
    /// storage declaration.
    /// </summary>
    [PublicAPI]
    public interface IVariableDeclaration : IStorageDeclaration
    {
        Section                 Section             { get; }
        /// <summary>
        /// May be null; per the summary below, linked variables are outside the IsDirectAddressed
        /// rule.
        /// </summary>
        [CanBeNull]
        IVariableDeclaration    LinkedDeclaration   { get; }
        bool                    IsInGlobalMemory    { get; }
        /// <summary>
        /// Is set to true if a variable has
        /// direct address configuration only.
        /// DA propagated via T_POINTER to T_* frame.
        /// linked variable are not concerned with that.
        /// located variable get DA automatically.
        /// </summary>
        bool                    IsDirectAddressed    { get; }
    }
}
