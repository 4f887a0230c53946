using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;
using System;
using System.Linq;

namespace EVRARO.ST.Semantic.Checks
{
    [ExcludeFromCodeCoverage]
    internal sealed class LanguageFeatureChecker : ISemanticChecker
    {
        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        private FeatureFlags FeatureFlags { get; }

        public LanguageFeatureChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget, FeatureFlags featureFlags)
        {
            DiagnosticTarget = diagnosticTarget;
            FeatureFlags = featureFlags;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<ISemanticAsmStatement>(s =>
            {
                ReportUnsupportedLanguageFeature(s, FeatureFlags.Asm, "Assembler");
            });

            csnv.AddVisitingMethod<IFunctionDeclaration>(p =>
            {
                // Only functions marked extern are checked; other function declarations pass
                // without a report.
                if (p.IsExtern)
                    ReportUnsupportedLanguageFeature(p, FeatureFlags.ExternFunctions, "Extern functions");
            });

            csnv.AddVisitingMethod<ISemanticUnsafeAssignmentInstruction>(ua =>
            {
                ReportUnsupportedLanguageFeature(ua, FeatureFlags.UnsafeAssignment, "Unsafe assignment");
            });

            csnv.AddVisitingMethod<IVariableDeclaration>(v =>
            {
                if (v.Pragmas.Count == 0)
                    return;

                IPragma ioPragma = v.Pragmas.FirstOrDefault(p => p.Content.Equals("io", StringComparison.OrdinalIgnoreCase));

                if (ioPragma != null)
                    ReportUnsupportedLanguageFeature(ioPragma, FeatureFlags.SymbolicIo, "Symbolic IO access");
            });
        }

        private void ReportUnsupportedLanguageFeature(
            [NotNull] ISemanticNode semanticNode, FeatureFlags flag, [NotNull] string featureName)
        {
            // HasFlag is true only when every bit of flag is also set in the stored flags, so a
            // feature flag made of several bits needs all of them enabled.
            if (!FeatureFlags.HasFlag(flag))
            {
                DiagnosticTarget.ReportError(semanticNode.Location, DiagnosticCodes.UnsupportedType,
                    $"Unsupported language feature '{featureName}' ({flag}).");
            }
        }
    }
}
