/*
 * Validates the initial values attached to declarations and reports errors and warnings to a
 * diagnostic target. AddCheckToVisitor registers handlers on a configurable visitor. Declarations
 * flow through CheckSingleDeclaration, which picks a check by declaration kind. CheckInitializer
 * then dispatches on the initializer's shape: expression, array or structure. Array and structure
 * checks call CheckInitializer again for each element or member, so nested initializers are
 * checked recursively. One piece of instance state, LastReportedInitializerErrorLocation, is
 * shared by all checks. ReportOnce uses it to drop a report at the same initializer location as
 * the last one, so the first diagnostic reached for a location wins.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;
using System;
using System.Linq;

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Instances keep their last-reported location across every declaration the visitor passes in,
    /// so suppression can span declarations that share a location.
    /// </summary>
    internal sealed class InitializerChecker : ISemanticChecker
    {
        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        /// <summary>
        /// Null until something sets it, and it holds only one location. CheckInitializerType, the
        /// reference and interface checks, and ReportOnce all write it, so a repeat is suppressed
        /// only until a report at another location replaces it.
        /// </summary>
        [CanBeNull]
        private Location LastReportedInitializerErrorLocation { get; set; }

        public InitializerChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        /// <summary>
        /// Case order matters. A field declaration is also a storage declaration, since
        /// CheckIsNotDeclaredConstant accepts it as one. A field with an initializer therefore
        /// matches the storage case. A field without one fails that guard and reaches the field
        /// case.
        /// </summary>
        private void CheckSingleDeclaration(IDeclaration declaration)
        {
            switch (declaration)
            {
                // A type declaration's initializer is checked against the declared type itself.
                case ITypeDeclaration typeDeclaration when typeDeclaration.Initializer != null:
                    CheckInitializer(typeDeclaration, typeDeclaration.Initializer);
                    break;

                // The prototype test runs first, so an initializer rejected inside a method
                // prototype gets no type or value checks.
                case IStorageDeclaration storageDeclaration when storageDeclaration.Initializer != null:
                    if (CheckIsNotMethodPrototype(declaration, storageDeclaration.Initializer))
                        CheckInitializer(storageDeclaration.Type, storageDeclaration.Initializer);
                    break;

                // Only fields without an initializer reach this case, where a constant field is
                // flagged as missing one.
                case IFieldDeclaration fieldDeclaration when fieldDeclaration.Initializer == null:
                    CheckIsNotDeclaredConstant(fieldDeclaration);
                    break;

                case ITaskConfigurationDeclaration taskConfiguration when taskConfiguration.Initializer != null:
                    CheckInitializer(taskConfiguration.Type, taskConfiguration.Initializer);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true, letting checking continue, unless the declaration's containing scope is a
        /// method prototype and the initializer has a real location. An initializer whose location
        /// is Location.None is never reported here.
        /// </summary>
        private bool CheckIsNotMethodPrototype(IDeclaration declaration, ISemanticInitializer initializer)
        {
            if (!(declaration.ContainingScope is IMethodPrototypeDeclaration) || initializer.Location == Location.None)
                return true;

            ReportInitializationNotAllowed(initializer);
            return false;
        }

        /// <summary>
        /// Named-value type declarations bypass CheckSingleDeclaration and get only the
        /// type-compatibility check in CheckNamedValueTypeDeclaration.
        /// </summary>
        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<IFieldDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IVariableDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IArrayTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IStructuredTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IEnumTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<INamedValueTypeDeclaration>(t => CheckNamedValueTypeDeclaration(t));
            csnv.AddVisitingMethod<INamedValueDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IScalarTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<ITaskConfigurationDeclaration>(t => CheckSingleDeclaration(t));
        }

        /// <summary>
        /// An initializer for the undefined type produces no diagnostics. Initializer kinds other
        /// than the three handled cases are ignored.
        /// </summary>
        private void CheckInitializer([NotNull] ITypeDeclaration typeToInitialize, [NotNull] ISemanticInitializer initializer)
        {
            if (typeToInitialize.Equals(UndefinedTypeDeclaration.Instance))
                return;

            switch (initializer)
            {
                case ISemanticInitializerExpression initializerExpression:
                    CheckInitializerExpression(typeToInitialize, initializerExpression);
                    break;

                case ISemanticArrayInitializer arrayInitializer:
                    CheckArrayInitializer(typeToInitialize, arrayInitializer);
                    break;

                case ISemanticStructureInitializer structureInitializer:
                    CheckStructureInitializer(typeToInitialize, structureInitializer);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Requires the declaration's initializer to be an expression initializer, because the cast
        /// throws for any other kind. Only assignability is checked here, with no
        /// constant-expression check.
        /// </summary>
        private void CheckNamedValueTypeDeclaration(INamedValueTypeDeclaration declaration)
        {
            CheckInitializerType(declaration, (ISemanticInitializerExpression)declaration.Initializer);
        }

        /// <summary>
        /// Only function blocks, structured types and tasks accept a structure initializer. Any
        /// other target is reported as invalid, and its members are not examined.
        /// </summary>
        private void CheckStructureInitializer(ITypeDeclaration typeToInitialize, ISemanticStructureInitializer structureInitializer)
        {
            if (!(typeToInitialize is IFunctionBlockDeclaration) && !(typeToInitialize is IStructuredTypeDeclaration) && !(typeToInitialize is ITaskDeclaration))
            {
                ReportInvalidInitializer(typeToInitialize, structureInitializer);
                return;
            }

            // Member names are grouped case-insensitively, and every entry in a group larger than
            // one is yielded. For example, initializers for "Speed" and "SPEED" produce two
            // duplicate errors, one at each occurrence.
            var duplicates = structureInitializer.MemberInitializers.GroupBy(p => p.Member.AccessedSymbol.Name, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).SelectMany(p => p);
            foreach (var duplicate in duplicates)
                ReportDuplicateMembers(duplicate);

            // Duplicates are still checked individually against their member's type.
            foreach (var element in structureInitializer.MemberInitializers)
                CheckInitializer(element.Member.Type, element.Initializer);
        }

        private void ReportDuplicateMembers([NotNull] ISemanticMemberInitializer duplicateMember)
        {
            // Reported directly rather than through ReportOnce, so duplicate errors are never
            // suppressed and do not update the last-reported location.
            DiagnosticTarget.ReportError(duplicateMember.Member.Location, DiagnosticCodes.Parameters, "Duplicate usage of " + DeclarationKind.Field.Stringify() + " or " + DeclarationKind.Variable.Stringify() + " '" + duplicateMember.Member.AccessedSymbol.Name + "' in initializer.");
        }

        private void CheckInitializerExpression(
            [NotNull] ITypeDeclaration typeToInitialize,
            [NotNull] ISemanticInitializerExpression initializerExpression)
        {
            // Expressions whose type could not be determined are skipped.
            if (!initializerExpression.Expression.IsTypeDefined)
                return;

            switch (typeToInitialize)
            {
                case IScalarTypeDeclaration scalarType:
                    CheckScalarTypeInitializer(scalarType, initializerExpression);
                    break;

                case IReferenceTypeDeclaration referenceType:
                    CheckReferenceTypeInitializer(referenceType, initializerExpression);
                    break;

                case IInterfaceDeclaration interfaceType:
                    CheckInterfaceInitializer(interfaceType, initializerExpression);
                    break;

                case IStringTypeDeclaration stringType:
                    CheckStringInitializer(stringType, initializerExpression);
                    break;

                // A named-value type is checked through its underlying value type. If that type is
                // neither scalar nor string, nothing is reported, unlike the default case below.
                case INamedValueTypeDeclaration namedType:
                    switch (namedType.ValueTypeAccess.Type)
                    {
                        case IScalarTypeDeclaration scalarType:
                            CheckScalarTypeInitializer(scalarType, initializerExpression);
                            break;

                        case IStringTypeDeclaration stringType:
                            CheckStringInitializer(stringType, initializerExpression);
                            break;
                    }

                    break;

                default:
                    ReportInvalidInitializer(typeToInitialize, initializerExpression);
                    break;
            }
        }

        /// <summary>
        /// A string type with capacity 0 gets no checks at all. A type mismatch stops the check
        /// before the constant and width tests.
        /// </summary>
        private void CheckStringInitializer(
            [NotNull] IStringTypeDeclaration stringType,
            [NotNull] ISemanticInitializerExpression initializerExpression)
        {
            if (stringType.Capacity == 0)
                return;

            if (!CheckInitializerType(stringType, initializerExpression))
                return;

            var expression = initializerExpression.Expression;

            ConstantExpressionsChecker.CheckConstantExpression(DiagnosticTarget, expression);

            // The width test runs only for a defined string type initialized with a string-typed
            // value.
            if (stringType.Kind != DeclarationKind.Undefined && expression.Type is IStringTypeDeclaration valueType)
            {
                // A value wider than the type's maximum capacity gets no width error from this
                // method.
                if (valueType.Capacity > stringType.MaxTypeCapacity)
                    return;

                // For example, a declared capacity of 10, a literal of capacity 15 and a maximum
                // above 15 produce the WidthMismatch error.
                if (valueType.Capacity > stringType.Capacity)
                {
                    ReportOnce(initializerExpression, () =>
                    DiagnosticTarget.ReportError(initializerExpression.Location, DiagnosticCodes.WidthMismatch, "The literal value exceeds the range of the type " + stringType.Name + "."));
                }
            }
        }

        /// <summary>
        /// The constant-expression check runs only after the value's type is confirmed assignable,
        /// so a mismatched value gets a single type error.
        /// </summary>
        private void CheckScalarTypeInitializer(
            [NotNull] ITypeDeclaration scalarType,
            [NotNull] ISemanticInitializerExpression initialValue)
        {
            if (CheckInitializerType(scalarType, initialValue))
                ConstantExpressionsChecker.CheckConstantExpression(DiagnosticTarget, initialValue.Expression);
        }

        private void CheckReferenceTypeInitializer(
            [NotNull] ITypeDeclaration referenceType,
            [NotNull] ISemanticInitializerExpression initialValue)
        {
            // The result is ignored, so the shape checks below run even after a mismatch. Because
            // they share the initializer's location, ReportOnce drops their message when the type
            // error was just reported.
            CheckInitializerType(referenceType, initialValue);

            switch (initialValue.Expression)
            {
                // NULL is accepted as a reference initializer.
                case ISemanticConstantExpression constant when constant.Type.Equals(NullTypeDeclaration.Instance):
                    break;

                // REF must wrap a plain identifier that names a variable in global memory.
                // Anything else produces one of the two InvalidAccess errors below.
                case ISemanticUnaryExpression unary when unary.Kind == SemanticUnaryExpressionKind.Reference:
                    if (!(unary.Operand is ISemanticIdentifierAccess identifier))
                    {
                        ReportOnce(initialValue, () => DiagnosticTarget.ReportError(unary.Operand.Location, DiagnosticCodes.InvalidAccess, "Expected an identifier, '" + unary.Operand.GetText() + "' is not."));
                        break;
                    }

                    if (identifier.AccessedSymbol.Declaration is IVariableDeclaration {IsInGlobalMemory: true})
                        break;

                    ReportOnce(initialValue, () => DiagnosticTarget.ReportError(unary.Operand.Location, DiagnosticCodes.InvalidAccess, "'" + identifier.AccessedSymbol.Name + "' is no global variable."));
                    break;

                default:
                    ReportOnce(initialValue, () => DiagnosticTarget.ReportError(initialValue.Location, DiagnosticCodes.InvalidAccess, "'" + initialValue.GetText() + "' is not a REF operator."));
                    break;
            }

            // This is set even when nothing was reported, so any later ReportOnce at this location
            // is dropped.
            LastReportedInitializerErrorLocation = initialValue.Location;
        }

        private void CheckInterfaceInitializer(
            [NotNull] ITypeDeclaration @interface,
            [NotNull] ISemanticInitializerExpression initialValue)
        {
            // Initializing an interface from another interface is rejected before the type and
            // shape checks, which then never run.
            if (initialValue.Expression.Type.Kind == DeclarationKind.Interface)
            {
                ReportOnce(initialValue, () => DiagnosticTarget.ReportError(initialValue.Location, DiagnosticCodes.TypeMismatch, "Initialization of an " + DeclarationKind.Interface.Stringify() + " with an " + DeclarationKind.Interface.Stringify() + " is not supported."));
                return;
            }

            CheckInitializerType(@interface, initialValue);

            switch (initialValue.Expression)
            {
                case ISemanticConstantExpression constant when constant.Type.Equals(NullTypeDeclaration.Instance):
                    break;

                // Unlike the reference check, an interface takes a bare identifier without REF,
                // again restricted to global-memory variables.
                case ISemanticIdentifierAccess identifier:
                    if (identifier.AccessedSymbol.Declaration is IVariableDeclaration {IsInGlobalMemory: true})
                        break;

                    ReportOnce(initialValue, () => DiagnosticTarget.ReportError(initialValue.Expression.Location, DiagnosticCodes.InvalidAccess, "'" + identifier.AccessedSymbol.Name + "' is no global variable."));
                    break;

                default:
                    ReportOnce(initialValue, () => DiagnosticTarget.ReportError(initialValue.Expression.Location, DiagnosticCodes.InvalidAccess, "Expected an identifier or NULL, '" + initialValue.Expression.GetText() + "' is not."));
                    break;
            }

            // As with references, this marks the location reported regardless of whether an error
            // was issued.
            LastReportedInitializerErrorLocation = initialValue.Location;
        }

        private void CheckArrayInitializer([NotNull] ITypeDeclaration typeToInitialize, [NotNull] ISemanticArrayInitializer arrayInitializer)
        {
            if (!(typeToInitialize is IArrayTypeDeclaration array))
            {
                ReportInvalidInitializer(typeToInitialize, arrayInitializer);
                return;
            }

            // An ARRAY[*] type accepts an initializer only when it is an anonymous type.
            if (array.IsArrayStar && !(array is IAnonymousTypeDeclaration))
            {
                ReportInvalidInitializer(typeToInitialize, arrayInitializer);
                return;
            }

            // Counting is skipped when the element type is undefined or any dimension has
            // non-constant or non-integer bounds, because CountOfElements is only meaningful then.
            if (!array.ElementTypeAccess.TypeSymbol.IsDefined)
                return;

            if (!array.Dimensions.All(d => d.AreBoundsConstantInteger))
                return;

            var elementType = array.ElementTypeAccess.Type;

            var length = array.CountOfElements;
            // The count is a decimal, so summing repetition counts cannot overflow an int.
            var currentInitializationCount = 0m;
            foreach (var pair in arrayInitializer.ElementInitializers)
            {
                var repetition = pair.RepetitionCount;
                // A repetition count below 1 stops the whole check. Elements already visited stay
                // checked, but later elements and the count warnings are skipped.
                if (repetition < 1)
                {
                    DiagnosticTarget.ReportError(pair.RepetitionLocation, DiagnosticCodes.UnsupportedConstant, "The repetition count in an " + DeclarationKind.Array.Stringify() + " initializer must be at least 1.");
                    return;
                }

                CheckInitializer(elementType, pair.Initializer);

                // For example, repetition counts 2 and 1 sum to 3. With a length of 5, that gives
                // the "Too few" warning.
                currentInitializationCount += repetition;
            }

            if (currentInitializationCount > length)
            {
                // Surplus and shortfall are warnings with no code, not errors. An exact count
                // reports nothing.
                ReportOnce(arrayInitializer, () => DiagnosticTarget.ReportWarning(arrayInitializer.Location, DiagnosticCodes.None, "Too many " + DeclarationKind.Array.Stringify() + " initializations for '" + typeToInitialize.Name + "', surplus initializations are ignored."));
                return;
            }

            if (currentInitializationCount < length)
            {
                ReportOnce(arrayInitializer, () => DiagnosticTarget.ReportWarning(arrayInitializer.Location, DiagnosticCodes.None, "Too few " + DeclarationKind.Array.Stringify() + " initializations for '" + typeToInitialize.Name + "'."));
                return;
            }
        }

        /// <summary>
        /// Returns false and marks the location on a mismatch. Callers use this to skip further
        /// value checks.
        /// </summary>
        private bool CheckInitializerType(
            [NotNull] ITypeDeclaration type,
            [NotNull] ISemanticInitializerExpression initialValue)
        {
            if (!initialValue.Expression.Type.IsAssignableTo(type))
            {
                ReportOnce(initialValue, () => DiagnosticTarget.ReportError(initialValue.Location, DiagnosticCodes.TypeMismatch, "'" + initialValue.GetText() + "' is not of type " + GetTypeNameToReport(type) + "."));
                LastReportedInitializerErrorLocation = initialValue.Location;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Named-value types are reported under their underlying value type's name, matching how
        /// CheckInitializerExpression checks them.
        /// </summary>
        private static string GetTypeNameToReport([NotNull] ITypeDeclaration type)
        {
            if (type is INamedValueTypeDeclaration namedType)
                return namedType.ValueTypeAccess.Type.Name;

            return type.Name;
        }

        /// <summary>
        /// Only the Constant storage modifier requires an initializer.
        /// </summary>
        private void CheckIsNotDeclaredConstant([NotNull] IStorageDeclaration storageDeclaration)
        {
            if (storageDeclaration.StorageModifier == StorageModifier.Constant)
                ReportInitializationNeeded(storageDeclaration);
        }

        /// <summary>
        /// The error points at the declared symbol rather than at any initializer.
        /// </summary>
        private void ReportInitializationNeeded([NotNull] IStorageDeclaration storageDeclaration)
        {
            DiagnosticTarget.ReportError(storageDeclaration.Symbol.Location, DiagnosticCodes.InvalidAccess, "Missing initialization for constant '" + storageDeclaration.Symbol.Name + "'.");
        }

        private void ReportInitializationNotAllowed([NotNull] ISemanticInitializer initializer)
        {
            DiagnosticTarget.ReportError(initializer.Location, DiagnosticCodes.InvalidAccess, "Initialization is not allowed for " + DeclarationKind.MethodPrototype.Stringify() + " in " + DeclarationKind.Interface.Stringify() + ".");
        }

        private void ReportInvalidInitializer(
            [NotNull] ITypeDeclaration typeToInitialize,
            [NotNull] ISemanticInitializer initializer)
        {
            ReportOnce(initializer, () =>
                DiagnosticTarget.ReportError(initializer.Location, DiagnosticCodes.InvalidStatement, "The type '" + typeToInitialize.Name + "' cannot be initialized with '" + initializer.GetText() + "'."));
        }

        /// <summary>
        /// Suppression is by location equality with the single last-reported location. For example,
        /// a report at L, then at M, then at L again produces all three, while two consecutive
        /// reports at L produce one.
        /// </summary>
        private void ReportOnce([NotNull] ISemanticInitializer initializer, Action report)
        {
            if (initializer.Location.Equals(LastReportedInitializerErrorLocation))
                return;

            report.Invoke();
            LastReportedInitializerErrorLocation = initializer.Location;
        }
    }
}
