// Stand-in for the statement part of the ST parser of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    internal sealed partial class Parser
    {
        private static bool IsStatementListStop(int kind)
        {
            switch (kind)
            {
                case SyntaxKind.ElsifKeyword:
                case SyntaxKind.ElseKeyword:
                case SyntaxKind.EndIfKeyword:
                case SyntaxKind.EndCaseKeyword:
                case SyntaxKind.EndForKeyword:
                case SyntaxKind.EndWhileKeyword:
                case SyntaxKind.UntilKeyword:
                case SyntaxKind.EndRepeatKeyword:
                case SyntaxKind.MethodKeyword:
                case SyntaxKind.EndVarKeyword:
                    return true;
                default:
                    return IsTopLevelStart(kind) || IsPouEnd(kind) || Keywords.IsVarSection(kind);
            }
        }

        private static bool IsStatementStart(int kind)
        {
            switch (kind)
            {
                case SyntaxKind.IfKeyword:
                case SyntaxKind.CaseKeyword:
                case SyntaxKind.ForKeyword:
                case SyntaxKind.WhileKeyword:
                case SyntaxKind.RepeatKeyword:
                case SyntaxKind.ExitKeyword:
                case SyntaxKind.ContinueKeyword:
                case SyntaxKind.ReturnKeyword:
                case SyntaxKind.AsmKeyword:
                    return true;
                default:
                    return false;
            }
        }

        private ICodeBodySyntax ParseCodeBody()
        {
            this.Begin();
            var statements = this.ParseStatementList(false);
            return this.End(new CodeBodySyntax { Statements = statements });
        }

        /// <summary>
        /// { [statement] ';' } up to a keyword that ends the list (END_IF, ELSE, UNTIL, END_PROGRAM, ...); inside a CASE
        /// also up to the next case label.
        /// </summary>
        private IStatementListSyntax ParseStatementList(bool inCase)
        {
            this.Begin();
            var parts = new List<IStatementPartSyntax>();
            while (!IsStatementListStop(this.Kind))
            {
                if (inCase && this.IsCaseLabelAhead()) break;
                parts.Add(this.ParseStatementPart());
            }

            return this.End(new StatementListSyntax { StatementParts = parts });
        }

        private IStatementPartSyntax ParseStatementPart()
        {
            this.Begin();
            if (this.At(SyntaxKind.Semicolon))
            {
                this.Begin();
                this.Next();
                var empty = this.End(new EmptyStatementSyntax());
                return this.End(new StatementPartSyntax { Statement = empty });
            }

            int start = this.index;
            var statement = this.ParseStatement();
            var semicolon = statement is IAsmStatementSyntax
                ? this.Optional(SyntaxKind.Semicolon)
                : this.Expect(SyntaxKind.Semicolon, "';'");

            if (semicolon == null && !(statement is IAsmStatementSyntax))
            {
                // resynchronise at the end of the statement or at the next statement keyword
                if (this.index == start && !this.At(SyntaxKind.EndOfFile)) this.Next();
                this.SkipPastSemicolon(k => IsStatementListStop(k) || IsStatementStart(k));
            }

            return this.End(new StatementPartSyntax { Statement = statement });
        }

        private IStatementSyntax ParseStatement()
        {
            if (!this.EnterNesting())
            {
                return new ExpressionStatementSyntax { Expression = this.Placeholder(), Location = this.SpanFrom(this.index), HasError = true };
            }

            try
            {
                return this.ParseStatementKind();
            }
            finally
            {
                this.LeaveNesting();
            }
        }

        private IStatementSyntax ParseStatementKind()
        {
            switch (this.Kind)
            {
                case SyntaxKind.IfKeyword:
                    return this.ParseIf();
                case SyntaxKind.CaseKeyword:
                    return this.ParseCase();
                case SyntaxKind.ForKeyword:
                    return this.ParseFor();
                case SyntaxKind.WhileKeyword:
                {
                    this.Begin();
                    this.Next();
                    var condition = this.ParseExpression();
                    this.Expect(SyntaxKind.DoKeyword, "DO");
                    var statements = this.ParseStatementList(false);
                    this.Expect(SyntaxKind.EndWhileKeyword, "END_WHILE");
                    return this.End(new WhileStatementSyntax { Condition = condition, Statements = statements });
                }

                case SyntaxKind.RepeatKeyword:
                {
                    this.Begin();
                    this.Next();
                    var statements = this.ParseStatementList(false);
                    this.Expect(SyntaxKind.UntilKeyword, "UNTIL");
                    var condition = this.ParseExpression();
                    this.Expect(SyntaxKind.EndRepeatKeyword, "END_REPEAT");
                    return this.End(new RepeatStatementSyntax { Statements = statements, Condition = condition });
                }

                case SyntaxKind.ExitKeyword:
                    this.Begin();
                    this.Next();
                    return this.End(new ExitStatementSyntax());
                case SyntaxKind.ContinueKeyword:
                    this.Begin();
                    this.Next();
                    return this.End(new ContinueStatementSyntax());
                case SyntaxKind.ReturnKeyword:
                    this.Begin();
                    this.Next();
                    return this.End(new ReturnStatementSyntax());
                case SyntaxKind.AsmKeyword:
                {
                    this.Begin();
                    this.Next();
                    var language = this.At(SyntaxKind.StringLiteral) ? this.Next() : this.Expect(SyntaxKind.WStringLiteral, "Assembler language name in double quotes");
                    var code = this.Expect(SyntaxKind.AsmCode, "Assembler code in braces");
                    this.Optional(SyntaxKind.EndAsmKeyword);
                    return this.End(new AsmStatementSyntax { Lang = language, CodeBody = code });
                }

                default:
                    return this.ParseSimpleStatement();
            }
        }

        /// <summary>
        /// An assignment (:=, ?=, :=&amp;) or an expression (call) statement.
        /// </summary>
        private IStatementSyntax ParseSimpleStatement()
        {
            this.Begin();
            var lhs = this.ParseExpression();
            switch (this.Kind)
            {
                case SyntaxKind.ColonEquals:
                {
                    this.Next();
                    var rhs = this.ParseExpression();
                    return this.End(new AssignStatementSyntax { Lhs = lhs, Rhs = rhs });
                }

                case SyntaxKind.QuestionEquals:
                {
                    this.Next();
                    var rhs = this.ParseExpression();
                    return this.End(new AssignmentAttemptStatementSyntax { Lhs = lhs, Rhs = rhs });
                }

                case SyntaxKind.ColonEqualsAmpersand:
                {
                    this.Next();
                    var rhs = this.ParseExpression();
                    return this.End(new UnsafeAssignStatementSyntax { Lhs = lhs, Rhs = rhs });
                }

                default:
                    return this.End(new ExpressionStatementSyntax { Expression = lhs });
            }
        }

        private IStatementSyntax ParseIf()
        {
            this.Begin();
            this.Next();
            var condition = this.ParseExpression();
            this.Expect(SyntaxKind.ThenKeyword, "THEN");
            var statements = this.ParseStatementList(false);

            var elsifs = new List<IElsifClauseSyntax>();
            while (this.At(SyntaxKind.ElsifKeyword))
            {
                this.Begin();
                this.Next();
                var elsifCondition = this.ParseExpression();
                this.Expect(SyntaxKind.ThenKeyword, "THEN");
                var elsifStatements = this.ParseStatementList(false);
                elsifs.Add(this.End(new ElsifClauseSyntax { Condition = elsifCondition, Statements = elsifStatements }));
            }

            var elseClause = this.ParseElseClause();
            this.Expect(SyntaxKind.EndIfKeyword, "END_IF");
            return this.End(new ConditionalStatementSyntax
            {
                Condition = condition, Statements = statements, ElsifStatements = elsifs, ElseStatement = elseClause,
            });
        }

        private IElseClauseSyntax ParseElseClause()
        {
            if (!this.At(SyntaxKind.ElseKeyword)) return null;
            this.Begin();
            this.Next();
            var statements = this.ParseStatementList(false);
            return this.End(new ElseClauseSyntax { Statements = statements });
        }

        private IStatementSyntax ParseCase()
        {
            this.Begin();
            this.Next();
            var selector = this.ParseExpression();
            this.Expect(SyntaxKind.OfKeyword, "OF");

            var selections = new List<ICaseSelectionSyntax>();
            while (!this.At(SyntaxKind.ElseKeyword) && !IsStatementListStop(this.Kind))
            {
                int before = this.index;
                selections.Add(this.ParseCaseSelection());
                if (this.index == before)
                {
                    this.Next();
                }
            }

            var elseClause = this.ParseElseClause();
            this.Expect(SyntaxKind.EndCaseKeyword, "END_CASE");
            return this.End(new CaseStatementSyntax { CaseSelector = selector, CaseSelections = selections, ElseStatement = elseClause });
        }

        private ICaseSelectionSyntax ParseCaseSelection()
        {
            this.Begin();
            this.Begin();
            var elements = new List<ICommaCaseListElemSyntax>();
            do
            {
                this.Begin();
                this.Begin();
                var begin = this.ParseExpression();
                IExpressionSyntax end = null;
                if (this.Optional(SyntaxKind.DotDot) != null)
                {
                    end = this.ParseExpression();
                }

                var element = this.End(new CaseListElemSyntax { RangeBegin = begin, RangeEnd = end });
                elements.Add(this.End(new CommaCaseListElemSyntax { CaseListElem = element }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            var caseList = this.End(new CaseListSyntax { CommaCaseListElems = elements });
            this.Expect(SyntaxKind.Colon, "':'");
            var statements = this.ParseStatementList(true);
            return this.End(new CaseSelectionSyntax { CaseList = caseList, StatementList = statements });
        }

        /// <summary>
        /// True when the tokens ahead form a case label list followed by ':' (literals, names, '..', ',', '#', '.', signs).
        /// </summary>
        private bool IsCaseLabelAhead()
        {
            for (int offset = 0; ; offset++)
            {
                int kind = this.PeekKind(offset);
                if (kind == SyntaxKind.Colon) return offset > 0;
                if (IsLiteralKind(kind)) continue;
                switch (kind)
                {
                    case SyntaxKind.Identifier:
                    case SyntaxKind.Minus:
                    case SyntaxKind.Plus:
                    case SyntaxKind.DotDot:
                    case SyntaxKind.Comma:
                    case SyntaxKind.Hash:
                    case SyntaxKind.Dot:
                        continue;
                    default:
                        return false;
                }
            }
        }

        private IStatementSyntax ParseFor()
        {
            this.Begin();
            this.Next();
            this.Begin();
            var variable = this.ParseExpression();
            this.Expect(SyntaxKind.ColonEquals, "':='");
            var initialValue = this.ParseExpression();
            var assignment = this.End(new AssignStatementSyntax { Lhs = variable, Rhs = initialValue });
            this.Expect(SyntaxKind.ToKeyword, "TO");
            var finalValue = this.ParseExpression();
            IExpressionSyntax increment = null;
            if (this.Optional(SyntaxKind.ByKeyword) != null)
            {
                increment = this.ParseExpression();
            }

            this.Expect(SyntaxKind.DoKeyword, "DO");
            var statements = this.ParseStatementList(false);
            this.Expect(SyntaxKind.EndForKeyword, "END_FOR");
            return this.End(new ForStatementSyntax
            {
                InitalValueAssignment = assignment, FinalValue = finalValue, IncrementValue = increment, Statements = statements,
            });
        }
    }
}
