/*
 * Validates the priority set on task declarations. The checker registers itself with the semantic
 * visitor and picks a priority ceiling from the task's type name. It then reads the iPriority
 * member from a structure initializer and reports an UnsupportedConstant error through the
 * injected diagnostic target when the value is out of range.
 */
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Config
{
    internal class TaskChecker : ISemanticChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public TaskChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<ITaskConfigurationDeclaration>(td => { CheckTask(td); });
        }

        private void CheckTask(ITaskConfigurationDeclaration taskConfigurationDeclaration)
        {
            // A null type gives a null name, which falls to the default case, so untyped tasks and
            // every other task type go unchecked.
            switch (taskConfigurationDeclaration.Type?.FullyQualifiedName)
            {
                case "DefaultTask":
                    CheckPriority(taskConfigurationDeclaration);
                    break;
                case "DefaultIntervalTask":
                    // Interval tasks accept priorities up to 20, while DefaultTask uses the
                    // parameter's default ceiling of 1.
                    CheckPriority(taskConfigurationDeclaration, 20m);
                    break;
                default:
                    break;
            }
        }

        private void CheckPriority(ITaskConfigurationDeclaration task, decimal maxPriority = 1m)
        {
            // Only structure initializers carry named members, so any other initializer, or none
            // at all, skips the check.
            if (!(task.Initializer is ISemanticStructureInitializer initializer))
            {
                return;
            }

            bool hasPriority = initializer.TryGetScalarMemberValue("iPriority", out decimal priority);

            // With a ceiling of 20, an iPriority of 25 fails the upper bound and an iPriority of 0
            // fails the lower bound; for DefaultTask only 1 passes.
            if (priority > maxPriority || (hasPriority && priority < 1m))
            {
                string msg = $"{DeclarationKind.Task.Stringify()} '{task.Name}' has invalid Priority "
                           + $"(allowed: [1-{maxPriority}], actual: {priority}).";
                // The error points at the iPriority initializer when one is present and otherwise
                // falls back to the task declaration's location.
                DiagnosticTarget.ReportError(
                    initializer?.MemberInitializers
                                .SingleOrDefault(m => m.Member.AccessedSymbol.Name.Equals("iPriority"))
                                ?.Initializer.Location ?? task.Location,
                    DiagnosticCodes.UnsupportedConstant,
                    msg);
            }
        }
    }
}
