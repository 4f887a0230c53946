/*
 * Runs semantic checks over a semantic tree and reports findings to a diagnostic target.
 * CheckSemantic first runs checkers that inspect the tree on their own, then chooses library or
 * configuration checks from the options. The remaining checkers come from a lazy iterator, each
 * registers its check on one shared visitor, and a single walk from the tree root then drives them
 * all.
 */
using EVRARO.ST.Semantic.Checks.Code;
using EVRARO.ST.Semantic.Checks.Code.Literals;
using EVRARO.ST.Semantic.Checks.Config;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace EVRARO.ST.Semantic.Checks
{
    internal class SemanticCheckFactory
    {
        /// <summary>
        /// Feature flags reach only the language-feature checker, while options choose between
        /// library and configuration checks and add optional tree-walking checkers.
        /// </summary>
        public void CheckSemantic([NotNull] ISemanticTree semanticTree, [NotNull] ISemanticDiagnosticTarget diagnosticTarget,
            FeatureFlags featureFlags, SemanticOptions options)
        {
            new UnresolvedSymbolsChecker(diagnosticTarget).Check(semanticTree);
            new AccessibilityChecker(diagnosticTarget).Check(semanticTree);
            TypeDeclarationChecker.RunChecks(semanticTree, diagnosticTarget);

            // The two branches are exclusive: a library build gets the namespace check but no
            // configuration checks, and any other build gets configuration checks only.
            if (options.HasFlag(SemanticOptions.CompileToLib))
                new LibraryHasNamespaceChecker(diagnosticTarget).Check(semanticTree);
            else
                ConfigurationChecker.RunChecks(semanticTree, diagnosticTarget);

            ConfigurableSemanticNodeVisitor visitor = new ConfigurableSemanticNodeVisitor();

            // The iterator is lazy, so each checker is built just before it adds its check, and no
            // check runs yet.
            foreach (ISemanticChecker semanticChecker in CheckersUsingTreeWalker(semanticTree, diagnosticTarget, options, featureFlags))
                semanticChecker.AddCheckToVisitor(visitor);

            // One traversal from the root drives every check registered above, so registration
            // must finish before this call.
            semanticTree.GetRoot().Accept<object>(visitor, null);
        }

        [NotNull, ItemNotNull]
        private static IEnumerable<ISemanticChecker> CheckersUsingTreeWalker(
            [NotNull] ISemanticTree tree, [NotNull] ISemanticDiagnosticTarget diagnosticTarget, SemanticOptions options,
            FeatureFlags featureFlags)
        {
            yield return new DeclarationsUniqueChecker(diagnosticTarget);
            yield return new TaskChecker(diagnosticTarget);
            yield return new AssignmentsChecker(diagnosticTarget);
            yield return new RecursiveCallChecker(diagnosticTarget);
            yield return new CallExpressionChecker(diagnosticTarget);
            yield return new InterfaceImplementsChecker(diagnosticTarget);
            yield return new VariableDeclarationChecker(diagnosticTarget);
            yield return new LiteralsChecker(diagnosticTarget);
            yield return new MethodModifiersChecker(diagnosticTarget);
            yield return new ForIterationInitializerChecker(diagnosticTarget);
            yield return new IterationControlStatementChecker(diagnosticTarget);
            yield return new ExpressionStatementIsCallChecker(diagnosticTarget);
            yield return new InitializerChecker(diagnosticTarget);
            yield return new ConstantDeclarationsChecker(diagnosticTarget);
            yield return new ExpressionChecker(diagnosticTarget);
            yield return new ConditionalStatementChecker(diagnosticTarget, tree.GlobalScope);
            yield return new CaseStatementChecker(diagnosticTarget);
            yield return new ForIterationControlAssignmentChecker(diagnosticTarget);

            // The last two checkers depend on option flags, so setting both CompileToLib and
            // WarnNotAssignedOutputs adds both of them.
            yield return new LanguageFeatureChecker(diagnosticTarget, featureFlags);

            if (options.HasFlag(SemanticOptions.CompileToLib))
                yield return new CompileToLibraryChecker(diagnosticTarget);

            if (options.HasFlag(SemanticOptions.WarnNotAssignedOutputs))
                yield return new FunctionReturnValueChecker(diagnosticTarget);
        }
    }
}
