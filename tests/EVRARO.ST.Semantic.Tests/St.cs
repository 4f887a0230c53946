/*
 * Helpers that compile ST text the way a library caller does, with each tree parsed under the same
 * file name. Diagnostics appends an empty configuration when the source needs one, then merges
 * parse and compile diagnostics. Each diagnostic is reduced to a short sorted string, so tests can
 * compare whole diagnostic sets as lists.
 */
using System.Collections.Generic;
using System.Linq;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Semantic.Tests
{
    /// <summary>
    /// Parses and compiles ST sources as a caller of the library does.
    /// </summary>
    internal static class St
    {
        public const string File = "test.st";

        /// <summary>
        /// Result blocks on the compilation task; null settings are passed through unchanged.
        /// </summary>
        public static Compilation Compile(string source, Compilation.Settings settings = null)
        {
            return Compilation.Create(new[] { SyntaxTree.Parse(source, File) }, settings).Result;
        }

        public static Compilation.Settings Settings(FeatureFlags flags = FeatureFlags.None, SemanticOptions options = SemanticOptions.Default)
        {
            // The empty library provider keeps library declarations out of the compilation.
            return new Compilation.Settings(AX.Library.DefaultLibraryProvider.Empty, flags, options);
        }

        /// <summary>
        /// The diagnostics of a source as "Code@line", sorted; a source without CONFIGURATION gets an empty one.
        /// </summary>
        public static IReadOnlyList<string> Diagnostics(string source, Compilation.Settings settings = null)
        {
            // The test is a case-insensitive substring check, so any mention of CONFIGURATION,
            // even inside another word, skips the append. With null settings the conditional
            // yields null, and != true then appends the configuration.
            if (!source.ToUpperInvariant().Contains("CONFIGURATION") && settings?.Options.HasFlag(SemanticOptions.CompileToLib) != true)
            {
                source += "\nCONFIGURATION Cfg END_CONFIGURATION\n";
            }

            ISyntaxTree tree = SyntaxTree.Parse(source, File);
            // Parse diagnostics are included as well, so syntax errors appear next to semantic
            // ones.
            IEnumerable<Diagnostic> diagnostics = tree.GetDiagnostics().Concat(Compilation.Create(new[] { tree }, settings).Result.GetDiagnostics());
            return diagnostics.Select(Describe).OrderBy(d => d).ToList();
        }

        public static string Describe(Diagnostic diagnostic)
        {
            // In-source diagnostics become Code@line with a one-based line, for example
            // AbstractNotImplemented@16; the rest keep only their code.
            return diagnostic.Location.IsInSource
                ? $"{diagnostic.Code}@{diagnostic.Location.GetLineSpan().StartLinePosition.Line + 1}"
                : diagnostic.Code;
        }
    }
}
