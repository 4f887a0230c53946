/*
 * Turns using directive syntax into semantic using directives. The collection overload skips
 * erroneous directives and concatenates the results of the single-directive overload. That
 * overload turns each non-erroneous qualified identifier in the directive's list into one
 * UsingDirective at that element's location.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class UsingDirectiveSyntaxExtensions
    {
        public static IReadOnlyCollection<IUsingDirective> GetUsingDirectives(
            [NotNull, ItemNotNull] this IEnumerable<IUsingDirectiveSyntax> usingDirectiveSyntaxes,
            [NotNull] NamespaceDeclaration globalNamespace,
            [NotNull] IScopeTable scopeTable)
        {
            var usings = new List<IUsingDirective>();
            foreach (var syntax in usingDirectiveSyntaxes.NonErroneousNodes())
            {
                usings.AddRange(syntax.GetUsingDirectives());
            }
            
            return usings;
        }

        public static IReadOnlyCollection<IUsingDirective> GetUsingDirectives([NotNull] this IUsingDirectiveSyntax usingDirectiveSyntax)
        {
            var usings = new List<IUsingDirective>();
            // One directive can name several qualified identifiers, so each list element gives its
            // own entry.
            foreach (var listElement in
                usingDirectiveSyntax
                    .QualifiedIdentifierList
                    .ListElements
                    .NonErroneousNodes())
            {
                var typeName = SemanticQualifiedAccess.FromTokens(listElement.Name.Identifiers);
                // When FromTokens cannot turn an element's identifiers into a qualified access, it
                // returns null and the element is skipped without error.
                if (typeName != null)
                {
                    var usingDirective = new UsingDirective(typeName, listElement.Location);
                    usings.Add(usingDirective);
                }
            }

            return usings;
        }
    }
}
