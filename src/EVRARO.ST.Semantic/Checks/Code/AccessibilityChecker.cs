/*
 * Reports every identifier or type reference whose symbol is not accessible from where it is used.
 * Check walks the semantic tree from its root with a visitor that carries a ContextData pair: the
 * innermost declaration scope and the enclosing namespace. Each scope-owning declaration replaces
 * the scope before descending, and only namespaces replace the namespace. At each identifier or
 * type access, AccessibilityEvaluator.IsAccessibleInContext judges the symbol against the current
 * pair, and any failure becomes an InvalidAccess error on the diagnostic target.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal sealed class AccessibilityChecker
    {
        /// <summary>
        /// Nothing is stored between nodes; the context is passed down as an argument, so sibling
        /// declarations never see each other's scope.
        /// </summary>
        private sealed class AccessibilityCheckerVisitor : SemanticNodeVisitorBase<ContextData>
        {
            private ISemanticDiagnosticTarget DiagnosticTarget { get; }

            public AccessibilityCheckerVisitor([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
            {
                DiagnosticTarget = diagnosticTarget;
            }

            /// <summary>
            /// A namespace serves as both the local scope and the local namespace for everything
            /// declared inside it.
            /// </summary>
            public override void Visit([NotNull] INamespaceDeclaration namespaceDeclaration,
                                       ContextData contextData)
            {
                base.Visit(namespaceDeclaration,
                    new ContextData(namespaceDeclaration.LocalScope, namespaceDeclaration));
            }

            /// <summary>
            /// Class, interface, function, function block, program and method visits all follow
            /// this pattern: the declaration's own scope becomes current, while the namespace from
            /// the enclosing context is kept.
            /// </summary>
            public override void Visit([NotNull] IClassDeclaration classDeclaration, ContextData contextData)
            {
                base.Visit(classDeclaration,
                    new ContextData(classDeclaration.LocalScope, contextData.LocalNamespace));
            }

            public override void Visit([NotNull] IInterfaceDeclaration interfaceDeclaration,
                                       ContextData contextData)
            {
                base.Visit(interfaceDeclaration,
                    new ContextData(interfaceDeclaration.LocalScope, contextData.LocalNamespace));
            }

            public override void Visit([NotNull] IFunctionDeclaration functionDeclaration,
                                       ContextData contextData)
            {
                base.Visit(functionDeclaration,
                    new ContextData(functionDeclaration.LocalScope, contextData.LocalNamespace));
            }

            public override void Visit([NotNull] IFunctionBlockDeclaration functionBlockDeclaration,
                                       ContextData contextData)
            {
                base.Visit(functionBlockDeclaration,
                    new ContextData(functionBlockDeclaration.LocalScope, contextData.LocalNamespace));
            }

            public override void Visit([NotNull] IProgramDeclaration programDeclaration,
                                       ContextData contextData)
            {
                base.Visit(programDeclaration,
                    new ContextData(programDeclaration.LocalScope, contextData.LocalNamespace));
            }

            /// <summary>
            /// Only the task reference is visited, with the caller's context unchanged, and base is
            /// not called, so no other child of the task configuration is checked by this visitor.
            /// </summary>
            public override void Visit([NotNull] ITaskConfigurationDeclaration taskConfigurationDeclaration,
                                       ContextData contextData)
            {
                taskConfigurationDeclaration.Task.Accept(this, contextData);
            }

            public override void Visit([NotNull] IMethodDeclaration methodDeclaration,
                                       ContextData contextData)
            {
                base.Visit(methodDeclaration,
                    new ContextData(methodDeclaration.LocalScope, contextData.LocalNamespace));
            }

            /// <summary>
            /// Base is not called here, so nodes nested under an identifier access are not visited
            /// by this checker.
            /// </summary>
            public override void Visit([NotNull] ISemanticIdentifierAccess identifierAccess,
                                       ContextData contextData)
            {
                if (!AccessibilityEvaluator.IsAccessibleInContext(identifierAccess.AccessedSymbol,
                    contextData))
                {
                    ReportInaccessibleSymbolError(identifierAccess.AccessedSymbol);
                }
            }

            /// <summary>
            /// Unlike identifier access, the check happens first and then the visitor descends, so
            /// nested type accesses are checked too.
            /// </summary>
            public override void Visit([NotNull] ISemanticTypeAccess typeAccess, ContextData contextData)
            {
                if (!AccessibilityEvaluator.IsAccessibleInContext(typeAccess.TypeSymbol,
                    contextData))
                {
                    ReportInaccessibleSymbolError(typeAccess.TypeSymbol);
                }

                base.Visit(typeAccess, contextData);
            }

            /// <summary>
            /// The error is placed at the symbol's location, for example "The function 'Foo' cannot
            /// be accessed from this context." when the declaration kind stringifies to "function".
            /// </summary>
            private void ReportInaccessibleSymbolError(ISymbol symbol)
            {
                DiagnosticTarget.ReportError(symbol.Location, DiagnosticCodes.InvalidAccess,
                    "The " + symbol.Declaration.Kind.Stringify() + " '" + symbol.Name +
                    "' cannot be accessed from this context.");
            }
        }

        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public AccessibilityChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void Check([NotNull] ISemanticTree semanticTree)
        {
            AccessibilityCheckerVisitor visitor =
                new AccessibilityCheckerVisitor(DiagnosticTarget);
            // The walk starts with a default context, so nodes above the first namespace or
            // scope-owning declaration see default scope and namespace values.
            semanticTree.GetRoot().Accept(visitor, default(ContextData));
        }
    }
}
