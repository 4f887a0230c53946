// Stand-in for the line and column types of the outside library AX.Text, which can't be had.
namespace AX.Text
{
    /// <summary>
    /// Zero-based line and column in a source text.
    /// </summary>
    public readonly struct LinePosition
    {
        public LinePosition(int line, int character)
        {
            this.Line = line;
            this.Character = character;
        }

        public int Line { get; }

        public int Character { get; }
    }

    /// <summary>
    /// The file of a location with its first line and column.
    /// </summary>
    public readonly struct FileLinePositionSpan
    {
        public FileLinePositionSpan(string filename, LinePosition start)
        {
            this.Filename = filename;
            this.StartLinePosition = start;
        }

        public string Filename { get; }

        public LinePosition StartLinePosition { get; }

        public override string ToString() => $"{this.Filename}({this.StartLinePosition.Line + 1},{this.StartLinePosition.Character + 1})";
    }
}
