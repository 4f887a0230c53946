/*
 * Maps an access modifier syntax node to the semantic AccessModifier enum. A caller-supplied
 * default is used when the node is absent or erroneous. Each of the four modifier keyword token
 * kinds maps to its matching enum member.
 */
using System;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class AccessModifierSyntaxExtension
    {
        public static AccessModifier GetAccessModifier(
            [CanBeNull] this IAccessModifierSyntax accessModifierSyntax,
            AccessModifier defaultAccessModifier)
        {
            // A null or error-flagged node never reaches the switch, so a missing modifier yields
            // the default.
            if (accessModifierSyntax.IsNullOrHasError())
                return defaultAccessModifier;
            
            switch (accessModifierSyntax.ModifierKeyword.SyntaxKind)
            {
                case IecSyntaxKind.AccessModifierPublicToken: 
                    return AccessModifier.Public;
                case IecSyntaxKind.AccessModifierPrivateToken: 
                    return AccessModifier.Private;
                case IecSyntaxKind.AccessModifierProtectedToken: 
                    return AccessModifier.Protected;
                case IecSyntaxKind.AccessModifierInternalToken:
                    return AccessModifier.Internal;
                // Any other keyword kind throws, with the token text in the message.
                default:
                    throw new ArgumentException(
                        $"Unexpected access modifier token: {accessModifierSyntax.ModifierKeyword.Text}");
            }
        }
    }
}
