using System;
using System.Diagnostics;
using System.Linq;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Pragmas
{
    [DebuggerDisplay("PRAGMA {" + nameof(Content) + "}")]
    internal class Pragma : SemanticNode, IPragma
    {
        /// <summary>
        /// Content is kept verbatim. Null throws, while an empty string is accepted.
        /// </summary>
        internal Pragma([NotNull] string content, [NotNull] Location location)
            : base(location)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public string Content { get; }

        public override System.Collections.Generic.IEnumerable<ISemanticNode> ChildNodes => Enumerable.Empty<ISemanticNode>();

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
