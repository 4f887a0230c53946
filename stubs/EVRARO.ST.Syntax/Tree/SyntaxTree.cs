// Stand-in for EVRARO.ST.Syntax.Tree.SyntaxTree (the parse entry point) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;
using System.Linq;
using AX.Text;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Parsing;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// The syntax tree of one Structured Text source, with the syntax errors found while parsing it.
    /// </summary>
    public sealed class SyntaxTree : ISyntaxTree
    {
        private readonly SourceText sourceText;
        private readonly ISyntaxNode root;
        private readonly IReadOnlyList<Diagnostic> diagnostics;

        private SyntaxTree(SourceText sourceText, ISyntaxNode root, IReadOnlyList<Diagnostic> diagnostics)
        {
            this.sourceText = sourceText;
            this.root = root;
            this.diagnostics = diagnostics;
        }

        /// <summary>
        /// Parses a source. Never throws on bad input: syntax errors become diagnostics (severity Error, code
        /// <see cref="DiagnosticCodes.Syntax"/>), the nodes they touch report <see cref="ISyntaxNode.HasError"/>, and the
        /// parser goes on with the next statement or declaration.
        /// </summary>
        /// <param name="text">The source text.</param>
        /// <param name="filename">The file name, used in locations.</param>
        public static ISyntaxTree Parse(string text, string filename)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            var sourceText = new SourceText(text, filename);
            var diagnostics = new List<Diagnostic>();
            var tokens = new Lexer(sourceText, diagnostics).Lex();
            var root = new Parser(sourceText, tokens, diagnostics).ParseCompilationUnit();
            var ordered = diagnostics.OrderBy(d => d.Location.Span.Start).ToList();
            return new SyntaxTree(sourceText, root, ordered);
        }

        public string Filename => this.sourceText.Filename;

        public SourceText GetText() => this.sourceText;

        public ISyntaxNode GetRoot() => this.root;

        public IEnumerable<Diagnostic> GetDiagnostics() => this.diagnostics;

        public bool HasDiagnosticsOfSeverity(DiagnosticSeverity severity) => this.diagnostics.Any(d => d.Severity == severity);
    }
}
