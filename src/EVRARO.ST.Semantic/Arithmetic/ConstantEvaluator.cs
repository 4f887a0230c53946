/*
 * Evaluates semantic expression trees to compile-time constant results by visiting each node and
 * storing a ConstantEvaluationResult in a per-call ConstantEvaluationData. The public static entry
 * points start a fresh expression set and hand it to the single private instance, and every nested
 * evaluation goes through EvaluateInternal. EvaluateInternal adds the node to that set for the
 * duration of its visit and removes it afterwards. A node met again while still in the set yields
 * a SelfReference error, so a constant whose initializer reaches back to itself stops instead of
 * recursing forever. Literals, operators, enum values and constant identifiers are folded through
 * ConstantEvaluationOperations, while array, call, partial and member accesses report NotConstant.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Arithmetic
{
    internal class ConstantEvaluator : SemanticNodeVisitorNotSupported<ConstantEvaluationData>
    {
        /// <summary>
        /// The visitor holds no fields of its own, and per-evaluation state travels in the
        /// expression set and data objects, so one instance serves every call.
        /// </summary>
        private static ConstantEvaluator Instance { get; } = new ConstantEvaluator();

        private ConstantEvaluator()
        {
            // Only static accessors
        }
        
        [ExcludeFromCodeCoverage]
        public override void Visit(ISemanticArrayAccessExpression arrayAccessExpression, ConstantEvaluationData data)
        {
            data.SetValue(new ConstantEvaluationResult(arrayAccessExpression, ExpressionEvalError.NotConstant));
        }

        [ExcludeFromCodeCoverage]
        public override void Visit(ISemanticCallExpression call, ConstantEvaluationData data)
        {
            data.SetValue(new ConstantEvaluationResult(call, ExpressionEvalError.NotConstant));
        }

        public override void Visit(ISemanticIdentifierAccess identifierAccess, ConstantEvaluationData data)
        {
            if (data.HasError)
                return;

            if (identifierAccess.AccessedSymbol.Declaration is IStorageDeclaration storageDeclaration)
            {
                if (!storageDeclaration.IsDeclaredConstant)
                {
                    data.SetValue(new ConstantEvaluationResult(identifierAccess, ExpressionEvalError.NotConstant));
                }

                // A variable with no initializer of its own falls back to the initializer of its
                // linked declaration, so a constant declared in one place and initialized in
                // another still resolves.
                var initializer = storageDeclaration.Initializer 
                    ?? (storageDeclaration as IVariableDeclaration)?.LinkedDeclaration?.Initializer;
                    
                if (!(initializer is ISemanticInitializerExpression initializerExpression))
                {
                    // Initialization is required for constant variables, but at least it is not a
                    // constant variable in case of compiler errors. Report just NotConstant error.
                    data.SetValue(new ConstantEvaluationResult(identifierAccess, ExpressionEvalError.NotConstant));
                    return;
                }
                
                // Value of identifier access are not within Expression
                data.SetValue(EvaluateInternal(data, initializerExpression.Expression).HideAllFlags());
            }
            else
            {
                // Quick check for Variable declarations, only defined constant cases has initializer
                if (!identifierAccess.IsConstant)
                {
                    data.SetValue(new ConstantEvaluationResult(identifierAccess, ExpressionEvalError.NotConstant));
                    return;
                }
                
                // A non-storage symbol that reports itself constant yields a result with
                // ExpressionEvalError.None, and no value is computed from an initializer here.
                data.SetValue(new ConstantEvaluationResult(identifierAccess, ExpressionEvalError.None));
            }
        }

        [ExcludeFromCodeCoverage]
        public override void Visit(IPartialAccessExpression partialAccessExpression, ConstantEvaluationData data)
        {
            data.SetValue(new ConstantEvaluationResult(partialAccessExpression, ExpressionEvalError.NotConstant));
        }

        [ExcludeFromCodeCoverage]
        public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, ConstantEvaluationData data)
        {
            data.SetValue(new ConstantEvaluationResult(memberAccessExpression, ExpressionEvalError.NotConstant));
        }

        public override void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, ConstantEvaluationData data)
        {
            // The bool returned by TryGetValue is not checked, and whatever the enum access
            // exposes through its out value is cast and stored as the result.
            qualifiedEnumAccess.Value.TryGetValue(out var value);
            data.SetValue((ConstantEvaluationResult)value);
        }

        public override void Visit(ISemanticUnaryExpression unaryExpression, ConstantEvaluationData data)
        {
            if (data.HasError)
                return;
            
            switch (unaryExpression.Kind)
            {
                // Not folds its operand first, and if the operand fails, break leaves the
                // operand's error result in data as the outcome.
                case SemanticUnaryExpressionKind.Not: {
                    // Evaluate operand
                    data.SetValue(EvaluateInternal(data, unaryExpression.Operand));
                    if (data.HasError)
                        break;

                    // Evaluate operation on operand
                    data.SetValue(ConstantEvaluationOperations.EvaluateUnaryExpression(unaryExpression, data.ResultValue));
                    return;
                }

                // NameOf takes its value straight from the unary expression without evaluating the
                // operand.
                case SemanticUnaryExpressionKind.NameOf:
                    unaryExpression.TryGetValue(out var nameOfValue);
                    data.SetValue((ConstantEvaluationResult)nameOfValue);
                    break;
                default:
                    data.SetValue(new ConstantEvaluationResult(unaryExpression, ExpressionEvalError.NotConstant));
                    break;
            }
        }

        public override void Visit(ISemanticBinaryExpression binExpr, ConstantEvaluationData data)
        {
            // Evaluate operands
            var left = EvaluateInternal(data, binExpr.Left);
            // Each operand result is stored before the error check, so a failing left operand
            // becomes the final result and the right side is never visited; for example, in A + B
            // with A non-constant, B is not evaluated.
            data.SetValue(left);
            if (data.HasError)
                return;

            var right = EvaluateInternal(data, binExpr.Right);
            data.SetValue(right);
            if (data.HasError)
                return;

            // Evaluate operation on operands
            data.SetValue(ConstantEvaluationOperations.EvaluateBinaryOperation(binExpr, left, right));
        }

        public override void Visit(ISemanticConstantExpression constExpr, ConstantEvaluationData data)
        {
            if (data.HasError)
                return;
            data.SetValue(ConstantEvaluationOperations.EvaluateLiteralConstant(constExpr));
        }

        /// <summary>
        /// Returns true only when evaluation ends without error, and the out result is assigned in
        /// both cases, so a caller can inspect the error after a false return.
        /// </summary>
        public static bool SafeTryGetValue(
            ISemanticExpression expression,
                out IExpressionEvalResult expressionEvalResult) =>
            SafeTryGetValue(new HashSet<ISemanticExpression>(), expression, out expressionEvalResult);

        private static bool SafeTryGetValue(
            [NotNull] HashSet<ISemanticExpression> currentExpressionSet,
            [NotNull] ISemanticExpression expression,
                [CanBeNull] out IExpressionEvalResult expressionEvalResult)
        {
            var result = Instance.EvaluateInternal(currentExpressionSet, expression);
            expressionEvalResult = result;
            return !result.HasError;
        }

        /// <summary>
        /// Evaluates with a fresh expression set and converts the result with its
        /// GetValue&lt;T&gt;.
        /// </summary>
        public static T GetValue<T>(ISemanticExpression expression) =>
            Instance.EvaluateInternal(new HashSet<ISemanticExpression>(), expression).GetValue<T>();

        public static ConstantEvaluationResult Evaluate(
            [NotNull]ISemanticExpression expression)  =>
            Instance.EvaluateInternal(new HashSet<ISemanticExpression>(), expression);

        /// <summary>
        /// If the parent data already holds an error, that error result is returned unchanged and
        /// the child is not visited. Otherwise the parent's expression set is reused, so cycle
        /// detection spans the whole evaluation.
        /// </summary>
        private ConstantEvaluationResult EvaluateInternal(
            [NotNull] ConstantEvaluationData data,
            [NotNull] ISemanticExpression expression)
        {
            if (data.HasError)
                return data.ResultValue;
            return EvaluateInternal(data.CurrentExpressionSet, expression);
        }

        private ConstantEvaluationResult EvaluateInternal(
            [NotNull] [ItemNotNull] HashSet<ISemanticExpression> currentExpressionSet,
            [NotNull] ISemanticExpression expression)
        {
            // Add returns false for a node already on the current evaluation path. For example,
            // evaluating constant A initialized with A + 1 reaches the expression A + 1 a second
            // time through A while it is still in the set.
            if (!currentExpressionSet.Add(expression))
            {
                return new ConstantEvaluationResult(expression, ExpressionEvalError.SelfReference);
            }

            try
            {
                // Each node gets its own data object, so a child's result never overwrites the
                // parent's until the parent stores it with SetValue.
                var data = new ConstantEvaluationData(currentExpressionSet);
                expression.Accept(this, data);
                return data.ResultValue;
            }
            finally
            { 
                // Removing the node in finally keeps the set limited to the current path, even if
                // a visit throws. As a result, in C + C both sides reach C's initializer one after
                // the other without it being mistaken for a cycle.
                currentExpressionSet.Remove(expression);
            }            
        }
    }
}
