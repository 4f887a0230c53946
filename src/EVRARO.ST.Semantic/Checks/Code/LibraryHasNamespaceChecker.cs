/*
 * Checks that a library's semantic tree puts its contents inside namespaces. It reports one error
 * with no location if no namespace sits directly in the global scope. It also reports one error
 * for each function or named type declared directly in the global scope. A caller hands the whole
 * tree to Check instead of registering a visitor.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;
using System.Linq;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal class LibraryHasNamespaceChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public void Check([NotNull] ISemanticTree tree)
        {
            // Only namespaces whose containing scope is the global scope count, so nested
            // namespaces alone do not satisfy the rule. Distinct does not change whether the count
            // is zero.
            if (tree.Namespaces.Where(ns => ns.ContainingScope.Equals(tree.GlobalScope)).Distinct().ToArray().Length == 0)
            {
                ReportNamespaceViolation(Location.None);
            }

            // Cast lets functions and named types be walked as one sequence of IDeclaration.
            foreach (var declaration in tree.Functions.Cast<IDeclaration>().Concat(tree.NamedTypes))
            {
                if (declaration.ContainingScope.Equals(tree.GlobalScope))
                {
                    ReportNotInNamespace(declaration);
                }
            }
        }

        public LibraryHasNamespaceChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        private void ReportNamespaceViolation([NotNull] Location loc)
        {
            DiagnosticTarget.ReportError(loc, DiagnosticCodes.NotAllowedAddress,
                $"A library must contain at least one top level namespace.");
        }

        private void ReportNotInNamespace([NotNull] IDeclaration declaration)
        {
            // The error points at the declaration's symbol location and names its kind and name.
            DiagnosticTarget.ReportError(declaration.Symbol.Location, DiagnosticCodes.NotAllowedAddress,
                $"The {declaration.Kind.Stringify()} '{declaration.Name}' must be declared inside a namespace.");
        }
    }
}
