/*
 * Turns the statement syntax of one POU's code body into a tree of semantic instructions and hands
 * the result back to the POU's declaration builder. Build seeds a CodeBuilderData with the body
 * syntax and the POU's local scope, then runs the nested visitor over the body. Each Accept
 * overload builds its child expressions and statement lists first, then records its own
 * instruction with SetReturnNode. Parents get a nested list by creating a child CodeBuilderData
 * from the list syntax and the current data, visiting the list with it, and reading that child's
 * ReturnNode back. Build then stores the top-level instruction list and only after that finishes
 * the declaration.
 */
namespace EVRARO.ST.Semantic.Builders
{
    using System;
    using System.Linq;

    using EVRARO.ST.Semantic.Model;
    using EVRARO.ST.Syntax.Tree;

    using JetBrains.Annotations;

    internal class PouItemCodeBuilder
    {
        /// <summary>
        /// Each dependency is checked for null here, so a missing argument fails with
        /// ArgumentNullException at construction rather than later during traversal.
        /// </summary>
        public PouItemCodeBuilder(
            [NotNull] PouDeclarationBuilder pouDeclarationBuilder,
            [NotNull] PredefinedTypeLookup typeLookup,
            [NotNull] IExpressionBuilder expressionBuilder)
        {
            PouDeclarationBuilder = pouDeclarationBuilder ?? throw new ArgumentNullException(nameof(pouDeclarationBuilder));
            TypeLookup = typeLookup ?? throw new ArgumentNullException(nameof(typeLookup));
            ExpressionBuilder = expressionBuilder ?? throw new ArgumentNullException(nameof(expressionBuilder));
        }

        [NotNull] private PouDeclarationBuilder PouDeclarationBuilder { get; }

        [NotNull] private PredefinedTypeLookup TypeLookup { get; }

        [NotNull] private IExpressionBuilder ExpressionBuilder { get; }

        /// <summary>
        /// Convenience entry point that builds a throwaway instance and runs Build once, for
        /// callers that need no reference to the builder.
        /// </summary>
        public static void BuildCode(
            [NotNull] PouDeclarationBuilder pouDeclarationBuilder,
            [NotNull] PredefinedTypeLookup typeLookup,
            [NotNull] IExpressionBuilder expressionBuilder)
        {
            new PouItemCodeBuilder(pouDeclarationBuilder, typeLookup, expressionBuilder).Build();
        }

        /// <summary>
        /// Each call walks the whole code body again and pushes a fresh instruction list into the
        /// declaration builder before calling its Build.
        /// </summary>
        public void Build()
        {
            var visitor = new StatementSyntaxVisitor(this, ExpressionBuilder);

            var data = new CodeBuilderData(PouDeclarationBuilder.CodeBodySyntax, PouDeclarationBuilder.LocalScope);
            PouDeclarationBuilder.CodeBodySyntax.Visit(visitor, data);
            // The cast throws InvalidCastException if traversal of the body left anything other
            // than an ISemanticInstructionList as the return node.
            PouDeclarationBuilder.SetInstructions((ISemanticInstructionList)data.ReturnNode);
            // SetInstructions comes first, so the declaration is built with the instructions just
            // produced.
            PouDeclarationBuilder.Build();
        }

        /// <summary>
        /// Nested visitor that handles statements and inherits expression handling from
        /// ExpressionSyntaxVisitor, which receives the type lookup from the enclosing builder.
        /// </summary>
        private sealed class StatementSyntaxVisitor : ExpressionSyntaxVisitor
        {
            /// <summary>
            /// Only the type lookup from the enclosing builder reaches the base class, and the
            /// expression builder is kept for case labels; unlike the outer constructor, neither
            /// argument is null-checked here.
            /// </summary>
            public StatementSyntaxVisitor([NotNull] PouItemCodeBuilder builder, [NotNull] IExpressionBuilder expressionBuilder)
                : base(builder.TypeLookup)
            {
                ExpressionBuilder = expressionBuilder;
            }

            [NotNull]
            private IExpressionBuilder ExpressionBuilder { get; }

            public override void Accept(IExpressionStatementSyntax expressionStatementSyntax, CodeBuilderData data)
            {
                var expression = VisitExpression(expressionStatementSyntax.Expression, data);
                data.SetReturnNode(expressionStatementSyntax, new SemanticExpressionInstruction(expression, expressionStatementSyntax.Location));
            }

            public override void Accept(IAssignStatementSyntax assignStatementSyntax, CodeBuilderData data)
            {
                var lhs = VisitExpression(assignStatementSyntax.Lhs, data);
                var rhs = VisitExpression(assignStatementSyntax.Rhs, data);
                data.SetReturnNode(assignStatementSyntax, new SemanticAssignmentInstruction(lhs, rhs, assignStatementSyntax.Location));
            }

