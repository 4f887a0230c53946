/*
 * Builds the semantic model of a configuration from its syntax node and registers each declared
 * element in the configuration's scope. DeclareConfiguration is the entry point: it creates the
 * configuration with its own scope, then declares its variable sections, then task configurations
 * in both syntax forms, then program configurations, storing each list on the configuration.
 * IEC-style task entries are typed as the built-in DefaultTask or DefaultIntervalTask that
 * DeclareDefaultTasksInScope creates; they are looked up by name from the configuration scope
 * upward, so they must already exist in that scope or an ancestor. Each declaration's own symbol
 * gets its Declaration set right after the declaration is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;
using Location = AX.Text.Location;

namespace EVRARO.ST.Semantic.Builders
{
    internal class ConfigurationBuilder
    {
        [NotNull] private IInitializerBuilder InitializerBuilder { get; }
        [NotNull] private IExpressionBuilder ExpressionBuilder { get; }
        [NotNull] private PredefinedTypeLookup TypeLookup { get; }
        [NotNull] private IScopeTable ScopeTable { get; }

        /// <summary>
        /// All four collaborators are required; a null argument throws ArgumentNullException at
        /// construction instead of failing later during building.
        /// </summary>
        public ConfigurationBuilder(
            [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder,
            [NotNull] PredefinedTypeLookup typeLookup,
            [NotNull] IScopeTable scopeTable)
        {
            InitializerBuilder = initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
            ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
            TypeLookup = typeLookup ?? throw new ArgumentNullException(nameof(typeLookup));
            ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
        }

        /// <summary>
        /// The configuration's scope is obtained from the scope table by the configuration name,
        /// under the surrounding namespace's local scope, and that scope is what all nested
        /// elements below are added to.
        /// </summary>
        public ConfigurationDeclaration DeclareConfiguration(
            [NotNull] IConfigDeclarationSyntax configDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace)
        {
            string name = configDeclarationSyntax.Name.Text;
            var symbol = new Symbol(name, configDeclarationSyntax.Name.Location);
            var pragmas = configDeclarationSyntax.Pragmas.GetPragmas()?.ToArray();
            var configuration = new ConfigurationDeclaration(
                ScopeTable.GetOrCreateScope(name, surroundingNamespace.LocalScope, false),
                symbol,
                configDeclarationSyntax.Location,
                pragmas
            );

            // The back-link from symbol to declaration can only be set after construction, because
            // the declaration's constructor takes the symbol.
            symbol.Declaration = configuration;
            var vars = configDeclarationSyntax.ConfigurationElements.OfType<IVarDeclarationSectionSyntax>()
                .NonErroneousNodes(NonErroneousNodesOptions.Direct);
            // Variable sections are declared first, with the configuration itself passed as the
            // owning scope.
            configuration.Variables = vars.DeclareVariablesInSections(configuration,
                InitializerBuilder, ExpressionBuilder, true).ToArray();

            var taskConfigsIecStyle = configDeclarationSyntax.ConfigurationElements.OfType<ITaskConfigSyntax>()
                .NonErroneousNodes(NonErroneousNodesOptions.IncludeChildren);

            // IEC-style task entries come first in the combined list and block-form task
            // configurations are appended after them, so the list is ordered by syntax form, not
            // by source position.
            var taskConfigurations = DeclareTaskConfigIecStyle(taskConfigsIecStyle, configuration).ToList();

            var taskConfigBlocks = configDeclarationSyntax.ConfigurationElements.OfType<ITaskConfigurationDeclarationSyntax>()
                .NonErroneousNodes(NonErroneousNodesOptions.IncludeChildren);

            taskConfigurations.AddRange(DeclareTaskConfigs(taskConfigBlocks, configuration));

            configuration.TaskConfigurations = taskConfigurations;

            var programConfigs = configDeclarationSyntax.ConfigurationElements.OfType<IProgConfigSyntax>()
                .NonErroneousNodes(NonErroneousNodesOptions.Direct);

            configuration.ProgramConfigurations =
                DeclareProgramConfigurations(programConfigs, configuration).ToArray();

            return configuration;
        }

        /// <summary>
        /// Declares two built-in task types in the given scope: DefaultTask with one static INT
        /// variable iPriority, and DefaultIntervalTask with a static iPriority plus a static TIME
        /// variable tInterval. Each variable is added both to its task's scope and to the task's
        /// Variables array, and each task is then added to the outer scope. Everything uses
        /// Location.None because none of it comes from source text.
        /// </summary>
        public static void DeclareDefaultTasksInScope([NotNull] IEditableScope scope)
        {
            var taskSymbol = new Symbol("DefaultTask", Location.None);
            var taskScope = new Scope(taskSymbol.Name, scope, false);
            var taskDeclaration = new TaskDeclaration(taskScope, taskSymbol, Location.None, null);
            taskSymbol.Declaration = taskDeclaration;

            var priorityType = PredefinedTypeDeclarations.Int;

            var priorityVarSymbol = new Symbol("iPriority", Location.None);
            var priorityTypeAccess = new SemanticTypeAccess(priorityType.Symbol, Location.None);
            ((IEditableSymbol)priorityTypeAccess.TypeSymbol).Declaration = priorityType;
            var priorityVarDeclaration = new VariableDeclaration(taskDeclaration.LocalScope, priorityVarSymbol, Location.None,
                priorityTypeAccess, Section.Static);
            priorityVarSymbol.Declaration = priorityVarDeclaration;
            // Registers the variable by name in the task's own scope; the Variables assignment
            // below lists it separately on the declaration.
            taskScope.Add(priorityVarDeclaration);

            taskDeclaration.Variables = new[] {priorityVarDeclaration};

            scope.Add(taskDeclaration);

            // same for interval task

            var intervalType = PredefinedTypeDeclarations.Time;

            var taskIntervalSymbol = new Symbol("DefaultIntervalTask", Location.None);
            var taskIntervalScope = new Scope(taskIntervalSymbol.Name, scope, false);
            var taskIntervalDeclaration = new TaskDeclaration(taskIntervalScope, taskIntervalSymbol, Location.None, null);
            taskIntervalSymbol.Declaration = taskIntervalDeclaration;

            var priorityIntervalVarSymbol = new Symbol("iPriority", Location.None);
            var intervalPriorityTypeAccess = new SemanticTypeAccess(priorityType.Symbol, Location.None);

            var priorityIntervalVarDeclaration = new VariableDeclaration(taskIntervalDeclaration.LocalScope,
                priorityIntervalVarSymbol, Location.None,
                intervalPriorityTypeAccess, Section.Static);
            priorityIntervalVarSymbol.Declaration = priorityIntervalVarDeclaration;
            taskIntervalScope.Add(priorityIntervalVarDeclaration);

            var intervalVarSymbol = new Symbol("tInterval", Location.None);
            var intervalTypeAccess = new SemanticTypeAccess(intervalType.Symbol, Location.None);
            ((IEditableSymbol)intervalTypeAccess.TypeSymbol).Declaration = intervalType;

            var intervalVarDeclaration = new VariableDeclaration(taskIntervalDeclaration.LocalScope,
                intervalVarSymbol, Location.None,
                intervalTypeAccess, Section.Static);
            intervalVarSymbol.Declaration = intervalVarDeclaration;
            taskIntervalScope.Add(intervalVarDeclaration);

            taskIntervalDeclaration.Variables = new[] {priorityIntervalVarDeclaration, intervalVarDeclaration};

            scope.Add(taskIntervalDeclaration);
        }

        /// <summary>
        /// Turns each IEC-style task entry into a task configuration typed DefaultIntervalTask when
        /// an interval is given and DefaultTask otherwise, with a structure initializer built from
        /// the literals. For example, an entry with an interval and priority 1 yields type
        /// DefaultIntervalTask with members tInterval then iPriority, while an entry with only
        /// priority 1 yields DefaultTask with the single member iPriority. Each configuration is
        /// added to the scope as it is built and returned in input order.
        /// </summary>
        private IEnumerable<ITaskConfigurationDeclaration> DeclareTaskConfigIecStyle(
            IEnumerable<ITaskConfigSyntax> taskSyntaxes, IEditableScope scope)
        {

            // Both built-in tasks are resolved once before the loop, searching from the
            // configuration scope through its parents.
            var intervalTask = scope.LookupDeclaration<ITaskDeclaration>("DefaultIntervalTask", LookupStrategy.ParentAscending);
            var defaultTask = scope.LookupDeclaration<ITaskDeclaration>("DefaultTask", LookupStrategy.ParentAscending);

            var result = new List<TaskConfigurationDeclaration>();
            foreach (var taskCfgSyntax in taskSyntaxes)
            {
                ISemanticConstantExpression intervalExpression = null;
                var intervalSpec = taskCfgSyntax.TaskInit.IntervalSpec;

                ISemanticMemberInitializer intervalInitializer = null;

                if (intervalSpec != null)
                {
                    // The interval literal is typed through the predefined type lookup, and its
                    // member initializer targets tInterval of DefaultIntervalTask at the interval
                    // keyword's location.
                    intervalExpression = new SemanticLiteralExpression(intervalSpec.Interval.LiteralToken,
                        TypeLookup.FindType(scope, intervalSpec.Interval));

                    intervalInitializer = new SemanticMemberInitializer(
                        new SemanticIdentifierAccess(
                            intervalTask.GetVariable("tInterval").Symbol,
                            intervalSpec.IntervalKeyword.Location, false),
                        new SemanticInitializerExpression(intervalExpression, intervalSpec.Interval.Location),
                        intervalSpec.Location);
                }

                var priority = taskCfgSyntax.TaskInit.PrioritySpec;

                ISemanticConstantExpression priorityExpression = new SemanticLiteralExpression(priority.Priority.LiteralToken,
                    TypeLookup.FindType(scope, priority.Priority));

                // The priority member must belong to the same task type chosen below;
                // intervalInitializer here and intervalExpression there are both set only in the
                // interval branch, so the two tests always agree.
                ISemanticMemberInitializer priorityInitializer = new SemanticMemberInitializer(
                    new SemanticIdentifierAccess(
                        intervalInitializer == null ? defaultTask.GetVariable("iPriority").Symbol : intervalTask.GetVariable("iPriority").Symbol,
                        priority.PriorityKeyword.Location, false),
                    new SemanticInitializerExpression(priorityExpression, priority.Priority.Location), priority.Location);

                var memberInitializers = new List<ISemanticMemberInitializer>();

                // When present, the interval member precedes the priority member.
                if (intervalInitializer != null)
                    memberInitializers.Add(intervalInitializer);

                memberInitializers.Add(priorityInitializer);

                ISemanticInitializer taskInitializer =
                    new SemanticStructureInitializer(memberInitializers, taskCfgSyntax.TaskInit.Location);

                var taskTypeAccess =
                    intervalExpression == null
                        ? new SemanticTypeAccess(defaultTask.Symbol, Location.None)
                        : new SemanticTypeAccess(intervalTask.Symbol, Location.None);

                var symbol = new Symbol(taskCfgSyntax.Name.Text, taskCfgSyntax.Name.Location);
                var configuration = new TaskConfigurationDeclaration(scope,
                    symbol, taskCfgSyntax.Location, taskTypeAccess, taskInitializer,
                    taskCfgSyntax.Pragmas.GetPragmas()?.ToArray());

                symbol.Declaration = configuration;
                result.Add(configuration);

                scope.Add(configuration);
            }

            return result;
        }

        /// <summary>
        /// Declares block-form task configurations, whose type comes from the syntax's own type
        /// reference instead of a built-in task. The initializer is built only when present and
        /// free of errors; otherwise the configuration keeps a null initializer.
        /// </summary>
        private IEnumerable<ITaskConfigurationDeclaration> DeclareTaskConfigs(IEnumerable<ITaskConfigurationDeclarationSyntax> taskSyntaxes,
            IEditableScope scope)
        {
            var result = new List<ITaskConfigurationDeclaration>();
            foreach (var taskSyntax in taskSyntaxes)
            {
                var typeAccess = taskSyntax.Type.BuildTypeAccess(scope, ExpressionBuilder);

                ISemanticInitializer initializer = null;

                if (!taskSyntax.Initializer.IsNullOrHasError())
                {
                    initializer = InitializerBuilder.Build(taskSyntax.Initializer, scope);
                }

                var symbol = new Symbol(taskSyntax.Name.Text, taskSyntax.Name.Location);
                var configuration = new TaskConfigurationDeclaration(scope,
                    symbol, taskSyntax.Location, typeAccess, initializer, taskSyntax.Pragmas.GetPragmas()?.ToArray());

                symbol.Declaration = configuration;
                result.Add(configuration);

                scope.Add(configuration);
            }

            return result;
        }

        /// <summary>
        /// Creates one program configuration per entry, holding new symbols for the program name
        /// and, when a task assignment exists without errors, the task name; these symbols carry
        /// only text and location, as no lookup of either name happens here. taskName stays null
        /// without a usable task assignment.
        /// </summary>
        private static IEnumerable<ProgramConfigurationDeclaration> DeclareProgramConfigurations(
            IEnumerable<IProgConfigSyntax> programConfigSyntaxes, IEditableScope scope)
        {
            var result = new List<ProgramConfigurationDeclaration>();
            foreach (var programConfigSyntax in programConfigSyntaxes)
            {
                var programName = new Symbol(programConfigSyntax.ProgramName.Text,
                    programConfigSyntax.ProgramName.Location);

                ISymbol taskName = null;
                if (!programConfigSyntax.TaskAssignment.IsNullOrHasError())
                {
                    taskName = new Symbol(programConfigSyntax.TaskAssignment.TaskName.Text,
                        programConfigSyntax.TaskAssignment.TaskName.Location);
                }

                var symbol = new Symbol(programConfigSyntax.Name.Text, programConfigSyntax.Name.Location);
                var configuration = new ProgramConfigurationDeclaration(scope, symbol, programConfigSyntax.Location,
                    programName, taskName, programConfigSyntax.Pragmas.GetPragmas()?.ToArray());

                symbol.Declaration = configuration;
                result.Add(configuration);

                scope.Add(configuration);
            }

            return result;
        }
    }
}
