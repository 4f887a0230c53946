// Parses the ST files given, compiles them together with the default settings and prints the syntax and semantic
// diagnostics, one a line as file(line,col): severity code: message (severity code: message when it has no place in a
// source), each followed by its related messages, indented, as file(line,col): message. Exits 1 when there is an error.
using System;
using System.IO;
using System.Linq;
using AX.Text.Diagnostics;
using EVRARO.ST.Semantic;
using EVRARO.ST.Syntax.Tree;

var syntaxTrees = args.Select(file => SyntaxTree.Parse(File.ReadAllText(file), file)).ToList();
var compilation = await Compilation.Create(syntaxTrees);
var diagnostics = syntaxTrees.SelectMany(tree => tree.GetDiagnostics()).Concat(compilation.GetDiagnostics()).ToList();
foreach (var diagnostic in diagnostics)
{
    Console.WriteLine(diagnostic);
    foreach (var related in diagnostic.RelatedInformation)
    {
        Console.WriteLine($"    {related}");
    }
}

return diagnostics.Any(diagnostic => diagnostic.Severity == DiagnosticSeverity.Error) ? 1 : 0;
