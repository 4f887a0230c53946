/*
 * Validates every type declaration in a semantic tree and reports each problem as an error to a
 * diagnostic target. RunChecks hands each declaration to one check chosen by the first interface
 * it matches. Each check tests rules for its kind of type. The interface, function block,
 * structured and named array checks also run a shared depth-first cycle search over base types,
 * fields, array elements and referenced types. Checks on one declaration do not stop the loop, so
 * a single tree can yield many errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;
using static EVRARO.ST.Semantic.Extensions.DeclarationKindExtension;

namespace EVRARO.ST.Semantic.Checks.Code;

#nullable enable

internal static class TypeDeclarationChecker
{
    /// <summary>
    /// Validates the type declarations of the <paramref name="semanticTree"/>.
    /// </summary>
    /// <param name="semanticTree">The semantic tree to check.</param>
    /// <param name="diagnosticTarget">The diagnostic target for result reporting.</param>
    public static void RunChecks(ISemanticTree semanticTree, ISemanticDiagnosticTarget diagnosticTarget)
    {
        foreach (var typeDecl in semanticTree.Types)
        {
            // Case order matters: a declaration matching more than one of these interfaces gets
            // only the first matching case's checks, and kinds matching none fall to default and
            // are not checked here.
            switch (typeDecl)
            {
                case IInterfaceDeclaration interfaceDecl:
                    CheckInterfaceType(interfaceDecl, diagnosticTarget);
                    break;
                case IFunctionBlockDeclaration functionBlockDecl:
                    CheckFunctionBlockType(functionBlockDecl, diagnosticTarget);
                    break;
                case IStructuredTypeDeclaration structuredType:
                    CheckStructuredType(structuredType, diagnosticTarget);
                    break;
                case IArrayTypeDeclaration arrayType:
                    CheckArrayType(arrayType, diagnosticTarget);
                    break;
                case IEnumTypeDeclaration enumTypeDecl:
                    CheckEnumType(enumTypeDecl, diagnosticTarget);
                    break;
                case INamedValueTypeDeclaration namedValueTypeDecl:
                    CheckNamedValueType(namedValueTypeDecl, diagnosticTarget);
                    break;
                case IStringTypeDeclaration stringTypeDecl:
                    CheckStringType(stringTypeDecl, diagnosticTarget);
                    break;
                case IReferenceTypeDeclaration referenceTypeDecl:
                    CheckReferenceType(referenceTypeDecl, diagnosticTarget);
                    break;
                default:
                    break;
            }
        }
    }

    private static void CheckStringType([NotNull] IStringTypeDeclaration stringTypeDeclaration, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // A string type without a capacity expression has nothing to validate.
        var lengthExpression = stringTypeDeclaration.CapacityExpression;
        if (lengthExpression == null)
        {
            return;
        }

        // The constant checker reports non-constant expressions itself, so a non-constant length
        // returns here without adding a second error.
        ConstantExpressionsChecker.CheckConstantExpression(diagnosticTarget, lengthExpression);
        if (!lengthExpression.IsConstant)
        {
            return;
        }

        if (!(lengthExpression.Type.IsOfGenericType(GenericDataType.AnyInt)))
        {
            var message = "The type of an " + Stringify(DeclarationKind.String) + " bound must be an integer type but was '" +
                          lengthExpression.Type.FullyQualifiedName + "'. ";
            diagnosticTarget.ReportError(lengthExpression.Location, DiagnosticCodes.TypeMismatch, message);
        }
        else
        {
            // Both values are read only after the expression is known to be a constant integer.
            // The accepted range is 1..cap inclusive: with a cap of 10, lengths 0 and 11 are
            // errors, while 1 and 10 pass.
            var cap = stringTypeDeclaration.MaxTypeCapacity;
            var length = stringTypeDeclaration.Capacity;
            if ((length < 1) || (length > cap))
            {
                var message = $"At the declaration of the type {stringTypeDeclaration.NameWithoutCapacity} the length exceeds the bounds between 1.." + cap + ".";
                diagnosticTarget.ReportError(lengthExpression.Location, DiagnosticCodes.TypeMismatch, message);
            }
        }
    }

    private static void CheckInterfaceType([NotNull] IInterfaceDeclaration interfaceDeclaration,
                                           [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // Base names that do not resolve (IsDefined false) are skipped here, so only resolved
        // bases of a kind other than interface are reported.
        foreach (var extendedInterfaceAcc in interfaceDeclaration.ExtendedTypeAccesses)
        {
            if (extendedInterfaceAcc.TypeSymbol.IsDefined && (extendedInterfaceAcc.Type.Kind != DeclarationKind.Interface))
            {
                var message = "'" + extendedInterfaceAcc.Type.Name + "' is not an " + Stringify(DeclarationKind.Interface) + ".";
                diagnosticTarget.ReportError(extendedInterfaceAcc.Location, DiagnosticCodes.TypeMismatch, message);
            }
        }
        CheckRecursiveDeclaration(interfaceDeclaration, diagnosticTarget);
    }

    private static void CheckFunctionBlockType([NotNull] IFunctionBlockDeclaration functionBlockDeclaration,
                                               [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // The recursion check receives FunctionBlockType rather than the declaration itself, which
        // matches the unwrapping done inside the recursive walk.
        CheckRecursiveDeclaration(functionBlockDeclaration.FunctionBlockType, diagnosticTarget);
        CheckHasInstanceVariables(functionBlockDeclaration, diagnosticTarget);
    }

    private static void CheckHasInstanceVariables([NotNull] IFunctionBlockDeclaration functionBlock,
                                                  [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // A function block whose type has zero fields is rejected and reported at the block's
        // symbol.
        if (functionBlock.FunctionBlockType.Fields.Count == 0)
        {
            var message = "The " + Stringify(functionBlock.Kind) + " declaration '" + functionBlock.FullyQualifiedName +
                          "' has no instance variables.";
            diagnosticTarget.ReportError(functionBlock.Symbol.Location, DiagnosticCodes.UnsupportedType, message);
        }
    }

    private static void CheckStructuredType([NotNull] IStructuredTypeDeclaration structuredType,
                                            [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        foreach (var implementedInterfaceAccess in structuredType.ImplementedInterfaces)
        {
            if (implementedInterfaceAccess.TypeSymbol.Declaration.Kind != DeclarationKind.Interface)
            {
                var message = "'" + implementedInterfaceAccess.TypeSymbol.Name + "' is not an " + Stringify(DeclarationKind.Interface) + ".";
                diagnosticTarget.ReportError(implementedInterfaceAccess.Location, DiagnosticCodes.TypeMismatch, message);
            }
        }
        // Unresolved base types are skipped; a resolved base must be a class that is not FINAL.
        foreach (var extendedTypeAccess in structuredType.ExtendedTypeAccesses)
        {
            if (extendedTypeAccess.TypeSymbol.IsDefined)
            {
                if (extendedTypeAccess.Type.Kind != DeclarationKind.Class)
                {
                    var message = "'" + extendedTypeAccess.Type.Name + "' is not a " + Stringify(DeclarationKind.Class) + ".";
                    diagnosticTarget.ReportError(extendedTypeAccess.Location, DiagnosticCodes.TypeMismatch, message);
                }
                else if (((IClassDeclaration)extendedTypeAccess.Type).ClassModifier == ClassModifier.Final)
                {
                    var message = "'" + extendedTypeAccess.Type.Name + "' is final and cannot be extended.";
                    diagnosticTarget.ReportError(extendedTypeAccess.Location, DiagnosticCodes.ExtendingFinalClass, message);
                }
            }
        }
        // Only classes go through the abstract and concrete checks; other structured kinds
        // continue directly to the recursion and field checks.
        if (structuredType.Kind == DeclarationKind.Class)
        {
            var classDecl = (IClassDeclaration)structuredType;
            if (classDecl.ClassModifier == ClassModifier.Abstract)
            {
                CheckAbstractClass(classDecl, diagnosticTarget);
            }
            else
            {
                CheckConcreteClass(diagnosticTarget, classDecl);
            }
        }
        CheckRecursiveDeclaration(structuredType, diagnosticTarget);
        CheckFieldDeclarations(structuredType, diagnosticTarget);
    }

    private static void CheckAbstractClass([NotNull] IClassDeclaration classDeclaration, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // Only the class's own Methods collection is searched; if none of them carries the
        // Abstract flag, the class is reported.
        if (!classDeclaration.Methods.Any(m => m.MethodModifiers.HasFlag(MethodModifiers.Abstract)))
        {
            var message = "An ABSTRACT " + Stringify(DeclarationKind.Class) +
                          " must have at least one ABSTRACT " + Stringify(DeclarationKind.Method) + ".";
            diagnosticTarget.ReportError(classDeclaration.Symbol.Location, DiagnosticCodes.AbstractClassErrors, message);
        }
    }

    private static void CheckConcreteClass(ISemanticDiagnosticTarget diagnosticTarget, IClassDeclaration classDecl)
    {
        // Every abstract method in a non-abstract class gets its own error, reported at that
        // method's symbol.
        var abstractMethods = classDecl.Methods.Where(m => m.MethodModifiers.HasFlag(MethodModifiers.Abstract));
        foreach (var method in abstractMethods)
        {
            var message = "ABSTRACT " + Stringify(DeclarationKind.Method) + " '" + method.Symbol.Name + "' can only be declared in an ABSTRACT " +
                          Stringify(DeclarationKind.Class) + ".";
            diagnosticTarget.ReportError(method.Symbol.Location, DiagnosticCodes.AbstractClassErrors, message);
        }
        // Abstract methods still unimplemented across the abstract classes in the hierarchy are
        // flattened into one sequence and reported as a single error at the first EXTENDS access.
        if (classDecl.ExtendedType != null)
        {
            IEnumerable<IMethodDeclaration> abstractMethodsNotImplemented = ClassInterfaceInfo
                                                                            .ForClassDeclaration(classDecl).AbstractClasses
                                                                            .SelectMany(i => i.Value.NotImplementedAbstractMethods);
            ReportAbstractsNotImplementedError(diagnosticTarget, classDecl,
                                               classDecl.ExtendedTypeAccesses.First().Location,
                                               classDecl.ExtendedType.FullyQualifiedName,
                                               abstractMethodsNotImplemented);
        }
    }

    private static void CheckRecursiveDeclaration([NotNull] ITypeDeclaration typeDeclaration,
                                                  [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // The list holds the current path of the depth-first walk, starting empty, and byReference
        // starts false because the root is reached directly.
        CheckRecursiveDeclarations(typeDeclaration, new List<ITypeDeclaration>(), false);

        // Types are added before descending and removed afterwards, so the list holds only the
        // current chain. A type reached twice through sibling branches therefore does not count as
        // a cycle.
        void CheckRecursiveDeclarations(ITypeDeclaration type, IList<ITypeDeclaration> dependingDeclarations, bool byReference)
        {
            // Function blocks are compared through their FunctionBlockType so that they match the
            // object the caller placed at the root.
            if (type is IFunctionBlockDeclaration fbl)
            {
                type = fbl.FunctionBlockType;
            }

            // Finding a type already on the path means a cycle closes here. The method then
            // returns without descending, which stops infinite recursion.
            if (dependingDeclarations.Contains(type))
            {
                // A cycle that passes through a reference is allowed and dropped silently, except
                // when the repeated type is an array.
                if (byReference && (type.Kind != DeclarationKind.Array))
                {
                    return;
                }

                // Only a cycle that returns to the root (index 0) is reported. Cycles among other
                // types are left to their own check, which avoids duplicate errors. Example: A has
                // a field of B and B has a field of A; checking A builds path [A, B], meets A
                // again and reports A as recursive via B.
                if (dependingDeclarations[0].IsEqualType(type))
                {
                    string viaTypes = string.Join(", ",
                                            dependingDeclarations.Skip(1).Select(TypeName).Where(s => !string.IsNullOrEmpty(s)));
                    // With a direct self-reference the path is just [A], so the via list is empty
                    // and the type's own name is used instead.
                    if (string.IsNullOrEmpty(viaTypes))
                    {
                        viaTypes = TypeName(type);
                    }

                    string message = "'" + TypeName(type) + "' declaration is recursive via '" + viaTypes + "'.";
                    diagnosticTarget.ReportError(type.Symbol.Location, DiagnosticCodes.Recursive, message);
                }

                return;
            }

            dependingDeclarations.Add(type);
            // Base types are followed only when their symbol resolves.
            foreach (var baseTypeAccess in type.ExtendedTypeAccesses)
            {
                if (baseTypeAccess.TypeSymbol.IsDefined)
                {
                    CheckRecursiveDeclarations(baseTypeAccess.Type, dependingDeclarations, byReference);
                }
            }

            switch (type)
            {
                case IStructuredTypeDeclaration structuredType:
                {
                    foreach (var fieldDecl in structuredType.Fields)
                    {
                        CheckRecursiveDeclarations(fieldDecl.TypeAccess.Type, dependingDeclarations, byReference);
                    }

                    break;
                }
                case IArrayTypeDeclaration arrayType:
                    CheckRecursiveDeclarations(arrayType.ElementTypeAccess.Type, dependingDeclarations, byReference);
                    break;
                // Once a reference is crossed, byReference stays true for the rest of that branch.
                case IReferenceTypeDeclaration referenceType:
                    CheckRecursiveDeclarations(referenceType.ReferencedType.Type, dependingDeclarations, true);
                    break;
            }

            // Contains guards against duplicates, so Remove takes out the only occurrence and
            // restores the path for the caller.
            dependingDeclarations.Remove(type);
        }

        // Scopes are named without internals; the ?? also falls back to FullyQualifiedName if that
        // property is null.
        string TypeName(ITypeDeclaration d) => (d as IScope)?.FullyQualifiedNameExcludingInternals ?? d.FullyQualifiedName;
    }

    private static void CheckFieldDeclarations([NotNull] IStructuredTypeDeclaration type, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // Each branch except the last ends with continue, so a field gets at most one error from
        // this loop. The first matching rule wins, in this order: abstract class, variable-bound
        // array, task, reference to task, direct address.
        foreach (var fieldDecl in type.Fields)
        {
            if (fieldDecl.Type is IClassDeclaration fieldClassDecl &&
                fieldClassDecl.ClassModifier == ClassModifier.Abstract)
            {
                var message = "Cannot declare " + Stringify(DeclarationKind.Field) + " of ABSTRACT " +
                              Stringify(DeclarationKind.Class) + " '" + fieldClassDecl.Name + "'.";
                diagnosticTarget.ReportError(fieldDecl.TypeAccess.Location, DiagnosticCodes.AbstractClassErrors, message);
                continue;
            }
            if (fieldDecl.Type is IArrayTypeDeclaration { IsArrayStar: true })
            {
                var message = "Cannot declare " + Stringify(DeclarationKind.Field) + " of " + Stringify(DeclarationKind.Array) + " with variable bounds.";
                diagnosticTarget.ReportError(fieldDecl.TypeAccess.Location, DiagnosticCodes.UnsupportedType, message);
                continue;
            }
            if (fieldDecl.Type.Kind == DeclarationKind.Task)
            {
                var message = "Cannot declare " + Stringify(DeclarationKind.Field) + " of " + Stringify(DeclarationKind.Task) + " here.";
                diagnosticTarget.ReportError(fieldDecl.TypeAccess.Location, DiagnosticCodes.UnsupportedType, message);
                continue;
            }
            // The nested property pattern matches only a reference type whose referenced type is a
            // task.
            if (fieldDecl.Type is IReferenceTypeDeclaration { ReferencedType.Type: { Kind: DeclarationKind.Task } } referenceTypeDef)
            {
                ReportInvalidReferencedType(diagnosticTarget, referenceTypeDef.ReferencedType);
                continue;
            }
            if (fieldDecl.Address != null)
            {
                var message = "Direct addressed field '" + fieldDecl.Name + "' not allowed in structured types.";
                diagnosticTarget.ReportError(fieldDecl.Symbol.Location, DiagnosticCodes.NotAllowedAddress, message);
            }
        }
    }

    private static void CheckArrayType([NotNull] IArrayTypeDeclaration arrayType, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        var elementType = arrayType.ElementTypeAccess.Type;
        // A nested array element returns at once, so none of the later checks run for that array.
        if (elementType is IArrayTypeDeclaration)
        {
            var message = "The element type of an " + Stringify(DeclarationKind.Array) + " cannot be an " +
                          Stringify(DeclarationKind.Array) + ".";
            diagnosticTarget.ReportError(arrayType.ElementTypeAccess.Location, DiagnosticCodes.UnsupportedType, message);
            return;
        }
        // The abstract-class and task element checks do not return, so both can report for the
        // same array.
        if (elementType is IClassDeclaration { ClassModifier: ClassModifier.Abstract })
        {
            diagnosticTarget.ReportError(arrayType.ElementTypeAccess.Location, DiagnosticCodes.AbstractClassErrors,
                                         "The element type of an " + Stringify(DeclarationKind.Array) + " cannot be an ABSTRACT " +
                                         Stringify(DeclarationKind.Class) + ".");
        }
        if (elementType.Kind == DeclarationKind.Task)
        {
            diagnosticTarget.ReportError(arrayType.ElementTypeAccess.Location, DiagnosticCodes.UnsupportedType,
                                         "The element type of an " + Stringify(DeclarationKind.Array) + " cannot be a " +
                                         Stringify(DeclarationKind.Task) + ".");
        }

        // Anonymous array types are left out of the recursion check.
        if (arrayType is not IAnonymousTypeDeclaration)
        {
            CheckRecursiveDeclaration(arrayType, diagnosticTarget);
        }
        const int maxCountDimension = ArrayTypeDeclaration.MaxDimensionCount;
        // Too many dimensions stops the check before the per-dimension validation.
        if (arrayType.Dimensions.Count > maxCountDimension)
        {
            var message = $"The maximum count of an {Stringify(DeclarationKind.Array)} dimension is {maxCountDimension}.";
            diagnosticTarget.ReportError(arrayType.Location, DiagnosticCodes.WidthMismatch, message);
            return;
        }
        // Comparing neighbours is enough, because any mix of '*' and bounded dimensions has some
        // adjacent pair that differs. Example: [*, 1..3] gives true XOR false, which is reported
        // once before returning; [*, *] passes.
        for (int i = 0; i < arrayType.Dimensions.Count - 1; i++)
        {
            if (arrayType.Dimensions[i].IsStarDimension ^ arrayType.Dimensions[i + 1].IsStarDimension)
            {
                var message = "An " + Stringify(DeclarationKind.Array) + " declaration cannot have '*' dimensions mixed with bound dimension.";
                diagnosticTarget.ReportError(arrayType.Location, DiagnosticCodes.WidthMismatch, message);
                return;
            }
        }
        foreach (var dimension in arrayType.Dimensions)
        {
            CheckArrayDimension(dimension, diagnosticTarget);
        }
    }

    private static void CheckArrayDimension([NotNull] IDimension dimension, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // Each bound present is validated on its own before the element count is considered.
        if (dimension.LowerBound != null)
        {
            CheckArrayBound(dimension.LowerBound, diagnosticTarget);
        }
        if (dimension.UpperBound != null)
        {
            CheckArrayBound(dimension.UpperBound, diagnosticTarget);
        }
        // The element count is checked only when both bounds are constant integers; a count of
        // zero or less is an error.
        if (dimension.AreBoundsConstantInteger)
        {
            if (dimension.CountOfElements <= decimal.Zero)
            {
                diagnosticTarget.ReportError(dimension.Location, DiagnosticCodes.WidthMismatch,
                                             "The element count of an " + Stringify(DeclarationKind.Array) + " dimension must be at least 1.");
            }
        }
    }

    private static void CheckArrayBound([NotNull] ISemanticExpression bound, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // Bounds whose type is unknown are skipped, which avoids follow-on errors.
        if (!bound.IsTypeDefined) {
            return;
        }
        ConstantExpressionsChecker.CheckConstantExpression(diagnosticTarget, bound);
        if (!bound.IsConstant) {
            return;
        }
        if (!bound.Type.IsOfGenericType(GenericDataType.AnyInt))
        {
            var message = "The type of an " + Stringify(DeclarationKind.Array) + " bound must be an integer type but was '" +
                          bound.Type.FullyQualifiedName + "'. ";
            diagnosticTarget.ReportError(bound.Location, DiagnosticCodes.TypeMismatch, message);
        }
        else
        {
            // If no value can be read, the range test is skipped. The DInt bounds are
            // deconstructed with the middle element discarded, and the value is compared as a
            // decimal, so a constant one past the DInt maximum is caught without overflow.
            if (bound.TryGetValue(out var intBound))
            {
                (decimal minBound, _, decimal maxBound) = PredefinedDataTypeBounds.DInt;
                var value = intBound.GetValue<decimal>();
                if ((value < minBound) || (value > maxBound))
                {
                    var message = $"The constant value '{value}' exceeds the maximal declaration range of an " +
                                  $"{Stringify(DeclarationKind.Array)} bound [{minBound}..{maxBound}].";
                    diagnosticTarget.ReportError(bound.Location, DiagnosticCodes.TypeMismatch, message);
                }
            }
        }
    }

    private static void CheckEnumType([NotNull] IEnumTypeDeclaration enumTypeDeclaration,
                                      [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        // The enum value count is compared with the upper bound that the enum declaration reports
        // for its own value range.
        var maxBound = enumTypeDeclaration.GetBounds<decimal>().UpperBound;
        if (enumTypeDeclaration.Values.Count > maxBound)
        {
            var message = $"The maximal number of values in an enumeration is {maxBound}.";
            diagnosticTarget.ReportError(enumTypeDeclaration.Location, DiagnosticCodes.UnsupportedType, message);
        }
    }

    private static void CheckNamedValueType(INamedValueTypeDeclaration namedValueTypeDeclaration,
                                            ISemanticDiagnosticTarget diagnosticTarget)
    {
        var maxBound = namedValueTypeDeclaration.MaxCount;
        // The two checks are independent, so a named-value type can receive both errors.
        if (!namedValueTypeDeclaration.ValueTypeAccess.Type.IsOfGenericType(GenericDataType.AnyElementary))
        {
            var message = $"The data type is not valid in this context.";
            diagnosticTarget.ReportError(namedValueTypeDeclaration.ValueTypeAccess.Location, DiagnosticCodes.UnsupportedType, message);
        }

        if (namedValueTypeDeclaration.Values.Count > maxBound)
        {
            var message = $"The maximal number of values in a data type with named values is {maxBound}.";
            diagnosticTarget.ReportError(namedValueTypeDeclaration.Location, DiagnosticCodes.UnsupportedType, message);
        }
    }

    private static void CheckReferenceType([NotNull] IReferenceTypeDeclaration referenceType,
                                           [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
    {
        var referencedTypeAccess = referenceType.ReferencedType;
        var referencedType = referencedTypeAccess.Type;
        // A reference type may not point at another reference type or at an interface; other
        // referenced kinds pass here.
        if (referencedType.Kind is DeclarationKind.ReferenceType or DeclarationKind.Interface)
        {
            ReportInvalidReferencedType(diagnosticTarget, referencedTypeAccess);
        }
    }

    /// <summary>
    /// This reporter is shared with the field check for references to tasks, and the message names
    /// the actual kind referenced.
    /// </summary>
    private static void ReportInvalidReferencedType(ISemanticDiagnosticTarget diagnosticTarget, ISemanticTypeAccess referencedTypeAccess)
    {
        string message = "A " + Stringify(DeclarationKind.ReferenceType) + " cannot reference a " + Stringify(referencedTypeAccess.Type.Kind) +
                         ".";
        diagnosticTarget.ReportError(referencedTypeAccess.Location, DiagnosticCodes.UnsupportedType, message);
    }

    /// <summary>
    /// Method declarations arrive through IEnumerable covariance. The sequence is enumerated by Any
    /// and again by foreach.
    /// </summary>
    private static void ReportAbstractsNotImplementedError([NotNull] ISemanticDiagnosticTarget diagnosticTarget,
                                                           [NotNull] IClassDeclaration classDecl,
                                                           [NotNull] Location location,
                                                           [NotNull] string abstractClassName,
                                                           [NotNull][ItemNotNull] IEnumerable<IPouDeclaration> notImplementedMethods)
    {
        // An empty sequence reports nothing. Otherwise one error is built with one related message
        // per missing method, each pointing at that method's location.
        if (notImplementedMethods.Any())
        {
            var relatedDiagnosticBuilder = diagnosticTarget.BuildErrorWithRelated(location, DiagnosticCodes.AbstractNotImplemented,
                                                    Stringify(DeclarationKind.Class) + " '" +
                                                    classDecl.Name + "' doesn't implement all ABSTRACT " +
                                                    Stringify(DeclarationKind.Method) + "s of " + Stringify(DeclarationKind.Class) + " '" +
                                                    abstractClassName + "'.");
            foreach (var methodDeclaration in notImplementedMethods)
            {
                relatedDiagnosticBuilder.AddRelatedMessage(methodDeclaration.Location,
                                                           "Missing implementation for ABSTRACT " +
                                                           Stringify(DeclarationKind.Method) + " '" +
                                                           methodDeclaration.Type.GetPrintableSignature() + "'");
            }
            // Related messages reach the diagnostic target only once Report is called, after all
            // of them have been added.
            relatedDiagnosticBuilder.Report();
        }
    }

    private static string Stringify(DeclarationKind declarationKind) => declarationKind.Stringify();
}
