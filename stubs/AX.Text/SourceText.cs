// Stand-in for AX.Text.SourceText of the outside library AX.Text, which can't be had.
using System;
using System.Collections.Generic;

namespace AX.Text
{
    /// <summary>
    /// The text of one source file with its file name.
    /// </summary>
    public sealed class SourceText
    {
        private readonly string text;
        private readonly List<int> lineStarts = new List<int> { 0 };

        public SourceText(string text, string filename)
        {
            this.text = text ?? throw new ArgumentNullException(nameof(text));
            this.Filename = filename;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n') this.lineStarts.Add(i + 1);
            }
        }

        public string Filename { get; }

        public int Length => this.text.Length;

        public string ToString(TextSpan span) => this.text.Substring(span.Start, span.Length);

        public override string ToString() => this.text;

        /// <summary>
        /// Zero-based line and column of a position.
        /// </summary>
        public LinePosition GetLinePosition(int position)
        {
            int line = this.lineStarts.BinarySearch(position);
            if (line < 0) line = ~line - 1;
            return new LinePosition(line, position - this.lineStarts[line]);
        }
    }
}
