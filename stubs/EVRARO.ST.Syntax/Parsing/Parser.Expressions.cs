// Stand-in for the expression part of the ST parser of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using AX.Text;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    internal sealed partial class Parser
    {
        /// <summary>
        /// expression := xor { OR xor }; precedence from low to high: OR, XOR, AND/&amp;, = &lt;&gt;, &lt; &gt; &lt;= &gt;=,
        /// + -, * / MOD, **, NOT and sign, postfix (call, member, index, ^, partial access).
        /// </summary>
        private IExpressionSyntax ParseExpression()
        {
            if (!this.EnterNesting()) return this.Placeholder();
            try
            {
                return this.ParseOr();
            }
            finally
            {
                this.LeaveNesting();
            }
        }

        private IExpressionSyntax ParseOr()
        {
            int start = this.index;
            var lhs = this.ParseXor();
            while (this.At(SyntaxKind.OrKeyword))
            {
                this.Next();
                var rhs = this.ParseXor();
                lhs = this.Finish(new OrExpressionSyntax { Lhs = lhs, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseXor()
        {
            int start = this.index;
            var lhs = this.ParseAnd();
            while (this.At(SyntaxKind.XorKeyword))
            {
                this.Next();
                var rhs = this.ParseAnd();
                lhs = this.Finish(new XOrExpressionSyntax { Lhs = lhs, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseAnd()
        {
            int start = this.index;
            var lhs = this.ParseEquality();
            while (this.At(SyntaxKind.AndKeyword) || this.At(SyntaxKind.Ampersand))
            {
                this.Next();
                var rhs = this.ParseEquality();
                lhs = this.Finish(new AndExpressionSyntax { Lhs = lhs, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseEquality()
        {
            int start = this.index;
            var lhs = this.ParseComparison();
            while (this.At(SyntaxKind.EqualSign) || this.At(SyntaxKind.NotEqual))
            {
                var op = this.Next();
                var rhs = this.ParseComparison();
                lhs = this.Finish(new RelationalExpressionSyntax { Lhs = lhs, OperatorToken = op, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseComparison()
        {
            int start = this.index;
            var lhs = this.ParseAdditive();
            while (this.At(SyntaxKind.Less) || this.At(SyntaxKind.Greater) || this.At(SyntaxKind.LessEq) || this.At(SyntaxKind.GreaterEq))
            {
                var op = this.Next();
                var rhs = this.ParseAdditive();
                lhs = this.Finish(new RelationalExpressionSyntax { Lhs = lhs, OperatorToken = op, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseAdditive()
        {
            int start = this.index;
            var lhs = this.ParseMultiplicative();
            while (this.At(SyntaxKind.Plus) || this.At(SyntaxKind.Minus))
            {
                var op = this.Next();
                var rhs = this.ParseMultiplicative();
                lhs = this.Finish(new AdditiveExpressionSyntax { Lhs = lhs, OperatorToken = op, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParseMultiplicative()
        {
            int start = this.index;
            var lhs = this.ParsePower();
            while (this.At(SyntaxKind.Asterisk) || this.At(SyntaxKind.Slash) || this.At(SyntaxKind.Mod))
            {
                var op = this.Next();
                var rhs = this.ParsePower();
                lhs = this.Finish(new MultiplicativeExpressionSyntax { Lhs = lhs, OperatorToken = op, Rhs = rhs }, start);
            }

            return lhs;
        }

        private IExpressionSyntax ParsePower()
        {
            int start = this.index;
            var lhs = this.ParseUnary();
            while (this.At(SyntaxKind.DoubleAsterisk))
            {
                this.Next();
                var rhs = this.ParseUnary();
                lhs = this.Finish(new ExponentiationExpressionSyntax { Lhs = lhs, Rhs = rhs }, start);
            }

            return lhs;
        }

        private static bool IsSignableLiteral(int kind) =>
            kind == SyntaxKind.IntegerLiteral || kind == SyntaxKind.RealLiteral || kind == SyntaxKind.BasedIntegerLiteral;

        /// <summary>
        /// NOT, and a sign before a numeric literal, which becomes part of the literal token (the tree has no unary minus).
        /// </summary>
        private IExpressionSyntax ParseUnary()
        {
            if (!this.EnterNesting()) return this.Placeholder();
            try
            {
                return this.ParseUnaryOperand();
            }
            finally
            {
                this.LeaveNesting();
            }
        }

        private IExpressionSyntax ParseUnaryOperand()
        {
            if (this.At(SyntaxKind.NotKeyword))
            {
                this.Begin();
                this.Next();
                var operand = this.ParseUnary();
                return this.End(new NotExpressionSyntax { Operand = operand });
            }

            if (this.At(SyntaxKind.Minus) || this.At(SyntaxKind.Plus))
            {
                if (IsSignableLiteral(this.PeekKind(1)))
                {
                    this.Begin();
                    var sign = this.Current;
                    this.Next();
                    var number = this.Current;
                    this.Next();
                    string text = sign.Kind == SyntaxKind.Minus ? "-" + number.Text : number.Text;
                    var location = new SourceLocation(this.sourceText, new TextSpan(sign.Start, number.End - sign.Start));
                    var token = new SyntaxToken(number.Kind, text, location);
                    return this.End(new LiteralSyntax { LiteralToken = token });
                }

                if (this.At(SyntaxKind.Minus))
                {
                    this.Error("A minus sign is only allowed in front of a numeric literal.");
                }

                this.Next();
                return this.ParseUnary();
            }

            return this.ParsePostfix();
        }

        private IExpressionSyntax ParsePostfix()
        {
            int start = this.index;
            var expression = this.ParsePrimary();
            if (this.index == start)
            {
                // nothing could be read: no postfix on a missing expression
                return expression;
            }

            while (true)
            {
                switch (this.Kind)
                {
                    case SyntaxKind.LeftParenthesis:
                    {
                        var parameters = this.ParseArguments();
                        expression = this.Finish(new CallExpressionSyntax { Callee = expression, ParameterList = parameters }, start);
                        break;
                    }

                    case SyntaxKind.Dot:
                    {
                        this.Next();
                        var member = this.ParseIdentifierAccess("Member name");
                        expression = this.Finish(new MemberAccessExpressionSyntax { Lhs = expression, MemberAccess = member }, start);
                        break;
                    }

                    case SyntaxKind.PartialAccess:
                    {
                        var token = this.Next();
                        expression = this.Finish(new PartialAccessExpressionSyntax { Lhs = expression, XbwdlAccessToken = token }, start);
                        break;
                    }

                    case SyntaxKind.LeftBracket:
                    {
                        var indexList = this.ParseArrayIndexList();
                        expression = this.Finish(new ArrayAccessExpressionSyntax { Lhs = expression, IndexList = indexList }, start);
                        break;
                    }

                    case SyntaxKind.Caret:
                    {
                        this.Next();
                        expression = this.Finish(new DereferenceExpressionSyntax { Operand = expression }, start);
                        break;
                    }

                    case SyntaxKind.Hash:
                    {
                        var nameTokens = new List<ISyntaxToken>();
                        if (!CollectNameChain(expression, nameTokens)) return expression;
                        var type = new NamedTypeSyntax { TypeNameTokens = nameTokens, Location = expression.Location };
                        this.Next();
                        var value = this.ParseIdentifierAccess("Enumeration value");
                        expression = this.Finish(new QualifiedEnumAccessSyntax { Type = type, Value = value }, start);
                        break;
                    }

                    default:
                        return expression;
                }
            }
        }

        /// <summary>
        /// True when the expression is a plain (dotted) name; collects its identifiers.
        /// </summary>
        private static bool CollectNameChain(IExpressionSyntax expression, List<ISyntaxToken> nameTokens)
        {
            switch (expression)
            {
                case IIdentifierAccessSyntax identifier:
                    nameTokens.Add(identifier.Identifier);
                    return !identifier.HasError;
                case IMemberAccessExpressionSyntax member:
                    return CollectNameChain(member.Lhs, nameTokens) && CollectNameChain(member.MemberAccess, nameTokens);
                default:
                    return false;
            }
        }

        private IIdentifierAccessSyntax ParseIdentifierAccess(string what)
        {
            this.Begin();
            var name = this.ExpectName(what);
            if (name == null)
            {
                var missing = new SyntaxToken(SyntaxKind.Identifier, string.Empty, this.SpanFrom(this.index));
                return this.End(new IdentifierAccessSyntax { Identifier = missing, HasError = true });
            }

            return this.End(new IdentifierAccessSyntax { Identifier = name });
        }

        /// <summary>
        /// A placeholder for an expression that is missing; it is erroneous, so the semantic side skips it.
        /// </summary>
        private IExpressionSyntax MissingExpression()
        {
            this.Error("Expression expected.");
            return this.Placeholder();
        }

        private static bool IsLiteralKind(int kind) => kind >= SyntaxKind.IntegerLiteral && kind <= SyntaxKind.Null;

        private IExpressionSyntax ParsePrimary()
        {
            int kind = this.Kind;
            if (IsLiteralKind(kind))
            {
                this.Begin();
                bool lexicalError = this.Current.HasError;
                var token = this.Next();
                return this.End(new LiteralSyntax { LiteralToken = token, HasError = lexicalError });
            }

            switch (kind)
            {
                case SyntaxKind.Identifier:
                {
                    if (this.PeekKind(1) == SyntaxKind.LeftParenthesis)
                    {
                        int convertKind = ConvertTargetKind(this.Current.Text);
                        if (convertKind != SyntaxKind.None)
                        {
                            return this.ParseConvert(convertKind);
                        }

                        int operatorKind = Keywords.ClassifyCallLikeOperator(this.Current.Text);
                        if (operatorKind != SyntaxKind.None)
                        {
                            return this.ParseCallLikeOperator(operatorKind);
                        }
                    }

                    return this.ParseIdentifierAccess("Name");
                }

                case SyntaxKind.ThisKeyword:
                    this.Begin();
                    this.Next();
                    return this.End(new ThisAccessSyntax());
                case SyntaxKind.SuperKeyword:
                {
                    // SUPER.m(args) or SUPER^.m(args): a call of the base method
                    this.Begin();
                    this.Next();
                    this.Optional(SyntaxKind.Caret);
                    this.Expect(SyntaxKind.Dot, "'.'");
                    var method = this.ParseIdentifierAccess("Method name");
                    var parameters = this.At(SyntaxKind.LeftParenthesis) ? this.ParseArguments() : null;
                    return this.End(new SuperExpressionSyntax { IdentifierAccess = method, ParameterList = parameters });
                }

                case SyntaxKind.LeftParenthesis:
                {
                    this.Begin();
                    this.Next();
                    var inner = this.ParseExpression();
                    this.Expect(SyntaxKind.RightParenthesis, "')'");
                    return this.End(new ParenthesesExpressionSyntax { Expression = inner });
                }

                default:
                    return this.MissingExpression();
            }
        }

        /// <summary>
        /// REF(x), NAMEOF(x), SHL/SHR/ROL/ROR(value, count), LBOUND/UBOUND(array, dimension).
        /// </summary>
        private IExpressionSyntax ParseCallLikeOperator(int operatorKind)
        {
            this.Begin();
            var name = this.Current;
            this.Next();
            var keyword = new SyntaxToken(operatorKind, name.Text, name.Token.Location);
            switch (operatorKind)
            {
                case SyntaxKind.RefKeyword:
                case SyntaxKind.NameOfKeyword:
                {
                    this.Expect(SyntaxKind.LeftParenthesis, "'('");
                    var operand = this.ParseExpression();
                    this.Expect(SyntaxKind.RightParenthesis, "')'");
                    return operatorKind == SyntaxKind.RefKeyword
                        ? (IExpressionSyntax)this.End(new ReferenceExpressionSyntax { Operand = operand })
                        : this.End(new NameOfExpressionSyntax { Operand = operand });
                }

                case SyntaxKind.LboundKeyword:
                case SyntaxKind.UboundKeyword:
                {
                    this.ParseTwoArguments(out var lhs, out var rhs);
                    return this.End(new BoundExpressionSyntax { LowerBoundKeyword = keyword, Lhs = lhs, Rhs = rhs });
                }

                default:
                {
                    this.ParseTwoArguments(out var lhs, out var rhs);
                    return this.End(new RotateShiftExpressionSyntax { OperatorKeywordToken = keyword, Lhs = lhs, Rhs = rhs });
                }
            }
        }

        /// <summary>
        /// The type keyword kind of a conversion name <c>TO_&lt;type&gt;</c>, or <see cref="SyntaxKind.None"/>.
        /// </summary>
        private static int ConvertTargetKind(string name)
        {
            if (name.Length <= 3 || !name.StartsWith("TO_", System.StringComparison.OrdinalIgnoreCase)) return SyntaxKind.None;
            int kind = Keywords.Classify(name.Substring(3));
            return kind >= SyntaxKind.DtKeyword && kind <= SyntaxKind.WcharKeyword ? kind : SyntaxKind.None;
        }

        private IExpressionSyntax ParseConvert(int targetKind)
        {
            this.Begin();
            var name = this.Current;
            this.Next();
            var keyword = new SyntaxToken(targetKind, name.Text, name.Token.Location);
            this.Expect(SyntaxKind.LeftParenthesis, "'('");
            this.SkipFormalName();
            var operand = this.ParseExpression();
            this.Expect(SyntaxKind.RightParenthesis, "')'");
            return this.End(new ConvertExpressionSyntax { ConvertKeywordToken = keyword, Operand = operand });
        }

        /// <summary>
        /// Skips <c>name :=</c> in front of an argument of a built-in operator (e.g. <c>SHL(IN := x, N := 2)</c>).
        /// </summary>
        private void SkipFormalName()
        {
            if (this.At(SyntaxKind.Identifier) && this.PeekKind(1) == SyntaxKind.ColonEquals)
            {
                this.Next();
                this.Next();
            }
        }

        private void ParseTwoArguments(out IExpressionSyntax first, out IExpressionSyntax second)
        {
            this.Expect(SyntaxKind.LeftParenthesis, "'('");
            this.SkipFormalName();
            first = this.ParseExpression();
            this.Expect(SyntaxKind.Comma, "','");
            this.SkipFormalName();
            second = this.ParseExpression();
            this.Expect(SyntaxKind.RightParenthesis, "')'");
        }

        private bool AtNamedArgument() =>
            (this.At(SyntaxKind.Identifier) && (this.PeekKind(1) == SyntaxKind.ColonEquals || this.PeekKind(1) == SyntaxKind.Arrow)) ||
            (this.At(SyntaxKind.NotKeyword) && this.PeekKind(1) == SyntaxKind.Identifier && this.PeekKind(2) == SyntaxKind.Arrow);

        /// <summary>
        /// '(' [ args ] ')'; null for an empty list. A list is either all named (<c>a := x, b =&gt; y</c>) or all positional.
        /// </summary>
        private IParamListSyntax ParseArguments()
        {
            this.Begin();
            this.Next();
            if (this.At(SyntaxKind.RightParenthesis))
            {
                this.Next();
                this.Discard();
                return null;
            }

            if (this.AtNamedArgument())
            {
                var assignments = new List<IParameterAssignmentSyntax>();
                do
                {
                    if (!this.AtNamedArgument())
                    {
                        this.Error("Named argument expected (positional and named arguments cannot be mixed).");
                        this.ParseExpression();
                        continue;
                    }

                    assignments.Add(this.ParseParameterAssignment());
                }
                while (this.Optional(SyntaxKind.Comma) != null);

                this.Expect(SyntaxKind.RightParenthesis, "')'");
                return this.End(new NamedParamListSyntax { ParameterAssignments = assignments });
            }

            var arguments = new List<IArgumentExpressionSyntax>();
            do
            {
                if (this.AtNamedArgument())
                {
                    this.Error("Positional argument expected (positional and named arguments cannot be mixed).");
                    this.ParseParameterAssignment();
                    continue;
                }

                this.Begin();
                var expression = this.ParseExpression();
                arguments.Add(this.End(new ArgumentExpressionSyntax { Expression = expression }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            this.Expect(SyntaxKind.RightParenthesis, "')'");
            return this.End(new UnnamedParamListSyntax { ArgumentExpressions = arguments });
        }

        private IParameterAssignmentSyntax ParseParameterAssignment()
        {
            this.Begin();
            if (this.At(SyntaxKind.NotKeyword))
            {
                this.Error("Negated output arguments are not supported.");
                this.Next();
            }

            this.Begin();
            var name = this.ExpectName("Parameter name");
            var lhs = this.End(new FormalParameterNameSyntax { IdentifierToken = name });
            SyntaxToken colonEquals = null;
            if (this.At(SyntaxKind.ColonEquals))
            {
                colonEquals = this.Next();
            }
            else
            {
                this.Expect(SyntaxKind.Arrow, "':=' or '=>'");
            }

            var argument = this.ParseExpression();
            return this.End(new ParameterAssignmentSyntax { Lhs = lhs, ColonEqualsToken = colonEquals, ArgumentExpression = argument });
        }

        private IArrayIndexListSyntax ParseArrayIndexList()
        {
            this.Begin();
            this.Next();
            var indexes = new List<IArrayAccessIndexSyntax>();
            do
            {
                this.Begin();
                var expression = this.ParseExpression();
                indexes.Add(this.End(new ArrayAccessIndexSyntax { IndexExpression = expression }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            this.Expect(SyntaxKind.RightBracket, "']'");
            return this.End(new ArrayIndexListSyntax { ArrayAccessIndexs = indexes });
        }
    }
}
