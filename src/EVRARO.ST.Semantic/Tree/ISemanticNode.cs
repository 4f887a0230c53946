/*
 * The base of every semantic tree node: its source location, its direct children and all its
 * descendants as sequences with no nulls, and Accept, which passes a visitor and context data of
 * type T.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using AX.Text;

namespace EVRARO.ST.Semantic.Tree
{
    [PublicAPI]
    public interface ISemanticNode
    {
        Location        Location        { get; }
        [NotNull, ItemNotNull]
        IEnumerable<ISemanticNode> ChildNodes { get; }

        ///<summary>Don't forget to include also all the grand-grand-...-children</summary>
        [NotNull, ItemNotNull]
        IEnumerable<ISemanticNode> GetDescendentNodes();

        void Accept<T>([NotNull] ISemanticNodeVisitor<T> visitor, T data);
    }
}
