/*
 * Converts the qualified names in implements-list and extends-list syntax nodes into semantic type
 * accesses. Both public methods delegate to one private converter.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class SemanticTypeAccessListExtensions
    {
        public static IReadOnlyCollection<ISemanticTypeAccess> GetImplementedInterfaces(
            [NotNull] this IImplementsListSyntax implementsListSyntax)
        {
            return GetQualifiedIdentifiers(implementsListSyntax.QualifiedIdentifierList);
        }
        
        public static IReadOnlyCollection<ISemanticTypeAccess> GetExtendedInterfaces(
            [NotNull] this IExtendsListSyntax extendsListSyntax)
        {
            return GetQualifiedIdentifiers(extendsListSyntax.QualifiedIdentifierList);
        }
        
        private static IReadOnlyCollection<ISemanticTypeAccess> GetQualifiedIdentifiers(
            IQualifiedIdentifierListSyntax qualifiedIdentifierListSyntax
        )
        {
            var qualifiedIdentifiers = new List<ISemanticTypeAccess>();
            // Erroneous list elements are skipped. An element whose identifier tokens yield no
            // qualified access is also dropped.
            foreach (var listElement in qualifiedIdentifierListSyntax.ListElements.NonErroneousNodes())
            {
                var typeName = SemanticQualifiedAccess.FromTokens(listElement.Name.Identifiers);
                if (typeName != null)
                {
                    // Each kept access carries the name's source location. The result can be
                    // shorter than the syntax list, or empty if no element converts.
                    qualifiedIdentifiers.Add(new SemanticTypeAccess(typeName, listElement.Name.Location));
                }
            }

            return qualifiedIdentifiers;
        }
    }
}
