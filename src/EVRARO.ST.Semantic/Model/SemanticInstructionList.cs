/*
 * Holds an ordered collection of instructions as a semantic node that is itself enumerable, so the
 * node serves as its own child sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticInstructionList : SemanticNode, ISemanticInstructionList
    {
        private IReadOnlyCollection<ISemanticInstruction> Instructions { get; }

        public SemanticInstructionList([NotNull] [ItemNotNull] IReadOnlyCollection<ISemanticInstruction> instructions, [NotNull] Location location)
            : base(location)
        {
            Instructions = instructions ?? throw new ArgumentNullException(nameof(instructions));
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }

        /// <summary>
        /// One shared instance with no instructions and Location.None, returned on every access.
        /// </summary>
        public static ISemanticInstructionList Empty { get; } = new SemanticInstructionList(Array.Empty<ISemanticInstruction>(), Location.None);

        public IEnumerator<ISemanticInstruction> GetEnumerator() => Instructions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// ChildNodes returns the node itself, so walking the children enumerates the instructions
        /// in their stored order.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes => this;
    }
}
