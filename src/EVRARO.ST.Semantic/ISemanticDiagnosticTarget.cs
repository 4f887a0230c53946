/*
 * Sink that semantic checks report to at three severities: error, warning and hint. Each report
 * carries a non-null source Location, a diagnostic code and a non-null message marked for
 * localization.
 */
namespace EVRARO.ST.Semantic
{
    using AX.Text;
    using AX.Text.Diagnostics;

    using JetBrains.Annotations;

    [PublicAPI]
    public interface ISemanticDiagnosticTarget
    {
        void ReportError([NotNull] Location location, string diagnosticCode, [NotNull] [LocalizationRequired] string message);

        void ReportWarning([NotNull] Location location, string diagnosticCode, [NotNull] [LocalizationRequired] string message);

        void ReportHint([NotNull] Location location, string diagnosticCode, [NotNull] [LocalizationRequired] string message);

        /// <summary>
        /// Error variant that returns a non-null IRelatedDiagnosticBuilder instead of returning
        /// nothing.
        /// </summary>
        [NotNull]
        IRelatedDiagnosticBuilder BuildErrorWithRelated([NotNull] Location location, string diagnosticCode, [NotNull] [LocalizationRequired] string message);
    }
}
