/*
 * Collects related location and message pairs for a diagnostic and submits them with Report, and
 * AddRelatedMessage returns a builder so calls can be chained.
 */
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic
{
    [PublicAPI]
    public interface IRelatedDiagnosticBuilder
    {
        [NotNull]
        IRelatedDiagnosticBuilder AddRelatedMessage(   [NotNull] Location location, [NotNull] [LocalizationRequired]string message);

        void Report();
    }
}
