using System;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;
using AX.Library;
using EVRARO.ST.Semantic.LibHandling;
using Xunit;
using Xunit.Abstractions;

namespace EVRARO.ST.Semantic.Tests
{
    public class LibraryTests
    {
        private readonly ITestOutputHelper output;
        public LibraryTests(ITestOutputHelper output) { this.output = output; }

        private const string LibSource = @"
NAMESPACE Lib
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
        VAR total : INT; name : STRING[10]; END_VAR
        METHOD PUBLIC Put : INT
            VAR_INPUT v : INT; END_VAR
            total := total + v;
            Put := total;
        END_METHOD
    END_CLASS
    INTERFACE IShape
        METHOD Area : REAL END_METHOD
    END_INTERFACE
    TASK MyTask
        VAR_INPUT prio : INT; END_VAR
    END_TASK
END_NAMESPACE
";

        private void Run(string libSrc, string useSrc)
        {
            var lib = St.Compile(libSrc, St.Settings(options: SemanticOptions.CompileToLib));
            foreach (var d in lib.GetDiagnostics()) output.WriteLine("LIB " + St.Describe(d) + " " + d.Message);
            var info = new SymbolInfoGenerator().GenerateSymbolInfo(lib.GetSemanticTree());
            foreach (var t in info.TypeDeclarations) output.WriteLine("TYPE " + t);
            var provider = DefaultLibraryProvider.Empty.WithLibrary(new LibraryId("Lib", "1.0.0"), info);
            try {
            var tr = EVRARO.ST.Syntax.Tree.SyntaxTree.Parse(useSrc + "\nCONFIGURATION Cfg END_CONFIGURATION\n", "u.st");
            foreach (var d in tr.GetDiagnostics().Concat(Compilation.Create(new[] { tr }, new Compilation.Settings(provider, FeatureFlags.None, SemanticOptions.Default)).Result.GetDiagnostics())) output.WriteLine("USE " + St.Describe(d) + " " + d.Message + " " + d.Severity);
            } catch (Exception e) { output.WriteLine("EXC " + e.GetBaseException().GetType().Name + " " + e.GetBaseException().Message); }
        }

