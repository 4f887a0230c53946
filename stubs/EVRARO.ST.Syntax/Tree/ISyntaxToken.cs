// Stand-in for EVRARO.ST.Syntax.Tree.ISyntaxToken of the outside library EVRARO.ST.Syntax, which can't be had.

using AX.Text;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A token of the source: keyword, identifier, operator or literal. An optional token that is absent is null.
    /// </summary>
    public interface ISyntaxToken
    {
        /// <summary>
        /// The exact source spelling of the token.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The kind of the token, a constant of <see cref="Tree.SyntaxKind"/> or <see cref="IecSyntaxKind"/>.
        /// </summary>
        int SyntaxKind { get; }

        /// <summary>
        /// The source span of the token.
        /// </summary>
        Location Location { get; }
    }
}
