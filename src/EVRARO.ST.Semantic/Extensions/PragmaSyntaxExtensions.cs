using System.Collections.Generic;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class PragmaSyntaxExtensions
    {
        /// <summary>
        /// Converts as non-error syntax nodes collection to a semantic pragmas collection.
        /// </summary>
        /// <param name="pragmas">Collection of pragma syntax nodes.</param>
        /// <returns>Semantic pragmas collection.</returns>
        [CanBeNull]
        public static IEnumerable<IPragma> GetPragmas(
            [CanBeNull] this IEnumerable<IPragmaSyntax> pragmas)
        {
            if (pragmas == null)
                yield break;

            foreach (var pragma in pragmas.NonErroneousNodes())
            {
                yield return new Pragma(pragma.PragmaContent, pragma.Location);
            }
        }
    }
}
