// Stand-in for the token class of the outside library EVRARO.ST.Syntax, which can't be had.

using AX.Text;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A token of the source.
    /// </summary>
    public sealed class SyntaxToken : ISyntaxToken
    {
        public SyntaxToken(int syntaxKind, string text, Location location)
        {
            this.SyntaxKind = syntaxKind;
            this.Text = text;
            this.Location = location ?? Location.None;
        }

        public string Text { get; }

        public int SyntaxKind { get; }

        public Location Location { get; }
    }
}
