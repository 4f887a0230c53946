/*
 * Decides whether a symbol may be referenced from the current context. The checks run in order:
 * undefined symbols and namespaces pass, then the same scope, then the same class, then protected
 * access through inheritance, and finally the namespace relationship combined with the symbol's
 * access modifier. GetAccessModifier supplies that modifier, and variables of a function block
 * outside its input and output sections count as private.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;

namespace EVRARO.ST.Semantic.Services
{
    public static class AccessibilityEvaluator
    {
        public static bool IsAccessibleInContext(ISymbol accessedSymbol, ContextData contextData)
        {
            // Undefined symbols pass, so no accessibility restriction is applied to them.
            if (!accessedSymbol.IsDefined) return true;
            var symbolDeclaration = accessedSymbol.Declaration;
            if (symbolDeclaration is INamespaceDeclaration) return true;

            var localScope = contextData.LocalScope;
            var symbolScope = symbolDeclaration.ContainingScope;

            if (localScope.Equals(symbolScope)) return true;
            var symbolVisibility = GetAccessModifier(symbolScope, accessedSymbol);

            // The local class is the scope itself when that scope is a class, or the containing
            // class when it is a method. Any other scope gives null and skips the class checks.
            var localClass = localScope as IClassDeclaration ?? (localScope as IMethodDeclaration)?.ContainingClass;
            if (localClass != null)
            {
                if (localClass.Equals(symbolScope)) return true;

                // A protected symbol from another type is settled here and never reaches the
                // namespace check: it is accessible only when the local class extends the symbol's
                // declaring type.
                if (symbolVisibility == AccessModifier.Protected)
                {
                    return symbolScope is ITypeDeclaration accessedClass &&
                           localClass.Extends(accessedClass);
                }
            }

            var localNamespace = contextData.LocalNamespace;
            var symbolNamespace = symbolDeclaration.ContainingNamespace;

            return IsAccessibleOutsideOfPou(localNamespace, symbolNamespace, symbolVisibility);

        }

        private static bool IsAccessibleOutsideOfPou(INamespaceDeclaration localNamespace, INamespaceDeclaration accessedNamespace, AccessModifier symbolVisibility)
        {
            // A null namespace stands for the root scope, whose symbols are accessible from
            // anywhere.
            bool IsRootScope(INamespaceDeclaration a) => a == null;

            if (IsRootScope(accessedNamespace))
            {
                return true;
            }

            // When the symbol's namespace is the local one or lies above it, internal symbols pass
            // as well as public ones. In every other case only public passes.
            if (accessedNamespace.Equals(localNamespace) || accessedNamespace.IsAbove(localNamespace))
            {
                return symbolVisibility == AccessModifier.Public ||
                       symbolVisibility == AccessModifier.Internal;
            }

            return symbolVisibility == AccessModifier.Public;
        }

        private static AccessModifier GetAccessModifier([NotNull] IScope accessedScope, [NotNull] ISymbol symbol)
        {
            switch (symbol.Declaration)
            {
                case IFieldDeclaration field:
                    return field.AccessModifier;
                case IPouDeclaration pou:
                    return pou.AccessModifier;
                case ITypeDeclaration typeDeclaration:
                    return typeDeclaration.AccessModifier;
                // Only function block variables outside the input and output sections are private.
                // Other variables, and declarations of any kind not matched above, default to
                // public.
                case IVariableDeclaration variable when accessedScope is IFunctionBlockDeclaration && variable.Section != Section.Input && variable.Section != Section.Output:
                    return AccessModifier.Private;
            }

            return AccessModifier.Public;
        }
    }
}
