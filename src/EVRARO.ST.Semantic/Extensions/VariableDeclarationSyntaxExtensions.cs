/*
 * Turns variable declaration syntax into semantic declarations and registers each one in a scope.
 * DeclareVariablesInSections walks the sections, then the well-formed declarations in each. For
 * each declaration, DeclareVariables resolves the name list, builds the type access and
 * initializer once, then creates one symbol and declaration per name. DeclareFields does the same
 * for fields, with explicit access and storage modifiers. All of these are lazy iterators, so
 * nothing is built or added to the scope until the result is enumerated, and each new enumeration
 * builds and adds fresh declarations again.
 */
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRARO.ST.Semantic.Extensions
{
    internal static class VariableDeclarationSyntaxExtensions
    {
        /// <summary>
        /// VAR sections become Temp by default; pass false to map them to Static instead.
        /// </summary>
        public static IEnumerable<IVariableDeclaration> DeclareVariablesInSections(
            [NotNull, ItemNotNull] this IEnumerable<IVarDeclarationSectionSyntax> sectionDeclarations,
            [NotNull] IEditableScope localScope, [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder, bool varIsTemp = true)
            => DeclareVarsSections(sectionDeclarations, localScope, initializerBuilder, expressionBuilder, varIsTemp);

        /// <summary>
        /// Unlike DeclareVariables, takes no section keyword: fields get the given access and
        /// storage modifiers instead of a section, and a default value rather than an initial
        /// value.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IEnumerable<IFieldDeclaration> DeclareFields([NotNull] this IVariableDeclarationSyntax variableDeclarationSyntax,
            [NotNull] IEditableScope localScope, [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder, AccessModifier accessModifier, StorageModifier storageModifier)
        {
            (IEnumerable<ISyntaxToken> variableNames, IDirectAccess address) = GetVariableNameTokens(variableDeclarationSyntax);

            // A missing or erroneous type yields no fields at all, even when names were found.
            if (variableDeclarationSyntax.Type.IsNullOrHasError())
                yield break;

            // Type access and default value are built once and shared: for a list declaring a and
            // b, both fields hold the same typeAccess and defaultValue objects. A null type
            // access, from an unsupported type syntax or a failed anonymous type, yields nothing.
            ISemanticTypeAccess typeAccess = BuildTypeAccess(variableDeclarationSyntax.Type, localScope, expressionBuilder);

            if (typeAccess == null)
                yield break;

            ISemanticInitializer defaultValue = null;

            // An absent or erroneous initializer leaves the default null rather than skipping the
            // fields.
            if (!variableDeclarationSyntax.Initializer.IsNullOrHasError())
                defaultValue = initializerBuilder.Build(variableDeclarationSyntax.Initializer, localScope);

            foreach (ISyntaxToken variableName in variableNames)
            {
                // The symbol takes the name token's location, while the declaration takes the
                // location of the whole declaration syntax.
                Symbol symbol = new Symbol(variableName.Text, variableName.Location);

                FieldDeclaration fieldDeclaration =
                    new FieldDeclaration(localScope, symbol, variableDeclarationSyntax.Location, typeAccess, address, defaultValue,
                        variableDeclarationSyntax.Pragmas.GetPragmas()?.ToArray())
                    {
                        AccessModifier = accessModifier,
                        StorageModifier = storageModifier
                    };

                // Links the symbol back to its declaration before the declaration is added to the
                // scope and handed to the caller.
                symbol.Declaration = fieldDeclaration;
                localScope.Add(fieldDeclaration);

                yield return fieldDeclaration;
            }
        }

        /// <summary>
        /// Returns null for any syntax kind outside the four cases, and when an anonymous array,
        /// reference or string type cannot be declared; a named type always yields an access.
        /// </summary>
        [CanBeNull]
        public static ISemanticTypeAccess BuildTypeAccess([NotNull] this ITypeSyntax typeSyntax, [NotNull] IScope scope,
            [NotNull] IExpressionBuilder expressionBuilder)
        {
            switch (typeSyntax)
            {
                case IAnonymousArrayTypeSyntax anonymousArrayTypeSyntax:
                {
                    ISymbol typeSymbol = BuildAnonymousArray(anonymousArrayTypeSyntax, scope, expressionBuilder);

                    if (typeSymbol != null)
                        return new SemanticTypeAccess(typeSymbol, typeSyntax.Location);

                    break;
                }
                case IAnonymousReferenceTypeSyntax referenceTypeSyntax:
                {
                    ISymbol typeSymbol = BuildAnonymousReferenceType(referenceTypeSyntax, scope, expressionBuilder);

                    if (typeSymbol != null)
                        return new SemanticTypeAccess(typeSymbol, typeSyntax.Location);

                    break;
                }
                case IStringDeclarationSyntax stringTypeSyntax:
                {
                    ISymbol typeSymbol = BuildString(stringTypeSyntax, scope, expressionBuilder);

                    if (typeSymbol != null)
                        return new SemanticTypeAccess(typeSymbol, typeSyntax.Location);

                    break;
                }
                case INamedTypeSyntax namedTypeSyntax:
                    // When the name tokens give no qualified access, an access to UndefinedSymbol
                    // is used instead, so the declaration is still created with an unresolved
                    // type.
                    return new SemanticTypeAccess(SemanticQualifiedAccess.FromTokens(namedTypeSyntax.TypeNameTokens)
                                                  ?? new SemanticQualifiedAccess(UndefinedSymbol.Instance, null), namedTypeSyntax.Location);
            }

            return null;
        }

        private static IEnumerable<IVariableDeclaration> DeclareVarsSections(
            [NotNull, ItemNotNull] IEnumerable<IVarDeclarationSectionSyntax> sectionDeclarations, [NotNull] IEditableScope localScope,
            [NotNull] IInitializerBuilder initializerBuilder, [NotNull] IExpressionBuilder expressionBuilder,
            bool varIsTemp)
        {
            foreach (IVarDeclarationSectionSyntax sectionDeclaration in sectionDeclarations)
            {
                // Erroneous declarations in the section are skipped.
                IEnumerable<IVariableDeclarationSyntax> variableDeclarations =
                    sectionDeclaration.VariableDeclarations.NonErroneousNodes<IVariableDeclarationSyntax>(NonErroneousNodesOptions.Direct);

                // The storage modifier comes from the section, so every variable in one section
                // shares it.
                StorageModifier storageModifier = GetStorageModifier(sectionDeclaration);

                foreach (IVariableDeclarationSyntax variableDeclaration in variableDeclarations)
                {
                    IEnumerable<IVariableDeclaration> generatedDeclarations =
                        variableDeclaration.DeclareVariables(sectionDeclaration.SectionKeyword, localScope, initializerBuilder,
                            expressionBuilder,
                            storageModifier, varIsTemp);

                    foreach (IVariableDeclaration generatedDeclaration in generatedDeclarations)
                        yield return generatedDeclaration;
                }
            }
        }

        [NotNull, ItemNotNull]
        private static IEnumerable<IVariableDeclaration> DeclareVariables(
            [NotNull] this IVariableDeclarationSyntax variableDeclarationSyntax, [NotNull] ISyntaxToken sectionKeyword,
            [NotNull] IEditableScope localScope, [NotNull] IInitializerBuilder initializerBuilder,
            [NotNull] IExpressionBuilder expressionBuilder, StorageModifier storageModifier, bool varIsTemp)
        {
            (IEnumerable<ISyntaxToken> variableNames, IDirectAccess address) = GetVariableNameTokens(variableDeclarationSyntax);

            if (variableDeclarationSyntax.Type.IsNullOrHasError())
                yield break;

            // The section is decided by the keyword of the enclosing section, not by the
            // declaration itself.
            Section section = GetSection(sectionKeyword, varIsTemp);

            ISemanticTypeAccess typeAccess = BuildTypeAccess(variableDeclarationSyntax.Type, localScope, expressionBuilder);

            if (typeAccess == null)
                yield break;

            ISemanticInitializer initialValue = null;

            if (!variableDeclarationSyntax.Initializer.IsNullOrHasError())
                initialValue = initializerBuilder.Build(variableDeclarationSyntax.Initializer, localScope);

            foreach (ISyntaxToken variableName in variableNames)
            {
                Symbol symbol = new Symbol(variableName.Text, variableName.Location);

                VariableDeclaration semanticVariableDeclaration = new VariableDeclaration(localScope, symbol,
                    variableDeclarationSyntax.Location, typeAccess, section, storageModifier, initialValue, address,
                    variableDeclarationSyntax.Pragmas.GetPragmas()?.ToArray());

                symbol.Declaration = semanticVariableDeclaration;

                localScope.Add(semanticVariableDeclaration);

                yield return semanticVariableDeclaration;
            }
        }

        /// <summary>
        /// An AT form wins over a name list: it gives exactly one name and a parsed direct address,
        /// while a name list gives its names with no address. If both are missing or erroneous, the
        /// name sequence is empty, so callers yield no declarations even though they still build
        /// the type and initializer.
        /// </summary>
        private static (IEnumerable<ISyntaxToken> VariableNames, IDirectAccess Address) GetVariableNameTokens(
            [NotNull] IVariableDeclarationSyntax variableDeclarationSyntax)
        {
            IEnumerable<ISyntaxToken> variableNames = Enumerable.Empty<ISyntaxToken>();
            IDirectAccess address = null;

            IVariableListSyntax variableList = variableDeclarationSyntax.VariableList;

            if (!variableDeclarationSyntax.VariableNameAt.IsNullOrHasError())
            {
                variableNames = Enumerable.Repeat(variableDeclarationSyntax.VariableNameAt.Name, 1);

                address = ParseAddress(variableDeclarationSyntax.VariableNameAt.Address.Text);
            }
            else if (!variableList.IsNullOrHasError())
            {
                // Erroneous names in the list are dropped; the Select is lazy, so names are read
                // only when the caller's loop runs.
                variableNames = variableList.AdditionalVariableNames.
                    NonErroneousNodes<IAdditionalVariableNameSyntax>(NonErroneousNodesOptions.Direct).
                    Select(z => z.Name);
            }

            return (variableNames, address);
        }

        private static IDirectAccess ParseAddress([NotNull] string addressText)
        {
            return addressText.ToDirectAccess();
        }

        private static Section GetSection([NotNull] ISyntaxToken sectionToken, bool varIsTemp)
        {
            // With varIsTemp true, a VAR section gives Temp; with false, it gives Static. Any
            // keyword not listed falls through to Undefined.
            switch (sectionToken.SyntaxKind)
            {
                case SyntaxKind.InputKeyword:
                    return Section.Input;
                case SyntaxKind.OutputKeyword:
                    return Section.Output;
                case SyntaxKind.InOutKeyword:
                    return Section.InOut;
                case SyntaxKind.TempKeyword:
                    return Section.Temp;
                case SyntaxKind.VarKeyword:
                    return varIsTemp ? Section.Temp : Section.Static;
                case SyntaxKind.ExternKeyword:
                    return Section.External;
                case SyntaxKind.GlobalKeyword:
                    return Section.Global;
            }

            return Section.Undefined;
        }

        public static StorageModifier GetStorageModifier([NotNull] this IVarDeclarationSectionSyntax section)
        {
            // A null section, or a section without a modifier, gives None. If several modifier
            // keywords are present, Constant wins over Retain, and Retain over NonRetain.
            if (section?.SectionModifier != null)
            {
                if (section.SectionModifier.ConstantKeyword != null)
                    return StorageModifier.Constant;

                if (section.SectionModifier.RetainKeyword != null)
                    return StorageModifier.Retain;

                if (section.SectionModifier.NonRetainKeyword != null)
                    return StorageModifier.NonRetain;
            }

            return StorageModifier.None;
        }

        [CanBeNull]
        private static ISymbol BuildAnonymousArray(
            [NotNull] IAnonymousArrayTypeSyntax anonymousArrayTypeSyntax, [NotNull] IScope scope,
            [NotNull] IExpressionBuilder expressionBuilder)
        {
            return TypeBuilder.DeclareAnonymousArray(anonymousArrayTypeSyntax, scope,
                    expressionBuilder, anonymousArrayTypeSyntax.ArrayDeclaration.Pragmas.GetPragmas())
                ?.Symbol;
        }

        [CanBeNull]
        private static ISymbol BuildAnonymousReferenceType(
            [NotNull] IAnonymousReferenceTypeSyntax referenceTypeSyntax, [NotNull] IScope scope, [NotNull] IExpressionBuilder expressionBuilder)
        {
            // As for arrays, a null result from the builder yields null, which makes
            // BuildTypeAccess fall through to its null return.
            return TypeBuilder.DeclareAnonymousReferenceType(referenceTypeSyntax, scope, expressionBuilder,
                    referenceTypeSyntax.Pragmas.GetPragmas())
                ?.Symbol;
        }

        [CanBeNull]
        private static ISymbol BuildString([NotNull] IStringDeclarationSyntax stringTypeSyntax, [NotNull] IScope scope,
            [NotNull] IExpressionBuilder expressionBuilder)
        {
            return TypeBuilder.DeclareString(stringTypeSyntax, scope, expressionBuilder, stringTypeSyntax.Pragmas.GetPragmas())
                ?.Symbol;
        }
    }
}
