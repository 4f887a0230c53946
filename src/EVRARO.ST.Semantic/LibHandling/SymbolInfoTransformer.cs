/*
 * Converts a library's compiled symbol description (SymbolInfo) into semantic-model declarations
 * and registers them in a scope table. PopulateLibrarySymbolsToScopes is the only entry point. It
 * builds the global and named namespaces first, then types, tasks, class methods, interface method
 * prototypes, functions, programs and configurations, in that order, because later steps look up
 * declarations that earlier steps added. The Namespaces dictionary, keyed by fully qualified name,
 * is the shared state that lets every creator find its parent scope. Each created declaration gets
 * a Symbol whose Declaration is set back to it, and type references go through Resolve, which
 * throws if the target is not yet in scope.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;
using AX.Library;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using AX.Text;
using JetBrains.Annotations;
using AccessModifier = EVRARO.ST.Semantic.Model.Declarations.AccessModifier;
using ArrayTypeDeclaration = EVRARO.ST.Semantic.Model.Declarations.Types.ArrayTypeDeclaration;
using ClassModifier = EVRARO.ST.Semantic.Model.Declarations.ClassModifier;
using ConfigurationDeclaration = AX.Languages.Iec.Symbols.V1.ConfigurationDeclaration;
using EnumTypeDeclaration = AX.Languages.Iec.Symbols.V1.EnumTypeDeclaration;
using Field = AX.Languages.Iec.Symbols.V1.Field;
using FunctionBlockDeclaration = EVRARO.ST.Semantic.Model.Declarations.FunctionBlockDeclaration;
using Initializer = EVRARO.ST.Semantic.Model.Init.ISemanticInitializer;
using IPouDeclaration = EVRARO.ST.Semantic.Model.Declarations.IPouDeclaration;
using NamedValueTypeDeclaration = EVRARO.ST.Semantic.Model.Declarations.Types.NamedValueTypeDeclaration;
using NamespaceDeclaration = EVRARO.ST.Semantic.Model.Declarations.NamespaceDeclaration;
using InterfaceDeclaration = EVRARO.ST.Semantic.Model.Declarations.InterfaceDeclaration;
using Pragma = EVRARO.ST.Semantic.Pragmas.Pragma;
using ReferenceTypeDeclaration = EVRARO.ST.Semantic.Model.Declarations.Types.ReferenceTypeDeclaration;
using StorageModifier = EVRARO.ST.Semantic.Model.Declarations.StorageModifier;
using StringTypeDeclaration = EVRARO.ST.Semantic.Model.Declarations.Types.StringTypeDeclaration;
using Symbol = EVRARO.ST.Semantic.Symbols.Symbol;
using StructuredTypeDeclaration = EVRARO.ST.Semantic.Model.Declarations.Types.StructuredTypeDeclaration;
using TaskDeclaration = AX.Languages.Iec.Symbols.V1.TaskDeclaration;
using Type = AX.Languages.Iec.Symbols.V1.Type;

namespace EVRARO.ST.Semantic.LibHandling
{
    /// <summary>
    /// Works on one SymbolInfo for one library. Namespaces and GlobalNamespace are filled in by
    /// PopulateLibrarySymbolsToScopes, and the private creators read them.
    /// </summary>
    internal class SymbolInfoTransformer
    {
        /// <summary>
        /// Location given to library symbols and declarations, built from the library id. The
        /// synthetic "this" and return variables use Location.None instead.
        /// </summary>
        [NotNull]
        private Location LibraryLocation { get; }

        [NotNull]
        private SymbolInfo SymbolInfo { get; }

        /// <summary>
        /// Namespace declarations keyed by FullyQualifiedName. Creators index it with
        /// BaseAttributes.Namespace, so a namespace name that was never registered makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        [NotNull]
        private IDictionary<string, NamespaceDeclaration> Namespaces { get; }

        /// <summary>
        /// Assigned at the start of PopulateLibrarySymbolsToScopes. CreateNamespaces uses it as the
        /// parent of namespaces whose Parent is null or empty.
        /// </summary>
        [NotNull]
        private NamespaceDeclaration GlobalNamespace { get; set; }

        /// <summary>
        /// Only stores the inputs. No scope is touched until PopulateLibrarySymbolsToScopes runs.
        /// </summary>
        public SymbolInfoTransformer(in LibraryId libraryId, SymbolInfo symbolInfo)
        {
            SymbolInfo = symbolInfo;
            LibraryLocation = new LibraryLocation(libraryId);
            Namespaces = new Dictionary<string, NamespaceDeclaration>();
        }

        /// <summary>
        /// The loop order is a dependency order. Each step resolves names through the scope table,
        /// so anything it references must have been added by an earlier step or already be present
        /// in scopeTable.
        /// </summary>
        public void PopulateLibrarySymbolsToScopes([NotNull] IScopeTable scopeTable)
        {
            // The global namespace must be registered before CreateNamespaces, because top-level
            // namespaces use it as their parent.
            GlobalNamespace = this.CreateGlobalNamespace(scopeTable);
            this.CreateNamespaces(SymbolInfo.Namespaces, scopeTable);

            // Classes and interfaces are collected here, and their methods are created only after
            // every type exists. This lets method parameters and return types refer to types that
            // appear later in TypeDeclarations.
            var classes = new List<ClassTypeDeclaration>();
            var itfs = new List<InterfaceTypeDeclaration>();

            foreach (Type typeDeclaration in SymbolInfo.TypeDeclarations)
            {
                if (typeDeclaration.ClassType != null)
                {
                    classes.Add(typeDeclaration.ClassType);
                }
                else if (typeDeclaration.InterfaceType != null)
                {
                    itfs.Add(typeDeclaration.InterfaceType);
                }

                // Runs for every entry, including classes and interfaces. Their declarations and
                // class fields are created now; only their methods wait for the later loops.
                this.CreateType(typeDeclaration, scopeTable);
            }

            // Tasks come after all types so their variables can resolve library types.
            foreach (var taskDecl in SymbolInfo.TaskDeclarations)
            {
                this.CreateTaskDeclaration(taskDecl, scopeTable);
            }

            foreach (var classDecl in classes)
            {
                this.CreateMethods(classDecl, scopeTable);
            }

            foreach (var itfDecl in itfs)
            {
                this.CreateMethodPrototypes(itfDecl, scopeTable);
            }

            // Functions and programs are created after class methods and interface prototypes, so
            // their signatures can refer to any type built above.
            foreach (FunctionSignature functionSignature in SymbolInfo.Functions)
            {
                this.CreateFunction(functionSignature, scopeTable);
            }

            foreach (FunctionSignature programSignature in SymbolInfo.Programs)
            {
                this.CreateProgram(programSignature, scopeTable);
            }

            // A null ConfigurationDeclarations is treated as empty. Configurations come last
            // because their program configurations resolve programs created in the previous loop.
            foreach (var configDecl in SymbolInfo.ConfigurationDeclarations ??
                                       Enumerable.Empty<ConfigurationDeclaration>())
            {
                this.CreateConfigurations(configDecl, scopeTable);
            }
        }

        /// <summary>
        /// Wraps the scope table's existing global scope instead of creating a new one. This way
        /// library declarations land in the same global scope that the rest of the table already
        /// uses.
        /// </summary>
        private NamespaceDeclaration CreateGlobalNamespace([NotNull] IScopeTable scopeTable)
        {
            IEditableScope globalScope = scopeTable.GlobalScope;

            var symbol = new Symbol(globalScope.Name, LibraryLocation);
            var globalNs = new NamespaceDeclaration(globalScope, symbol, LibraryLocation);
            symbol.Declaration = globalNs;
            Namespaces[globalNs.FullyQualifiedName] = globalNs;
            return globalNs;
        }

        /// <summary>
        /// Namespaces are looked up by their Parent string in the Namespaces map, which is keyed by
        /// FullyQualifiedName. A parent must therefore appear earlier in the sequence than its
        /// children, and Parent must hold the fully qualified name, or the indexer throws.
        /// </summary>
        private void CreateNamespaces([NotNull] [ItemNotNull]
            IEnumerable<Namespace> namespaces, [NotNull] IScopeTable scopeTable)
        {
            foreach (Namespace @namespace in namespaces)
            {
                // An empty Parent means a top-level namespace, which hangs under GlobalNamespace.
                var parent = string.IsNullOrEmpty(@namespace.Parent) ? GlobalNamespace : Namespaces[@namespace.Parent];

                IEditableScope scope = scopeTable.GetOrCreateScope(@namespace.Name, parent, false);

                var symbol = new Symbol(@namespace.Name, LibraryLocation);
                var ns = new NamespaceDeclaration(scope, symbol, LibraryLocation);
                symbol.Declaration = ns;
                // The namespace is linked to its parent declaration and also registered by its
                // full name, so nested namespaces and types can find it later.
                parent.Add(ns);
                Namespaces[ns.FullyQualifiedName] = ns;
            }
        }

        /// <summary>
        /// Dispatches on the message's KindCase. Any kind not handled here, including an unset one,
        /// throws InvalidOperationException with the type's text. Enums take no scope table because
        /// their value types come from the enum itself and INT.
        /// </summary>
        private void CreateType([NotNull] Type typeDeclaration, [NotNull] IScopeTable scopeTable)
        {
            switch (typeDeclaration.KindCase)
            {
                case Type.KindOneofCase.FunctionBlockType:
                    this.CreateFunctionBlock(typeDeclaration.FunctionBlockType, scopeTable);
                    break;
                case Type.KindOneofCase.StructType:
                    this.CreateStruct(typeDeclaration.StructType, scopeTable);
                    break;
                case Type.KindOneofCase.EnumType:
                    this.CreateEnum(typeDeclaration.EnumType);
                    break;
                case Type.KindOneofCase.NamedValueType:
                    this.CreateNamedValues(typeDeclaration.NamedValueType, scopeTable);
                    break;
                case Type.KindOneofCase.ArrayType:
                    this.CreateArray(typeDeclaration.ArrayType, scopeTable);
                    break;
                case Type.KindOneofCase.ReferenceType:
                    this.CreateReference(typeDeclaration.ReferenceType, scopeTable);
                    break;
                case Type.KindOneofCase.ClassType:
                    this.CreateClass(typeDeclaration.ClassType, scopeTable);
                    break;
                case Type.KindOneofCase.InterfaceType:
                    this.CreateInterface(typeDeclaration.InterfaceType, scopeTable);
                    break;
                default:
                    throw new InvalidOperationException($"Unknown type decl: {typeDeclaration}");
            }
        }

        /// <summary>
        /// Creates the interface declaration without methods; CreateMethodPrototypes fills those in
        /// later. Extended interfaces are resolved immediately, so they must already be in scope
        /// when this runs.
        /// </summary>
        private void CreateInterface([NotNull] InterfaceTypeDeclaration @interface, [NotNull] IScopeTable scopeTable)
        {
            var parent = Namespaces[@interface.BaseAttributes.Namespace];
            var symbol = new Symbol(@interface.BaseAttributes.Name, LibraryLocation);
            var scope = new Scope(@interface.BaseAttributes.Name, parent, false);
            IEnumerable<SemanticTypeAccess> extendedInterfaces =
                @interface.ExtendedInterfaces.Select(ei => CreateSemanticTypeAccess(ei, scopeTable));
            // The access modifier is cast from the library enum by its underlying integer value.
            var interfaceDecl = new InterfaceDeclaration(scope, symbol, LibraryLocation, extendedInterfaces.ToArray(), null,
                    CreatePragmas(@interface.BaseAttributes.Pragmas))
                { AccessModifier = (AccessModifier)@interface.BaseAttributes.AccessModifier };
            symbol.Declaration = interfaceDecl;
            parent.Add(interfaceDecl);
        }

        /// <summary>
        /// Creates the class, its base class, its implemented interfaces and its fields; methods
        /// are added later by CreateMethods. ExtendedType may be null, in which case extendedClass
        /// stays null. Base class and interfaces are resolved now, so they must already be
        /// declared.
        /// </summary>
        private void CreateClass([NotNull] ClassTypeDeclaration @class, [NotNull] IScopeTable scopeTable)
        {
            var parent = Namespaces[@class.BaseAttributes.Namespace];
            var symbol = new Symbol(@class.BaseAttributes.Name, LibraryLocation);
            var scope = new Scope(@class.BaseAttributes.Name, parent, false);
            IEnumerable<SemanticTypeAccess> implementedInterfaces =
                @class.ImplementedInterfaces.Select(ei => CreateSemanticTypeAccess(ei, scopeTable));
            SemanticTypeAccess extendedClass = @class.ExtendedType == null
                ? null
                : CreateSemanticTypeAccess(@class.ExtendedType, scopeTable);
            var classDecl = new ClassDeclaration(scope, symbol, LibraryLocation, (ClassModifier)@class.ClassModifier,
                    extendedClass, implementedInterfaces.ToArray(), null,
                    CreatePragmas(@class.BaseAttributes.Pragmas))
                { AccessModifier = (AccessModifier)@class.BaseAttributes.AccessModifier };
            symbol.Declaration = classDecl;
            parent.Add(classDecl);

            // Field types are resolved with classDecl as the containing scope. An anonymous array
            // or reference type in a field's type is therefore declared inside the class scope,
            // not in the namespace.
            var fields = new List<FieldDeclaration>(@class.Fields.Count);
            foreach (Field field in @class.Fields)
            {
                var fieldSymbol = new Symbol(field.BaseAttributes.Name, LibraryLocation);
                SemanticTypeAccess typeAccess = CreateSemanticTypeAccess(field.Type, classDecl, scopeTable);
                // The field's initializer is built against the resolved field type, so a constant
                // initializer is parsed according to that type (see GetConstant).
                var fieldDecl = new FieldDeclaration(classDecl, fieldSymbol, LibraryLocation, typeAccess,
                        null,
                        CreateInitializer(typeAccess.Type, field.Initializer),
                        CreatePragmas(field.BaseAttributes.Pragmas))
                    { AccessModifier = (AccessModifier)field.BaseAttributes.AccessModifier, StorageModifier = (StorageModifier)field.StorageModifier };
                fieldSymbol.Declaration = fieldDecl;
                classDecl.Add(fieldDecl);
                fields.Add(fieldDecl);
            }

            // The Fields list is assigned only after every field has been added to the class
            // scope.
            classDecl.Fields = fields;
        }

        /// <summary>
        /// Looks the class up again by namespace and name with a Local lookup, which finds the
        /// declaration CreateClass added during the type pass. Every method gets thisClass both as
        /// its containing scope and as the type of its "this" variable.
        /// </summary>
        private void CreateMethods([NotNull] ClassTypeDeclaration classDecl, [NotNull] IScopeTable scopeTable)
        {
            var thisClass =
                scopeTable.GetScope(classDecl.BaseAttributes.Namespace)
                    .LookupDeclaration<ClassDeclaration>(classDecl.BaseAttributes.Name, LookupStrategy.Local);
            var methodDecls = new List<IMethodDeclaration>(classDecl.Methods.Count);

            foreach (FunctionSignature methodSignature in classDecl.Methods)
            {
                var methodDecl = CreateMethod(thisClass, methodSignature, scopeTable);
                methodDecls.Add(methodDecl);
            }

            thisClass.Methods = methodDecls;
        }

        /// <summary>
        /// Same pattern as CreateMethods, for interfaces. It relies on CreateInterface having added
        /// the interface to its namespace scope.
        /// </summary>
        private void CreateMethodPrototypes([NotNull] InterfaceTypeDeclaration itfDecl, [NotNull] IScopeTable scopeTable)
        {
            var thisItf = scopeTable.GetScope(itfDecl.BaseAttributes.Namespace)
                .LookupDeclaration<InterfaceDeclaration>(itfDecl.BaseAttributes.Name, LookupStrategy.Local);
            var methodProtoDecls = new List<IMethodPrototypeDeclaration>(itfDecl.Methods.Count);

            foreach (FunctionSignature methodProto in itfDecl.Methods)
            {
                MethodPrototypeDeclaration methodPrototypeDecl = CreateMethodPrototype(thisItf, methodProto, scopeTable);
                methodProtoDecls.Add(methodPrototypeDecl);
            }

            thisItf.Methods = methodProtoDecls;
        }

        /// <summary>
        /// scopeOverride lets CreateFunctionBlock place its synthetic struct inside the function
        /// block's scope. Without it, the struct goes into the namespace named in
        /// BaseAttributes.Namespace.
        /// </summary>
        [NotNull]
        private IStructuredTypeDeclaration CreateStruct([NotNull] StructTypeDeclaration @struct,
            [NotNull] IScopeTable scopeTable, [CanBeNull] IEditableScope scopeOverride = null)
        {
            IEditableScope containingScope = scopeOverride ?? Namespaces[@struct.BaseAttributes.Namespace];
            var symbol = new Symbol(@struct.BaseAttributes.Name, LibraryLocation);
            var structDecl = new StructuredTypeDeclaration(
                    new Scope(@struct.BaseAttributes.Name, containingScope, false), symbol, LibraryLocation,
                    pragmas: CreatePragmas(@struct.BaseAttributes.Pragmas))
                { AccessModifier = (AccessModifier)@struct.BaseAttributes.AccessModifier };
            symbol.Declaration = structDecl;
            containingScope.Add(structDecl);

            var fields = new List<FieldDeclaration>(@struct.Fields.Count);
            foreach (Field field in @struct.Fields)
            {
                var fieldSymbol = new Symbol(field.BaseAttributes.Name, LibraryLocation);
                SemanticTypeAccess typeAccess = CreateSemanticTypeAccess(field.Type, structDecl, scopeTable);
                var fieldDecl = new FieldDeclaration(structDecl, fieldSymbol, LibraryLocation, typeAccess, null,
                        CreateInitializer(typeAccess.Type, field.Initializer),
                        CreatePragmas(field.BaseAttributes.Pragmas))
                    { AccessModifier = AccessModifier.Public };
                fieldSymbol.Declaration = fieldDecl;
                fields.Add(fieldDecl);
                structDecl.Add(fieldDecl);
            }

            structDecl.Fields = fields;
            return structDecl;
        }

        /// <summary>
        /// The enum's own initializer is parsed as an INT constant. Each value's initializer is
        /// parsed against the enum declaration itself, which GetConstant turns into a decimal
        /// constant.
        /// </summary>
        private void CreateEnum([NotNull] EnumTypeDeclaration @enum)
        {
            var parent = Namespaces[@enum.BaseAttributes.Namespace];

            var symbol = new Symbol(@enum.BaseAttributes.Name, LibraryLocation);
            var scope = new Scope(@enum.BaseAttributes.Name, parent, false);
            ITypeDeclaration intType = PredefinedTypeDeclarations.Int;
            var enumDecl = new Model.Declarations.Types.EnumTypeDeclaration(scope, symbol, LibraryLocation,
                    CreateInitializer(intType, @enum.Initializer), CreatePragmas(@enum.BaseAttributes.Pragmas))
                { AccessModifier = (AccessModifier)@enum.BaseAttributes.AccessModifier };
            // intAccess refers to enumDecl itself, not to INT, so every value declaration is typed
            // as the enum.
            SemanticTypeAccess intAccess = CreateSemanticTypeAccess(enumDecl);
            symbol.Declaration = enumDecl;
            parent.Add(enumDecl);


            var values = new List<EnumValueDeclaration>(@enum.EnumValues.Count);
            foreach (EnumValue value in @enum.EnumValues)
            {
                var valueSymbol = new Symbol(value.Name, LibraryLocation);
                // value.Initializer.ConstantInitializer is read without a null check, so each enum
                // value must carry a constant initializer.
                var valueDecl = new EnumValueDeclaration(intAccess, valueSymbol, LibraryLocation,
                    CreateConstantInitializer(enumDecl, value.Initializer.ConstantInitializer),
                    CreatePragmas(value.Pragmas));
                valueSymbol.Declaration = valueDecl;
                enumDecl.Add(valueDecl);
                values.Add(valueDecl);
            }

            enumDecl.Values = values;
        }

        /// <summary>
        /// The value type is resolved with the namespace as containing scope, so an anonymous value
        /// type would be declared in that namespace. The type's initializer and each named value's
        /// initializer are built against that value type. GetConstant then picks the decimal,
        /// double or string branch from it.
        /// </summary>
        private void CreateNamedValues([NotNull] AX.Languages.Iec.Symbols.V1.NamedValueTypeDeclaration namedValueType,
            [NotNull] IScopeTable scopeTable)
        {
            var parent = Namespaces[namedValueType.BaseAttributes.Namespace];

            var symbol = new Symbol(namedValueType.BaseAttributes.Name, LibraryLocation);
            var scope = new Scope(namedValueType.BaseAttributes.Name, parent, false);
            SemanticTypeAccess valueTypeAccess =
                CreateSemanticTypeAccess(namedValueType.ValueType, parent, scopeTable);
            var namedValDecl = new NamedValueTypeDeclaration(scope, symbol, LibraryLocation, valueTypeAccess,
                    CreateInitializer(valueTypeAccess.Type, namedValueType.Initializer),
                    CreatePragmas(namedValueType.BaseAttributes.Pragmas))
                { AccessModifier = (AccessModifier)namedValueType.BaseAttributes.AccessModifier };
            symbol.Declaration = namedValDecl;
            parent.Add(namedValDecl);


            // All named values share one valueTypeAccess instance, and each is added to the
            // named-value type's scope before the Values list is assigned.
            var values = new List<INamedValueDeclaration>(namedValueType.Values.Count);
            foreach (AX.Languages.Iec.Symbols.V1.NamedValueDeclaration namedValueElement in namedValueType.Values)
            {
                var valueSymbol = new Symbol(namedValueElement.Name, LibraryLocation);
                var valueDecl = new Model.Declarations.NamedValueDeclaration(namedValDecl, valueTypeAccess,
                    valueSymbol, LibraryLocation,
                    CreateInitializer(valueTypeAccess.Type, namedValueElement.Initializer),
                    CreatePragmas(namedValueElement.Pragmas));
                valueSymbol.Declaration = valueDecl;
                namedValDecl.Add(valueDecl);
                values.Add(valueDecl);
            }

            namedValDecl.Values = values;
        }

        /// <summary>
        /// Named array type: delegates to the shared helper, using the declared namespace as
        /// containing scope and the source access modifier.
        /// </summary>
        private void CreateArray([NotNull] AX.Languages.Iec.Symbols.V1.ArrayTypeDeclaration array, [NotNull] IScopeTable scopeTable)
        {
            var parent = Namespaces[array.BaseAttributes.Namespace];
            this.CreateArray(array.BaseAttributes.Name, (AccessModifier)array.BaseAttributes.AccessModifier,
                array.ElementType, array.Dimensions, parent, array.Initializer, scopeTable,
                CreatePragmas(array.BaseAttributes.Pragmas));
        }

        /// <summary>
        /// Arrays written inline in a type reference are always Public. They are declared in the
        /// scope of whatever uses them, such as a class, struct or POU.
        /// </summary>
        [NotNull]
        private ITypeDeclaration CreateAnonymousArray([NotNull] AnonymousArrayDeclaration array,
            [NotNull] IEditableScope containingScope, [NotNull] IScopeTable scopeTable)
        {
            return this.CreateArray(array.BaseAttributes.Name, AccessModifier.Public, array.ElementType,
                array.Dimensions, containingScope, array.Initializer, scopeTable,
                CreatePragmas(array.BaseAttributes.Pragmas), true);
        }

        /// <summary>
        /// Shared by named and anonymous arrays. The element type is resolved first because the
        /// array initializer needs it to parse the element values.
        /// </summary>
        [NotNull]
        private ITypeDeclaration CreateArray([NotNull] string name, AccessModifier accessModifier, [NotNull]
            TypeInfo elementType, [NotNull] [ItemNotNull] IEnumerable<ArrayDimension> dimensions,
            [NotNull] IEditableScope containingScope, [CanBeNull] AX.Languages.Iec.Symbols.V1.Initializer initializer,
            [NotNull] IScopeTable scopeTable,
            [CanBeNull] [ItemNotNull] IReadOnlyCollection<IPragma> pragmas, bool anonymous = false)
        {
            var symbol = new Symbol(name, LibraryLocation);
            SemanticTypeAccess elementAccess = CreateSemanticTypeAccess(elementType, containingScope, scopeTable);

            Initializer arrayInitializer = null;
            // Only the ArrayInitializer form is used here; any other initializer kind leaves the
            // array without an initializer.
            if (initializer?.ArrayInitializer != null)
            {
                arrayInitializer = CreateArrayInitializer(elementAccess.Type, initializer.ArrayInitializer);
            }

            var dims = new List<IDimension>();

            foreach (ArrayDimension dim in dimensions)
            {
                // A star dimension has no bounds. Otherwise both bounds become DINT constants, so
                // a dimension 1..10 yields BoundDimension(1, 10) with two DINT values.
                IDimension semDim = dim.Star
                    ? new StarDimension(LibraryLocation)
                    : new BoundDimension(LibraryLocation, GetDIntConstant(dim.LowerBound),
                        GetDIntConstant(dim.UpperBound));
                dims.Add(semDim);
            }

            // The anonymous flag only selects the subclass; both get the same arguments.
            ArrayTypeDeclaration arrayTypeDecl =
                anonymous
                    ? new AnonymousArrayTypeDeclaration(containingScope, symbol, LibraryLocation, dims, elementAccess,
                        arrayInitializer, pragmas)
                    : new ArrayTypeDeclaration(containingScope, symbol, LibraryLocation, dims, elementAccess,
                        arrayInitializer, pragmas);

            arrayTypeDecl.AccessModifier = accessModifier;

            symbol.Declaration = arrayTypeDecl;
            // The array type is added to containingScope and returned, so callers can wrap it in a
            // type access right away.
            containingScope.Add(arrayTypeDecl);
            return arrayTypeDecl;
        }

        /// <summary>
        /// Named reference type: delegates to the shared helper, using the namespace from
        /// BaseAttributes as containing scope.
        /// </summary>
        private void CreateReference([NotNull] AX.Languages.Iec.Symbols.V1.ReferenceTypeDeclaration reference, [NotNull] IScopeTable scopeTable)
        {
            var parent = Namespaces[reference.BaseAttributes.Namespace];
            this.CreateReference(reference.BaseAttributes.Name, (AccessModifier)reference.BaseAttributes.AccessModifier,
                reference.ReferencedType, parent, scopeTable,
                CreatePragmas(reference.BaseAttributes.Pragmas));
        }

        /// <summary>
        /// Inline reference types are always Public and are declared in the scope of whatever uses
        /// them.
        /// </summary>
        [NotNull]
        private ITypeDeclaration CreateAnonymousReference([NotNull] AnonymousReferenceDeclaration reference,
            [NotNull] IEditableScope containingScope, [NotNull] IScopeTable scopeTable)
        {
            return this.CreateReference(reference.BaseAttributes.Name, AccessModifier.Public, reference.ReferencedType,
                containingScope, scopeTable,
                CreatePragmas(reference.BaseAttributes.Pragmas), true);
        }

        /// <summary>
        /// The referenced type is resolved before the declaration is built. The anonymous flag only
        /// selects the subclass.
        /// </summary>
        private ITypeDeclaration CreateReference([NotNull] string name, AccessModifier accessModifier, [NotNull]
            TypeInfo referencedType, [NotNull] IEditableScope containingScope, [NotNull] IScopeTable scopeTable,
            [CanBeNull] [ItemNotNull] IReadOnlyCollection<IPragma> pragmas, bool anonymous = false)
        {
            var symbol = new Symbol(name, LibraryLocation);
            SemanticTypeAccess refAccess = CreateSemanticTypeAccess(referencedType, containingScope, scopeTable);

            ReferenceTypeDeclaration refDecl =
                anonymous
                    ? new AnonymousReferenceTypeDeclaration(containingScope, symbol, LibraryLocation, refAccess, pragmas)
                    : new ReferenceTypeDeclaration(containingScope, symbol, LibraryLocation, refAccess, pragmas);

            refDecl.AccessModifier = accessModifier;


            symbol.Declaration = refDecl;
            containingScope.Add(refDecl);
            return refDecl;
        }

        /// <summary>
        /// Resolves the character type by symbolic reference and wraps Capacity as an INT constant.
        /// The resulting declaration is only returned and is not added to containingScope.
        /// </summary>
        [NotNull]
        private ITypeDeclaration CreateStringType([NotNull] AX.Languages.Iec.Symbols.V1.StringTypeDeclaration stringTypeInfo,
            [NotNull] IScope containingScope, [NotNull] IScopeTable scopeTable)
        {
            var charType = Resolve<IScalarTypeDeclaration>(stringTypeInfo.CharType, scopeTable);
            var symbol = new Symbol(stringTypeInfo.BaseAttributes.Name, LibraryLocation);
            var capacity =
                new SemanticConstantValue<decimal>(stringTypeInfo.Capacity, PredefinedTypeDeclarations.Int,
                    LibraryLocation);
            // isChar compares the resolved type with the predefined CHAR declaration and chooses
            // which of the two constants is passed to DecimalValueProvider.
            bool isChar = charType.Equals(PredefinedTypeDeclarations.Char);
            var valueProvider = new StringOrCharValueProvider(new DecimalValueProvider(isChar ? 74 : 75));
            return new StringTypeDeclaration(containingScope, symbol, LibraryLocation,
                charType, valueProvider, capacity, CreatePragmas(stringTypeInfo.BaseAttributes.Pragmas));
        }

        /// <summary>
        /// Functions have no "this" variable, so thisType is null. The factory lambda builds the
        /// declaration in the scope that CreateCallable prepares.
        /// </summary>
        private void CreateFunction([NotNull] FunctionSignature functionSignature, [NotNull] IScopeTable scopeTable)
        {
            var ns = Namespaces[functionSignature.BaseAttributes.Namespace];
            CreateCallable(functionSignature, ns, null,
                (localScope, symbol) => new FunctionDeclaration(localScope, symbol, LibraryLocation,
                    CreatePragmas(functionSignature.BaseAttributes.Pragmas)), scopeTable);
        }

        /// <summary>
        /// Same as CreateFunction, but builds a ProgramDeclaration. Configurations later resolve
        /// these by name.
        /// </summary>
        private void CreateProgram([NotNull] FunctionSignature functionSignature, [NotNull] IScopeTable scopeTable)
        {
            var ns = Namespaces[functionSignature.BaseAttributes.Namespace];
            CreateCallable(functionSignature, ns, null,
                (localScope, symbol) => new ProgramDeclaration(localScope, symbol, LibraryLocation,
                    CreatePragmas(functionSignature.BaseAttributes.Pragmas)), scopeTable);
        }

        /// <summary>
        /// Builds the function block declaration with a "this" variable listed first in Variables,
        /// followed by all its variables. Input, Output and Static variables are also copied into
        /// library-format Field messages to build a synthetic struct named "$Type" inside the
        /// block's scope. That struct becomes FunctionBlockType.
        /// </summary>
        private void CreateFunctionBlock([NotNull] AX.Languages.Iec.Symbols.V1.FunctionBlockDeclaration functionBlockDecl,
            [NotNull] IScopeTable scopeTable)
        {
            var ns = Namespaces[functionBlockDecl.BaseAttributes.Namespace];
            var pouSymbol = new Symbol(functionBlockDecl.BaseAttributes.Name, LibraryLocation);
            var pouScope = new Scope(functionBlockDecl.BaseAttributes.Name, ns, false);
            IReadOnlyCollection<IPragma> pragmas = CreatePragmas(functionBlockDecl.BaseAttributes.Pragmas);
            var fbDecl = new FunctionBlockDeclaration(pouScope, pouSymbol, LibraryLocation, pragmas);
            pouSymbol.Declaration = fbDecl;

            var fbFields = new List<Field>();
            var fbVars = new List<IVariableDeclaration> { CreateThisVariable(fbDecl, fbDecl) };
            foreach (Variable variable in functionBlockDecl.Variables)
            {
                // CreateVariableDeclaration adds each variable to fbDecl's scope as well as
                // returning it.
                VariableDeclaration varDecl = CreateVariableDeclaration(variable, fbDecl, scopeTable);
                fbVars.Add(varDecl);

                // Only these three sections become members of the "$Type" struct; variables in
                // other sections stay only in Variables.
                if (varDecl.Section == Model.Declarations.Section.Input ||
                    varDecl.Section == Model.Declarations.Section.Output ||
                    varDecl.Section == Model.Declarations.Section.Static)
                {
                    var field = new Field
                    {
                        BaseAttributes = new BaseAttributes { Name = variable.BaseAttributes.Name },
                        Type = variable.TypeInfo,
                        Initializer = variable.Initializer
                    };
                    field.BaseAttributes.Pragmas.AddRange(variable.BaseAttributes.Pragmas);
                    fbFields.Add(field);
                }
            }

            fbDecl.Variables = fbVars;
            fbDecl.AccessModifier = (AccessModifier)functionBlockDecl.BaseAttributes.AccessModifier;

            fbDecl.Type = new CallableTypeDeclaration(fbDecl);

            // The struct carries the block's namespace and access modifier. Passing fbDecl as
            // scopeOverride places it inside the block's scope rather than beside the block in the
            // namespace.
            var typeStruct = new StructTypeDeclaration
            {
                BaseAttributes = new BaseAttributes
                {
                    Name = "$Type",
                    Namespace = functionBlockDecl.BaseAttributes.Namespace,
                    AccessModifier = functionBlockDecl.BaseAttributes.AccessModifier
                }
            };
            typeStruct.BaseAttributes.AccessModifier = functionBlockDecl.BaseAttributes.AccessModifier;
            typeStruct.Fields.AddRange(fbFields);
            typeStruct.BaseAttributes.Pragmas.AddRange(functionBlockDecl.BaseAttributes.Pragmas);

            // Field types are resolved again from their TypeInfo with the struct as scope. An
            // anonymous array or reference in a variable's type is therefore created a second
            // time, inside the struct's scope.
            fbDecl.FunctionBlockType = CreateStruct(typeStruct, scopeTable, fbDecl);

            // The block is added to its namespace only after its variables, type and
            // FunctionBlockType are set.
            ns.Add(fbDecl);
        }

        /// <summary>
        /// Builds the configuration's variables, task configurations and program configurations,
        /// then adds the configuration to its namespace.
        /// </summary>
        private void CreateConfigurations([NotNull] ConfigurationDeclaration configDecl,
            [NotNull] IScopeTable scopeTable)
        {
            var ns = Namespaces[configDecl.BaseAttributes.Namespace];
            var symbol = new Symbol(configDecl.BaseAttributes.Name, LibraryLocation);
            var scope = new Scope(configDecl.BaseAttributes.Name, ns, false);
            var configuration = new Model.Declarations.ConfigurationDeclaration(scope, symbol, LibraryLocation,
                CreatePragmas(configDecl.BaseAttributes.Pragmas));
            symbol.Declaration = configuration;

            configuration.Variables = configDecl.Variables.Select(v =>
                CreateVariableDeclaration(v, configuration, scopeTable)).ToArray();
            // The task configurations are materialized with ToArray before the program
            // configurations are built, because program configurations look them up by Name.
            configuration.TaskConfigurations = configDecl.TaskConfiguration.Select(tc =>
            {
                var tcSymbol = new Symbol(tc.BaseAttributes.Name, LibraryLocation);
                // The task configuration's type comes from a symbolic reference, so it must
                // resolve through Resolve.
                SemanticTypeAccess typeAccess = this.CreateSemanticTypeAccess(tc.Type, scopeTable);
                var taskConfig = new Model.Declarations.TaskConfigurationDeclaration(configuration, tcSymbol,
                    LibraryLocation, typeAccess, CreateInitializer(typeAccess.Type, tc.Initializer), null);
                tcSymbol.Declaration = taskConfig;
                return taskConfig;
            }).ToArray();
            configuration.ProgramConfigurations = configDecl.ProgramConfiguration.Select(pcd =>
            {
                var pcSymbol = new Symbol(pcd.BaseAttributes.Name, LibraryLocation);
                // The program is resolved through Resolve<IProgramDeclaration>, which throws if
                // CreateProgram did not register it earlier.
                var progSymbol = new Symbol(pcd.Program.Name, LibraryLocation)
                {
                    Declaration =
                        Resolve<IProgramDeclaration>(pcd.Program, scopeTable)
                };
                ISymbol taskSymbol = null;
                // An empty TaskConfigName means the program has no task. Otherwise the name must
                // match a task configuration of this configuration, or InvalidOperationException
                // is thrown.
                if (!string.IsNullOrEmpty(pcd.TaskConfigName))
                {
                    var taskConfigDecl =
                        configuration.TaskConfigurations.FirstOrDefault(c => c.Name == pcd.TaskConfigName) ??
                        throw new InvalidOperationException(
                            $"Cannot resolve task config reference '{pcd.TaskConfigName}'.");
                    taskSymbol = new Symbol(pcd.TaskConfigName, LibraryLocation) { Declaration = taskConfigDecl };
                }

                var pcf = new Model.Declarations.ProgramConfigurationDeclaration(configuration, pcSymbol, LibraryLocation,
                    progSymbol, taskSymbol, CreatePragmas(pcd.BaseAttributes.Pragmas));
                pcSymbol.Declaration = pcf;
                return pcf;
            }).ToArray();
            ns.Add(configuration);
        }

        /// <summary>
        /// Creates the task declaration and its variables. Each variable is added to the task's
        /// scope by CreateVariableDeclaration, and the task is added to the namespace last.
        /// </summary>
        private void CreateTaskDeclaration([NotNull] TaskDeclaration taskDecl, [NotNull] IScopeTable scopeTable)
        {
            var ns = Namespaces[taskDecl.BaseAttributes.Namespace];
            var pouSymbol = new Symbol(taskDecl.BaseAttributes.Name, LibraryLocation);
            var pouScope = new Scope(taskDecl.BaseAttributes.Name, ns, false);
            IReadOnlyCollection<IPragma> pragmas = CreatePragmas(taskDecl.BaseAttributes.Pragmas);
            var td = new Model.Declarations.TaskDeclaration(pouScope, pouSymbol, LibraryLocation, pragmas) { AccessModifier = (AccessModifier)taskDecl.BaseAttributes.AccessModifier };
            pouSymbol.Declaration = td;

            var tdVars = new List<IVariableDeclaration>();
            foreach (Variable variable in taskDecl.Variables)
            {
                VariableDeclaration varDecl = CreateVariableDeclaration(variable, td, scopeTable);
                tdVars.Add(varDecl);
            }

            td.Variables = tdVars;
            ns.Add(td);
        }

        /// <summary>
        /// Builds a method inside the class scope with a "this" variable typed as the class.
        /// FunctionModifier is cast to MethodModifiers by its integer value.
        /// </summary>
        private MethodDeclaration CreateMethod([NotNull]ScopeTypeDeclaration thisType, [NotNull]FunctionSignature functionSignature, [NotNull]IScopeTable scopeTable)
        {
            return CreateCallable(functionSignature, thisType, thisType, (localScope, symbol) => new MethodDeclaration(localScope, symbol, LibraryLocation, CreatePragmas(functionSignature.BaseAttributes.Pragmas), (MethodModifiers)functionSignature.FunctionModifier), scopeTable);
        }

        /// <summary>
        /// Same as CreateMethod but without modifiers; the containing type is the interface.
        /// </summary>
        private MethodPrototypeDeclaration CreateMethodPrototype([NotNull]ScopeTypeDeclaration thisType, [NotNull]FunctionSignature functionSignature, [NotNull]IScopeTable scopeTable)
        {
            return CreateCallable(functionSignature, thisType, thisType, (localScope, symbol) => new MethodPrototypeDeclaration(localScope, symbol, LibraryLocation, CreatePragmas(functionSignature.BaseAttributes.Pragmas)), scopeTable);
        }

        /// <summary>
        /// Creates the POU's symbol and a child scope of containingScope, then defers construction
        /// to createPou. This lets each POU kind receive the prepared scope and symbol.
        /// </summary>
        [NotNull]
        private T CreateCallable<T>([NotNull] FunctionSignature funcSignature, [NotNull] IEditableScope containingScope,
            [CanBeNull] ITypeDeclaration thisType,
             [NotNull] Func<IScope, ISymbol, T> createPou, [NotNull] IScopeTable scopeTable)
            where T : PouDeclaration
        {
            var pouSymbol = new Symbol(funcSignature.BaseAttributes.Name, LibraryLocation);
            var pouScope = new Scope(funcSignature.BaseAttributes.Name, containingScope, false);
            return CreateCallable(funcSignature, pouSymbol, containingScope, thisType, () => createPou(pouScope, pouSymbol), scopeTable);
        }

        /// <summary>
        /// The declaration is added to containingScope before its variables are built. After that
        /// come the optional "this" variable, the parameters in signature order, and the return
        /// variable.
        /// </summary>
        [NotNull]
        private T CreateCallable<T>([NotNull] FunctionSignature funcSignature, [NotNull] IEditableSymbol pouSymbol,
            [NotNull] IEditableScope containingScope, [CanBeNull] ITypeDeclaration thisType, [NotNull] Func<T> createPou,
            [NotNull] IScopeTable scopeTable)
            where T : PouDeclaration
        {
            var pouDecl = createPou();
            pouSymbol.Declaration = pouDecl;
            containingScope.Add(pouDecl);
            var varDecls = new List<VariableDeclaration>();
            // Only methods and prototypes pass a thisType; the "this" variable is added to the POU
            // scope and listed first.
            if (thisType != null)
            {
                VariableDeclaration thisVariable = CreateThisVariable(thisType, pouDecl);
                pouDecl.Add(thisVariable);
                varDecls.Add(thisVariable);
            }

            // CreateVariableDeclaration adds each parameter to the POU scope itself, so only the
            // list needs updating here.
            foreach (Variable v in funcSignature.Parameters)
            {
                VariableDeclaration varDecl = CreateVariableDeclaration(v, pouDecl, scopeTable);
                varDecls.Add(varDecl);
            }

            // A null ReturnType means no return variable, and ReturnTypeAccess is left unset.
            // Otherwise a Return-section variable is added that carries the POU's own name and
            // Location.None.
            if (funcSignature.ReturnType != null)
            {
                pouDecl.ReturnTypeAccess = CreateSemanticTypeAccess(funcSignature.ReturnType, pouDecl, scopeTable);
                var returnSymbol = new Symbol(pouDecl.Name, Location.None);
                var returnVar = new VariableDeclaration(pouDecl, returnSymbol, Location.None,
                    pouDecl.ReturnTypeAccess, Model.Declarations.Section.Return);
                returnSymbol.Declaration = returnVar;
                pouDecl.Add(returnVar);
                varDecls.Add(returnVar);
            }

            pouDecl.IsExtern = funcSignature.Extern;

            pouDecl.Variables = varDecls;
            pouDecl.AccessModifier = (AccessModifier)funcSignature.BaseAttributes.AccessModifier;
            // Type is assigned last, after Variables and ReturnTypeAccess are in place.
            pouDecl.Type = new CallableTypeDeclaration(pouDecl);
            return pouDecl;
        }

        /// <summary>
        /// Creates a "this" variable typed as thisType in section This, with Location.None. It does
        /// not add the variable to any scope; callers decide where it goes.
        /// </summary>
        private VariableDeclaration CreateThisVariable([NotNull] ITypeDeclaration thisType, [NotNull] IScope pouScope)
        {
            var symbol = new Symbol("this", Location.None);
            var thisVariable = new VariableDeclaration(pouScope, symbol, Location.None, CreateSemanticTypeAccess(thisType),
                Model.Declarations.Section.This);
            symbol.Declaration = thisVariable;
            return thisVariable;
        }

        /// <summary>
        /// Section and StorageModifier are cast by integer value. The initializer is parsed against
        /// the resolved type, and the variable is added to scope before it is returned.
        /// </summary>
        [NotNull]
        private VariableDeclaration CreateVariableDeclaration([NotNull] Variable variable,
            [NotNull] IEditableScope scope,
            [NotNull] IScopeTable scopeTable)
        {
            var symbol = new Symbol(variable.BaseAttributes.Name, LibraryLocation);
            SemanticTypeAccess typeAccess = CreateSemanticTypeAccess(variable.TypeInfo, scope, scopeTable);
            var varDecl = new VariableDeclaration(scope, symbol, LibraryLocation, typeAccess,
                (Model.Declarations.Section)variable.Section, (StorageModifier)variable.StorageModifier,
                CreateInitializer(typeAccess.Type, variable.Initializer), null,
                CreatePragmas(variable.BaseAttributes.Pragmas));
            symbol.Declaration = varDecl;
            scope.Add(varDecl);
            return varDecl;
        }

        /// <summary>
        /// Checks the type-info forms in this order: symbolic reference, anonymous array, anonymous
        /// reference. When none of these is set, it falls through to StringRef. Anonymous types are
        /// declared in containingScope.
        /// </summary>
        [NotNull]
        private SemanticTypeAccess CreateSemanticTypeAccess([NotNull] TypeInfo typeInfo,
            [NotNull] IEditableScope containingScope, [NotNull] IScopeTable scopeTable)
        {
            if (typeInfo.SymbolicTypeRef != null)
            {
                return CreateSemanticTypeAccess(typeInfo.SymbolicTypeRef, scopeTable);
            }

            if (typeInfo.AnonymousArray != null)
            {
                return CreateSemanticTypeAccess(
                    CreateAnonymousArray(typeInfo.AnonymousArray, containingScope, scopeTable));
            }

            if (typeInfo.AnonymousRef != null)
            {
                return CreateSemanticTypeAccess(
                    CreateAnonymousReference(typeInfo.AnonymousRef, containingScope, scopeTable));
            }

            return CreateSemanticTypeAccess(CreateStringType(typeInfo.StringRef, containingScope, scopeTable));
        }

        /// <summary>
        /// Resolves a named type through Resolve, which throws when no matching ITypeDeclaration is
        /// in scope.
        /// </summary>
        [NotNull]
        private SemanticTypeAccess CreateSemanticTypeAccess([NotNull] SymbolicRef typeRef,
            [NotNull] IScopeTable scopeTable)
        {
            return CreateSemanticTypeAccess(Resolve<ITypeDeclaration>(typeRef, scopeTable));
        }

        /// <summary>
        /// Wraps an existing declaration in a new access. Each call creates a fresh Symbol pointing
        /// at the declaration, so nothing is cached or shared between uses.
        /// </summary>
        [NotNull]
        private SemanticTypeAccess CreateSemanticTypeAccess([NotNull] ITypeDeclaration type)
        {
            var symbol = new Symbol(type.Name, LibraryLocation);
            var typeAccess = new SemanticTypeAccess(symbol, LibraryLocation);
            symbol.Declaration = type;
            return typeAccess;
        }


        /// <summary>
        /// A null initializer, or one with none of the three recognized forms, yields null. The
        /// checks run in order: constant, then array, then structure.
        /// </summary>
        [CanBeNull]
        private Initializer CreateInitializer([NotNull] ITypeDeclaration type,
            [CanBeNull] AX.Languages.Iec.Symbols.V1.Initializer initializer)
        {
            if (initializer == null)
            {
                return null;
            }

            if (initializer.ConstantInitializer != null)
            {
                return CreateConstantInitializer(type, initializer.ConstantInitializer);
            }

            if (initializer.ArrayInitializer != null)
            {
                // An array initializer assumes the target type is an array declaration; any other
                // type makes the cast throw InvalidCastException.
                var arrayType = (IArrayTypeDeclaration) type;
                return CreateArrayInitializer(arrayType.ElementTypeAccess.Type, initializer.ArrayInitializer);
            }

            if (initializer.StructureInitializer != null)
            {
                return CreateStructInitializer(type, initializer.StructureInitializer);
            }

            return null;
        }

        /// <summary>
        /// Each member name is looked up locally in the type's scope, and that member's type drives
        /// the nested initializer. Nested structures are therefore handled recursively through
        /// CreateInitializer. A member name that is not found makes the lookup result null.
        /// </summary>
        private Initializer CreateStructInitializer([NotNull] ITypeDeclaration type, [NotNull] StructureInitializer structInitializer)
        {
            return new SemanticStructureInitializer(structInitializer.MemberInitializers.Select(i =>
                new SemanticMemberInitializer(
                    new SemanticIdentifierAccess(new Symbol(i.MemberName, LibraryLocation), LibraryLocation), CreateInitializer(type.LocalScope.LookupDeclaration<IDeclaration>(i.MemberName, LookupStrategy.Local).Type, i.Initializer), LibraryLocation)).ToArray(), LibraryLocation);
        }

        [NotNull]
        private Initializer CreateArrayInitializer([NotNull] ITypeDeclaration elementType,
            [NotNull]ArrayInitializer arrayInitializer)
        {
            // The element type alone decides the form. Structured element types read each
            // element's StructureInitializer, and any other type reads ConstantInitializer.
            // RepetitionCount is kept as given, so an element repeated 3 times with constant 0
            // becomes one ArrayElementInitializer(3, 0).
            var elementInitializers = elementType is IStructuredTypeDeclaration
                ? arrayInitializer.Elements.Select(e => new ArrayElementInitializer(LibraryLocation, e.RepetitionCount, CreateStructInitializer(elementType, e.Initializer.StructureInitializer))).ToList()
                : arrayInitializer.Elements.Select(e => new ArrayElementInitializer(LibraryLocation, e.RepetitionCount, CreateConstantInitializer(elementType, e.Initializer.ConstantInitializer))).ToList();

            return new SemanticArrayInitializer(elementInitializers, LibraryLocation);
        }

        [NotNull]
        private Initializer CreateConstantInitializer([NotNull] ITypeDeclaration type,
            [NotNull] ConstantInitializer constantInitializer)
        {
            // Wraps the parsed constant in an initializer expression; GetConstant picks the value
            // type from the target type.
            return new SemanticInitializerExpression(
                this.GetConstant(type, constantInitializer.Constant), LibraryLocation);
        }

        [CanBeNull, ItemNotNull]
        private IReadOnlyCollection<IPragma> CreatePragmas([CanBeNull] IEnumerable<AX.Languages.Iec.Symbols.V1.Pragma> pragmas)
        {
            if (pragmas == null)
            {
                return null;
            }

            return pragmas.Select(p => new Pragma(p.Content, LibraryLocation)).ToArray();
        }

        /// <summary>
        /// An empty namespace starts at the global scope with a LocalAscending lookup. A qualified
        /// reference looks only in that namespace's scope (Local). A null result throws, for
        /// example "Cannot resolve symbol reference ITypeDeclaration 'A.B'." for namespace A and
        /// name B.
        /// </summary>
        [NotNull]
        private static T Resolve<T>([NotNull] SymbolicRef symbolicRef, [NotNull] IScopeTable scopeTable)
            where T : class, IDeclaration
        {
            T declaration;
            if (string.IsNullOrEmpty(symbolicRef.Namespace))
            {
                declaration = scopeTable.GlobalScope.LookupDeclaration<T>(symbolicRef.Name, LookupStrategy.LocalAscending);
            }
            else
            {
                declaration = scopeTable.GetScope(symbolicRef.Namespace).LookupDeclaration<T>(symbolicRef.Name, LookupStrategy.Local);
            }

            if (declaration == null)
            {
                throw new InvalidOperationException(
                    $"Cannot resolve symbol reference {typeof(T).Name} '{symbolicRef.Namespace}.{symbolicRef.Name}'.");
            }

            return declaration;
        }

        /// <summary>
        /// Turns the library's textual constant into a typed constant, choosing the CLR
        /// representation from the target type. Parsing uses the invariant culture, so "1.5" parses
        /// the same way on any machine locale.
        /// </summary>
        [NotNull]
        private ISemanticConstantExpression GetConstant([NotNull] ITypeDeclaration type, [NotNull] string valueString)
        {
            decimal GetDecimal()
            {
                // NumberStyles.Any also accepts group separators and exponents, so "1,000" parses
                // as 1000 and "1e3" as 1000.
                if (!decimal.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                {
                    throw new InvalidOperationException($"cannot parse '{valueString}' as decimal");
                }

                return value;
            }

            double GetDouble()
            {
                if (!double.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                {
                    throw new InvalidOperationException($"cannot parse '{valueString}' as double");
                }

                return value;
            }

            switch (type)
            {
                // Enum values and named values with a decimal-based value type are all stored as
                // decimal constants of the given type.
                case IEnumTypeDeclaration _:
                case INamedValueTypeDeclaration namedValueType
                    when namedValueType.ValueTypeAccess.Type is ScalarTypeDeclaration<decimal>:
                case ScalarTypeDeclaration<decimal> _:
                    return new SemanticConstantValue<decimal>(GetDecimal(), type, LibraryLocation);
                case INamedValueTypeDeclaration namedValueType
                    when namedValueType.ValueTypeAccess.Type is ScalarTypeDeclaration<double>:
                case ScalarTypeDeclaration<double> _:
                    return new SemanticConstantValue<double>(GetDouble(), type, LibraryLocation);
                // Durations and date-times are both built from a decimal parsed from the text; the
                // date-time goes into HighPrecisionTimestamp.
                case ScalarTypeDeclaration<HighPrecisionTimeSpan> _:
                    return new SemanticConstantValue<HighPrecisionTimeSpan>(
                        new HighPrecisionTimeSpan(GetDecimal()), type, LibraryLocation);
                case ScalarTypeDeclaration<HighPrecisionDateTime> _:
                    return new SemanticConstantValue<HighPrecisionDateTime>(
                        new HighPrecisionDateTime { HighPrecisionTimestamp = GetDecimal() }, type, LibraryLocation);
                // String-typed named values and string types keep the raw text unchanged.
                case INamedValueTypeDeclaration namedValueType
                    when namedValueType.ValueTypeAccess.Type.IsOfGenericType(GenericDataType.AnyString):
                case IStringTypeDeclaration _:
                    return new SemanticConstantValue<string>(valueString, type, LibraryLocation);
                default:
                    // For any other non-null type, the literal NULL in any letter case, such as
                    // "null", becomes a null value. Everything else throws.
                    if (type != null && StringComparer.OrdinalIgnoreCase.Equals(valueString, "NULL"))
                    {
                        return new SemanticNullValue(LibraryLocation);
                    }

                    throw new InvalidOperationException($"{type} is no scalar constant type");
            }
        }

        /// <summary>
        /// Used for array bounds, so each bound is typed as DINT.
        /// </summary>
        private ISemanticConstantExpression GetDIntConstant(decimal value)
        {
            return new SemanticConstantValue<decimal>(value, PredefinedTypeDeclarations.DInt, LibraryLocation);
        }
    }
}
