/*
 * Classifies a variable declaration by the section it was declared in.
 */
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class VariableDeclarationExtension
    {
        public static bool IsReturn([NotNull] this IVariableDeclaration variable)
        {
            return variable.Section == Section.Return;
        }

        public static bool IsThis([NotNull] this IVariableDeclaration variable)
        {
            return variable.Section == Section.This;
        }

        /// <summary>
        /// Returns true only for Input, Output and InOut. Return, This and every other section give
        /// false, so those variables are not counted as parameters.
        /// </summary>
        public static bool IsParameterSection([NotNull] this IVariableDeclaration variable)
        {
            switch (variable.Section)
            {
                case Section.Input:
                case Section.Output:
                case Section.InOut:
                    return true;
                default:
                    return false;
            }
        }
    }
}
