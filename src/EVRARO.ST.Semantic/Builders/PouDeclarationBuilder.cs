/*
 * Pairs a POU declaration with the syntax of its code body so that instructions built from that
 * syntax can be attached later. SetInstructions returns the builder for chaining, and Build hands
 * back the same declaration object.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;
namespace EVRARO.ST.Semantic.Builders
{
    internal class PouDeclarationBuilder
    {
        [NotNull]
        private PouDeclaration PouDeclaration { get; }

        public PouDeclarationBuilder([NotNull] PouDeclaration pouDeclaration, [NotNull] ICodeBodySyntax codeBodySyntax)
        {
            PouDeclaration = pouDeclaration;
            this.CodeBodySyntax = codeBodySyntax;
        }

        [NotNull]
        public ICodeBodySyntax CodeBodySyntax { get; }

        /// <summary>
        /// The declaration itself serves as the local scope, so lookups through this property go to
        /// the POU declaration.
        /// </summary>
        [NotNull]
        public IScope LocalScope => PouDeclaration;

        public PouDeclarationBuilder SetInstructions([NotNull] ISemanticInstructionList instructionList)
        {
            // This overwrites any instructions set earlier on the same declaration.
            PouDeclaration.Instructions = instructionList;
            return this;
        }

        public IPouDeclaration Build()
        {
            return PouDeclaration;
        }
    }
}