        [Fact]
        public void Explore3()
        {
            var gen = new SymbolInfoGenerator();
            var a = gen.GenerateSymbolInfo(St.Compile(@"NAMESPACE LibA TYPE Point : STRUCT x : INT; END_STRUCT; END_TYPE END_NAMESPACE", St.Settings(options: SemanticOptions.CompileToLib)).GetSemanticTree());
            var idA = new LibraryId("LibA", "1.0");
            var pa = DefaultLibraryProvider.Empty.WithLibrary(idA, a);
            var cb = St.Compile(@"NAMESPACE LibB FUNCTION GetX : INT VAR_INPUT p : LibA.Point; END_VAR GetX := p.x; END_FUNCTION END_NAMESPACE", new Compilation.Settings(pa, FeatureFlags.None, SemanticOptions.CompileToLib));
            foreach (var d in cb.GetDiagnostics()) output.WriteLine("LIBB " + St.Describe(d) + " " + d.Message);
            var b = gen.GenerateSymbolInfo(cb.GetSemanticTree());
            foreach (var t in b.TypeDeclarations) output.WriteLine("BTYPE " + t);
            foreach (var n in b.Namespaces) output.WriteLine("BNS " + n.Name);
            var prov = DefaultLibraryProvider.Empty.WithLibrary(new LibraryId("LibB", "2.0"), b, idA).WithLibrary(idA, a);
            try {
            foreach (var d in St.Compile(@"USING LibA; USING LibB;
PROGRAM P VAR p : Point; i : INT; END_VAR i := GetX(p := p); END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION", new Compilation.Settings(prov, FeatureFlags.None, SemanticOptions.Default)).GetDiagnostics()) output.WriteLine("USE " + St.Describe(d) + " " + d.Message);
            } catch (Exception e) { output.WriteLine("EXC " + e.GetBaseException().GetType().Name + " " + e.GetBaseException().Message); }
        }

        [Fact]
        public void Explore2()
        {
            output.WriteLine("--- shared anon");
            Run(@"NAMESPACE Lib FUNCTION F : INT VAR_INPUT s1, s2 : STRING[20]; END_VAR F := 1; END_FUNCTION END_NAMESPACE",
                @"USING Lib; PROGRAM P VAR i : INT; END_VAR i := F(s1 := 'a', s2 := 'b'); END_PROGRAM");
            output.WriteLine("--- mutual");
            Run(@"NAMESPACE Lib TYPE A : STRUCT b : REF_TO B; END_STRUCT; B : STRUCT a : REF_TO A; END_STRUCT; END_TYPE END_NAMESPACE",
                @"USING Lib; PROGRAM P VAR x : A; y : B; END_VAR x.b := REF(y); END_PROGRAM");
            output.WriteLine("--- mutual classes");
            Run(@"NAMESPACE Lib CLASS A VAR PUBLIC b : REF_TO B; END_VAR END_CLASS CLASS B VAR PUBLIC a : REF_TO A; END_VAR END_CLASS END_NAMESPACE",
                @"USING Lib; PROGRAM P VAR x : A; y : B; END_VAR x.b := REF(y); END_PROGRAM");
            output.WriteLine("--- string");
            Run(@"NAMESPACE Lib CLASS A VAR PUBLIC s : STRING[5]; w : WSTRING; t : STRING; END_VAR END_CLASS END_NAMESPACE",
                @"USING Lib; PROGRAM P VAR x : A; END_VAR x.s := 'abc'; x.t := 'abc'; END_PROGRAM");
            output.WriteLine("--- enum/named");
            Run(@"NAMESPACE Lib TYPE E : (X, Y) := Y; N : INT (Lo := 1, Hi := 2) := Hi; END_TYPE FUNCTION F : E VAR_INPUT n : N; END_VAR F := E#X; END_FUNCTION END_NAMESPACE",
                @"USING Lib; PROGRAM P VAR e : E; END_VAR e := F(n := N#Lo); e := E#Y; END_PROGRAM");
            output.WriteLine("--- nested ns, interface impl, extends");
            Run(@"NAMESPACE Lib.Inner INTERFACE I METHOD M : INT END_METHOD END_INTERFACE CLASS ABSTRACT Base IMPLEMENTS I METHOD PUBLIC M : INT M := 1; END_METHOD END_CLASS END_NAMESPACE",
                @"USING Lib.Inner; CLASS D EXTENDS Base END_CLASS PROGRAM P VAR d : D; i : I; k : INT; END_VAR i := d; k := i.M(); END_PROGRAM");
        }

        [Fact]
        public void Explore()
        {
            var lib = St.Compile(LibSource, St.Settings(options: SemanticOptions.CompileToLib));
            foreach (var d in lib.GetDiagnostics()) output.WriteLine("LIB " + St.Describe(d) + " " + d.Message);
            var info = new SymbolInfoGenerator().GenerateSymbolInfo(lib.GetSemanticTree());
            foreach (var n in info.Namespaces) output.WriteLine($"NS {n.Name} parent={n.Parent}");
            foreach (var t in info.TypeDeclarations) output.WriteLine("TYPE " + t);
            foreach (var f in info.Functions) output.WriteLine($"FN {f.BaseAttributes.Namespace}.{f.BaseAttributes.Name} ret={f.ReturnType?.SymbolicTypeRef?.Name} params={string.Join(",", f.Parameters.Select(p => p.BaseAttributes.Name + ":" + p.Section))}");
            foreach (var t in info.TaskDeclarations) output.WriteLine($"TASK {t.BaseAttributes.Namespace}.{t.BaseAttributes.Name} {t.Variables.Count}");
            var en = info.TypeDeclarations[1].EnumType;
            foreach (var v in en.EnumValues) output.WriteLine($"ENUM {v.Name} init={v.Initializer?.ConstantInitializer?.Constant}");
            var local = St.Diagnostics(@"
TYPE Col2 : (Red, Green := 5, Blue); END_TYPE
PROGRAM P VAR col : Col2; END_VAR col := Col2#Green; END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION");
            output.WriteLine("LOCAL " + string.Join(" ", local));
            foreach (var d in St.Compile(@"
NAMESPACE Lib FUNCTION Add : INT VAR_INPUT a : INT; b : INT; END_VAR Add := a + b; END_FUNCTION END_NAMESPACE
USING Lib;
PROGRAM P VAR i : INT; END_VAR
    i := Add(a := 'x', b := 2);
    i := Lib.Nope(a := 1);
    i := Add(a := TRUE, b := 2);
    i := Add(a := 1);
    i := Add(a := TRUE, b := 2);
    i := Add(a := 1);
END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION").GetDiagnostics()) output.WriteLine("LOCAL2 " + St.Describe(d) + " " + d.Message);
            var acc = info.TypeDeclarations[6].ClassType;
            foreach (var f in acc.Fields) output.WriteLine($"FIELD {f.BaseAttributes.Name} sym={f.Type.SymbolicTypeRef?.Name} str={f.Type.StringRef?.Capacity} acc={f.BaseAttributes.AccessModifier}");
            foreach (var m in acc.Methods) output.WriteLine($"METH {m.BaseAttributes.Name} ret={m.ReturnType?.SymbolicTypeRef?.Name} {string.Join(",", m.Parameters.Select(p => p.BaseAttributes.Name + ":" + p.Section))} acc={m.BaseAttributes.AccessModifier} ns={m.BaseAttributes.Namespace}");
            foreach (var v in info.TypeDeclarations[5].FunctionBlockType.Variables) output.WriteLine($"FBVAR {v.BaseAttributes.Name} {v.Section}");
            foreach (var f in info.TypeDeclarations[0].StructType.Fields) output.WriteLine($"SFIELD {f.BaseAttributes.Name} {f.Initializer?.ConstantInitializer?.Constant}");
            foreach (var m in info.TypeDeclarations[7].InterfaceType.Methods) output.WriteLine($"PROTO {m.BaseAttributes.Name} ret={m.ReturnType?.SymbolicTypeRef?.Name}");
            var provider = DefaultLibraryProvider.Empty.WithLibrary(new LibraryId("Lib", "1.0.0"), info);
            var use = @"
USING Lib;
PROGRAM P
    VAR c : Counter; ac : Acc; pt : Point; r : PPoint; col : Color; bf : Buf; lv : Level; i : INT; q : Lib.Point; END_VAR
    i := Add(a := 1, b := 2);
    i := Lib.Add(a := i, b := 2);
    c(inc := 1);
    i := c.count;
    i := ac.Put(v := 3);
    pt.x := 1;
    r := REF(pt);
    col := Color#Green;
    bf[1] := i;
    lv := Level#High;
    i := Add(a := 'x', b := 2);
    i := Lib.Nope(a := 1);
    i := Add(a := TRUE, b := 2);
    i := Add(a := 1);
END_PROGRAM
CONFIGURATION Cfg PROGRAM p1 : P; END_CONFIGURATION
";
            var s = new Compilation.Settings(provider, FeatureFlags.None, SemanticOptions.Default);
            var tree = EVRARO.ST.Syntax.Tree.SyntaxTree.Parse(use, "use.st");
            foreach (var d in tree.GetDiagnostics()) output.WriteLine("PARSE " + St.Describe(d) + " " + d.Message);
            var c2 = Compilation.Create(new[] { tree }, s).Result;
            foreach (var d in c2.GetDiagnostics()) output.WriteLine("USE " + St.Describe(d) + " " + d.Message);
        }
    }
}
