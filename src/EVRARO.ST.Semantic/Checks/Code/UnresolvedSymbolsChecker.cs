/*
 * Walks a semantic tree from its root and reports each symbol that is not defined. A symbol whose
 * declaration is ambiguous goes to an ambiguity handler, which is passed down the visitor as its
 * data argument. Every other undefined symbol is reported as an unresolved name. The outer class
 * owns the diagnostic target and a default handler, which builds one error with a related message
 * per candidate declaration. The nested visitor does the traversal and decides which subtrees to
 * skip, to cut short, or to visit with a different handler.
 */
using System;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Checks on symbols referenced by identifiers.
    /// </summary>
    /// 
    /// <remarks>
    /// The errors checked by the UnresolvedSymbolsChecker are the following ( the error codes are
    /// placed within the square brackets at the beginning of the brief description )
    /// 
    /// [C0491] Unresolved name.
    /// 
    /// Triggered by: 
    /// 
    ///  * variable declaration
    ///  * methods
    ///  * identifiers
    /// 
    /// Conditions: 
    /// 
    /// the symbol:
    ///  * has no definition
    ///  * not resolved by reference
    /// </remarks>
    internal class UnresolvedSymbolsChecker
    {
        /// <summary>
        /// The handler receives the unresolved symbol and its ambiguous declaration. Callers can
        /// swap it per subtree to change how ambiguity is reported.
        /// </summary>
        private delegate void AmbiguityHandler([NotNull] ISymbol symbol,[NotNull] IAmbiguousDeclaration declaration);
        
        /// <summary>
        /// The visitor is created once in the constructor and reused by every Check call.
        /// </summary>
        private readonly SymbolsVisitor symbolsVisitor;

        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }
        [NotNull]
        private AmbiguityHandler DefaultHandler { get; }

        public UnresolvedSymbolsChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
            symbolsVisitor = new SymbolsVisitor(DiagnosticTarget);
            // The method group becomes one delegate instance here, and every Check call passes
            // that same instance down the walk.
            DefaultHandler = DefaultAmbiguityHandler;
        }

        public void Check([NotNull] ISemanticTree semanticTree)
        {
            semanticTree.GetRoot().Accept(symbolsVisitor, DefaultHandler);
        }

        /// <summary>
        /// Example: a symbol x with two candidate declarations produces one error at x and two
        /// related messages, one for each declaration.
        /// </summary>
        private void DefaultAmbiguityHandler([NotNull] ISymbol symbol, [NotNull] IAmbiguousDeclaration ambiguousDeclaration)
        {
            var message = "'" + symbol.Name + "' is an ambiguous reference.";
            var builder = DiagnosticTarget.BuildErrorWithRelated(symbol.Location, DiagnosticCodes.AmbiguousDeclaration, message);
            foreach (IDeclaration declaration in ambiguousDeclaration.Declarations)
            {
                builder.AddRelatedMessage(declaration.Location, "Ambiguous reference: '" + declaration.Symbol.Name + "'");
            }

            builder.Report();
        }

        private class SymbolsVisitor : SemanticNodeVisitorBase<AmbiguityHandler>
        {
            [NotNull]
            private ISemanticDiagnosticTarget DiagnosticTarget { get; }

            public SymbolsVisitor([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
            {
                DiagnosticTarget = diagnosticTarget;
            }

            /// <summary>
            /// Children are visited in order. The first child symbol that fails CheckSymbol stops
            /// the loop, so later children of this type access are neither checked nor visited. At
            /// most one unresolved symbol is reported per type access.
            /// </summary>
            public override void Visit(ISemanticTypeAccess typeAccess, AmbiguityHandler ambiguityHandler)
            {
                foreach (var childNode in typeAccess.ChildNodes)
                {
                    if (childNode is ISymbol symbol)
                    {
                        if (!CheckSymbol(symbol, ambiguityHandler))
                        {
                            return;
                        }
                    }

                    childNode.Accept(this, ambiguityHandler);
                }
            }

            public override void Visit(IVariableDeclaration variableDeclaration, AmbiguityHandler ambiguityHandler)
            {
                // Variables in the RETURN and THIS sections are skipped entirely, including their
                // children.
                if (variableDeclaration.Section == Section.Return || variableDeclaration.Section == Section.This)
                {
                    return;
                }

                base.Visit(variableDeclaration, ambiguityHandler);
            }

            public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, AmbiguityHandler ambiguityHandler)
            {
                // The left side is visited first so that its type is settled. The member is
                // checked only when that type is defined, so a member of an unresolved left side
                // gets no error of its own.
                memberAccessExpression.Lhs.Accept(this, ambiguityHandler);
                
                if (memberAccessExpression.Lhs.Type.Kind != DeclarationKind.Undefined)
                {
                    memberAccessExpression.Member.Accept(this, ambiguityHandler);
                }

                // When the left side is an identifier naming a namespace, the member is visited
                // even if the left side's type is undefined.
                if (memberAccessExpression.Lhs is ISemanticIdentifierAccess identifierAccess && identifierAccess.AccessedSymbol.Declaration is INamespaceDeclaration)
                {
                    memberAccessExpression.Member.Accept(this, ambiguityHandler);
                }
            }

            public override void Visit(ISemanticUnaryExpression unaryExpression, AmbiguityHandler data)
            {
                // The operand of a NameOf expression is not visited, so symbols inside it are
                // never reported as unresolved.
                if (unaryExpression.Kind != SemanticUnaryExpressionKind.NameOf)
                {
                    base.Visit(unaryExpression, data);
                }
            }

            public override void Visit(ISemanticCallExpression call, AmbiguityHandler ambiguityHandler)
            {
                // The callee is visited with a handler that does nothing. An ambiguous callee name
                // reports nothing here, but a callee name that is simply unresolved is still
                // reported by CheckSymbol.
                call.Callee.Accept(this, (symbol, declaration) =>
                {
                });

                // Arguments are visited with the handler the call itself received.
                VisitArguments(call.ParameterList, ambiguityHandler);
            }

            public override void Visit(ISymbol symbol, AmbiguityHandler ambiguityHandler)
            {
                CheckSymbol(symbol, ambiguityHandler);
            }

            private void VisitArguments([NotNull] ISemanticParameterList parameterList, [NotNull] AmbiguityHandler ambiguityHandler)
            {
                foreach (var argument in parameterList)
                {
                    argument.Argument.Accept(this, ambiguityHandler);
                }
            }

            /// <summary>
            /// Returns true only for a defined symbol. Ambiguous and unresolved symbols both return
            /// false after being reported, and callers use that result to stop visiting further.
            /// </summary>
            private bool CheckSymbol([NotNull] ISymbol symbol, [NotNull] AmbiguityHandler ambiguityHandler)
            {
                if (symbol.IsDefined)
                {
                    return true;
                }
                if (symbol.Declaration is IAmbiguousDeclaration ambiguousDeclaration)
                {
                    ambiguityHandler(symbol, ambiguousDeclaration);
                }
                else
                {
                    DiagnosticTarget.ReportError(
                        symbol.Location,
                        DiagnosticCodes.UnresolvedName,
                        "'" + symbol.Name + "' does not exist or is invalid in current context.");
                }
                return false;
            }
        }
    }
}
