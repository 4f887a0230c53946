/*
 * Collects semantic diagnostics into a thread-safe bag so checkers can report errors, warnings and
 * hints; hints are dropped unless the options enable them. Errors with related locations are
 * assembled by a nested builder. BuildErrorWithRelated seeds it with the main location and
 * message, and chained AddRelatedMessage calls append further entries. Report then turns the first
 * entry into the diagnostic and the remaining entries into its related information before adding
 * it to the parent's bag.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks
{
    internal sealed class SemanticDiagnosticCollector : ISemanticDiagnosticTarget
    {
        /// <summary>
        /// ConcurrentBag accepts adds from several threads but keeps no order, so readers should
        /// not rely on the sequence in which reports arrived.
        /// </summary>
        public ConcurrentBag<Diagnostic> Diagnostics { get; } = new ConcurrentBag<Diagnostic>();

        private SemanticOptions Options { get; }

        public SemanticDiagnosticCollector(SemanticOptions options)
        {
            Options = options;
        }

        public void ReportError(Location location, string diagnosticCode, string message)
        {
            Diagnostics.Add(new Diagnostic(location, message, DiagnosticSeverity.Error, diagnosticCode));
        }

        public void ReportWarning(Location location, string diagnosticCode, string message)
        {
            Diagnostics.Add(new Diagnostic(location, message, DiagnosticSeverity.Warning, diagnosticCode));
        }

        public void ReportHint(Location location, string diagnosticCode, string message)
        {
            // Hints are filtered here rather than in each checker, so callers can report them
            // unconditionally.
            if (!Options.HasFlag(SemanticOptions.EnableHints))
            {
                return;
            }

            Diagnostics.Add(new Diagnostic(location, message, DiagnosticSeverity.Hint, diagnosticCode));
        }

        public IRelatedDiagnosticBuilder BuildErrorWithRelated(Location location, string diagnosticCode, string message)
        {
            // Nothing is recorded until Report is called on the returned builder.
            return new RelatedMessageBuilder(this, location, diagnosticCode, message);
        }

        private class RelatedMessageBuilder : IRelatedDiagnosticBuilder
        {
            [NotNull]
            private SemanticDiagnosticCollector Parent { get; }

            [NotNull]
            private string DiagnosticCode { get; }

            [NotNull]
            private ICollection<(Location location, string message)> Messages { get; }

            public RelatedMessageBuilder(
                [NotNull] SemanticDiagnosticCollector parent,
                [NotNull] Location mainLocation,
                [NotNull] string diagnosticCode,
                [NotNull] string mainMessage)
            {
                Parent = parent;
                DiagnosticCode = diagnosticCode;

                // The main entry is placed first because AddDiagnostics treats index 0 as the
                // primary message.
                Messages = new List<(Location location, string message)>
                           {
                               (mainLocation, mainMessage),
                           };
            }

            public IRelatedDiagnosticBuilder AddRelatedMessage(
                Location location, string message)
            {
                Messages.Add((location, message));
                // Returning the builder lets related messages be chained before Report.
                return this;
            }

            public void Report()
            {
                // Each call adds a separate diagnostic, so calling Report twice records the error
                // twice.
                AddDiagnostics(Messages, DiagnosticCode);
            }

            private void AddDiagnostics([NotNull] IEnumerable<(Location location, string message)> messages,
                                        string diagnosticCode)
            {
                (Location location, string message)[] entries = messages.ToArray();
                // For entries main, A and B, the diagnostic sits at main with A and B as related
                // information; with no added messages the related array is empty.
                DiagnosticRelatedInformation[] related = entries.Skip(1)
                                                                .Select(l => new DiagnosticRelatedInformation(
                                                                             l.location, l.message))
                                                                .ToArray();
                // Severity is always Error here, whatever the related messages describe.
                Diagnostic diag = new Diagnostic(
                    entries[0].location,
                    entries[0].message,
                    DiagnosticSeverity.Error, diagnosticCode, related);

                Parent.Diagnostics.Add(diag);
            }
        }
    }
}
