/*
 * Turns a parsed syntax tree into a partial semantic tree whose root is a global namespace
 * declaration spanning the whole source text. Build walks the syntax root with the nested visitor,
 * which passes each declaration to a specialised builder and adds the result to the current
 * namespace through the payload's AddNode delegate. Declarations of programs, functions, function
 * blocks and classes also hand back code-body builders, which the visitor collects. A second pass
 * builds those bodies only when the syntax tree has no error diagnostics. A Payload value carries
 * the current namespace, the current scope and any access modifier of an enclosing type section
 * down the walk.
 */
using System;
using System.Collections.Generic;
using AX.Languages.Iec.Symbols;
using EVRARO.ST.Semantic.Extensions;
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
    /// <summary>
    /// Holds the inputs of one transformation; instances exist only inside ToSemanticTree, so each
    /// tree is built by a fresh transformer and its own visitor.
    /// </summary>
    internal class SyntaxTreeTransformer
    {
        [NotNull]
        private ISyntaxTree SyntaxTree { get; }

        [NotNull]
        private IScopeTable ScopeTable { get; }

        [NotNull]
        private IInitializerBuilder InitializerBuilder { get; }

        [NotNull]
        private IExpressionBuilder ExpressionBuilder { get; }

        [NotNull]
        private PredefinedTypeLookup TypeLookup { get; }

        /// <summary>
        /// Every dependency is checked for null here, so later members can use the properties
        /// without checks.
        /// </summary>
        public SyntaxTreeTransformer(
            [NotNull] ISyntaxTree syntaxTree,
            [NotNull] IScopeTable scopeTable,
            [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder,
            [NotNull] PredefinedTypeLookup typeLookup)
        {
            this.SyntaxTree = syntaxTree ?? throw new ArgumentNullException(nameof(syntaxTree));
            this.ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
            this.ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
            this.TypeLookup = typeLookup ?? throw new ArgumentNullException(nameof(typeLookup));
            this.InitializerBuilder =
                initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
        }

        /// <summary>
        /// Single public entry point: it builds a transformer for the given inputs and runs Build
        /// on it once.
        /// </summary>
        [NotNull]
        public static PartialSemanticTree ToSemanticTree(
            [NotNull] ISyntaxTree syntaxTree,
            [NotNull] IScopeTable scopeTable,
            [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder,
            [NotNull] PredefinedTypeLookup typeLookup)
        {
            return new SyntaxTreeTransformer(syntaxTree, scopeTable, initializerBuilder, expressionBuilder, typeLookup).Build();
        }

        [NotNull]
        private PartialSemanticTree Build()
        {
            var sourceText = this.SyntaxTree.GetText();
            var globalScope = this.ScopeTable.GlobalScope;
            // The global namespace is created before the walk because the root payload needs it as
            // the target for top-level declarations.
            var globalNamespace = CreateGlobalNamespace(sourceText, globalScope);

            var visitor = new SyntaxVisitor(this, globalNamespace);

            var root = this.SyntaxTree.GetRoot();
            // The root payload uses the global scope and globalNamespace.Add, so declarations
            // outside any namespace block end up in the global namespace.
            root.Visit(visitor, new Payload(globalNamespace, globalScope, globalNamespace.Add));

            // Bodies are built only after the whole walk, when every declaration of this file is
            // already in place; if any error diagnostic exists, this pass is skipped and the
            // returned tree holds declarations without built code.
            if (!this.SyntaxTree.HasDiagnosticsOfSeverity(Text.Diagnostics.DiagnosticSeverity.Error))
            {
                BuildCodeBodies(visitor.PouItemBuilders);
            }

            return new PartialSemanticTree(this.SyntaxTree.Filename, globalNamespace);
        }

        [NotNull]
        private static NamespaceDeclaration CreateGlobalNamespace(
            [NotNull] SourceText sourceText,
            [NotNull] IScope globalScope)
        {
            // The symbol is created first with no location and linked back afterwards, because the
            // declaration needs the symbol and the symbol needs the declaration.
            var globalNamespaceSymbol = new Symbol(globalScope.Name, Location.None);
            var globalNamespace = new NamespaceDeclaration(globalScope, globalNamespaceSymbol,
                new SourceLocation(sourceText, new TextSpan(0, sourceText.Length)));
            globalNamespaceSymbol.Declaration = globalNamespace;
            return globalNamespace;
        }

        private void BuildCodeBodies([NotNull, ItemNotNull] IEnumerable<PouDeclarationBuilder> pouDeclarationBuilders)
        {
            // Bodies are built in the order the visitor collected their builders, which is the
            // order the declarations were visited.
            foreach (var builder in pouDeclarationBuilders) PouItemCodeBuilder.BuildCode(builder, this.TypeLookup, this.ExpressionBuilder);
        }

        /// <summary>
        /// Dispatches each kind of declaration syntax to its builder; most handlers skip a node
        /// that has no name or has errors, and nothing is added in that case.
        /// </summary>
        private sealed class SyntaxVisitor : SyntaxNodeBaseVisitor<Payload>
        {
            [NotNull]
            private ConfigurationBuilder ConfigurationBuilder { get; }

            [NotNull]
            private TaskBuilder TaskBuilder { get; }

            [NotNull]
            private ClassBuilder ClassBuilder { get; }

            [NotNull]
            private InterfaceBuilder InterfaceBuilder { get; }

            [NotNull]
            private PouDeclBuilder PouDeclBuilder { get; }

            [NotNull]
            private TypeBuilder TypeBuilder { get; }

            [NotNull]
            private IScopeTable ScopeTable { get; }

            /// <summary>
            /// Programs, functions and function blocks each add one builder, and a class adds all
            /// builders it returns; extern functions, tasks, configurations, interfaces and types
            /// add none.
            /// </summary>
            [NotNull]
            public List<PouDeclarationBuilder> PouItemBuilders { get; } = new List<PouDeclarationBuilder>();

            /// <summary>
            /// Creation order matters here: TypeBuilder must exist before PouDeclBuilder, and
            /// PouDeclBuilder before ClassBuilder and InterfaceBuilder, since each later builder is
            /// given the earlier ones.
            /// </summary>
            public SyntaxVisitor(
                [NotNull] SyntaxTreeTransformer transformer,
                [NotNull] NamespaceDeclaration globalNamespace)
            {
                this.ConfigurationBuilder = new ConfigurationBuilder(transformer.InitializerBuilder,
                    transformer.ExpressionBuilder, transformer.TypeLookup, transformer.ScopeTable);
                this.TaskBuilder = new TaskBuilder(transformer.InitializerBuilder, transformer.ExpressionBuilder,
                    transformer.ScopeTable, globalNamespace);
                this.TypeBuilder = new TypeBuilder(transformer.InitializerBuilder, transformer.ExpressionBuilder,
                    transformer.ScopeTable);
                this.PouDeclBuilder = new PouDeclBuilder(transformer.InitializerBuilder, transformer.ExpressionBuilder,
                    transformer.ScopeTable, this.TypeBuilder, globalNamespace);
                this.ClassBuilder = new ClassBuilder(transformer.InitializerBuilder, transformer.ExpressionBuilder,
                    transformer.ScopeTable, globalNamespace, this.PouDeclBuilder);
                this.InterfaceBuilder = new InterfaceBuilder(transformer.ScopeTable, globalNamespace, this.PouDeclBuilder);
                this.ScopeTable = transformer.ScopeTable;
            }

            public override void Accept(IUsingDirectiveSyntax usingDirectiveSyntax, Payload data)
            {
                // A using directive with errors adds nothing; otherwise its imports go to the
                // namespace current at this point of the walk.
                if (usingDirectiveSyntax.HasError) return;

                data.CurrentNamespace.AddImports(usingDirectiveSyntax.GetUsingDirectives());
            }

            public override void Accept(INamespaceDeclarationSyntax namespaceDeclarationSyntax, Payload payload)
            {
                // A missing or erroneous name drops the whole block, including every declaration
                // nested in it.
                if (namespaceDeclarationSyntax.Name.IsNullOrHasError()) return;
                // A dotted name such as A.B.C yields one nested declaration per identifier: A is
                // added to the outer namespace, B to A and C to B, and each reuses the location of
                // the whole namespace syntax.
                foreach (var id in namespaceDeclarationSyntax.Name.Identifiers)
                {
                    // The current namespace declaration itself serves as the parent scope of the
                    // new scope.
                    var parentScope = payload.CurrentNamespace;
                    var namespaceScope = this.ScopeTable.GetOrCreateScope(id.Text, parentScope, isInternal: false);
                    var symbol = new Symbol(id.Text, id.Location);
                    var currentNamespace = new NamespaceDeclaration(namespaceScope, symbol,
                        namespaceDeclarationSyntax.Location);
                    symbol.Declaration = currentNamespace;

                    payload.AddNode(currentNamespace);
                    // Only the local payload copy is replaced, so the next identifier nests inside
                    // the one just made and sibling nodes keep the outer payload.
                    payload = payload.WithNewNamespace(currentNamespace);
                }

                // Children are visited with the innermost namespace as both namespace and scope.
                base.Accept(namespaceDeclarationSyntax, payload);
            }

            public override void Accept(IConfigDeclarationSyntax configDeclarationSyntax, Payload payload)
            {
                // Configurations are skipped on any error, while tasks and POUs below are skipped
                // only when their name is missing.
                if (configDeclarationSyntax.HasError) return;
                var configDeclaration =
                    this.ConfigurationBuilder.DeclareConfiguration(configDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(configDeclaration);
            }

            public override void Accept(ITaskDeclarationSyntax taskDeclarationSyntax, Payload payload)
            {
                if (taskDeclarationSyntax.Name == null) return;

                var taskDeclaration = this.TaskBuilder
                    .DeclareTask(taskDeclarationSyntax, payload.CurrentNamespace);

                payload.AddNode(taskDeclaration);
            }

            public override void Accept(IProgramDeclarationSyntax programDeclarationSyntax, Payload payload)
            {
                if (programDeclarationSyntax.Name == null) return;

                // DeclareProgram returns the declaration together with the builder that later
                // fills in its code body.
                var (programDeclaration, pouDeclarationBuilder) = this.PouDeclBuilder
                    .DeclareProgram(programDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(programDeclaration);
                PouItemBuilders.Add(pouDeclarationBuilder);
            }

            public override void Accept(IFunctionDeclarationSyntax functionDeclarationSyntax, Payload payload)
            {
                if (functionDeclarationSyntax.Name == null) return;
                var (functionDeclaration, pouDeclarationBuilder) = this.PouDeclBuilder.DeclareFunction(
                    functionDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(functionDeclaration);
                PouItemBuilders.Add(pouDeclarationBuilder);
            }

            public override void Accept(IExternFunctionDeclarationSyntax externFunctionDeclarationSyntax,
                Payload payload)
            {
                // An extern function returns no body builder, so nothing is queued for the second
                // pass.
                if (externFunctionDeclarationSyntax.Name == null) return;
                var functionDeclaration =
                    this.PouDeclBuilder.DeclareExternFunction(externFunctionDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(functionDeclaration);
            }

            public override void Accept(IFunctionBlockDeclarationSyntax functionBlockDeclarationSyntax,
                Payload payload)
            {
                if (functionBlockDeclarationSyntax.Name == null) return;
                var (functionBlockDeclaration, pouDeclarationBuilder) = this.PouDeclBuilder
                    .DeclareFunctionBlock(functionBlockDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(functionBlockDeclaration);
                PouItemBuilders.Add(pouDeclarationBuilder);
            }

            public override void Accept(IClassDeclarationSyntax classDeclarationSyntax, Payload payload)
            {
                if (classDeclarationSyntax.Name == null) return;
                // A class may return several body builders, and all of them are queued.
                var (classDeclaration, pouDeclarationBuilders) =
                    this.ClassBuilder.DeclareClass(classDeclarationSyntax, payload.CurrentNamespace);
                payload.AddNode(classDeclaration);
                PouItemBuilders.AddRange(pouDeclarationBuilders);
            }

            public override void Accept(IInterfaceDeclarationSyntax interfaceDeclarationSyntax, Payload payload)
            {
                if (interfaceDeclarationSyntax.Name == null) return;

                var interfaceDeclaration =
                    this.InterfaceBuilder.DeclareInterface(interfaceDeclarationSyntax, payload.CurrentNamespace);

                payload.AddNode(interfaceDeclaration);
            }

            public override void Accept(ITypeDeclarationSectionSyntax typeDeclarationSectionSyntax, Payload payload)
            {
                // A section without its own modifier counts as Public.
                var accessModifier =
                    typeDeclarationSectionSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public);
                // The new payload keeps namespace, scope and target but carries the section's
                // modifier to the type declarations inside it.
                var sectionPayload = new Payload(payload.CurrentNamespace, payload.CurrentScope, payload.AddNode,
                    accessModifier);
                base.Accept(typeDeclarationSectionSyntax, sectionPayload);
            }

            public override void Accept(IStructTypeDeclarationSyntax structDeclarationSyntax, Payload payload)
            {
                if (structDeclarationSyntax.Name == null) return;

                var typeDeclaration = this.TypeBuilder.DeclareStruct(
                    structDeclarationSyntax, payload.CurrentNamespace,
                    payload.TypeSectionAccessModifier.GetValueOrDefault(),
                    structDeclarationSyntax.Pragmas.GetPragmas());
                payload.AddNode(typeDeclaration);
            }

            public override void Accept(IArrayTypeDeclarationSyntax arrayTypeDeclarationSyntax, Payload payload)
            {
                if (arrayTypeDeclarationSyntax.HasError) return;

                var typeDeclaration = this.TypeBuilder.DeclareArray(arrayTypeDeclarationSyntax,
                    payload.CurrentNamespace,
                    payload.TypeSectionAccessModifier.GetValueOrDefault(),
                    arrayTypeDeclarationSyntax.Pragmas.GetPragmas());
                // The type builder may return null, and such a result is not added.
                if (typeDeclaration != null) payload.AddNode(typeDeclaration);
            }

            public override void Accept(IEnumTypeDeclarationSyntax enumTypeDeclarationSyntax,
                Payload payload)
            {
                if (enumTypeDeclarationSyntax.HasError) return;

                var typeDeclaration = this.TypeBuilder.DeclareEnum(enumTypeDeclarationSyntax,
                    payload.CurrentNamespace,
                    payload.TypeSectionAccessModifier.GetValueOrDefault(),
                    enumTypeDeclarationSyntax.Pragmas.GetPragmas());
                if (typeDeclaration != null) payload.AddNode(typeDeclaration);
            }

            public override void Accept(INamedValueTypeDeclarationSyntax namedValueTypeDeclarationSyntax,
                Payload payload)
            {
                if (namedValueTypeDeclarationSyntax.HasError) return;

                var typeDeclaration = this.TypeBuilder.DeclareNamedValues(namedValueTypeDeclarationSyntax,
                    payload.CurrentNamespace,
                    payload.TypeSectionAccessModifier.GetValueOrDefault(),
                    namedValueTypeDeclarationSyntax.Pragmas.GetPragmas());
                if (typeDeclaration != null) payload.AddNode(typeDeclaration);
            }

            public override void Accept(IReferenceTypeDeclarationSyntax referenceTypeDeclarationSyntax,
                Payload payload)
            {
                if (referenceTypeDeclarationSyntax.HasError) return;

                var typeDeclaration = this.TypeBuilder.DeclareReferenceType(referenceTypeDeclarationSyntax,
                    payload.CurrentNamespace,
                    payload.TypeSectionAccessModifier.GetValueOrDefault(),
                    referenceTypeDeclarationSyntax.Pragmas.GetPragmas());
                if (typeDeclaration != null) payload.AddNode(typeDeclaration);
            }
        }

        /// <summary>
        /// Being an immutable struct passed by value, a payload changed in one handler never
        /// affects the payloads of siblings or parents.
        /// </summary>
        private readonly struct Payload
        {
            [NotNull]
            public NamespaceDeclaration CurrentNamespace { get; }

            [NotNull]
            public IEditableScope CurrentScope { get; }

            /// <summary>
            /// Null means no enclosing type section has been visited on this path.
            /// </summary>
            public AccessModifier? TypeSectionAccessModifier { get; }

            /// <summary>
            /// Target that stores each new declaration; it is the Add method of the current
            /// namespace, or whatever target a type section passes on.
            /// </summary>
            [NotNull]
            public Action<IDeclaration> AddNode { get; }

            public Payload(
                [NotNull] NamespaceDeclaration currentNamespace,
                [NotNull] IEditableScope currentScope,
                [NotNull] Action<IDeclaration> addFunc,
                AccessModifier? typeSectionAccessModifier = default)
            {
                this.CurrentNamespace = currentNamespace;
                this.CurrentScope = currentScope;
                this.AddNode = addFunc;
                this.TypeSectionAccessModifier = typeSectionAccessModifier;
            }

            /// <summary>
            /// The new namespace acts as namespace, scope and add target at once, while any
            /// type-section modifier is carried over.
            /// </summary>
            public Payload WithNewNamespace([NotNull] NamespaceDeclaration @namespace)
                => new Payload(@namespace, @namespace, @namespace.Add, this.TypeSectionAccessModifier);
        }
    }
}
