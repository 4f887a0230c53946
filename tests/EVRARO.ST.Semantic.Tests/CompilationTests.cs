/*
 * Checks how diagnostics travel from parsed trees through Compilation.Create. File names and
 * positions from each tree reach the semantic diagnostics, which can be read per file or all at
 * once. Syntax errors stay on the tree while the compilation carries on with what parsed. One
 * source using nearly every construct passes both stages clean.
 */
using System.Linq;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    public class CompilationTests
    {
        [Fact]
        public void DiagnosticsCarryFileLineAndColumnAndAreKeptPerFile()
        {
            var first = SyntaxTree.Parse("FUNCTION F : INT\n    F := missing;\nEND_FUNCTION\n", "first.st");
            var second = SyntaxTree.Parse("CONFIGURATION C\nEND_CONFIGURATION\nFUNCTION G : INT\n  G := F() + other;\nEND_FUNCTION\n", "second.st");
            var compilation = Compilation.Create(new[] { first, second }).Result;

            Assert.Equal(
                new[] { "first.st(2,10): error UnresolvedName: 'missing' does not exist or is invalid in current context." },
                compilation.GetDiagnostics("first.st").Select(d => d.ToString()));
            // "  G := F() + " is 13 characters long, so other starts at column 14. The call F()
            // resolves across files, which leaves one entry here and two in all.
            Assert.Equal(new[] { "second.st(4,14)" }, compilation.GetDiagnostics("second.st").Select(d => d.Location.GetLineSpan().ToString()));
            Assert.Equal(2, compilation.GetDiagnostics().Count());
        }

        [Fact]
        public void SyntaxErrorsAreReportedAtTheirLineAndTheRestStillCompiles()
        {
            const string source = @"FUNCTION F : INT
    F := 1 +;
END_FUNCTION
FUNCTION G : INT
    G := F();
END_FUNCTION
CONFIGURATION C END_CONFIGURATION";
            var tree = SyntaxTree.Parse(source, St.File);

            var syntaxError = Assert.Single(tree.GetDiagnostics());
            Assert.Equal(DiagnosticSeverity.Error, syntaxError.Severity);
            Assert.Equal(2, syntaxError.Location.GetLineSpan().StartLinePosition.Line + 1);
            var compilation = Compilation.Create(new[] { tree }).Result;
            Assert.Equal(new[] { "F", "G" }, compilation.GetSemanticTree().Functions.Select(f => f.Name).OrderBy(n => n));
            // F is still built despite its broken body, and G's call to it resolves. The
            // compilation adds no diagnostics, so syntax errors must be read from the tree.
            Assert.Empty(compilation.GetDiagnostics());
        }
        [Fact]
        public void EveryConstructParsesAndCompilesClean()
        {
            const string source = @"USING Shapes;
NAMESPACE Shapes
    INTERFACE IShape
        METHOD Area : REAL END_METHOD
    END_INTERFACE
    INTERFACE ISolid EXTENDS IShape
        METHOD Volume : REAL END_METHOD
    END_INTERFACE
    CLASS ABSTRACT Base IMPLEMENTS IShape
        VAR PROTECTED size : REAL := 1.0; END_VAR
        METHOD PUBLIC ABSTRACT Area : REAL END_METHOD
    END_CLASS
    CLASS FINAL Cube EXTENDS Base IMPLEMENTS ISolid
        METHOD PUBLIC OVERRIDE Area : REAL Area := 6.0 * size * size; END_METHOD
        METHOD PUBLIC Volume : REAL Volume := size * size * size; END_METHOD
    END_CLASS
END_NAMESPACE
TYPE
    Mode : (Off, Slow, Fast);
    Level : INT (Low := 10, High := 20) := Low;
    Pair : STRUCT a : INT := 1; b : ARRAY[1..3] OF BOOL := [TRUE, 2(FALSE)]; END_STRUCT;
    IntRef : REF_TO INT;
END_TYPE
FUNCTION Twice : INT
    VAR_INPUT x : INT; END_VAR
    VAR_OUTPUT done : BOOL; END_VAR
    Twice := x * 2;
    done := TRUE;
    RETURN;
END_FUNCTION
PROGRAM Main
    VAR_EXTERNAL counter : INT; END_VAR
    VAR
        cube : Cube;
        shape : IShape;
        solid : ISolid;
        p : Pair := (a := 5, b := [3(TRUE)]);
        m : Mode := Mode#Fast;
        lvl : Level := Level#High;
        r : IntRef;
        ok : BOOL;
        area : REAL;
    END_VAR
    shape := cube;
    solid ?= shape;
    area := shape.Area();
    r := REF(counter);
    counter := Twice(x := r^, done => ok) + Twice(3, ok);
    CASE m OF Mode#Off: counter := 0; Mode#Slow, Mode#Fast: counter := counter + 1; END_CASE;
END_PROGRAM
CONFIGURATION Plant
    VAR_GLOBAL
        counter : INT;
        lamp AT %QX0.1 : BOOL;
    END_VAR
    TASK Fast(INTERVAL := T#10ms, PRIORITY := 2);
    PROGRAM MainInstance WITH Fast : Main;
END_CONFIGURATION";
            var tree = SyntaxTree.Parse(source, St.File);
            var compilation = Compilation.Create(new[] { tree }).Result;

            Assert.Empty(tree.GetDiagnostics());
            // Covered constructs: USING with namespaces, interface inheritance, ABSTRACT and FINAL
            // classes, enum and named-value types, array initializers with repeat counts, REF and
            // ^, => output binding, ?= assignment, VAR_EXTERNAL counter resolved against
            // VAR_GLOBAL, and an AT %QX0.1 variable.
            Assert.Empty(compilation.GetDiagnostics());
            var semanticTree = compilation.GetSemanticTree();
            Assert.Equal(new[] { "Base", "Cube" }, semanticTree.Classes.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { "IShape", "ISolid" }, semanticTree.Interfaces.Select(i => i.Name).OrderBy(n => n));
            Assert.Equal("Fast", semanticTree.Configurations.Single().TaskConfigurations.Single().Name);
            Assert.Equal(new[] { "Main" }, semanticTree.Programs.Select(p => p.Name));
        }
    }
}
