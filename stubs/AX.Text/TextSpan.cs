// Stand-in for AX.Text.TextSpan of the outside library AX.Text, which can't be had.
using System;

namespace AX.Text
{
    /// <summary>
    /// A span of characters in a source text: its start position and its length.
    /// </summary>
    public readonly struct TextSpan : IEquatable<TextSpan>
    {
        public TextSpan(int start, int length)
        {
            if (start < 0) throw new ArgumentOutOfRangeException(nameof(start));
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            this.Start = start;
            this.Length = length;
        }

        public int Start { get; }

        public int Length { get; }

        public int End => this.Start + this.Length;

        /// <summary>
        /// True when the position lies in the span or right at its end.
        /// </summary>
        public bool IntersectsWith(int position)
        {
            return position >= this.Start && position <= this.End;
        }

        public bool Equals(TextSpan other) => this.Start == other.Start && this.Length == other.Length;

        public override int GetHashCode() => (this.Start * 397) ^ this.Length;
    }
}
