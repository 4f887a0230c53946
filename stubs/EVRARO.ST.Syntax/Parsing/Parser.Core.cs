// Stand-in for the ST parser of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using System.Linq;
using AX.Text;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    /// <summary>
    /// Recursive-descent parser for Structured Text. Each node is opened with <see cref="Begin"/> and closed with
    /// <see cref="End{T}"/>, which gives it the span of the tokens consumed in between and marks it erroneous when
    /// a token it needed was missing. After an error the parser skips to the next statement or declaration.
    /// </summary>
    internal sealed partial class Parser
    {
        private readonly SourceText sourceText;
        private readonly List<LexToken> tokens;
        private readonly List<Diagnostic> diagnostics;
        private readonly Stack<Frame> frames = new Stack<Frame>();
        private int index;
        private int lastErrorPosition = -1;

        public Parser(SourceText sourceText, List<LexToken> tokens, List<Diagnostic> diagnostics)
        {
            this.sourceText = sourceText;
            this.tokens = tokens;
            this.diagnostics = diagnostics;
        }

        private sealed class Frame
        {
            public int StartIndex;
            public bool Error;
        }

        #region Token access

        private LexToken Current => this.tokens[this.index];

        private int Kind => this.Current.Kind;

        private LexToken PeekToken(int offset)
        {
            int i = this.index + offset;
            return this.tokens[i < this.tokens.Count ? i : this.tokens.Count - 1];
        }

        private int PeekKind(int offset) => this.PeekToken(offset).Kind;

        private bool At(int kind) => this.Kind == kind;

        private SyntaxToken Next()
        {
            var token = this.Current.Token;
            if (this.Kind != SyntaxKind.EndOfFile) this.index++;
            return token;
        }

        private SyntaxToken Optional(int kind) => this.At(kind) ? this.Next() : null;

        private SyntaxToken Expect(int kind, string what)
        {
            if (this.At(kind)) return this.Next();
            this.Error($"{what} expected.");
            return null;
        }

        private SyntaxToken ExpectName(string what) => this.Expect(SyntaxKind.Identifier, what);

        private bool IsContextual(string word) =>
            this.At(SyntaxKind.Identifier) && string.Equals(this.Current.Text, word, System.StringComparison.OrdinalIgnoreCase);

        private List<IPragmaSyntax> TakePragmas()
        {
            var pragmas = this.Current.LeadingPragmas.ToList();
            this.Current.LeadingPragmas.Clear();
            return pragmas;
        }

        #endregion

        #region Errors and recovery

        /// <summary>
        /// Reports a syntax error at the current token and marks the innermost open node as erroneous.
        /// Only the first error at one position is reported, to avoid cascades.
        /// </summary>
        private void Error(string message)
        {
            if (this.frames.Count > 0) this.frames.Peek().Error = true;
            var current = this.Current;
            if (current.Start == this.lastErrorPosition) return;
            this.lastErrorPosition = current.Start;

            string found = current.Kind == SyntaxKind.EndOfFile ? "end of file" : $"'{current.Text}'";
            var location = new SourceLocation(this.sourceText, new TextSpan(current.Start, current.End - current.Start));
            this.diagnostics.Add(new Diagnostic(location, $"{message} Found {found}.", DiagnosticSeverity.Error, DiagnosticCodes.Syntax));
        }

        private int ErrorCount => this.diagnostics.Count;

        private void SkipUntil(System.Func<int, bool> stop)
        {
            while (!this.At(SyntaxKind.EndOfFile) && !stop(this.Kind)) this.index++;
        }

        /// <summary>
        /// Skips to the end of the current statement or declaration: past the next ';' or up to a token in <paramref name="stop"/>.
        /// </summary>
        private void SkipPastSemicolon(System.Func<int, bool> stop)
        {
            this.SkipUntil(k => k == SyntaxKind.Semicolon || stop(k));
            this.Optional(SyntaxKind.Semicolon);
        }

        private static bool IsTopLevelStart(int kind)
        {
            switch (kind)
            {
                case SyntaxKind.UsingKeyword:
                case SyntaxKind.NamespaceKeyword:
                case SyntaxKind.EndNamespaceKeyword:
                case SyntaxKind.ConfigurationKeyword:
                case SyntaxKind.TaskKeyword:
                case SyntaxKind.ProgramKeyword:
                case SyntaxKind.FunctionKeyword:
                case SyntaxKind.FunctionBlockKeyword:
                case SyntaxKind.ClassKeyword:
                case SyntaxKind.InterfaceKeyword:
                case SyntaxKind.TypeKeyword:
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsPouEnd(int kind)
        {
            switch (kind)
            {
                case SyntaxKind.EndProgramKeyword:
                case SyntaxKind.EndFunctionKeyword:
                case SyntaxKind.EndFunctionBlockKeyword:
                case SyntaxKind.EndMethodKeyword:
                case SyntaxKind.EndClassKeyword:
                case SyntaxKind.EndInterfaceKeyword:
                case SyntaxKind.EndTaskKeyword:
                case SyntaxKind.EndConfigurationKeyword:
                case SyntaxKind.EndTypeKeyword:
                case SyntaxKind.EndNamespaceKeyword:
                case SyntaxKind.EndOfFile:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tokens that end a declaration part (a VAR section or a type declaration) when something is missing.
        /// </summary>
        private static bool IsDeclarationStop(int kind) =>
            IsTopLevelStart(kind) || IsPouEnd(kind) || Keywords.IsVarSection(kind) || kind == SyntaxKind.EndVarKeyword ||
            kind == SyntaxKind.EndStructKeyword || kind == SyntaxKind.MethodKeyword;

        #endregion

        #region Nesting guard

        /// <summary>
        /// How deep expressions, statements, types and initializers may nest; deeper input is reported instead of
        /// recursing on (which could overflow the stack).
        /// </summary>
        private const int MaxDepth = 200;

        private int depth;

        private bool EnterNesting()
        {
            if (this.depth >= MaxDepth)
            {
                this.Error("Nesting too deep.");
                this.SkipUntil(k => k == SyntaxKind.Semicolon || IsPouEnd(k) || IsTopLevelStart(k));
                return false;
            }

            this.depth++;
            return true;
        }

        private void LeaveNesting()
        {
            this.depth--;
        }

        private IdentifierAccessSyntax Placeholder()
        {
            var location = this.SpanFrom(this.index);
            var token = new SyntaxToken(SyntaxKind.Identifier, string.Empty, location);
            return new IdentifierAccessSyntax { Identifier = token, Location = location, HasError = true };
        }

        #endregion

        #region Node frames

        private void Begin()
        {
            this.frames.Push(new Frame { StartIndex = this.index });
        }

        /// <summary>
        /// Closes the innermost node: sets its location and its error flag.
        /// </summary>
        private T End<T>(T node) where T : SyntaxNode
        {
            var frame = this.frames.Pop();
            node.Location = this.SpanFrom(frame.StartIndex);
            node.HasError |= frame.Error;
            return node;
        }

        /// <summary>
        /// Drops the innermost node (nothing is built); its errors are already reported.
        /// </summary>
        private void Discard()
        {
            this.frames.Pop();
        }

        /// <summary>
        /// Gives a node built without a frame (binary operators, postfix chains) the span from a start token on.
        /// </summary>
        private T Finish<T>(T node, int startIndex) where T : SyntaxNode
        {
            node.Location = this.SpanFrom(startIndex);
            return node;
        }

        private Location SpanFrom(int startIndex)
        {
            if (this.index > startIndex)
            {
                int start = this.tokens[startIndex].Start;
                int end = this.tokens[this.index - 1].End;
                return new SourceLocation(this.sourceText, new TextSpan(start, end - start));
            }

            return new SourceLocation(this.sourceText, new TextSpan(this.Current.Start, 0));
        }

        #endregion
    }
}
