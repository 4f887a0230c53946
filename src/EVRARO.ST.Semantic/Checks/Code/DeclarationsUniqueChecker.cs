using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Reported declarations, checked namespace names and cached function names build up for the
    /// life of one instance, across all visited nodes.
    /// </summary>
    internal class DeclarationsUniqueChecker : ISemanticChecker
    {
        [NotNull, ItemNotNull]
        private HashSet<string> AlreadyCheckedNamespaceScopes { get; } =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        [NotNull]
        private Dictionary<IScope, HashSet<string>> Scope2FunctionNames { get; } =
            new Dictionary<IScope, HashSet<string>>();

        [NotNull, ItemNotNull]
        private HashSet<IDeclaration> DeclarationsWithNameCollisions { get; } = new HashSet<IDeclaration>();

        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public DeclarationsUniqueChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            // Note that we want to be sure to run ALL the quality checks - so adding a visiting
            // method twice might result in no error if the visiting method fails to add a node to
            // the diagnostics while visiting.

            csnv.AddVisitingMethod<INamespaceDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IConfigurationDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IFunctionDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IFunctionBlockDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IMethodDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IMethodPrototypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IProgramDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IClassDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IInterfaceDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IStructuredTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IEnumTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<INamedValueTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IArrayTypeDeclaration>(t => CheckSingleDeclaration(t));
        }

        private void CheckSingleDeclaration(IDeclaration decl)
        {
            // The first matching case wins. IFunctionBlockDeclaration must stay above
            // IPouDeclaration, or function blocks would skip the instance-name check.
            switch (decl)
            {
                case INamespaceDeclaration namespaceDeclaration:
                    CheckNamespace(namespaceDeclaration);
                    break;

                case IConfigurationDeclaration configDeclaration:
                    CheckScope(configDeclaration.LocalScope);
                    break;

                case IFunctionBlockDeclaration fbDeclaration:
                    CheckScope(fbDeclaration.LocalScope);
                    CheckVariableNameCollisionInScope(fbDeclaration);
                    break;

                case IPouDeclaration pouDeclaration:
                    CheckScope(pouDeclaration.LocalScope);
                    break;

                case IClassDeclaration classDeclaration:
                    CheckScope(classDeclaration.LocalScope);
                    CheckCollisionsWithinFieldsAndMethodVariables(classDeclaration);
                    break;

                case ITypeDeclaration typeDeclaration:
                    CheckScope(typeDeclaration.LocalScope);
                    break;
            }
        }

        private void CheckVariableNameCollisionInScope([NotNull] IPouDeclaration functionBlockDecl)
        {
            var scope = functionBlockDecl.ContainingScope;

            // Function names of the containing scope are built at most once per scope and cached
            // for later function blocks, ignoring case.
            ICollection<string> GetFunctionNamesInScope() =>
                Scope2FunctionNames.TryGetValue(functionBlockDecl.ContainingScope, out var functionNamesInScope)
                    ? functionNamesInScope
                    : Scope2FunctionNames[scope] =
                        new HashSet<string>(
                            scope.GetDeclarations(LookupStrategy.LocalAscending)
                                .OfType<IPouDeclaration>()
                                .Where(g => g.Kind == DeclarationKind.Function)
                                .Select(f => f.Name),
                            StringComparer.OrdinalIgnoreCase);

            ICollection<string> functionNames = null;
            foreach (var variable in functionBlockDecl.Variables)
            {
                // Only instances of function blocks are compared against function names. Other
                // variables may share a function's name.
                if (variable.Type.Kind != DeclarationKind.FunctionBlock)
                {
                    continue;
                }

                // The lookup is deferred until the first function-block-typed variable, so blocks
                // without such variables never build the set.
                if (functionNames == null)
                {
                    functionNames = GetFunctionNamesInScope();
                }

                if (functionNames.Contains(variable.Name))
                {
                    ReportInstanceNameCollisionError(variable.Symbol);
                }
            }
        }

        private void CheckCollisionsWithinFieldsAndMethodVariables([NotNull] IClassDeclaration classDeclaration)
        {
            foreach (var method in classDeclaration.Methods)
            {
                // Each method's variables are checked together with the class fields, so a method
                // variable named like a field is reported.
                var localScope = method.Variables.Concat<IDeclaration>(classDeclaration.Fields);
                CheckCollisionsWithinScope(localScope);
            }
        }

        private void CheckNamespace([NotNull] INamespaceDeclaration namespaceDeclaration)
        {
            // Namespace declarations never compare equal, so one namespace may be declared several
            // times. Its contents are checked once per fully qualified name, ignoring case. The
            // scope-name check below still runs for every declaration, over that declaration's own
            // child nodes.
            if (AlreadyCheckedNamespaceScopes.Add(namespaceDeclaration.FullyQualifiedName))
            {
                CheckCollisionsWithinScope(namespaceDeclaration.LocalScope);
            }

            CheckCollisionWithScopeName(
                namespaceDeclaration.Name,
                namespaceDeclaration.ChildNodes.OfType<IDeclaration>());
        }

        private void CheckScope([NotNull] IScope scope)
        {
            CheckCollisionsWithinScope(scope);
            CheckCollisionWithScopeName(scope);
        }

        private void CheckCollisionsWithinScope(IScope scope) =>
            CheckCollisionsWithinScope(scope.GetDeclarations(LookupStrategy.Local));

        private void CheckCollisionsWithinScope(
            [NotNull, ItemNotNull] IEnumerable<IDeclaration> declarations)
        {
            // Grouping ignores case, so "Foo" and "FOO" land in the same group.
            var collisionGroups = declarations.GroupBy(d => d.Name, StringComparer.OrdinalIgnoreCase);
            foreach (var collisionGroup in collisionGroups)
            {
                CheckCollisionWithSameName(collisionGroup.ToArray());
            }
        }

        private void CheckCollisionWithScopeName([NotNull] IScope scope) =>
            CheckCollisionWithScopeName(scope.Name, scope.GetDeclarations(LookupStrategy.Local));

        private void CheckCollisionWithSameName(
            [NotNull, ItemNotNull] IReadOnlyCollection<IDeclaration> declsWithSameName)
        {
            var declComparer = new DeclComparer();

            // All inputs share one name, so grouping by DeclComparer splits them only where Equals
            // says they differ, such as functions with distinct signatures.
            var declsGroupedByEquality = declsWithSameName.GroupBy(decl => decl, declComparer).ToArray();

            // Every group has one element when no two declarations compare equal under
            // DeclComparer, so nothing is reported. Same-named functions with different signatures
            // end here.
            if (declsGroupedByEquality.Length == declsWithSameName.Count)
            {
                return;
            }

            foreach (var decls in declsGroupedByEquality)
            {
                if (decls.Count() > 1)
                {
                    ReportNameCollisionError(decls.ToArray());
                }
            }
        }

        private void CheckCollisionWithScopeName(
            [NotNull] string scopeName, [NotNull, ItemNotNull] IEnumerable<IDeclaration> declarations)
        {
            // Nested namespaces and Return-section variables may share the scope's name. Nothing
            // is reported when no declaration remains.
            var collisionsWithScopeName = declarations
                .Where(d => d.Kind != DeclarationKind.Namespace)
                .Where(d => !(d is IVariableDeclaration vd && vd.Section == Section.Return))
                .Where(d => StringComparer.OrdinalIgnoreCase.Equals(d.Name, scopeName));

            ReportNameCollisionError(collisionsWithScopeName.ToArray());
        }

        private void ReportNameCollisionError(
            [NotNull, ItemNotNull] IReadOnlyCollection<IDeclaration> collidingDeclarations)
        {
            foreach (var decl in collidingDeclarations)
            {
                // Add returns false for a declaration already reported, so each one gets at most
                // one diagnostic even though namespace, scope and class checks can reach it more
                // than once. Declarations without a location are still recorded but never
                // reported.
                if (!DeclarationsWithNameCollisions.Add(decl) || decl.Location == Location.None)
                {
                    continue;
                }

                var builder = DiagnosticTarget.BuildErrorWithRelated(
                    decl.Symbol.Location,
                    DiagnosticCodes.DuplicateName,
                    $"'{decl.Name}' is already in use in the current context.");

                // Each report lists every other colliding declaration as related, e.g. three
                // declarations named "X" give three errors with two related entries each.
                foreach (var relatedDecl in collidingDeclarations.Except(Enumerable.Repeat(decl, 1)))
                {
                    builder.AddRelatedMessage(
                        relatedDecl.Symbol.Location,
                        $"Declaration of '{relatedDecl.FullyQualifiedName}'");
                }

                builder.Report();
            }
        }

        private void ReportInstanceNameCollisionError([NotNull] ISymbol symbol)
        {
            DiagnosticTarget.ReportError(
                symbol.Location,
                DiagnosticCodes.DuplicateName,
                $"The {DeclarationKind.FunctionBlock.Stringify()} instance name '{symbol.Name}' is already in use by a {DeclarationKind.Function.Stringify()}.");
        }

        /// <summary>
        /// Used to detect equality between declarations for the purposes of
        /// detecting duplicate names in any scope.
        /// </summary>
        private class DeclComparer : IEqualityComparer<IDeclaration>
        {
            // If it has the same name it MUST be a collision, UNLESS one of the Decl's
            // is a POU signature that is unique.
            public bool Equals(IDeclaration left, IDeclaration right)
            {
                // If they are the same decl, they are equal regardless of IEquatable
                // implementation.
                if (ReferenceEquals(left, right))
                {
                    return true;
                }

                // If either one is null (since we established they must not both be), they are
                // not equal.
                if (left == null || right == null)
                {
                    return false;
                }

                switch (left)
                {
                    // There is an exception for abstract methods - can't have a collision with an
                    // interface parameter, and we need to check explicitly since they're not the
                    // same class.
                    case IMethodPrototypeDeclaration leftMethod
                        when right is IMethodPrototypeDeclaration rightMethod:
                        return leftMethod.ContainingInterface.IsEqualType(rightMethod.ContainingInterface)
                               || leftMethod.ContainingInterface.Extends(rightMethod.ContainingInterface)
                               || rightMethod.ContainingInterface.Extends(leftMethod.ContainingInterface)
                               ? new PouSignatureComparer(PouSignatureComparer.Options.TreatInOutAsInput)
                                   .Equals(leftMethod, rightMethod)
                               : false;

                    // There is an exception for POU signatures, which are not collisions if they
                    // are unique. Note that the return statement applies to the POU return value,
                    // unlike a variable which is both an input and an output.
                    case IFunctionDeclaration leftFunc
                        when right is IFunctionDeclaration rightFunc:
                        return CompareBySignature(leftFunc, rightFunc);
                    case IMethodDeclaration leftMethod
                        when right is IMethodDeclaration rightMethod:
                        return CompareBySignature(leftMethod, rightMethod);

                    // Namespace decls are different from regular decls in that they may be
                    // multiply defined - the collisions are checked as part of their local
                    // declarations.
                    case INamespaceDeclaration _ when right is INamespaceDeclaration _:
                        return false;

                    // Variables in PRIVATE scope should not be considered variable
                    // name collisions if one is defined in a base class.
                    case IFieldDeclaration leftVar
                        when right is IFieldDeclaration rightVar:
                        return !IsCollision(leftVar, rightVar);
                }

                // Anything else with the same decl type and name is a collision.
                return left.Name.Equals(right.Name, StringComparison.OrdinalIgnoreCase);

                // Two functions or methods collide only when they share a containing scope and
                // their signatures match, with in-out parameters counted as inputs.
                bool CompareBySignature(IPouDeclaration leftPou, IPouDeclaration rightPou) =>
                    leftPou.ContainingScope.Equals(rightPou.ContainingScope) &&
                    new PouSignatureComparer(PouSignatureComparer.Options.TreatInOutAsInput).Equals(
                        leftPou,
                        rightPou);
            }

            private static bool IsCollision(IFieldDeclaration leftVar, IFieldDeclaration rightVar) =>
                leftVar.Name.Equals(rightVar.Name, StringComparison.OrdinalIgnoreCase) &&
                (leftVar.AccessModifier == AccessModifier.Private ||
                 rightVar.AccessModifier == AccessModifier.Private);

            // Note! This would need to change if the policy around uniqueness of namespace
            // or class names (which differ only by case) changed. Also, we would need to
            // check if all our code generators are case sensitive in what they transform to.
            public int GetHashCode(IDeclaration decl) => StringComparer.OrdinalIgnoreCase.GetHashCode(decl.Name);
        }
    }
}
