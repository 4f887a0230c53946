using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;
namespace EVRARO.ST.Semantic.Builders
{
    internal class InterfaceBuilder
    {
        [NotNull]
        private IScopeTable ScopeTable { get; }

        [NotNull]
        private NamespaceDeclaration GlobalNamespace { get; }

        [NotNull]
        private PouDeclBuilder PouDeclBuilder { get; }

        public InterfaceBuilder(
                [NotNull] IScopeTable scopeTable,
                [NotNull] NamespaceDeclaration globalNamespace,
                [NotNull] PouDeclBuilder pouDeclBuilder)
        {
            this.ScopeTable = scopeTable ?? throw new ArgumentNullException(nameof(scopeTable));
            this.GlobalNamespace = globalNamespace ?? throw new ArgumentNullException(nameof(globalNamespace));
            this.PouDeclBuilder = pouDeclBuilder ?? throw new ArgumentNullException(nameof(pouDeclBuilder));
        }

        public IInterfaceDeclaration DeclareInterface(
                [NotNull] IInterfaceDeclarationSyntax interfaceDeclarationSyntax,
                [NotNull] INamespaceDeclaration surroundingNamespace)
        {
            string identifier = interfaceDeclarationSyntax.Name.Text;
            var nameSymbol = new Symbol(identifier, interfaceDeclarationSyntax.Name.Location);
            IEnumerable<IPragma> pragmas = interfaceDeclarationSyntax.Pragmas.GetPragmas();
            // The scope is requested by the interface's name within the surrounding namespace's
            // scope, with false passed as the last argument.
            IEditableScope localScope = this.ScopeTable.GetOrCreateScope(identifier, surroundingNamespace.LocalScope, false);

            // This is null when the interface has no extends list, so the declaration may receive
            // null base interfaces.
            IReadOnlyCollection<ISemanticTypeAccess> baseInterfaces = interfaceDeclarationSyntax.ExtendsList?.GetExtendedInterfaces();
            // Public is the default when no access modifier is written.
            AccessModifier accessModifier = interfaceDeclarationSyntax.AccessModifier.GetAccessModifier(AccessModifier.Public);
            InterfaceDeclaration interfaceDeclaration = new InterfaceDeclaration(localScope, nameSymbol, interfaceDeclarationSyntax.Location, baseInterfaces, null, pragmas?.ToArray())
            {
                AccessModifier = accessModifier
            };
            // The symbol is pointed back at its declaration only after construction, because the
            // declaration needs the symbol first.
            nameSymbol.Declaration = interfaceDeclaration;
            // Member declarations without a name are skipped silently rather than reported here.
            MethodPrototypeDeclaration[] memberFunctionDeclarations = interfaceDeclarationSyntax.Declarations
                                                                                                .Where(d => d.Name != null)
                                                                                                .Select(x => this.PouDeclBuilder.DeclareMethodPrototype(x, interfaceDeclaration))
                                                                                                .ToArray();
            interfaceDeclaration.Methods = memberFunctionDeclarations;
            // Imports are added last, after the methods are set.
            IReadOnlyCollection<IUsingDirective> usingDirectives = interfaceDeclarationSyntax.UsingDirectives.GetUsingDirectives(GlobalNamespace, this.ScopeTable);
            interfaceDeclaration.AddImports(usingDirectives);

            return interfaceDeclaration;
        }
    }
}
