// Stand-in for EVRARO.ST.Syntax.Tree.ISyntaxTree of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// The syntax tree of one source file with its syntax errors.
    /// </summary>
    public interface ISyntaxTree
    {
        /// <summary>
        /// The name of the source file.
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// The source text the tree was parsed from.
        /// </summary>
        SourceText GetText();

        /// <summary>
        /// The root node (the compilation unit).
        /// </summary>
        ISyntaxNode GetRoot();

        /// <summary>
        /// The diagnostics found while parsing.
        /// </summary>
        IEnumerable<Diagnostic> GetDiagnostics();

        /// <summary>
        /// True when the tree has a diagnostic of the given severity.
        /// </summary>
        bool HasDiagnosticsOfSeverity(DiagnosticSeverity severity);
    }
}
