/*
 * Decides whether a semantic expression can serve as a constant and reports diagnostics for it. A
 * visitor first walks the expression tree, marking a shared Indicator and reporting errors for
 * accesses and operations that cannot be constant; some cases mark without reporting. Only when
 * nothing was marked is the expression handed to ConstantEvaluator. The evaluator's error kind
 * then selects an error or a silent return, and its result flags add warnings for overflow, NaN,
 * infinities and denormals. Each call gets its own analyzer and Indicator, so no state carries
 * over between expressions.
 */
using System;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal class ConstantExpressionsChecker
    {
        public static void CheckConstantExpression([NotNull] ISemanticDiagnosticTarget diagnosticTarget, [CanBeNull] ISemanticExpression expression)
        {
            if (expression == null)
                return;

            // A false result means the walk marked some element, so evaluation is skipped and any
            // diagnostics come only from the walk.
            if (AnalyzeNonConstantElements(new NonConstantElementAnalyzer(diagnosticTarget), expression))
            {
                var resultWithFlags = ConstantEvaluator.Evaluate(expression);

                switch (resultWithFlags.Error)
                {
                    // These two errors end the check silently: no error is reported and the flag
                    // warnings below are never reached.
                    case ExpressionEvalError.ConstantOutOfRange:
                    case ExpressionEvalError.TypeUndefined:
                        return;

                    case ExpressionEvalError.NotConstant:
                        diagnosticTarget.ReportError(expression.Location,
                                                     DiagnosticCodes.InvalidAccess,
                                                     "Expected a constant expression, '" + expression.GetText() +
                                                     "' refers to a non constant element.");
                        return;

                    case ExpressionEvalError.SelfReference:
                        // The circular reference is reported only when the untouched constant is
                        // this very expression. Otherwise the switch breaks and the flag warnings
                        // below still run.
                        if (resultWithFlags.UntouchedConstant == expression)
                        {
                            diagnosticTarget.ReportError(expression.Location, DiagnosticCodes.InvalidAccess,
                                "Can not evaluate '" + expression.GetText() + "', it invokes a circular self reference.");
                            return;
                        }

                        break;

                    case ExpressionEvalError.TypeNotSupported:
                    case ExpressionEvalError.OperatorNotSupported:
                        diagnosticTarget.ReportError(expression.Location, DiagnosticCodes.InvalidAccess,
                            "Can not evaluate '" + expression.GetText() + "' to a constant value.");
                        return;

                    case ExpressionEvalError.DivByZero:
                        diagnosticTarget.ReportError(expression.Location, DiagnosticCodes.InvalidAccess,
                            "Can not evaluate '" + expression.GetText() + "', division by zero.");
                        return;
                }

                // Reached when the evaluator returned none of the returning errors. The flag
                // checks are independent, so one expression can get several warnings, for example
                // both an overflow and an infinity warning.
                if (resultWithFlags.Flags.HasFlag(ExpressionEvalResultsFlags.IntegerOverflow))
                    diagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None,
                        "Evaluation of '" + expression.GetText() + "' overflowed.");

                if (resultWithFlags.Flags.HasFlag(ExpressionEvalResultsFlags.FloatNaN))
                    diagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None,
                        "Evaluation of '" + expression.GetText() + "' evaluated NaN.");

                if (resultWithFlags.Flags.HasFlag(ExpressionEvalResultsFlags.FloatInfinity))
                    diagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None,
                        "Evaluation of '" + expression.GetText() + "' evaluated ∞.");

                if (resultWithFlags.Flags.HasFlag(ExpressionEvalResultsFlags.FloatNegInfinity))
                    diagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None,
                        "Evaluation of '" + expression.GetText() + "' evaluated -∞.");

                if (resultWithFlags.Flags.HasFlag(ExpressionEvalResultsFlags.FloatDenormal))
                    diagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None,
                        "Evaluation of '" + expression.GetText() + "' evaluated a denormal.");
            }
        }

        private static bool AnalyzeNonConstantElements([NotNull] NonConstantElementAnalyzer elementAnalyzer, [NotNull] ISemanticExpression expression)
        {
            return elementAnalyzer.Analyze(expression);
        }
        
        /// <summary>
        /// Walks an expression and records non-constant parts in the Indicator passed as visitor
        /// data. Overrides that do not call the base visit leave that node's children unvisited.
        /// Only the Not and NameOf unary cases and binary expressions call it, to continue into
        /// their operands.
        /// </summary>
        private class NonConstantElementAnalyzer : SemanticNodeVisitorBase<Indicator>
        {
            private readonly ISemanticDiagnosticTarget diagnosticTarget;

            public NonConstantElementAnalyzer(ISemanticDiagnosticTarget diagnosticTarget)
            {
                this.diagnosticTarget = diagnosticTarget;
            }

            /// <summary>
            /// Marks the indicator before reporting. A call node gives a message such as: Expected
            /// a constant expression, 'f(x)' is a non constant call.
            /// </summary>
            private void ReportNotConstant(Indicator indicator, ISemanticNode node, string nonConstantnessReason)
            {
                indicator.Indicate();
                diagnosticTarget.ReportError(node.Location, DiagnosticCodes.InvalidAccess, "Expected a constant expression, '" + node.GetText() + "' " + nonConstantnessReason + ".");
            }

            /// <summary>
            /// Marks the expression as non-constant without adding a diagnostic. Evaluation is then
            /// skipped, but no error comes from this analyzer.
            /// </summary>
            private static void IndicateButNoReport(Indicator indicator)
            {
                indicator.Indicate();
            }

            public override void Visit(ISemanticArrayAccessExpression arrayAccessExpression, Indicator data)
            {
                ReportNotConstant(data, arrayAccessExpression, "is a non constant array access");
            }

            public override void Visit(ISemanticCallExpression call, Indicator data)
            {
                ReportNotConstant(data, call, "is a non constant call");
            }
            
            public override void Visit(ISemanticIdentifierAccess identifierAccess, Indicator data)
            {
                // An undefined symbol marks silently and stops, so its declaration is never
                // inspected.
                if (!identifierAccess.AccessedSymbol.IsDefined)
                {
                    IndicateButNoReport(data);
                    return;
                }

                // Only storage declarations not declared constant are errors. Constant storage and
                // any other kind of declaration leave the indicator untouched.
                if (identifierAccess.AccessedSymbol.Declaration is IStorageDeclaration varDeclaration && !varDeclaration.IsDeclaredConstant)
                    ReportNotConstant(data, identifierAccess, "refers to a non constant element");
            }

            public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, Indicator data)
            {
                ReportNotConstant(data, memberAccessExpression, "refers to a non constant element");
            }

            public override void Visit(ISemanticUnaryExpression unaryExpression, Indicator data)
            {
                // There is no return here, so the kind checks below still run and may also report
                // an error.
                if (!unaryExpression.IsTypeDefined)
                    IndicateButNoReport(data);

                if (unaryExpression.Kind == SemanticUnaryExpressionKind.Reference)
                {
                    IndicateButNoReport(data);
                    return;
                }

                if (unaryExpression.Kind == SemanticUnaryExpressionKind.Not)
                {
                    // Not is accepted only on a scalar type of the AnyBit generic type. Any other
                    // operand type marks silently and its operand is not visited.
                    if (!(unaryExpression.Type is IScalarTypeDeclaration scalarType) || !scalarType.Type.IsOfGenericType(GenericDataType.AnyBit))
                    {
                        IndicateButNoReport(data);
                        return;
                    }

                    base.Visit(unaryExpression, data);
                    return;
                }

                if (unaryExpression.Kind == SemanticUnaryExpressionKind.NameOf)
                {
                    base.Visit(unaryExpression, data);
                    return;
                }

                // Any unary kind not handled above reports an error and stops the walk into its
                // operand.
                ReportNotConstant(data, unaryExpression, "unary operation does evaluate to a constant");
            }

            public override void Visit(ISemanticBinaryExpression binExpr, Indicator data)
            {
                // An undefined type marks silently, but the operands are still visited, so errors
                // inside them are still reported.
                if (!binExpr.IsTypeDefined)
                    IndicateButNoReport(data);
                
                base.Visit(binExpr, data);
            }

            public override void Visit(IPartialAccessExpression partialAccessExpression, Indicator data)
            {
                ReportNotConstant(data, partialAccessExpression, "partial variable accesses are not supported");
            }

            internal bool Analyze(ISemanticExpression expression)
            {
                var indicator = new Indicator();
                // A null expression leaves the indicator unset, so Analyze returns true.
                // CheckConstantExpression already returns on null before reaching this.
                expression?.Accept(this, indicator);

                // True means no node marked the indicator, so the expression may be evaluated.
                return !indicator.IsSet;
            }
        }

        /// <summary>
        /// The flag can only be set, never cleared, so one mark anywhere in the tree decides the
        /// result of Analyze.
        /// </summary>
        private class Indicator
        {
            public bool IsSet { get; private set; }
            public void Indicate() { IsSet = true; }
        }
    }
}
