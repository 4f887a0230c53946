/*
 * Forms the root node for the semantic tree of one named source, wrapping that source's global
 * namespace. The node takes its location from the namespace, has the namespace as its only child,
 * and displays itself as the source name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class PartialSemanticTree : SemanticNode, IPartialSemanticTree
    {
        /// <summary>
        /// globalNamespace must not be null, because its Location is read in the base constructor
        /// call before either property is set.
        /// </summary>
        public PartialSemanticTree(
            [NotNull] string sourceName,
            [NotNull] INamespaceDeclaration globalNamespace)
            : base(globalNamespace.Location)
        {
            SourceName = sourceName;
            GlobalNamespace = globalNamespace;
        }

        [NotNull]
        public INamespaceDeclaration GlobalNamespace { get; }

        public string SourceName { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return GlobalNamespace;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        [ExcludeFromCodeCoverage]
        public override string ToString() => SourceName.ToString();
    }
}
