/*
 * Semantic model node for a PROGRAM declaration: shared behaviour comes from PouDeclaration, which
 * is given DeclarationKind.Program.
 */
using System.Collections.Generic;
using AX.Text;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [System.Diagnostics.DebuggerDisplay("PROGRAM {Name}")]
    internal sealed class ProgramDeclaration : PouDeclaration, IProgramDeclaration
    {
        internal ProgramDeclaration([NotNull] IScope scope, [NotNull] ISymbol symbol, [NotNull] Location declarationLocation, 
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null) : 
            base(scope, symbol, declarationLocation, DeclarationKind.Program, pragmas)
        {
        }

        /// <summary>
        /// Double dispatch: the call resolves to the visitor overload for this program declaration
        /// type.
        /// </summary>
        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => 
            visitor.Visit(this, data);
    }
}
