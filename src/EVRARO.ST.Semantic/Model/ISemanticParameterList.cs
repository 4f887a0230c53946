namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations;
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    /// <summary>
    /// Описание списка параметров функциии - реального или формального
    /// </summary>
    public interface ISemanticParameterList : ISemanticNode, IEnumerable<ISemanticParameterAssignment>
    {
        /// <summary>
        /// Является ли список формальным - т.е. описанием параметров функции
        /// </summary>
        bool IsFormal { get; }

        /// <summary>
        /// Получить присваивание параметру по имени
        /// </summary>
        /// <param name="parameterName">
        /// Имя параметра
        /// </param>
        /// <returns>
        /// Присваивание или <c>null</c>, если параметр не найден
        /// </returns>
        [CanBeNull]
        ISemanticParameterAssignment GetParameterAssignmentByName([NotNull] string parameterName);

        /// <summary>
        /// Получить список параметров, определенных присваиваниями, в порядке их объявления в месте вызова
        /// </summary>
        /// <returns>
        /// Список параметров для текущего списка присваеваний
        /// </returns>
        [NotNull, ItemNotNull]
        IEnumerable<IVariableDeclaration> GetResolvedParameters();

        [NotNull, ItemNotNull]
        IEnumerable<ISemanticExpression> GetArguments();
    }
}
