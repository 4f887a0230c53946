// Stand-in for EVRARO.ST.Syntax.Tree.ISyntaxNode of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using AX.Text;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A node of a syntax tree.
    /// </summary>
    public interface ISyntaxNode
    {
        /// <summary>
        /// The source span of the node, from its first to its last token.
        /// </summary>
        Location Location { get; }

        /// <summary>
        /// True when a syntax error was found in this node itself (errors of the children are reported by the children).
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// The child nodes that are present, in source order; never contains null.
        /// </summary>
        IEnumerable<ISyntaxNode> ChildNodes { get; }

        /// <summary>
        /// The kind of the node, one of the node constants of <see cref="Tree.SyntaxKind"/>.
        /// </summary>
        int SyntaxKind { get; }

        /// <summary>
        /// Calls the <c>Accept</c> overload of <paramref name="visitor"/> that belongs to the node's interface.
        /// </summary>
        void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data);
    }
}
