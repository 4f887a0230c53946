using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    /// <summary>
    /// A variable declaration that also names, through a non-null type access, the task it
    /// configures.
    /// </summary>
    [PublicAPI]
    public interface ITaskConfigurationDeclaration : IVariableDeclaration
    {
        /// <summary>Task to which the configuration should be attached.</summary>
        [NotNull]
        ISemanticTypeAccess Task { get; }
    }
}
