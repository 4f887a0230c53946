/*
 * Compiles a namespaced library with CompileToLib, exports it as SymbolInfo through
 * SymbolInfoGenerator, and hands it to later compilations through
 * DefaultLibraryProvider.WithLibrary. The tests check the exported symbols field by field. They
 * show that library symbols get the same checks as local ones, for both valid and invalid use.
 * They also cover how dependencies are matched and ordered, and which loader errors appear for
 * missing, clashing or circular dependencies.
 */
using System.Collections.Generic;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;
using AX.Library;
using EVRARO.ST.Semantic.LibHandling;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    /// <summary>
    /// Compiling a library, exporting its symbols and using them from another compilation (J2, J3).
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Holds, inside namespace Lib, struct, enum, array, reference and named-value types, a
        /// function, a function block, a class, an interface and a task.
        /// </summary>
        private const string LibSource = @"NAMESPACE Lib
    TYPE
        Point : STRUCT x : INT := 3; y : INT; END_STRUCT;
        Color : (Red, Green, Blue);
        Buf : ARRAY[0..3] OF INT;
        PPoint : REF_TO Point;
        Level : INT (Low := 1, High := 2);
    END_TYPE
    FUNCTION Add : INT
        VAR_INPUT a : INT; b : INT; END_VAR
        Add := a + b;
    END_FUNCTION
    FUNCTION_BLOCK Counter
        VAR_INPUT inc : INT; END_VAR
        VAR_OUTPUT count : INT; END_VAR
        count := count + inc;
    END_FUNCTION_BLOCK
    CLASS Acc
        VAR PUBLIC name, alias : STRING[10]; END_VAR
        VAR total : INT; END_VAR
        METHOD PUBLIC Put : INT
            VAR_INPUT v : INT; END_VAR
            total := total + v;
            Put := total;
        END_METHOD
    END_CLASS
    INTERFACE IShape
        METHOD Area : INT END_METHOD
    END_INTERFACE
    TASK Cyclic
        VAR_INPUT prio : INT; END_VAR
    END_TASK
