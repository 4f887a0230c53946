/*
 * Describes a program organisation unit as a declaration with a body of variables and
 * instructions, a local scope, imports, an access modifier, an extern flag and an optional return
 * type.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Model;
    using EVRARO.ST.Semantic.Model.Declarations.Types;
    
    using JetBrains.Annotations;

    /// <summary>
    /// Семантическое описание произвольной организованной программной единицы
    /// </summary>
    [PublicAPI]
    public interface IPouDeclaration : IDeclaration
    {
        /// <summary>
        /// This may be null, so callers must check it before reading a return type.
        /// </summary>
        [CanBeNull]
        ISemanticTypeAccess ReturnTypeAccess { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<IVariableDeclaration> Variables { get; }

        [NotNull]
        ISemanticInstructionList Instructions { get; }

        /// <summary>
        /// Hides the base Type with the narrower callable type, so callers using this interface get
        /// ICallableTypeDeclaration without a cast. Callers going through IDeclaration get the base
        /// member instead.
        /// </summary>
        new ICallableTypeDeclaration Type { get; }

        [NotNull]
        IScope LocalScope { get; }

        AccessModifier AccessModifier { get; }

        [NotNull, ItemNotNull]
        IReadOnlyList<IUsingDirective> Imports { get; }

        bool IsExtern { get; }
    }
}
