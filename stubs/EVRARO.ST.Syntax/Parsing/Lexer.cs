// Stand-in for the ST lexer of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using AX.Text;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    /// <summary>
    /// A token as the parser sees it: the syntax token, its span and the pragmas written in front of it.
    /// </summary>
    internal sealed class LexToken
    {
        public LexToken(SyntaxToken token, int start, int end, List<IPragmaSyntax> leadingPragmas)
        {
            this.Token = token;
            this.Start = start;
            this.End = end;
            this.LeadingPragmas = leadingPragmas;
        }

        public SyntaxToken Token { get; }

        public int Kind => this.Token.SyntaxKind;

        public string Text => this.Token.Text;

        public int Start { get; }

        public int End { get; }

        public List<IPragmaSyntax> LeadingPragmas { get; }

        /// <summary>
        /// True when the lexer reported an error in this token (e.g. an unterminated string); nodes built from it are erroneous.
        /// </summary>
        public bool HasError { get; set; }
    }

    /// <summary>
    /// Splits Structured Text into tokens. Comments <c>(* *)</c>, <c>/* */</c> and <c>//</c> are skipped; pragmas <c>{...}</c>
    /// are attached to the following token. Literals come out whole, with their type prefix (<c>INT#5</c>, <c>T#1s</c>,
    /// <c>STRING#'a'</c>); the parser folds a leading minus into numeric literals.
    /// </summary>
    internal sealed class Lexer
    {
        private readonly SourceText sourceText;
        private readonly string text;
        private readonly List<Diagnostic> diagnostics;
        private readonly List<LexToken> tokens = new List<LexToken>();
        private List<IPragmaSyntax> pendingPragmas = new List<IPragmaSyntax>();
        private int position;
        private bool tokenHasError;

        public Lexer(SourceText sourceText, List<Diagnostic> diagnostics)
        {
            this.sourceText = sourceText;
            this.text = sourceText.ToString();
            this.diagnostics = diagnostics;
        }

        public List<LexToken> Lex()
        {
            while (true)
            {
                this.SkipTrivia();
                this.tokenHasError = false;
                if (this.position >= this.text.Length)
                {
                    this.Add(SyntaxKind.EndOfFile, this.position, this.position);
                    return this.tokens;
                }

                this.LexToken();
            }
        }

        private char Peek(int offset = 0)
        {
            int index = this.position + offset;
            return index < this.text.Length ? this.text[index] : '\0';
        }

        private void Error(int start, int end, string message)
        {
            this.tokenHasError = true;
            var location = new SourceLocation(this.sourceText, new TextSpan(start, end - start));
            this.diagnostics.Add(new Diagnostic(location, message, DiagnosticSeverity.Error, DiagnosticCodes.Syntax));
        }

        private void Add(int kind, int start, int end)
        {
            var location = new SourceLocation(this.sourceText, new TextSpan(start, end - start));
            var token = new SyntaxToken(kind, this.text.Substring(start, end - start), location);
            this.tokens.Add(new LexToken(token, start, end, this.pendingPragmas) { HasError = this.tokenHasError });
            this.pendingPragmas = new List<IPragmaSyntax>();
            this.tokenHasError = false;
        }

        private void SkipTrivia()
        {
            this.tokenHasError = false;
            while (this.position < this.text.Length)
            {
                char c = this.Peek();
                if (char.IsWhiteSpace(c))
                {
                    this.position++;
                }
                else if (c == '(' && this.Peek(1) == '*')
                {
                    this.SkipBlockComment("*)");
                }
                else if (c == '/' && this.Peek(1) == '*')
                {
                    this.SkipBlockComment("*/");
                }
                else if (c == '/' && this.Peek(1) == '/')
                {
                    while (this.position < this.text.Length && this.Peek() != '\n') this.position++;
                }
                else if (c == '{' && !this.IsAsmBodyExpected())
                {
                    this.LexPragma();
                }
                else
                {
                    return;
                }
            }
        }

        private void SkipBlockComment(string terminator)
        {
            int start = this.position;
            int end = this.text.IndexOf(terminator, this.position + 2, System.StringComparison.Ordinal);
            if (end < 0)
            {
                this.position = this.text.Length;
                this.Error(start, start + 2, "Unterminated comment.");
                return;
            }

            this.position = end + terminator.Length;
        }

        private bool IsAsmBodyExpected()
        {
            int count = this.tokens.Count;
            return count >= 2 && this.tokens[count - 2].Kind == SyntaxKind.AsmKeyword &&
                   (this.tokens[count - 1].Kind == SyntaxKind.WStringLiteral || this.tokens[count - 1].Kind == SyntaxKind.StringLiteral);
        }

        private int FindClosingBrace(int start)
        {
            int depth = 0;
            for (int i = start; i < this.text.Length; i++)
            {
                if (this.text[i] == '{') depth++;
                else if (this.text[i] == '}' && --depth == 0) return i;
            }

            return -1;
        }

        private void LexPragma()
        {
            int start = this.position;
            int close = this.FindClosingBrace(start);
            if (close < 0)
            {
                this.position = this.text.Length;
                this.Error(start, start + 1, "Unterminated pragma.");
                return;
            }

            this.position = close + 1;
            var pragma = new PragmaSyntax
            {
                PragmaContent = this.text.Substring(start + 1, close - start - 1).Trim(),
                Location = new SourceLocation(this.sourceText, new TextSpan(start, close + 1 - start)),
            };
            this.pendingPragmas.Add(pragma);
        }

        private void LexToken()
        {
            int start = this.position;
            char c = this.Peek();

            if (IsIdentifierStart(c))
            {
                this.LexWord();
                return;
            }

            if (char.IsDigit(c))
            {
                int kind = this.ScanNumber();
                this.Add(kind, start, this.position);
                return;
            }

            switch (c)
            {
                case '\'':
                    this.ScanString('\'');
                    this.Add(SyntaxKind.StringLiteral, start, this.position);
                    return;
                case '"':
                    this.ScanString('"');
                    this.Add(SyntaxKind.WStringLiteral, start, this.position);
                    return;
                case '{':
                    this.LexAsmBody();
                    return;
                case '%':
                    this.LexDirectAddress();
                    return;
                case '.':
                    if (this.Peek(1) == '%')
                    {
                        this.LexPartialAccess();
                        return;
                    }

                    if (this.Peek(1) == '.')
                    {
                        this.Operator(SyntaxKind.DotDot, 2);
                        return;
                    }

                    this.Operator(SyntaxKind.Dot, 1);
                    return;
                case ':':
                    if (this.Peek(1) == '=' && this.Peek(2) == '&') this.Operator(SyntaxKind.ColonEqualsAmpersand, 3);
                    else if (this.Peek(1) == '=') this.Operator(SyntaxKind.ColonEquals, 2);
                    else this.Operator(SyntaxKind.Colon, 1);
                    return;
                case '?':
                    if (this.Peek(1) == '=')
                    {
                        this.Operator(SyntaxKind.QuestionEquals, 2);
                        return;
                    }

                    break;
                case '=':
                    if (this.Peek(1) == '>') this.Operator(SyntaxKind.Arrow, 2);
                    else this.Operator(SyntaxKind.EqualSign, 1);
                    return;
                case '<':
                    if (this.Peek(1) == '>') this.Operator(SyntaxKind.NotEqual, 2);
                    else if (this.Peek(1) == '=') this.Operator(SyntaxKind.LessEq, 2);
                    else this.Operator(SyntaxKind.Less, 1);
                    return;
                case '>':
                    if (this.Peek(1) == '=') this.Operator(SyntaxKind.GreaterEq, 2);
                    else this.Operator(SyntaxKind.Greater, 1);
                    return;
                case '*':
                    if (this.Peek(1) == '*') this.Operator(SyntaxKind.DoubleAsterisk, 2);
                    else this.Operator(SyntaxKind.Asterisk, 1);
                    return;
                case '+': this.Operator(SyntaxKind.Plus, 1); return;
                case '-': this.Operator(SyntaxKind.Minus, 1); return;
                case '/': this.Operator(SyntaxKind.Slash, 1); return;
                case '&': this.Operator(SyntaxKind.Ampersand, 1); return;
                case '(': this.Operator(SyntaxKind.LeftParenthesis, 1); return;
                case ')': this.Operator(SyntaxKind.RightParenthesis, 1); return;
                case '[': this.Operator(SyntaxKind.LeftBracket, 1); return;
                case ']': this.Operator(SyntaxKind.RightBracket, 1); return;
                case ',': this.Operator(SyntaxKind.Comma, 1); return;
                case ';': this.Operator(SyntaxKind.Semicolon, 1); return;
                case '^': this.Operator(SyntaxKind.Caret, 1); return;
                case '#': this.Operator(SyntaxKind.Hash, 1); return;
            }

            this.position++;
            this.Error(start, this.position, $"Unexpected character '{c}'.");
            this.Add(SyntaxKind.BadToken, start, this.position);
        }

        private void Operator(int kind, int length)
        {
            int start = this.position;
            this.position += length;
            this.Add(kind, start, this.position);
        }

        private static bool IsIdentifierStart(char c) => char.IsLetter(c) || c == '_';

        private static bool IsIdentifierPart(char c) => char.IsLetterOrDigit(c) || c == '_';

        private void LexWord()
        {
            int start = this.position;
            while (IsIdentifierPart(this.Peek())) this.position++;
            string word = this.text.Substring(start, this.position - start);

            if (this.Peek() == '#')
            {
                var prefix = Keywords.ClassifyPrefix(word);
                if (prefix != LiteralPrefix.None)
                {
                    this.position++;
                    this.LexTypedLiteral(start, prefix);
                    return;
                }
            }

            this.Add(Keywords.Classify(word), start, this.position);
        }

        private void LexTypedLiteral(int start, LiteralPrefix prefix)
        {
            int valueStart = this.position;
            int kind;
            switch (prefix)
            {
                case LiteralPrefix.Duration:
                    kind = SyntaxKind.DurationLiteral;
                    if (this.Peek() == '-' || this.Peek() == '+') this.position++;
                    while (IsIdentifierPart(this.Peek()) || (this.Peek() == '.' && char.IsDigit(this.Peek(1)))) this.position++;
                    break;
                case LiteralPrefix.Date:
                    kind = SyntaxKind.DateLiteral;
                    while (char.IsDigit(this.Peek()) || this.Peek() == '_' || (this.Peek() == '-' && char.IsDigit(this.Peek(1)))) this.position++;
                    break;
                case LiteralPrefix.TimeOfDay:
                    kind = SyntaxKind.TimeOfDayLiteral;
                    while (char.IsDigit(this.Peek()) || this.Peek() == '_' || ((this.Peek() == ':' || this.Peek() == '.') && char.IsDigit(this.Peek(1)))) this.position++;
                    break;
                case LiteralPrefix.DateAndTime:
                    kind = SyntaxKind.DateAndTimeLiteral;
                    while (char.IsDigit(this.Peek()) || this.Peek() == '_' ||
                           ((this.Peek() == ':' || this.Peek() == '.' || this.Peek() == '-') && char.IsDigit(this.Peek(1)))) this.position++;
                    break;
                case LiteralPrefix.String:
                case LiteralPrefix.WString:
                    if (this.Peek() == '\'' || this.Peek() == '"')
                    {
                        kind = prefix == LiteralPrefix.String ? SyntaxKind.TypedStringLiteral : SyntaxKind.TypedWStringLiteral;
                        this.ScanString(this.Peek());
                        string typeName = this.text.Substring(start, valueStart - 1 - start);
                        bool isChar = string.Equals(typeName, "CHAR", System.StringComparison.OrdinalIgnoreCase);
                        bool isWChar = string.Equals(typeName, "WCHAR", System.StringComparison.OrdinalIgnoreCase);
                        if ((isChar || isWChar) && !this.tokenHasError && CountCharacters(this.text, valueStart, this.position, isWChar) != 1)
                        {
                            this.Error(start, this.position, $"A {typeName.ToUpperInvariant()} literal holds exactly one character.");
                        }
                    }
                    else
                    {
                        kind = SyntaxKind.TypedLiteral;
                        this.ScanSignedNumber();
                    }

                    break;
                default:
                    kind = SyntaxKind.TypedLiteral;
                    if (IsIdentifierStart(this.Peek()))
                    {
                        while (IsIdentifierPart(this.Peek())) this.position++;
                    }
                    else
                    {
                        this.ScanSignedNumber();
                    }

                    break;
            }

            if (this.position == valueStart)
            {
                this.Error(start, this.position, "Literal value expected after '#'.");
                this.Add(SyntaxKind.BadToken, start, this.position);
                return;
            }

            this.Add(kind, start, this.position);
        }

        private void ScanSignedNumber()
        {
            int signStart = this.position;
            if (this.Peek() == '-' || this.Peek() == '+') this.position++;
            if (char.IsDigit(this.Peek()))
            {
                this.ScanNumber();
            }
            else
            {
                this.position = signStart;
            }
        }

        /// <summary>
        /// Scans a decimal integer, a based integer (2#, 8#, 16#) or a real; returns the literal kind.
        /// </summary>
        private int ScanNumber()
        {
            int start = this.position;
            while (char.IsDigit(this.Peek()) || this.Peek() == '_') this.position++;

            if (this.Peek() == '#')
            {
                string number = this.text.Substring(start, this.position - start).Replace("_", string.Empty);
                if ((number == "2" || number == "8" || number == "16") && IsHexDigit(this.Peek(1)))
                {
                    this.position++;
                    while (IsHexDigit(this.Peek()) || this.Peek() == '_') this.position++;
                    return SyntaxKind.BasedIntegerLiteral;
                }

                return SyntaxKind.IntegerLiteral;
            }

            bool isReal = false;
            if (this.Peek() == '.' && char.IsDigit(this.Peek(1)))
            {
                isReal = true;
                this.position++;
                while (char.IsDigit(this.Peek()) || this.Peek() == '_') this.position++;
            }

            if ((this.Peek() == 'e' || this.Peek() == 'E') &&
                (char.IsDigit(this.Peek(1)) || ((this.Peek(1) == '-' || this.Peek(1) == '+') && char.IsDigit(this.Peek(2)))))
            {
                isReal = true;
                this.position += 2;
                while (char.IsDigit(this.Peek())) this.position++;
            }

            return isReal ? SyntaxKind.RealLiteral : SyntaxKind.IntegerLiteral;
        }

        private static bool IsHexDigit(char c) => char.IsDigit(c) || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');

        private void ScanString(char quote)
        {
            int start = this.position;
            this.position++;
            while (this.position < this.text.Length)
            {
                char c = this.Peek();
                if (c == '$')
                {
                    this.position += 2;
                    continue;
                }

                if (c == quote)
                {
                    this.position++;
                    return;
                }

                if (c == '\n')
                {
                    break;
                }

                this.position++;
            }

            if (this.position > this.text.Length) this.position = this.text.Length;
            this.Error(start, this.position, "Unterminated string literal.");
        }

        /// <summary>
        /// The number of characters of a quoted literal between <paramref name="start"/> and <paramref name="end"/> (quotes included),
        /// counting a <c>$</c> escape (<c>$$</c>, <c>$'</c>, <c>$N</c>, <c>$41</c>, <c>$0041</c> for wide literals, ...) as one.
        /// </summary>
        private static int CountCharacters(string text, int start, int end, bool wide)
        {
            int closingQuote = end - 1;
            int count = 0;
            for (int i = start + 1; i < closingQuote; i++)
            {
                if (text[i] == '$' && i + 1 < closingQuote)
                {
                    int hexDigits = wide ? 4 : 2;
                    bool hex = i + hexDigits < closingQuote;
                    for (int h = 1; hex && h <= hexDigits; h++) hex = IsHexDigit(text[i + h]);
                    i += hex ? hexDigits : 1;
                }

                count++;
            }

            return count;
        }

        private void LexAsmBody()
        {
            int start = this.position;
            int close = this.FindClosingBrace(start);
            if (close < 0)
            {
                this.position = this.text.Length;
                this.Error(start, start + 1, "Unterminated ASM body.");
                this.Add(SyntaxKind.BadToken, start, this.position);
                return;
            }

            this.position = close + 1;
            this.Add(SyntaxKind.AsmCode, start, this.position);
        }

        private void LexDirectAddress()
        {
            int start = this.position;
            this.position++;
            char area = char.ToUpperInvariant(this.Peek());
            if (area == 'I' || area == 'Q' || area == 'M')
            {
                this.position++;
                char size = char.ToUpperInvariant(this.Peek());
                if (size == 'X' || size == 'B' || size == 'W' || size == 'D' || size == 'L' || size == '*') this.position++;
                while (char.IsDigit(this.Peek()) || (this.Peek() == '.' && char.IsDigit(this.Peek(1)))) this.position++;
            }

            if (this.position - start < 3 && this.Peek(-1) != '*')
            {
                this.Error(start, this.position, "Invalid direct address.");
                this.Add(SyntaxKind.BadToken, start, this.position);
                return;
            }

            this.Add(SyntaxKind.DirectAddress, start, this.position);
        }

        private void LexPartialAccess()
        {
            int start = this.position;
            this.position += 2;
            char size = char.ToUpperInvariant(this.Peek());
            if (size == 'X' || size == 'B' || size == 'W' || size == 'D' || size == 'L')
            {
                this.position++;
                int digits = this.position;
                while (char.IsDigit(this.Peek())) this.position++;
                if (this.position > digits)
                {
                    this.Add(SyntaxKind.PartialAccess, start, this.position);
                    return;
                }
            }

            this.Error(start, this.position, "Invalid partial access; expected e.g. '.%X0'.");
            this.Add(SyntaxKind.BadToken, start, this.position);
        }
    }
}
