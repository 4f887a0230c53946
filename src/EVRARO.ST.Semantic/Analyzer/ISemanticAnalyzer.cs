namespace EVRARO.ST.Semantic.Analyzer
{
    using System;

    using EVRARO.Text;
    using EVRARO.Text.Analyzer;
    using EVRARO.Text.Diagnostics;

    using JetBrains.Annotations;

    
    [PublicAPI]
    public interface ISemanticAnalyzer : IAnalyzer
    {
        void Analyze([NotNull] Compilation compilation, [NotNull] Action<Diagnostic> addDiagnosticFunc);
    }
}