            public override void Accept(IUnsafeAssignStatementSyntax unsafeAssignStatementSyntax, CodeBuilderData data)
            {
                var lhs = VisitExpression(unsafeAssignStatementSyntax.Lhs, data);
                var rhs = VisitExpression(unsafeAssignStatementSyntax.Rhs, data);
                data.SetReturnNode(unsafeAssignStatementSyntax, new SemanticUnsafeAssignmentInstruction(lhs, rhs, unsafeAssignStatementSyntax.Location));
            }

            public override void Accept(IAssignmentAttemptStatementSyntax assignmentAttemptStatementSyntax, CodeBuilderData data)
            {
                var lhs = VisitExpression(assignmentAttemptStatementSyntax.Lhs, data);
                var rhs = VisitExpression(assignmentAttemptStatementSyntax.Rhs, data);
                data.SetReturnNode(assignmentAttemptStatementSyntax, new SemanticAssignmentAttemptInstruction(lhs, rhs, assignmentAttemptStatementSyntax.Location));
            }

            public override void Accept(ICaseStatementSyntax caseStatementSyntax, CodeBuilderData data)
            {
                // The selector goes through the inherited VisitExpression, while the case labels
                // below go through ExpressionBuilder with the POU scope.
                var caseSelector = VisitExpression(caseStatementSyntax.CaseSelector, data);

                var caseSelections = new System.Collections.Generic.List<ISemanticCaseSelection>();
                foreach (var selection in caseStatementSyntax.CaseSelections)
                {
                    // Each comma-separated label becomes one SemanticSubrange, so a label list
                    // such as 1, 3..5 yields two subranges. The first has begin 1 and a null end,
                    // and the second has begin 3 and end 5.
                    var subrange = selection.CaseList.CommaCaseListElems.Select(
                        singleSubrange => {
                            var rangeBegin = ExpressionBuilder.Build(singleSubrange.CaseListElem.RangeBegin, data.PouScope);
                            ISemanticExpression rangeEnd = null;
                            // A missing RangeEnd marks a single-value label, and the null end is
                            // passed on unchanged.
                            if (singleSubrange.CaseListElem.RangeEnd != null)
                            {
                                rangeEnd = ExpressionBuilder.Build(singleSubrange.CaseListElem.RangeEnd, data.PouScope);
                            }

                            return new SemanticSubrange(rangeBegin, singleSubrange.Location, rangeEnd);
                        })
                        .ToArray();
                    // The selection's statements are visited after its labels, with the same
                    // parent data.
                    var statements = VisitStatementList(selection.StatementList, data);
                    caseSelections.Add(new SemanticCaseSelection(subrange, selection.Location, statements));
                }

                // When the CASE has no ELSE branch, the semantic statement receives null rather
                // than an empty list.
                ISemanticInstructionList elseStatement = caseStatementSyntax.ElseStatement != null ? VisitStatementList(caseStatementSyntax.ElseStatement.Statements, data) : null;
                var instruction = new SemanticCaseStatement(caseSelector, caseSelections, caseStatementSyntax.Location, elseStatement);
                data.SetReturnNode(caseStatementSyntax, instruction);
            }

            public override void Accept(IStatementListSyntax statementListSyntax, CodeBuilderData data)
            {
                var returnStatements = new System.Collections.Generic.List<ISemanticInstruction>();
                // Statement parts are turned into instructions in source order, so the list keeps
                // execution order.
                foreach (var statementPart in statementListSyntax.StatementParts)
                {
                    CreateStatement(data, statementPart.Statement, returnStatements);
                }

                data.SetReturnNode(statementListSyntax, new SemanticInstructionList(returnStatements, statementListSyntax.Location));
            }

            private void CreateStatement(CodeBuilderData data, IStatementSyntax statement, System.Collections.Generic.List<ISemanticInstruction> instructions)
            {
                // Null and empty statements produce no instruction, so the result can be shorter
                // than StatementParts. For example, three parts with one empty statement yield two
                // instructions.
                if (statement == null || statement is IEmptyStatementSyntax)
                {
                    return;
                }

                // Each statement gets its own child data, so its return node does not overwrite
                // the list's own data.
                var localData = new CodeBuilderData(statement, data);
                statement.Visit(this, localData);
                // The cast throws if a statement visit leaves a node that is not an
                // ISemanticInstruction.
                instructions.Add((ISemanticInstruction)localData.ReturnNode);
            }

            public override void Accept(ICodeBodySyntax codeBodySyntax, CodeBuilderData data)
            {
                // Traversal of the body is left to the base visitor, using child data keyed on the
                // body's statement list. The node produced there is copied up, and Build later
                // casts it to ISemanticInstructionList.
                var localData = new CodeBuilderData(codeBodySyntax.Statements, data);
                base.Accept(codeBodySyntax, localData);
                data.SetReturnNode(codeBodySyntax, localData.ReturnNode);
            }

