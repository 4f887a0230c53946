/*
 * Contract for an analyzer that inspects a Compilation and reports each problem it finds by
 * passing a Diagnostic to the supplied callback.
 */
namespace EVRARO.ST.Semantic.Analyzer
{
    using System;

    using AX.Text;
    using AX.Text.Analyzer;
    using AX.Text.Diagnostics;

    using JetBrains.Annotations;

    
    [PublicAPI]
    public interface ISemanticAnalyzer : IAnalyzer
    {
        void Analyze([NotNull] Compilation compilation, [NotNull] Action<Diagnostic> addDiagnosticFunc);
    }
}
