// Stand-in for AX.Text.Diagnostics of the outside library AX.Text, which can't be had.
using System;
using System.Collections.Generic;

namespace AX.Text.Diagnostics
{
    public enum DiagnosticSeverity
    {
        Error,
        Warning,
        Hint,
    }

    /// <summary>
    /// A further location that explains a diagnostic.
    /// </summary>
    public sealed class DiagnosticRelatedInformation
    {
        public DiagnosticRelatedInformation(Location location, string message)
        {
            this.Location = location;
            this.Message = message;
        }

        public Location Location { get; }

        public string Message { get; }

        /// <summary>
        /// The related message as <c>file(line,col): message</c>, or the message alone when it has no place in a source.
        /// </summary>
        public override string ToString() => $"{Diagnostic.Place(this.Location)}{this.Message}";
    }

    /// <summary>
    /// A message about a place in a source: an error, a warning or a hint.
    /// </summary>
    public sealed class Diagnostic
    {
        public Diagnostic(Location location, string message, DiagnosticSeverity severity, string code)
            : this(location, message, severity, code, Array.Empty<DiagnosticRelatedInformation>())
        {
        }

        public Diagnostic(
            Location location,
            string message,
            DiagnosticSeverity severity,
            string code,
            IReadOnlyList<DiagnosticRelatedInformation> relatedInformation)
        {
            this.Location = location ?? Location.None;
            this.Message = message;
            this.Severity = severity;
            this.Code = code;
            this.RelatedInformation = relatedInformation ?? Array.Empty<DiagnosticRelatedInformation>();
        }

        public Location Location { get; }

        public string Message { get; }

        public DiagnosticSeverity Severity { get; }

        public string Code { get; }

        public IReadOnlyList<DiagnosticRelatedInformation> RelatedInformation { get; }

        /// <summary>
        /// The diagnostic as <c>file(line,col): severity code: message</c>, or <c>severity code: message</c> when it has no place in a source.
        /// </summary>
        public override string ToString()
        {
            return $"{Place(this.Location)}{this.Severity.ToString().ToLowerInvariant()} {this.Code}: {this.Message}";
        }

        /// <summary>
        /// <c>file(line,col): </c> for a location in a source, otherwise nothing.
        /// </summary>
        internal static string Place(Location location) => location.IsInSource ? $"{location.GetLineSpan()}: " : string.Empty;
    }
}