            public override void Accept(IConditionalStatementSyntax conditionalStatementSyntax, CodeBuilderData data)
            {
                var condition = VisitExpression(conditionalStatementSyntax.Condition, data);

                var statements = VisitStatementList(conditionalStatementSyntax.Statements, data);

                // ELSIF branches keep their source order, and the list stays empty when there are
                // none.
                var elsifStatements = new System.Collections.Generic.List<IConditionalInstructionList>();
                foreach (var elsifSyntax in conditionalStatementSyntax.ElsifStatements)
                {
                    var elsifCondition = VisitExpression(elsifSyntax.Condition, data);
                    var elsifStatement = VisitStatementList(elsifSyntax.Statements, data);

                    elsifStatements.Add(new ConditionalInstructionList(elsifCondition, elsifStatement, elsifSyntax.Location));
                }

                // The ELSE list stays null when no ELSE branch exists.
                ISemanticInstructionList elseStatements = null;
                if (conditionalStatementSyntax.ElseStatement != null)
                {
                    elseStatements = VisitStatementList(conditionalStatementSyntax.ElseStatement.Statements, data);
                }

                data.SetReturnNode(conditionalStatementSyntax, new SemanticIfConditionalStatement(condition, statements, elsifStatements, conditionalStatementSyntax.Location, elseStatements));
            }

            public override void Accept(IForStatementSyntax forStatementSyntax, CodeBuilderData data)
            {
                // The initial assignment is visited as a statement with its own child data, and
                // its node must be an ISemanticAssignmentInstruction or the cast below throws.
                var localData = new CodeBuilderData(forStatementSyntax.InitalValueAssignment, data);
                forStatementSyntax.InitalValueAssignment.Visit(this, localData);
                var initalValueAssignment = (ISemanticAssignmentInstruction)localData.ReturnNode;
                var finalValue = VisitExpression(forStatementSyntax.FinalValue, data);
                // The BY step is optional, and a null increment is passed through when it is
                // absent.
                ISemanticExpression incrementValue = null;
                if (forStatementSyntax.IncrementValue != null)
                {
                    incrementValue = VisitExpression(forStatementSyntax.IncrementValue, data);
                }

                // The loop body is built last, after the initial assignment, the end value and the
                // optional step.
                var statements = VisitStatementList(forStatementSyntax.Statements, data);
                data.SetReturnNode(forStatementSyntax, new SemanticForStatement(initalValueAssignment, finalValue, incrementValue, statements, forStatementSyntax.Location));
            }

            public override void Accept(IWhileStatementSyntax whileStatementSyntax, CodeBuilderData data)
            {
                var condition = VisitExpression(whileStatementSyntax.Condition, data);

                var statements = VisitStatementList(whileStatementSyntax.Statements, data);
                data.SetReturnNode(whileStatementSyntax, new SemanticWhileStatement(condition, statements, whileStatementSyntax.Location));
            }

            public override void Accept(IRepeatStatementSyntax repeatStatementSyntax, CodeBuilderData data)
            {
                // The condition is built before the body here as in WHILE, so both loop forms
                // build their parts in the same order.
                var condition = VisitExpression(repeatStatementSyntax.Condition, data);

                var statements = VisitStatementList(repeatStatementSyntax.Statements, data);
                data.SetReturnNode(repeatStatementSyntax, new SemanticRepeatStatement(condition, statements, repeatStatementSyntax.Location));
            }

            /// <summary>
            /// CONTINUE, EXIT and RETURN carry only their source location, with no operands to
            /// build.
            /// </summary>
            public override void Accept(IContinueStatementSyntax continueStatementSyntax, CodeBuilderData data)
            {
                data.SetReturnNode(continueStatementSyntax, new SemanticContinueInstruction(continueStatementSyntax.Location));
            }

            public override void Accept(IExitStatementSyntax exitStatementSyntax, CodeBuilderData data)
            {
                data.SetReturnNode(exitStatementSyntax, new SemanticExitInstruction(exitStatementSyntax.Location));
            }

            public override void Accept(IReturnStatementSyntax returnStatementSyntax, CodeBuilderData data)
            {
                data.SetReturnNode(returnStatementSyntax, new SemanticReturnStatement(returnStatementSyntax.Location));
            }

            public override void Accept(IAsmStatementSyntax asmStatement, CodeBuilderData data)
            {
                // The language tag and raw code body are passed through unchanged, without any
                // expression building.
                data.SetReturnNode(asmStatement, new SemanticAsmStatement(asmStatement.Lang, asmStatement.CodeBody, asmStatement.Location));
            }

            /// <summary>
            /// Shared helper that visits a nested statement list with child data and casts the
            /// result, throwing if the node is not an ISemanticInstructionList.
            /// </summary>
            private ISemanticInstructionList VisitStatementList(IStatementListSyntax statementSyntax, CodeBuilderData data)
            {
                CodeBuilderData localData = new CodeBuilderData(statementSyntax, data);
                statementSyntax.Visit(this, localData);
                return (ISemanticInstructionList)localData.ReturnNode;
            }
        }
    }
}
