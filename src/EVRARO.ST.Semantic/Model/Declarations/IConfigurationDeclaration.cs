namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    /// <summary>
    /// Семантическое описание конфигурации
    /// 
    /// <para></para>
    /// 
    /// <c>
    /// CONFIGURATION [access_specifier] ConfigurationName
    /// VAR_GLOBAL
    /// confVariableName : confVariableType;
    /// 
    /// confTaskConfigurationName [
    /// 
    /// ]
    /// 
    /// confProgramConfigurationName [
    /// confVariableName := confProgramName.confVariableName
    /// ];
    /// 
    /// END_CONFIGURATION
    /// </c>
    /// </summary>
    [PublicAPI]
    public interface IConfigurationDeclaration : IDeclaration
    {
        [NotNull, ItemNotNull]
        IReadOnlyList<IVariableDeclaration> Variables { get; }

        /// <summary>
        /// Конфигурации задач
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<ITaskConfigurationDeclaration> TaskConfigurations { get; }

        /// <summary>
        /// Конфигурации программ
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IProgramConfigurationDeclaration> ProgramConfigurations { get; }

        /// <summary>
        /// Локальная область видимости <see cref="IConfigurationDeclaration"/>
        /// </summary>
        [NotNull]
        IScope LocalScope { get; }
    }
}
