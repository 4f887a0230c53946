/*
 * Builds the semantic declaration of a task from its syntax node. DeclareTask creates a scope for
 * the task under the local scope of the surrounding namespace and a symbol linked both ways to the
 * declaration. It then attaches the variables of the error-free declaration sections and the
 * task's using directives, resolved against the global namespace given at construction.
 */
using System;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    internal class TaskBuilder
    {
        [NotNull]
        private IInitializerBuilder InitializerBuilder { get; }

        [NotNull]
        private IExpressionBuilder ExpressionBuilder { get; }
        [NotNull]
        private IScopeTable ScopeTable { get; }
        [NotNull]
        private NamespaceDeclaration GlobalNamespace { get; }

        public TaskBuilder(
            [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder,
            [NotNull] IScopeTable scopeTable,
            [NotNull] NamespaceDeclaration globalNamespace)
        {
            this.InitializerBuilder = initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
            this.ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
            this.ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
            this.GlobalNamespace = globalNamespace ?? throw new ArgumentNullException(nameof(globalNamespace));
        }

        /// <summary>
        /// The caller must make sure the syntax has a name, since Name.Text is read without a
        /// check.
        /// </summary>
        public TaskDeclaration DeclareTask(
            [NotNull] ITaskDeclarationSyntax taskDeclarationSyntax,
            [NotNull] INamespaceDeclaration surroundingNamespace)
        {
            var name = taskDeclarationSyntax.Name.Text;
            var symbol = new Symbol(name, taskDeclarationSyntax.Name.Location);
            var taskDeclaration = new TaskDeclaration(
                this.ScopeTable.GetOrCreateScope(name, surroundingNamespace.LocalScope, false), symbol,
                taskDeclarationSyntax.Location, taskDeclarationSyntax.Pragmas.GetPragmas()?.ToArray())
            {
                AccessModifier = taskDeclarationSyntax.AccessModifier
                    .GetAccessModifier(Model.Declarations.AccessModifier.Public)
            };
            symbol.Declaration = taskDeclaration;

            var variableDeclarations = taskDeclarationSyntax.Declarations
                .NonErroneousNodes()
                .DeclareVariablesInSections(
                    taskDeclaration, this.InitializerBuilder, this.ExpressionBuilder,
                    varIsTemp: false);
            taskDeclaration.Variables = variableDeclarations.ToArray();

            var usingDirectives =
                taskDeclarationSyntax.UsingDirectives.GetUsingDirectives(this.GlobalNamespace, this.ScopeTable);
            taskDeclaration.AddImports(usingDirectives);

            return taskDeclaration;
        }
    }
}