END_NAMESPACE";

        private static readonly LibraryId LibId = new LibraryId("Lib", "1.0");

        /// <summary>
        /// Only the provider and the options vary between tests; feature flags stay None.
        /// </summary>
        private static Compilation.Settings Using(ILibraryProvider provider, SemanticOptions options = SemanticOptions.Default)
        {
            return new Compilation.Settings(provider, FeatureFlags.None, options);
        }

        private static Compilation CompileLib(string source, ILibraryProvider provider = null)
        {
            // A library compiles with CompileToLib against an empty provider unless a provider is
            // passed in for its dependencies.
            return St.Compile(source, Using(provider ?? DefaultLibraryProvider.Empty, SemanticOptions.CompileToLib));
        }

        /// <summary>
        /// Casts the exported section to the model's Section enum so that names such as Input and
        /// Output appear in the expected strings.
        /// </summary>
        private static string Describe(Variable v) => $"{v.BaseAttributes.Name}:{(Model.Declarations.Section) v.Section}";

        [Fact]
        public void LibraryRoundTripsThroughSymbolInfoIntoASecondCompilation()
        {
            Compilation lib = CompileLib(LibSource);
            Assert.Empty(lib.GetDiagnostics());
            SymbolInfo info = new SymbolInfoGenerator().GenerateSymbolInfo(lib.GetSemanticTree());

            Assert.Equal(new[] { "Lib:" }, info.Namespaces.Select(n => $"{n.Name}:{n.Parent}"));
            // Type declarations keep source order, with the types first, then the function block,
            // the class and the interface. The indices 0, 1, 5, 6 and 7 used below depend on that
            // order. Replace and TrimEnd cut each ToString() down to "Kind: Name".
            Assert.Equal(
                new[] { "StructType: Point", "EnumType: Color", "ArrayType: Buf", "ReferenceType: PPoint", "NamedValueType: Level", "FunctionBlockType: Counter", "ClassType: Acc", "InterfaceType: IShape" },
                info.TypeDeclarations.Select(t => t.ToString().Replace("Type { ", "").TrimEnd(' ', '}')));
            FunctionSignature add = info.Functions.Single();
            Assert.Equal(("Add", "Lib", "INT"), (add.BaseAttributes.Name, add.BaseAttributes.Namespace, add.ReturnType.SymbolicTypeRef.Name));
            Assert.Equal(new[] { "a:Input", "b:Input" }, add.Parameters.Select(Describe));
            Assert.Equal(new[] { "inc:Input", "count:Output" }, info.TypeDeclarations[5].FunctionBlockType.Variables.Select(Describe));
            ClassTypeDeclaration acc = info.TypeDeclarations[6].ClassType;
            // The declaration "name, alias : STRING[10]" exports two fields, each with capacity
            // 10.
            Assert.Equal(new[] { 10, 10 }, acc.Fields.Take(2).Select(f => f.Type.StringRef.Capacity));
            FunctionSignature put = acc.Methods.Single();
            Assert.Equal(("Put", "INT", "v:Input"), (put.BaseAttributes.Name, put.ReturnType.SymbolicTypeRef.Name, Describe(put.Parameters.Single())));
            Assert.Equal("Area", info.TypeDeclarations[7].InterfaceType.Methods.Single().BaseAttributes.Name);
            Assert.Equal("3", info.TypeDeclarations[0].StructType.Fields[0].Initializer.ConstantInitializer.Constant);
            // Enum values without initializers are numbered 0, 1, 2 in order. Initializers are
            // exported as constant text, such as "3" for x.
            Assert.Equal(new[] { "Red=0", "Green=1", "Blue=2" }, info.TypeDeclarations[1].EnumType.EnumValues.Select(v => $"{v.Name}={v.Initializer.ConstantInitializer.Constant}"));
            Assert.Equal("Lib.Cyclic", $"{info.TaskDeclarations.Single().BaseAttributes.Namespace}.{info.TaskDeclarations.Single().BaseAttributes.Name}");

            // The user source reaches library symbols both through USING Lib (Counter, Acc, Add)
            // and fully qualified (Lib.Point, Lib.Add), and it implements the library interface
            // IShape.
            Assert.Empty(St.Diagnostics(@"USING Lib;
CLASS Square IMPLEMENTS IShape
    METHOD PUBLIC Area : INT Area := 1; END_METHOD
END_CLASS
PROGRAM P
    VAR c : Counter; ac : Acc; pt : Lib.Point; r : PPoint; col : Color; bf : Buf; lv : Level; i : INT; END_VAR
    i := Add(a := 1, b := 2) + Lib.Add(a := i, b := 2);
    c(inc := 1);
    i := c.count + ac.Put(v := 3) + pt.x;
    ac.alias := 'abc';
    r := REF(pt);
    col := Color#Green;
    bf[1] := i;
    lv := Level#High;
END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION", Using(DefaultLibraryProvider.Empty.WithLibrary(LibId, info))));
        }

        [Fact]
        public void MisusedLibrarySymbolsGetTheUsualDiagnostics()
        {
            SymbolInfo info = new SymbolInfoGenerator().GenerateSymbolInfo(CompileLib(LibSource).GetSemanticTree());

            // A string argument to Add gives AmbiguousDeclaration (4). Lib.Nope is unresolved (5).
            // A string into an INT field mismatches (6). total, declared without PUBLIC, cannot be
            // read (7).
            Assert.Equal(new[] { "AmbiguousDeclaration@4", "InvalidAccess@7", "TypeMismatch@6", "UnresolvedName@5" }, St.Diagnostics(@"USING Lib;
PROGRAM P
    VAR ac : Acc; pt : Point; i : INT; END_VAR
    i := Add(a := 'x', b := 2);
    i := Lib.Nope(a := 1);
    pt.x := 'abc';
    i := ac.total;
END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION", Using(DefaultLibraryProvider.Empty.WithLibrary(LibId, info))));
        }

        [Fact]
        public void DependentLibraryExportedWithTheSameGeneratorLoadsAfterItsDependency()
        {
            var generator = new SymbolInfoGenerator();
            var idA = new LibraryId("LibA", "1.0");
            SymbolInfo a = generator.GenerateSymbolInfo(CompileLib(@"NAMESPACE LibA TYPE Point : STRUCT x : INT; END_STRUCT; END_TYPE END_NAMESPACE").GetSemanticTree());
            Compilation libB = CompileLib(@"NAMESPACE LibB FUNCTION GetX : INT VAR_INPUT pt : LibA.Point; END_VAR GetX := pt.x; END_FUNCTION END_NAMESPACE",
                DefaultLibraryProvider.Empty.WithLibrary(idA, a));
            Assert.Empty(libB.GetDiagnostics());
            // LibB declares no types of its own, so its export only refers to LibA's Point through
            // the parameter's namespace.
            SymbolInfo b = generator.GenerateSymbolInfo(libB.GetSemanticTree());

            Assert.Empty(b.TypeDeclarations);
            Assert.Equal("LibA.Point", $"{b.Functions.Single().Parameters.Single().TypeInfo.SymbolicTypeRef.Namespace}.Point");
            const string user = @"USING LibA; USING LibB;
PROGRAM P VAR q : Point; i : INT; END_VAR i := GetX(pt := q); END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION";
            // LibB is registered before LibA and names idA as its dependency, yet the user source
            // still resolves both Point and GetX.
            Assert.Empty(St.Diagnostics(user, Using(DefaultLibraryProvider.Empty.WithLibrary(new LibraryId("LibB", "2.0"), b, idA).WithLibrary(idA, a))));

            // a dependency that names a library already loaded in another case loads it once
            Assert.Empty(St.Diagnostics(user, Using(DefaultLibraryProvider.Empty.WithLibrary(idA, a).WithLibrary(new LibraryId("LibB", "2.0"), b, new LibraryId("liba", "1.0")))));
        }

        [Fact]
        public void LoaderReportsDependencyErrorsAndThenLoadsNoLibrary()
        {
            SymbolInfo lib = new SymbolInfoGenerator().GenerateSymbolInfo(CompileLib(LibSource).GetSemanticTree());
            var empty = new SymbolInfo();
            LibraryId b1 = new LibraryId("B", "1.0"), b2 = new LibraryId("B", "2.0"), c = new LibraryId("C", "1.0");

            // Diagnostics located in the source go through St.Describe; the others become "Code:
            // Message". All are sorted, so Take(1) picks the first one alphabetically.
            IEnumerable<string> Errors(DefaultLibraryProvider provider) => St.Compile(@"USING Lib;
PROGRAM P VAR i : INT; END_VAR i := Add(a := 1, b := 2); END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION", Using(provider)).GetDiagnostics()
                .Select(d => d.Location.IsInSource ? St.Describe(d) : $"{d.Code}: {d.Message}").OrderBy(d => d);

            Assert.Equal(new[] { "LibraryError: Missing dependent library 'B (1.0)'.", "UnresolvedName@1", "UnresolvedName@2" },
                Errors(DefaultLibraryProvider.Empty.WithLibrary(LibId, lib, b1)));
            // Expected loader errors, in turn: B 1.0 required but only B 2.0 given, B given in two
            // versions, Lib and B depending on each other, and a cycle through B and C.
            Assert.Equal(new[] { "LibraryError: Found dependency to library 'B (1.0)', but referenced 'B (2.0)'." },
                Errors(DefaultLibraryProvider.Empty.WithLibrary(LibId, lib, b1).WithLibrary(b2, empty)).Take(1));
            Assert.Equal(new[] { "LibraryError: The library 'B' cannot be referenced in version '1.0' and '2.0'." },
                Errors(DefaultLibraryProvider.Empty.WithLibrary(LibId, lib).WithLibrary(b1, empty).WithLibrary(b2, empty)).Take(1));
            Assert.Equal(new[] { "LibraryError: Found circular dependency of library 'Lib (1.0)' with 'B (1.0)'." },
                Errors(DefaultLibraryProvider.Empty.WithLibrary(LibId, lib, b1).WithLibrary(b1, empty, LibId)).Take(1));
            Assert.Equal(new[] { "LibraryError: Found circular dependency of library 'Lib (1.0)' with one of 'B (1.0), C (1.0)'." },
                Errors(DefaultLibraryProvider.Empty.WithLibrary(LibId, lib, b1).WithLibrary(b1, empty, c).WithLibrary(c, empty, LibId)).Take(1));
        }

        [Fact]
        public void LibraryWithoutNamespaceGetsNotAllowedAddressErrors()
        {
            Compilation lib = CompileLib(@"FUNCTION F : INT VAR_INPUT a : INT; END_VAR F := a; END_FUNCTION");

            Assert.Equal(new[]
                {
                    "NotAllowedAddress: A library must contain at least one top level namespace.",
                    "NotAllowedAddress@1: The FUNCTION 'F' must be declared inside a namespace.",
                },
                lib.GetDiagnostics().Select(d => $"{St.Describe(d)}: {d.Message}").OrderBy(d => d));
        }
    }
}
