/*
 * Folds integer binary and unary operators on already-evaluated constant results by reading
 * operands as signed or unsigned 64-bit values and delegating the arithmetic to IntegerArithmetic.
 * Each result carries the overflow indicator returned with the value and keeps the operand results
 * as its inputs. Any kind without a matching arm throws NotSupportedException.
 */
using System;
using EVRARO.ST.Semantic.Model;

namespace EVRARO.ST.Semantic.Arithmetic
{
    internal static class IntegerArithmeticOperations
    {
        /// <summary>
        /// isSigned picks the interpretation of both operands, and operationBitWidth goes only to
        /// the arithmetic arms, while the unsigned bitwise arms receive no width.
        /// </summary>
        public static ConstantEvaluationResult IntValueBinOp(
            ConstantEvaluationResult leftResult, ConstantEvaluationResult rightResult,
            SemanticBinaryExpressionKind kind, bool isSigned, int operationBitWidth)
        {
            if (isSigned)
            {
                // Signed operands support only addition, subtraction, multiplication, division and
                // StMod, so And, Or or Xor with isSigned true falls to the default arm and throws.
                var left = new DeferredInterpret<long>(leftResult);
                var right = new DeferredInterpret<long>(rightResult);
                var (overflow, result) =
                    kind switch
                    {
                        SemanticBinaryExpressionKind.Addition =>
                            IntegerArithmetic.SignedAdd(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Subtraction =>
                            IntegerArithmetic.SignedSub(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Multiply =>
                            IntegerArithmetic.SignedMultiply(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Divide =>
                            IntegerArithmetic.SignedDivide(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Modulo =>
                            IntegerArithmetic.SignedStMod(left, right, operationBitWidth),
                        _ =>
                            throw new NotSupportedException()
                    };

                return new ConstantEvaluationResult(result, overflow,
                    new[] { leftResult, rightResult });
            }
            else
            {
                // The unsigned path handles the same five arithmetic kinds plus And, Or and Xor.
                var left = new DeferredInterpret<ulong>(leftResult);
                var right = new DeferredInterpret<ulong>(rightResult);
                var (overflow, result) =
                    kind switch
                    {
                        SemanticBinaryExpressionKind.Addition =>
                            IntegerArithmetic.UnsignedAdd(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Subtraction =>
                            IntegerArithmetic.UnsignedSub(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Multiply =>
                            IntegerArithmetic.UnsignedMultiply(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Divide =>
                            IntegerArithmetic.UnsignedDivide(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.Modulo =>
                            IntegerArithmetic.UnsignedStMod(left, right, operationBitWidth),
                        SemanticBinaryExpressionKind.And =>
                            IntegerArithmetic.UnsignedAnd(left, right),
                        SemanticBinaryExpressionKind.Or =>
                            IntegerArithmetic.UnsignedOr(left, right),
                        SemanticBinaryExpressionKind.Xor =>
                            IntegerArithmetic.UnsignedXOr(left, right),

                        _ =>
                            throw new NotSupportedException()
                    };
                return new ConstantEvaluationResult(result, overflow,
                    new[] { leftResult, rightResult });
            }
        }

        /// <summary>
        /// Only unsigned Not is supported. A signed operand throws NotSupportedException before the
        /// kind is examined, and any other unsigned kind throws in the default arm.
        /// </summary>
        public static ConstantEvaluationResult IntValueUnaryOp(in ConstantEvaluationResult opResult,
                                                               SemanticUnaryExpressionKind kind, bool isSigned,
                                                               int operationBitWidth)
        {
            if (isSigned)
            {
                throw new NotSupportedException();
            }
            else
            {
                // Not is the one unary arm here and the only one that uses operationBitWidth.
                var operand = new DeferredInterpret<ulong>(opResult);
                var (overflow, result) =
                    kind switch
                    {
                        SemanticUnaryExpressionKind.Not =>
                            IntegerArithmetic.UnsignedNot(operand, operationBitWidth),
                        _ =>
                            throw new NotSupportedException() 
                    };

                // The single operand becomes the input list of the new result, alongside the
                // returned overflow indicator.
                return new ConstantEvaluationResult(result, overflow,
                   new[] { opResult });
            }
        }
    }
}
