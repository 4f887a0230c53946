/*
 * Case statement made of a selector expression, a sequence of selections and an else list that is
 * null when there is none.
 */
namespace EVRARO.ST.Semantic.Model
{
    using System.Collections.Generic;

    using EVRARO.ST.Semantic.Tree;

    using JetBrains.Annotations;

    public interface ISemanticCaseStatement : ISemanticInstruction
    {
        [NotNull]
        ISemanticExpression CaseSelector { get; }

        [NotNull, ItemNotNull]
        IEnumerable<ISemanticCaseSelection> CaseSelections { get; }

        [CanBeNull]
        ISemanticInstructionList ElseInstructionList { get; }
    }
}
