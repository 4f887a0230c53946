// Stand-in for AX.Text.Location of the outside library AX.Text, which can't be had.
namespace AX.Text
{
    /// <summary>
    /// Where a node, a declaration or a diagnostic stands.
    /// </summary>
    public abstract class Location
    {
        /// <summary>
        /// The location of what has no place in a source.
        /// </summary>
        public static Location None { get; } = new NoLocation();

        public virtual bool IsInSource => false;

        public virtual TextSpan Span => default(TextSpan);

        public virtual FileLinePositionSpan GetLineSpan() => default(FileLinePositionSpan);

        public virtual string GetText() => string.Empty;

        public virtual string GetDebuggerDisplay() => this.ToString();

        private sealed class NoLocation : Location
        {
            public override string ToString() => "None";
        }
    }

    /// <summary>
    /// A span of a source text.
    /// </summary>
    public sealed class SourceLocation : Location
    {
        public SourceLocation(SourceText sourceText, TextSpan span)
        {
            this.SourceText = sourceText;
            this.Span = span;
        }

        public SourceText SourceText { get; }

        public override bool IsInSource => true;

        public override TextSpan Span { get; }

        public override FileLinePositionSpan GetLineSpan()
        {
            return new FileLinePositionSpan(
                this.SourceText.Filename,
                this.SourceText.GetLinePosition(this.Span.Start));
        }

        public override string GetText() => this.SourceText.ToString(this.Span);

        public override bool Equals(object obj)
        {
            return obj is SourceLocation other && other.SourceText == this.SourceText && other.Span.Equals(this.Span);
        }

        public override int GetHashCode() => this.Span.GetHashCode();

        public override string ToString() => this.GetLineSpan().ToString();
    }
}
