/*
 * Provides static helpers for expression checks, where unknown types always pass so that only
 * definite problems are reported.
 */
using EVRARO.ST.Semantic.Model;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal static class AssignableChecker
    {
        /// <summary>
        /// Returns false only when a call is found whose callee type is defined and that has no
        /// return value, and then callExpression is non-null; in every other case it returns true.
        /// </summary>
        [ContractAnnotation("=> false,callExpression:notnull; => true")]
        public static bool CheckForPossiblyNeededReturnValue(
            [NotNull] ISemanticExpression expr,
            [CanBeNull] out ISemanticCallExpression callExpression)
        {
            callExpression = GetCallExpression(expr);

            return callExpression == null || !callExpression.Callee.IsTypeDefined ||
                   callExpression.HasReturnValue;
        }

        /// <summary>
        /// Returns true whenever either side's type is undefined, so only a known type mismatch
        /// produces false.
        /// </summary>
        public static bool CheckTypesAreAssignable(
            [NotNull] ISemanticExpression to,
            [NotNull] ISemanticExpression from)
        {
            if (!to.IsTypeDefined || !from.IsTypeDefined)
            {
                return true;
            }

            return from.Type.IsAssignableTo(to.Type);
        }

        [CanBeNull]
        private static ISemanticCallExpression GetCallExpression(
            [NotNull] ISemanticExpression expression)
        {
            // A member access is unwrapped by recursing into its Member, so in a chain like
            // a.b.f() the trailing call is found; any other expression kind yields null.
            return expression switch
                   {
                       ISemanticCallExpression callExpression => callExpression,
                       ISemanticMemberAccessExpression memberAccessExpression =>
                           GetCallExpression(memberAccessExpression.Member),
                       _ => null,
                   };
        }
    }
}
