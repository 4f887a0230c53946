/*
 * Turns initializer syntax into one of three semantic initializers: a single expression, an array
 * initializer whose elements may carry a repeat count, or a structure initializer of named
 * members. BuildInternal dispatches on the syntax kind and calls itself for each nested element or
 * member value, so initializers can be nested to any depth. A null or erroneous node at any depth
 * makes the whole build return null rather than a partial result. Expressions are built by the
 * injected expression builder against the given scope.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using JetBrains.Annotations;
namespace EVRARO.ST.Semantic.Builders
{
    internal class InitializerBuilder : IInitializerBuilder
    {
        [NotNull]
        private IExpressionBuilder ExpressionBuilder { get; }

        public InitializerBuilder([NotNull] IExpressionBuilder expressionBuilder)
        {
            this.ExpressionBuilder = expressionBuilder;
        }

        public ISemanticInitializer Build(IInitializerSyntax initializerSyntax, IScope localScope)
        {
            return BuildInternal(initializerSyntax, localScope);
        }

        [CanBeNull]
        private ISemanticInitializer BuildInternal([NotNull] ISyntaxNode initializerSyntax, [NotNull] IScope localScope)
        {
            switch (initializerSyntax)
            {
                case IExpressionInitializerSyntax expressionInitializerSyntax:
                    {
                        // This check covers the node and all of its descendants, so an error
                        // anywhere inside the expression yields null.
                        if (expressionInitializerSyntax.IsNullOrHasErrorDescendent())
                        {
                            return null;
                        }

                        // A qualified enum access, when present, takes precedence over the plain
                        // expression.
                        IExpressionSyntax expressionSyntax = expressionInitializerSyntax.QualifiedEnumAccess ?? expressionInitializerSyntax.Expression;
                        return new SemanticInitializerExpression(this.ExpressionBuilder.Build(expressionSyntax, localScope), initializerSyntax.Location);
                    }
                case IArrayInitializerSyntax arrayInitializerSyntax:
                    {
                        return BuildArrayInitializer(arrayInitializerSyntax, localScope);
                    }
                case IStructureInitializerSyntax structureInitializerSyntax:
                    {
                        return BuildStructureInitializer(structureInitializerSyntax, localScope);
                    }
                default:
                    // Any syntax kind other than the three handled here throws instead of
                    // returning null, so a new initializer kind needs its own case.
                    throw new ArgumentException($"Unknown initializer syntax {initializerSyntax.GetType()}");
            }
        }

        [CanBeNull]
        private ISemanticInitializer BuildStructureInitializer(IStructureInitializerSyntax structureInitializerSyntax, IScope localScope)
        {
            IStructureInitializerListSyntax structureInitializerList = structureInitializerSyntax.StructureInitializerList;
            // A null or erroneous list, member, member initializer or nested result aborts the
            // whole structure with null.
            if (structureInitializerList.IsNullOrHasError())
            {
                return null;
            }

            var memberInitializers = new List<ISemanticMemberInitializer>();
            foreach (IMemberInitializerSyntax memberInitializer in structureInitializerList.MemberInitializers)
            {
                if (memberInitializer.IsNullOrHasError())
                {
                    return null;
                }

                if (memberInitializer.Initializer.IsNullOrHasError())
                {
                    return null;
                }

                ISyntaxToken name = memberInitializer.Name;
                Symbol nameSymbol = new Symbol(name.Text, name.Location);
                // The member name becomes an identifier access with a fresh symbol whose
                // declaration is not set here.
                var reference = new SemanticIdentifierAccess(nameSymbol, nameSymbol.Location, false);

                ISemanticInitializer parameterValue = BuildInternal(memberInitializer.Initializer, localScope);
                if (parameterValue == null)
                {
                    return null;
                }

                memberInitializers.Add(new SemanticMemberInitializer(reference, parameterValue, memberInitializer.Location));
            }

            return new SemanticStructureInitializer(memberInitializers, structureInitializerSyntax.Location);
        }

        [CanBeNull]
        private ISemanticInitializer BuildArrayInitializer([NotNull] IArrayInitializerSyntax arrayInitializerSyntax, [NotNull] IScope localScope)
        {
            IArrayInitializerListSyntax arrayInitializerList = arrayInitializerSyntax.ArrayInitializerList;
            // As with structures, one bad element anywhere aborts the whole array with null.
            if (arrayInitializerList.IsNullOrHasError())
            {
                return null;
            }

            var arrayElementInitializers = new List<ArrayElementInitializer>();
            foreach (IArrayElementInitializerSyntax arrayElementInitializer in arrayInitializerList.ArrayElementInitializers)
            {
                if (arrayElementInitializer.IsNullOrHasError())
                {
                    return null;
                }

                if (arrayElementInitializer.Initializer.IsNullOrHasError())
                {
                    return null;
                }

                ISemanticInitializer elementValue = BuildInternal(arrayElementInitializer.Initializer, localScope);
                if (elementValue == null)
                {
                    return null;
                }

                // Without a repeat count an element counts once. With one, the count token's text
                // is parsed as a ULINT literal, so a count token "3" gives 3.
                decimal count = decimal.One;
                if (arrayElementInitializer.Count != null)
                {
                    count = PredefinedTypeDeclarations.ULInt.GetLiteralValue<decimal>(arrayElementInitializer.Count.Text);
                }

                // The count location is null when no count was written, while the count itself is
                // then 1.
                arrayElementInitializers.Add(new ArrayElementInitializer(arrayElementInitializer.Count?.Location, count, elementValue));
            }

            return new SemanticArrayInitializer(arrayElementInitializers, arrayInitializerSyntax.Location);
        }
    }
}
