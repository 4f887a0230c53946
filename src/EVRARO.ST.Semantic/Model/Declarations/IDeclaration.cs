namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System;
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model.Declarations.Types;
    using EVRARO.ST.Semantic.Tree;
    using EVRARO.ST.Semantic.Symbols;
    using EVRARO.ST.Semantic.Pragmas;

    using JetBrains.Annotations;

    /// <summary>
    /// Обработанное описание какого-либо языкового элемента
    /// </summary>
    [PublicAPI]
    [CannotApplyEqualityOperator]
    public interface IDeclaration : ISemanticNode, IEquatable<IDeclaration>
    {
        /// <summary>
        /// Символ
        /// </summary>
        ISymbol Symbol { get; }

        /// <summary>
        /// Имя объекта
        /// </summary>
        string Name { get; }

        string FullyQualifiedName { get; }

        /// <summary>
        /// Вид описания
        /// </summary>
        DeclarationKind Kind { get; }

        /// <summary>
        /// Область, в которой определено описание
        /// </summary>
        [NotNull]
        IScope ContainingScope { get; }

        /// <summary>
        /// Ссылка на логическое пространство имен объекта
        /// </summary>
        [CanBeNull]
        INamespaceDeclaration ContainingNamespace { get; }

        /// <summary>
        /// Тип значения, имени или параметра
        /// </summary>
        [NotNull]
        ITypeDeclaration Type { get; }

        /// <summary>
        /// Прагмы
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IPragma> Pragmas { get; }
    }
}
