// Stand-in for the node base class of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using System.Linq;
using AX.Text;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// Base of all node classes.
    /// </summary>
    public abstract class SyntaxNode : ISyntaxNode
    {
        protected SyntaxNode(int syntaxKind)
        {
            this.SyntaxKind = syntaxKind;
        }

        public Location Location { get; internal set; } = Location.None;

        public bool HasError { get; internal set; }

        public int SyntaxKind { get; }

        public IEnumerable<ISyntaxNode> ChildNodes => this.GetChildren().Where(n => n != null);

        public abstract void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data);

        /// <summary>
        /// The node-typed members in source order; nulls are dropped by <see cref="ChildNodes"/>.
        /// </summary>
        protected abstract IEnumerable<ISyntaxNode> GetChildren();

        /// <summary>
        /// Flattens single nodes and node lists into one sequence, skipping what is absent.
        /// </summary>
        protected static IEnumerable<ISyntaxNode> Collect(params object[] members)
        {
            foreach (var member in members)
            {
                switch (member)
                {
                    case ISyntaxNode node:
                        yield return node;
                        break;
                    case IEnumerable<ISyntaxNode> nodes:
                        foreach (var node in nodes)
                        {
                            if (node != null) yield return node;
                        }

                        break;
                }
            }
        }
    }
}
