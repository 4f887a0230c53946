namespace EVRARO.ST.Semantic.Model
{
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticParameterAssignment : ISemanticNode
    {
        AssignOperator Operator { get; }

        /// <summary>
        /// Символ параметра метода / политипа
        /// </summary>
        /// <example>
        /// Для FB_Blinker.Start(Period := t#1s, Duty := t#300ms) это будет ссылка на описание параметра 'Period'
        /// функции 'Start', определенной в блоке 'FB_Blinker'.
        /// </example>
        [NotNull]
        ISymbol Parameter { get; }

        /// <summary>
        /// Выражение параметра
        /// </summary>
        [NotNull]
        ISemanticExpression ParameterExpression { get; }

        /// <summary>
        /// Выражение аргумента
        /// </summary>
        [NotNull]
        ISemanticExpression Argument { get; }

        /// <summary>
        /// Параметр используется для вывода в переменную из функции
        /// </summary>
        bool IsOutputAssignment { get; }
    }
}
