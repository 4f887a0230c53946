using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Checks;
using EVRARO.ST.Semantic.LibHandling;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Tree;
using AX.Library;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic
{
    /// <summary>
    /// Compilation of structured text code.
    /// </summary>
    [PublicAPI]
    public class Compilation
    {
        /// <summary>
        /// Lazy, so the semantic checks run only on the first request for diagnostics and at most
        /// once per compilation; the default Lazy mode also keeps concurrent first calls to a
        /// single run.
        /// </summary>
        private readonly Lazy<IEnumerable<Diagnostic>> diagnostics;

        /// <summary>
        /// List of diagnostics related to this compilation.
        /// </summary>
        [NotNull]
        private IEnumerable<Diagnostic> Diagnostics => this.diagnostics.Value;

        /// <summary>
        /// Semantic tree representing the code.
        /// </summary>
        [NotNull]
        private SemanticTree SemanticTree { get; }

        /// <summary>
        /// Lazy object containing global scope createed for this tree
        /// with all predefined types declared in this scope.
        /// </summary>
        private static Lazy<IScope> PredefinedRootScope { get; }
            = new Lazy<IScope>(Compilation.CreateRootScope);

        /// <summary>
        /// Creates a text compilation from the given sources.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        public static Task<Compilation> Create(
            [NotNull][ItemNotNull] IEnumerable<ISyntaxTree> syntaxTrees, [CanBeNull] Settings settings = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null settings argument falls back to Settings.Default; a null syntaxTrees argument
            // throws.
            settings = settings ?? Settings.Default;
            if (syntaxTrees == null) throw new ArgumentNullException(nameof(syntaxTrees));

            // The predefined root scope is built once per process and shared; each compilation
            // gets its own scope table on top of it.
            ScopeTable scopeTable = new ScopeTable(PredefinedRootScope.Value);
            SemanticOptions options = settings.Options;
            if (settings.Options.HasFlag(SemanticOptions.CompileToLib))
            {
                 options |= SemanticOptions.CompileToLib;
            }
            if (settings.Options.HasFlag(SemanticOptions.WarnNotAssignedOutputs))
            {
                options |= SemanticOptions.WarnNotAssignedOutputs;
            }
            SemanticDiagnosticCollector diagnosticCollector = new SemanticDiagnosticCollector(options);
            // Library symbols are loaded before any source is transformed, so source declarations
            // are added to a scope table that already holds them. Library load diagnostics go to
            // the same collector the semantic checks use later.
            LibrariesLoader.PopulateLibrarySymbols(settings.LibraryProvider, scopeTable, diagnosticCollector);

            // Every syntax tree is transformed before any linking starts, so linking sees
            // declarations from all sources.
            SemanticTree semanticTree = new SemanticTree(
                new SemanticRootNode(
                    CreatePartialSemanticTreesForSyntax(syntaxTrees, scopeTable, cancellationToken)),
                scopeTable.GlobalScope);

            // Create runs synchronously: cancellation and argument errors are thrown from the call
            // itself rather than through the returned task.
            Compilation.LinkSemanticTree(semanticTree, cancellationToken);
            return Task.FromResult(
                new Compilation(
                    semanticTree,
                    settings.Flags,
                    options,
                    diagnosticCollector));
        }

        /// <summary>
        /// Creates an instance of <see cref="Compilation"/>.
        /// </summary>
        private Compilation(
            [NotNull] SemanticTree semanticTree,
            FeatureFlags featureFlags,
            SemanticOptions options,
            SemanticDiagnosticCollector diagnosticCollector)
        {
            this.SemanticTree = semanticTree;
            // The collector already holds library diagnostics; the checks add theirs to it when
            // the diagnostics are first requested.
            this.diagnostics = new Lazy<IEnumerable<Diagnostic>>(() => this.CollectDiagnostics(featureFlags, options, diagnosticCollector));
        }

        /// <summary>
        /// Returns diagnostics for particular source text of this compilation.
        /// </summary>
        /// <param name="sourceFilename">Full path to the file of given on which diagnostics should be retrieved.
        /// If not given, retrieves all the diagnostics for the project.</param>
        [NotNull]
        public IEnumerable<Diagnostic> GetDiagnostics([CanBeNull] string sourceFilename  = null)
        {
            // Filenames are compared by exact string equality, so a path differing only in case or
            // separators matches no diagnostics; null returns all of them.
            return sourceFilename == null ? this.Diagnostics : this.Diagnostics.Where(d => Object.Equals(d.Location.GetLineSpan().Filename, sourceFilename));
        }

        /// <summary>
        /// Returns semantic tree representing the code.
        /// </summary>
        [NotNull]
        public ISemanticTree GetSemanticTree()
        {
            return this.SemanticTree;
        }

        /// <summary>
        /// Returns language service for the whole text compilation.
        /// </summary>
        [NotNull]
        public ILanguageService GetLanguageService()
        {
            // A new language service is created on every call over the same tree and global scope.
            return new LanguageService(this.SemanticTree.GetRoot(), this.SemanticTree.GlobalScope);
        }

        /// <summary>
        /// Creates root scope.
        /// </summary>
        [NotNull]
        private static IScope CreateRootScope()
        {
            IEditableScope scope = ScopeTable.CreateRootScope();
            PredefinedTypeDeclarations.DeclareInScope(scope);
            ConfigurationBuilder.DeclareDefaultTasksInScope(scope);
            return scope;
        }

        /// <summary>
        /// Each step runs on the tree as left by the steps before it: declarations, then externals
        /// to globals, then initializers, then code bodies, then informal calls, then This
        /// qualification. Cancellation is checked between steps, but not after informal call
        /// linking.
        /// </summary>
        private static void LinkSemanticTree(
            [NotNull] ISemanticTree semanticTree,
            CancellationToken cancellationToken)
        {
            SymbolLinker symbolLinker = new SymbolLinker();
            symbolLinker.LinkDeclarations(semanticTree);
            cancellationToken.ThrowIfCancellationRequested();
            ExternalToGlobalLinker.Link(semanticTree);
            cancellationToken.ThrowIfCancellationRequested();
            symbolLinker.LinkInitializers(semanticTree);
            cancellationToken.ThrowIfCancellationRequested();
            symbolLinker.LinkCode(semanticTree);
            cancellationToken.ThrowIfCancellationRequested();
            InformalCallLinker informalCallLinker = new InformalCallLinker();
            informalCallLinker.Link(semanticTree);

            ThisQualifier.Qualify(semanticTree);
        }

        private static IEnumerable<IPartialSemanticTree> CreatePartialSemanticTreesForSyntax(
            [ItemNotNull] IEnumerable<ISyntaxTree> syntaxTrees,
            [NotNull] IScopeTable scopeTable,
            CancellationToken cancellationToken)
        {
            // Built eagerly into a list so cancellation is observed while transforming and each
            // syntax tree is transformed exactly once.
            List<IPartialSemanticTree> resultList = new List<IPartialSemanticTree>();
            foreach (ISyntaxTree syntaxTree in syntaxTrees)
            {
                cancellationToken.ThrowIfCancellationRequested();
                resultList.Add(Compilation.CreatePartialSemanticTree(scopeTable, syntaxTree));
            }
            return resultList;
        }

        private IEnumerable<Diagnostic> CollectDiagnostics(FeatureFlags featureFlags, SemanticOptions options, SemanticDiagnosticCollector diagnosticCollector)
        {
            SemanticCheckFactory semanticCheckFactory = new SemanticCheckFactory();
            semanticCheckFactory.CheckSemantic(this.SemanticTree, diagnosticCollector, featureFlags, options);
            return diagnosticCollector.Diagnostics;
        }

       private static PartialSemanticTree CreatePartialSemanticTree([NotNull] IScopeTable scopeTable, [NotNull] ISyntaxTree syntaxTree)
        {
            // A fresh lookup and builders per syntax tree; the expression and initializer builders
            // share the same lookup.
            var predefinedTypeLookup = new PredefinedTypeLookup();
            ExpressionBuilder expressionBuilder = new ExpressionBuilder(predefinedTypeLookup);
            InitializerBuilder initializerBuilder = new InitializerBuilder(expressionBuilder);
            return SyntaxTreeTransformer.ToSemanticTree(syntaxTree, scopeTable, initializerBuilder, expressionBuilder, predefinedTypeLookup);
        }

        /// <summary>
        /// Settings for an instance of <see cref="Compilation"/>.
        /// </summary>
        public sealed class Settings
        {
            /// <summary>
            /// Constructor for <see cref="Compilation.Settings"/>.
            /// </summary>
            public Settings([NotNull] ILibraryProvider libraryProvider, FeatureFlags flags, SemanticOptions options)
            {
                this.LibraryProvider = libraryProvider;
                this.Flags = flags;
                this.Options = options;
            }

            /// <summary>
            /// Library provider used by the compilation.
            /// </summary>
            [NotNull]
            public ILibraryProvider LibraryProvider { get; }

            /// <summary>
            /// Settings for additional checks during compilation.
            /// </summary>
            public FeatureFlags Flags {get;}

            /// <summary>
            /// Settings for semantics of the compilations.
            /// </summary>
            public SemanticOptions Options { get; }

            /// <summary>
            /// Default settings for text compilation.
            /// <para>
            /// The content of library is empty.
            /// No optional features are supported.
            /// </para>
            /// </summary>
            public static Settings Default { get; } = new Compilation.Settings(DefaultLibraryProvider.Empty, FeatureFlags.None, SemanticOptions.Default);
        }
    }
}
