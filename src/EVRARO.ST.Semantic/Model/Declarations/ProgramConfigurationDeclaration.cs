/*
 * Semantic model node for a program configuration, which binds a program symbol to an optional
 * task symbol under its own declaration symbol. It exposes these symbols as child nodes for tree
 * walks and sends visitors to the overload for this type.
 */
using System.Collections.Generic;
using AX.Text;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations
{
    [System.Diagnostics.DebuggerDisplay("PROGRAM {Name} WITH {Task.Name} : {Program.Name}")]
    internal sealed class ProgramConfigurationDeclaration : Declaration, IProgramConfigurationDeclaration
    {
        internal ProgramConfigurationDeclaration([NotNull] IScope scope, [NotNull] ISymbol symbol, [NotNull] Location declarationLocation, 
            [NotNull] ISymbol program, [CanBeNull] ISymbol task, [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null) 
            : base(scope, symbol, declarationLocation, pragmas)
        {
            Program = program;
            Task = task;
        }

        public ISymbol Program { get; }
        public ISymbol Task { get; }

        public override DeclarationKind Kind => DeclarationKind.ProgramConfiguration;

        /// <summary>
        /// Requires the parent of the containing scope to be a namespace declaration; any other
        /// parent makes this cast throw InvalidCastException.
        /// </summary>
        public override INamespaceDeclaration ContainingNamespace => (INamespaceDeclaration) ContainingScope.Parent;
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return Symbol;
                yield return Program;
                // Task may be null, so children are Symbol, then Program, then Task only when one
                // was given.
                if (Task != null)
                {
                    yield return Task;
                }
            } 
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => 
            visitor.Visit(this, data);
    }
}
