/*
 * Holds the semantic tree of an ST file: a root node, a global scope, and per-kind collections of
 * declarations gathered once in the constructor. The private visitor walks from the root, adding
 * each declaration it meets to the collection for its kind. Type declarations also go into a set
 * of all types and, unless anonymous or string types, into a set of named types. Every override
 * then passes the node on to the base visit. The public collection properties read the visitor's
 * collections directly, so they show the tree as it was when the constructor ran.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;

namespace EVRARO.ST.Semantic.Tree
{
    /// <summary>Represents the semantic tree of an ST file.</summary>
    internal sealed class SemanticTree : ISemanticTree
    {
        #region Properties: private

        [NotNull]
        private ISemanticNode RootNode { get; }

        [NotNull]
        private Collector SemanticNodeCollector { get; }

        #endregion

        #region Properties: public

        public IScope GlobalScope { get; }

        /// <summary>
        /// Each public collection forwards to the collector built in the constructor, so reading it
        /// never walks the tree again.
        /// </summary>
        public IReadOnlyCollection<IProgramDeclaration> Programs => SemanticNodeCollector.Programs;

        public IReadOnlyCollection<IFunctionDeclaration> Functions => SemanticNodeCollector.Functions;

        public IReadOnlyCollection<IFunctionBlockDeclaration> FunctionBlocks => SemanticNodeCollector.FunctionBlocks;

        /// <summary>
        /// Includes anonymous types that are reached only through a type access, as well as string
        /// types, neither of which appears in NamedTypes.
        /// </summary>
        public IReadOnlyCollection<ITypeDeclaration> Types => SemanticNodeCollector.Types;

        /// <summary>
        /// Holds function blocks, classes, interfaces, structured, enum and named value types, plus
        /// array and reference types that are not anonymous.
        /// </summary>
        public IReadOnlyCollection<ITypeDeclaration> NamedTypes => SemanticNodeCollector.NamedTypes;

        public IReadOnlyCollection<IClassDeclaration> Classes => SemanticNodeCollector.Classes;

        public IReadOnlyCollection<IInterfaceDeclaration> Interfaces => SemanticNodeCollector.Interfaces;

        public IReadOnlyCollection<ITaskDeclaration> Tasks => SemanticNodeCollector.Tasks;

        public IReadOnlyCollection<IConfigurationDeclaration> Configurations => SemanticNodeCollector.Configurations;

        public IReadOnlyCollection<INamespaceDeclaration> Namespaces => SemanticNodeCollector.Namespaces;

        #endregion

        #region Constructors: public

        public SemanticTree([NotNull] ISemanticNode rootNode, [NotNull] IScope globalScope)
        {
            RootNode = rootNode ?? throw new ArgumentNullException(nameof(rootNode));
            GlobalScope = globalScope ?? throw new ArgumentNullException(nameof(globalScope));
            // Must run after RootNode is assigned, because the collector reaches the tree through
            // GetRoot on this instance; run earlier, it would get a null root.
            SemanticNodeCollector = GenerateCaches();
        }

        #endregion

        #region Methods: public

        public ISemanticNode GetRoot() => RootNode;

        #endregion

        #region Methods: private

        [NotNull]
        private Collector GenerateCaches()
        {
            return Collector.Perform(this);
        }

        #endregion

        /// <summary>
        /// Visitor that fills one collection per declaration kind; its data argument is unused and
        /// is passed as null.
        /// </summary>
        private sealed class Collector : SemanticNodeVisitorBase<object>
        {
            /// <summary>
            /// The hash sets keep each declaration once even if the walk reaches it again, for
            /// example an anonymous type met both as a declaration and through a type access.
            /// </summary>
            private readonly HashSet<IFunctionDeclaration> functions = new HashSet<IFunctionDeclaration>();

            private readonly HashSet<IFunctionBlockDeclaration> functionBlocks =
                new HashSet<IFunctionBlockDeclaration>();

            private readonly HashSet<ITypeDeclaration> types = new HashSet<ITypeDeclaration>();

            private readonly HashSet<ITypeDeclaration> namedTypes = new HashSet<ITypeDeclaration>();

            private readonly HashSet<IClassDeclaration> classes = new HashSet<IClassDeclaration>();

            private readonly HashSet<IInterfaceDeclaration> interfaces = new HashSet<IInterfaceDeclaration>();

            private readonly HashSet<IProgramDeclaration> programs = new HashSet<IProgramDeclaration>();

            private readonly HashSet<ITaskDeclaration> tasks = new HashSet<ITaskDeclaration>();

            private readonly HashSet<IConfigurationDeclaration> configurations = new HashSet<IConfigurationDeclaration>();

            /// <summary>
            /// A list, unlike the others, so namespaces keep their visit order and one reached
            /// twice is listed twice.
            /// </summary>
            private readonly List<INamespaceDeclaration> namespaces = new List<INamespaceDeclaration>();

            public IReadOnlyCollection<IFunctionDeclaration> Functions => functions;

            public IReadOnlyCollection<IFunctionBlockDeclaration> FunctionBlocks => functionBlocks;

            public IReadOnlyCollection<ITypeDeclaration> Types => types;

            public IReadOnlyCollection<ITypeDeclaration> NamedTypes => namedTypes;

            public IReadOnlyCollection<IClassDeclaration> Classes => classes;

            public IReadOnlyCollection<IInterfaceDeclaration> Interfaces => interfaces;

            public IReadOnlyCollection<IProgramDeclaration> Programs => programs;

            public IReadOnlyCollection<ITaskDeclaration> Tasks => tasks;

            public IReadOnlyCollection<IConfigurationDeclaration> Configurations => configurations;

            public IReadOnlyCollection<INamespaceDeclaration> Namespaces => namespaces;

            /// <summary>
            /// Builds a fresh collector for each call and fills it by walking from the tree's root,
            /// so the result holds only what that walk visited.
            /// </summary>
            public static Collector Perform(ISemanticTree tree)
            {
                var result = new Collector();
                // default for object is null; no override reads the data argument.
                tree.GetRoot().Accept(result, default);
                return result;
            }

            #region Overrides

            public override void Visit(INamespaceDeclaration namespaceDeclaration, object data)
            {
                namespaces.Add(namespaceDeclaration);
                // Each override records the node first and then hands it to the base visit,
                // keeping that visit's handling of the node.
                base.Visit(namespaceDeclaration, data);
            }

            public override void Visit(IFunctionDeclaration functionDeclaration, object data)
            {
                functions.Add(functionDeclaration);
                base.Visit(functionDeclaration, data);
            }

            public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, object data)
            {
                functionBlocks.Add(functionBlockDeclaration);
                // A function block counts as a function block, a type and a named type all at
                // once.
                types.Add(functionBlockDeclaration);
                namedTypes.Add(functionBlockDeclaration);
                base.Visit(functionBlockDeclaration, data);
            }

            public override void Visit(IClassDeclaration classDeclaration, object data)
            {
                // A class is added to three sets: all types, named types and classes.
                types.Add(classDeclaration);
                namedTypes.Add(classDeclaration);
                classes.Add(classDeclaration);
                base.Visit(classDeclaration, data);
            }

            public override void Visit(IInterfaceDeclaration interfaceDeclaration, object data)
            {
                types.Add(interfaceDeclaration);
                namedTypes.Add(interfaceDeclaration);
                interfaces.Add(interfaceDeclaration);
                base.Visit(interfaceDeclaration, data);
            }

            public override void Visit(IProgramDeclaration programDeclaration, object data)
            {
                programs.Add(programDeclaration);
                base.Visit(programDeclaration, data);
            }

            public override void Visit(ITaskDeclaration taskDeclaration, object data)
            {
                tasks.Add(taskDeclaration);
                base.Visit(taskDeclaration, data);
            }

            public override void Visit(IConfigurationDeclaration configurationDeclaration, object data)
            {
                configurations.Add(configurationDeclaration);
                base.Visit(configurationDeclaration, data);
            }

            public override void Visit(IStructuredTypeDeclaration structuredTypeDeclaration, object data)
            {
                types.Add(structuredTypeDeclaration);
                namedTypes.Add(structuredTypeDeclaration);
                base.Visit(structuredTypeDeclaration, data);
            }

            public override void Visit(IArrayTypeDeclaration arrayTypeDeclaration, object data)
            {
                types.Add(arrayTypeDeclaration);
                // This reads as (declaration is IAnonymousTypeDeclaration) == false: an anonymous
                // array type goes into Types only, while a named one also goes into NamedTypes.
                if (arrayTypeDeclaration is IAnonymousTypeDeclaration == false)
                {
                    namedTypes.Add(arrayTypeDeclaration);
                }

                base.Visit(arrayTypeDeclaration, data);
            }

            public override void Visit(IReferenceTypeDeclaration referenceTypeDeclaration, object data)
            {
                types.Add(referenceTypeDeclaration);
                // Uses the same anonymity test as arrays: an anonymous reference type is listed
                // only in Types.
                if (referenceTypeDeclaration is IAnonymousTypeDeclaration == false)
                {
                    namedTypes.Add(referenceTypeDeclaration);
                }

                base.Visit(referenceTypeDeclaration, data);
            }

            public override void Visit(IStringTypeDeclaration stringTypeDeclaration, object data)
            {
                // String type declarations are added only to Types, never to NamedTypes, whether
                // or not they are anonymous.
                types.Add(stringTypeDeclaration);
                base.Visit(stringTypeDeclaration, data);
            }

            public override void Visit(IEnumTypeDeclaration enumTypeDeclaration, object data)
            {
                types.Add(enumTypeDeclaration);
                namedTypes.Add(enumTypeDeclaration);
                base.Visit(enumTypeDeclaration, data);
            }

            public override void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, object data)
            {
                types.Add(namedValueTypeDeclaration);
                namedTypes.Add(namedValueTypeDeclaration);
                base.Visit(namedValueTypeDeclaration, data);
            }

            public override void Visit(ISemanticTypeAccess semanticTypeAccess, object data)
            {
                // Only an anonymous type is taken from a type access; a named type used here is
                // left to its own declaration visit. The set keeps it once if the same anonymous
                // type is also visited directly.
                if (semanticTypeAccess.Type is IAnonymousTypeDeclaration anonymousType)
                {
                    types.Add(anonymousType);
                }

                base.Visit(semanticTypeAccess, data);
            }

            #endregion
        }
    }
}
