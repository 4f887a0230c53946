/*
 * Checks the FINAL and OVERRIDE modifiers on each method declaration. A private FINAL method gets
 * a surplus-FINAL error. The method is then matched against the methods of its class's extended
 * types. If a match exists, a missing OVERRIDE is an error, and with OVERRIDE present, overriding
 * a FINAL method is an error. If no match exists, OVERRIDE is surplus, and any error is dropped
 * when the method's symbol has no location.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using System.Linq;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal class MethodModifiersChecker : ISemanticChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public MethodModifiersChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<IMethodDeclaration>(t => CheckSingleDeclaration(t));
        }

        private void CheckSingleDeclaration(IMethodDeclaration method)
        {
            if (method.MethodModifiers.HasFlag(MethodModifiers.Final) && method.AccessModifier == AccessModifier.Private)
            {
                ReportError(method.Symbol, "Surplus FINAL keyword, since private methods cannot be overridden anyway.",
                    DiagnosticCodes.SurplusFinal);
            }

            // Is this method overriding another method?
            var extendedTypeMethod = method.ContainingClass.GetMethodsFromExtendedTypes().FirstOrDefault(method.IsOverrideOf);
            // Only the first method that IsOverrideOf matches, in the order the extended types
            // supply them, is taken. Its FINAL flag is the only one checked.
            if (extendedTypeMethod != null)
            {
                // The two errors exclude each other. A method that lacks OVERRIDE and matches a
                // FINAL method gets only the missing-OVERRIDE error.
                if (!method.MethodModifiers.HasFlag(MethodModifiers.Override))
                {
                    ReportError(method.Symbol, "Missing OVERRIDE keyword.", DiagnosticCodes.MissingOverride);
                }
                else if (extendedTypeMethod.MethodModifiers.HasFlag(MethodModifiers.Final))
                {
                    ReportError(method.Symbol, $"Cannot override a FINAL {DeclarationKind.Method.Stringify()}.", DiagnosticCodes.FinalMethodOverridden);
                }
            }
            // OVERRIDE should be used if and only if the method really overrides something.
            else if (method.MethodModifiers.HasFlag(MethodModifiers.Override))
            {
                ReportError(method.Symbol, "Surplus OVERRIDE keyword.", DiagnosticCodes.SurplusOverride);
            }
        }

        private void ReportError(ISymbol symbol, string msg, string diagnosticCode)
        {
            // A symbol at Location.None produces no error at all, so declarations without a source
            // position stay silent.
            if (symbol.Location != Location.None)
            {
                DiagnosticTarget.ReportError(symbol.Location, diagnosticCode, msg);
            }
        }
    }
}
