/*
 * Validates configuration declarations in the semantic tree and reports problems to the diagnostic
 * target. It first requires at least one configuration, then limits interval tasks per
 * configuration and rejects each configuration after the first. Program references are checked
 * only against the first configuration. Programs that this configuration never uses get a warning.
 */
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Config
{
    internal static class ConfigurationChecker
    {
        /// <summary>
        /// A configuration may have up to this many DefaultIntervalTask tasks; the error starts at
        /// one more, so 20 passes and 21 fails.
        /// </summary>
        private const int MaxNumberOfAllowedIntervalTasks = 20;

        public static void RunChecks(
            ISemanticTree semanticTree,
            ISemanticDiagnosticTarget diagnosticTarget)
        {
            // With no configuration there is nothing to check against, so the error uses
            // Location.None and every later check is skipped.
            if (semanticTree.Configurations.Count == 0)
            {
                diagnosticTarget.ReportError(
                    Location.None,
                    DiagnosticCodes.NoConfiguration,
                    "No {0} declaration found."
                       .With(DeclarationKind.Configuration.Stringify()));
                return;
            }

            // The task count is checked for every configuration, including the extra ones reported
            // below.
            CheckNumberOfTasks(semanticTree, diagnosticTarget);

            if (semanticTree.Configurations.Count > 1)
            {
                IConfigurationDeclaration first = semanticTree.Configurations.First();
                // Each extra configuration gets its own error, with a related message that points
                // at the first one and its fully qualified name.
                foreach (IConfigurationDeclaration config in semanticTree.Configurations.Skip(1))
                {
                    diagnosticTarget.BuildErrorWithRelated(
                                        config.Location,
                                        DiagnosticCodes.TooManyConfigurations,
                                        "Only one {0} declaration is allowed."
                                           .With(DeclarationKind.Configuration.Stringify()))
                                    .AddRelatedMessage(first.Location, "First {0} declaration is '{1}'."
                                                                          .With(DeclarationKind.Configuration.Stringify(),
                                                                              first.FullyQualifiedName))
                                    .Report();
                }
            }

            // Even when several exist, only the first configuration decides program access and
            // program usage.
            IConfigurationDeclaration configuration = semanticTree.Configurations.First();
            foreach (IProgramConfigurationDeclaration pc in configuration.ProgramConfigurations)
            {
                CheckProgramAccess(pc, diagnosticTarget);
            }

            foreach (IProgramDeclaration programDeclaration in semanticTree.Programs)
            {
                // A program counts as used only if some program configuration's symbol resolves to
                // that exact declaration; otherwise a warning with DiagnosticCodes.None is issued.
                if (!configuration.ProgramConfigurations.Any(
                        c => c.Program.Declaration.Equals(programDeclaration)))
                {
                    diagnosticTarget.ReportWarning(
                        programDeclaration.Symbol.Location,
                        DiagnosticCodes.None,
                        DeclarationKind.Program.Stringify() + " '" + programDeclaration.FullyQualifiedName
                                                        + "' is unused.");
                }
            }
        }

        private static void CheckProgramAccess(IProgramConfigurationDeclaration progConf,
            ISemanticDiagnosticTarget diagnosticTarget)
        {
            EVRARO.ST.Semantic.Symbols.ISymbol symbol = progConf.Program;
            // An unresolved program reference produces no diagnostic here.
            if (!symbol.IsDefined)
            {
                return;
            }

            // The reference is valid only when it resolves to a program declaration; any other
            // kind gets an error plus a related message at the actual declaration.
            if (symbol.Declaration is IProgramDeclaration)
            {
                return;
            }

            string prog = DeclarationKind.Program.Stringify();
            diagnosticTarget
               .BuildErrorWithRelated(
                    symbol.Location, DiagnosticCodes.UnsupportedType,
                    "'{0}' is no {1} declaration.".With(symbol.Name, prog))
               .AddRelatedMessage(symbol.Declaration.Location,
                    "Cannot use {0} '{1}' as {2}.".With(
                        symbol.Declaration.Kind.Stringify(), symbol.Declaration.FullyQualifiedName,
                        prog))
               .Report();
        }

        private static void CheckNumberOfTasks(
            ISemanticTree semanticTree, ISemanticDiagnosticTarget diagnosticTarget)
        {
            foreach (IConfigurationDeclaration config in semanticTree.Configurations)
            {
                // Tasks whose Type is null are skipped, and a task counts only when its type's
                // fully qualified name is exactly "DefaultIntervalTask".
                int numberOfIntervalTasks = config.TaskConfigurations
                                                  .Count(t => t.Type != null
                                                              && t.Type.FullyQualifiedName
                                                                  .Equals("DefaultIntervalTask"));

                if (numberOfIntervalTasks > MaxNumberOfAllowedIntervalTasks)
                {
                    diagnosticTarget.ReportError(
                        config.Symbol.Location,
                        DiagnosticCodes.TooManyIntervalTasks,
                        DeclarationKind.Configuration.Stringify() + " '" + config.Symbol.Name +
                        "' contains too many Interval Tasks " +
                        "(allowed: {0}, actual: {1})."
                           .With(MaxNumberOfAllowedIntervalTasks, numberOfIntervalTasks));
                }
            }
        }
    }
}
