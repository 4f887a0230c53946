// Stand-in for EVRARO.ST.Syntax.Tree.IecSyntaxKind of the outside library EVRARO.ST.Syntax, which can't be had.

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// Token kinds of the access modifier keywords (see <see cref="IAccessModifierSyntax.ModifierKeyword"/>).
    /// </summary>
    public static class IecSyntaxKind
    {
        /// <summary><c>PUBLIC</c>.</summary>
        public const int AccessModifierPublicToken = 300;

        /// <summary><c>PRIVATE</c>.</summary>
        public const int AccessModifierPrivateToken = 301;

        /// <summary><c>PROTECTED</c>.</summary>
        public const int AccessModifierProtectedToken = 302;

        /// <summary><c>INTERNAL</c>.</summary>
        public const int AccessModifierInternalToken = 303;
    }
}
