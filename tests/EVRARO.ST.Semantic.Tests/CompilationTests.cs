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
            Assert.Empty(compilation.GetDiagnostics());
        }
    }
}
