/*
 * Registers one check per variable declaration on a configurable visitor. The check reports where
 * a variable's type, initializer, GLOBAL linkage or direct address is not allowed. PerformCheck
 * sends variables that have an address to the direct-address rules, and all others to the section
 * rules in CheckVariable. The boolean helpers report an error and then return false, so the &&
 * chains stop at a variable's first error. Messages name the section, together with any storage
 * modifier, through AssembleSectionName.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Checks variable declarations
    /// </summary>
    internal class VariableDeclarationChecker : ISemanticChecker
    {
        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public VariableDeclarationChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        /// <inheritdoc/>
        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            // The check runs only when the configured visitor reaches an IVariableDeclaration
            // node.
            csnv.AddVisitingMethod<IVariableDeclaration>(PerformCheck);
        }

        private void PerformCheck(IVariableDeclaration variable)
        {
            // A variable with an address gets only the direct-address checks. None of the section
            // rules or the task rule run for it.
            if (variable.Address == null)
            {
                CheckVariable(variable);
            }
            else
            {
                CheckDirectAddressVariable(variable);
            }
        }

        private void CheckVariable([NotNull] IVariableDeclaration variable)
        {
            var ok = true;
            // The case guards matter here. A TEMP with any storage modifier, and a GLOBAL or
            // STATIC that is CONSTANT, fail their guards and fall to default. There a constant
            // must have an initializer.
            switch (variable.Section)
            {
                case Section.Temp when variable.StorageModifier == StorageModifier.None:
                    // For a plain TEMP, no CLASS or FUNCTION_BLOCK may appear anywhere in the
                    // type, and the type may not be ARRAY[*]. When the first check fails, the
                    // array check is not run.
                    ok = CheckIsOrHasNoClassOrFbInstance(variable) && CheckIsNoArrayStar(variable);
                    break;
                case Section.Global
                    when variable.StorageModifier != StorageModifier.Constant:
                case Section.Static
                    when variable.StorageModifier != StorageModifier.Constant:
                    ok = CheckIsNoAbstractClass(variable) && CheckIsNoArrayStar(variable);
                    break;
                case Section.Input:
                case Section.Output:
                case Section.Return:
                    // INPUT, OUTPUT and RETURN variables whose scope is not a POU skip these rules
                    // and go straight to the task check.
                    if (!(variable.ContainingScope is IPouDeclaration ownerPou))
                    {
                        break;
                    }

                    // In functions, methods and method prototypes, ARRAY[*] is allowed, but such a
                    // variable must have no initializer. The result of the class or function block
                    // check is not stored in ok here. So even when an error is reported, ok stays
                    // true and the task check still runs.
                    if (ownerPou.Kind == DeclarationKind.Function || ownerPou.Kind == DeclarationKind.Method || ownerPou.Kind == DeclarationKind.MethodPrototype)
                    {
                        if (CheckIsOrHasNoClassOrFbInstance(variable) && variable.Type is IArrayTypeDeclaration arrayType && arrayType.IsArrayStar)
                        {
                            CheckHasNoInitializer(variable);
                        }
                    }
                    else
                    {
                        ok = CheckIsNoAbstractClass(variable) && CheckIsNoArrayStar(variable);
                    }

                    // RETURN variables are also tested against ARRAY[*]. Example: a function whose
                    // RETURN variable is ARRAY[*] OF INT passes the branch above and is then
                    // reported here.
                    if (variable.Section == Section.Return)
                    {
                        ok = ok && CheckIsNoArrayStar(variable);
                    }

                    break;
                case Section.InOut:
                    // An IN_OUT variable may be neither a reference nor an interface, and it may
                    // have no initializer. The initializer is checked only when the type check
                    // passes.
                    ok = CheckNoReferenceType(variable) && CheckHasNoInitializer(variable);
                    break;
                case Section.External:
                    // An EXTERNAL variable must link to a GLOBAL variable, and the initializer is
                    // checked only after the linkage passes.
                    ok = CheckExternalLinkage(variable) && CheckHasNoInitializer(variable);
                    break;
                default:
                    if (variable.StorageModifier == StorageModifier.Constant)
                    {
                        CheckHasInitializer(variable);
                    }

                    break;
            }

            // The task check runs only when every earlier check in this method left ok true.
            ok = ok && CheckNoTaskDeclaration(variable);
        }

        /// <summary>
        /// This is used only for CONSTANT variables that reach the default branch. It reports the
        /// error but returns nothing.
        /// </summary>
        private void CheckHasInitializer([NotNull] IStorageDeclaration variable)
        {
            if (variable.Initializer == null)
            {
                DiagnosticTarget.ReportError(variable.Symbol.Location, DiagnosticCodes.InvalidAccess, "Missing initialization for constant '" + variable.Symbol.Name + "'.");
            }
        }

        private bool CheckHasNoInitializer([NotNull] IVariableDeclaration variable)
        {
            if (variable.Initializer != null)
            {
                DiagnosticTarget.ReportError(variable.Initializer.Location, DiagnosticCodes.InvalidAccess,
                    "The " + DeclarationKind.Variable.Stringify() + " '" + variable.Name + "' cannot be initialized in section " +
                    AssembleSectionName(variable) + ".");
                return false;
            }

            return true;
        }

        private bool CheckExternalLinkage([NotNull] IVariableDeclaration variable)
        {
            if (variable.LinkedDeclaration == null)
            {
                DiagnosticTarget.ReportError(variable.Symbol.Location, DiagnosticCodes.UnresolvedName,
                    AssembleSectionName(variable) + " " + DeclarationKind.Variable.Stringify() + " '" + variable.Name +
                    "' does not link to any GLOBAL variable.");
                return false;
            }

            // A type mismatch is reported only when the linked GLOBAL variable's type symbol is
            // defined. An undefined linked type therefore produces no mismatch error here.
            if (variable.LinkedDeclaration.TypeAccess.TypeSymbol.IsDefined
                && !variable.Type.IsEqualType(variable.LinkedDeclaration.Type))
            {
                DiagnosticTarget.ReportError(variable.Symbol.Location, DiagnosticCodes.TypeMismatch,
                    "'" + variable.Name + "' is not of type " + variable.LinkedDeclaration.Type.Name + ".");
                return false;
            }

            return true;
        }

        private bool CheckNoReferenceType([NotNull] IVariableDeclaration variable)
        {
            if (variable.Type.Kind == DeclarationKind.ReferenceType || variable.Type.Kind == DeclarationKind.Interface)
            {
                ReportInvalidTypeInstance(variable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in order: whether the section allows direct addresses, whether the
        /// address is valid, whether a type is present, whether the bit widths match, and whether
        /// the type is supported. Each error returns, so at most one is reported.
        /// </summary>
        private void CheckDirectAddressVariable([NotNull] IVariableDeclaration directAddressedVariable)
        {
            if (!AllowsDirectAddressedVariables(directAddressedVariable))
            {
                DiagnosticTarget.ReportError(
                    directAddressedVariable.Symbol.Location,
                    DiagnosticCodes.NotAllowedAddress,
                    "Direct access is not supported in " + AssembleSectionName(directAddressedVariable) + " section.");
                return;
            }

            if (!directAddressedVariable.Address.IsValid)
            {
                DiagnosticTarget.ReportError(
                    directAddressedVariable.Location,
                    DiagnosticCodes.NotAllowedAddress,
                    "Direct access has no valid address.");
                return;
            }

            // A missing or undefined type ends the check silently.
            if (directAddressedVariable.Type == null || directAddressedVariable.Type is UndefinedTypeDeclaration)
            {
                return;
            }

            // Widths are compared only for ScalarTypeDeclaration<decimal>. Example: a scalar of
            // bit width 16 placed at an address of bit width 8 reports WidthMismatch.
            if (directAddressedVariable.Type is IScalarTypeDeclaration scalarType &&
                scalarType is ScalarTypeDeclaration<decimal> typeDeclaration &&
                (typeDeclaration.BitWidth != directAddressedVariable.Address.BitWidth))
            {
                DiagnosticTarget.ReportError(
                    directAddressedVariable.Symbol.Location,
                    DiagnosticCodes.WidthMismatch,
                    "Direct access width does not match width of " + scalarType.Name);
                return;
            }

            // Any other type reaching this point is reported as unsupported. That includes scalars
            // not built on decimal and all non-scalar types.
            if (!(directAddressedVariable.Type is ScalarTypeDeclaration<decimal>))
            {
                DiagnosticTarget.ReportError(
                    directAddressedVariable.Symbol.Location,
                    DiagnosticCodes.UnsupportedType,
                    "The type of the variable '" + directAddressedVariable.Name + "' is not supported.");
                return;
            }
        }

        /// <summary>
        /// Walks the type depth-first through struct fields and array element types, and reports
        /// the first CLASS or FUNCTION_BLOCK it finds. The set holds only the types on the current
        /// path. A type already on the path counts as fine, which ends recursion on
        /// self-referencing types. Each type is removed again on the way back, so a type reused by
        /// a sibling is checked again.
        /// </summary>
        private bool CheckIsOrHasNoClassOrFbInstance([NotNull] IVariableDeclaration rootVariable)
        {
            bool CheckForContainedClassOrFb(ITypeDeclaration type, ISet<ITypeDeclaration> parentDeclarations)
            {
                if (parentDeclarations.Contains(type))
                {
                    return true;
                }

                if (!CheckAndReport(type))
                {
                    return false;
                }

                parentDeclarations.Add(type);

                switch (type)
                {
                    case IStructuredTypeDeclaration structuredType:
                        foreach (var field in structuredType.Fields)
                        {
                            if (!CheckForContainedClassOrFb(field.TypeAccess.Type, parentDeclarations))
                            {
                                return false;
                            }
                        }

                        break;
                    case IArrayTypeDeclaration arrayType:
                        if (!CheckForContainedClassOrFb(arrayType.ElementTypeAccess.Type, parentDeclarations))
                        {
                            return false;
                        }

                        break;
                }

                parentDeclarations.Remove(type);

                return true;
            }

            bool CheckAndReport(ITypeDeclaration type)
            {
                // A root type that is itself a class or function block is reported on the first
                // call, before any fields are examined.
                if (type.Kind == DeclarationKind.Class || type.Kind == DeclarationKind.FunctionBlock)
                {
                    ReportInvalidTypeContainment(rootVariable, type);
                    return false;
                }

                return true;
            }

            // Only struct, array, class and function block types are walked, and every other kind
            // passes.
            switch (rootVariable.Type.Kind)
            {
                case DeclarationKind.Struct:
                case DeclarationKind.Array:
                case DeclarationKind.Class:
                case DeclarationKind.FunctionBlock:
                    return CheckForContainedClassOrFb(rootVariable.Type, new HashSet<ITypeDeclaration>());
            }

            return true;
        }

        private bool CheckIsNoAbstractClass([NotNull] IVariableDeclaration variable)
        {
            // Only the variable's own type is tested. An abstract class nested inside a struct or
            // array is not caught here.
            if (variable.Type is IClassDeclaration classDeclaration &&
                classDeclaration.ClassModifier == ClassModifier.Abstract)
            {
                ReportAbstractClassContainment(variable, variable.Type);
                return false;
            }

            return true;
        }

        private bool CheckIsNoArrayStar([NotNull] IVariableDeclaration variable)
        {
            if (variable.Type is IArrayTypeDeclaration arrayType &&
                arrayType.IsArrayStar)
            {
                ReportArrayStarContainment(variable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A TASK instance is allowed only in the EXTERNAL and INPUT sections. A reference to a
        /// TASK is rejected in any section, and that error is placed at the referenced type's
        /// location.
        /// </summary>
        private bool CheckNoTaskDeclaration([NotNull] IVariableDeclaration variable)
        {
            if (variable.Type.Kind == DeclarationKind.Task)
            {
                // TASKs are allowed in EXTERNAL VARs and the linkage is checked in CheckExternalLinkage
                switch (variable.Section)
                {
                    case Section.External:
                    case Section.Input:
                        break;
                    default:
                        ReportInvalidTypeInstance(variable);
                        return false;
                }
            }

            // reference to a TASK instead of instance of one is not allowed
            if (variable.Type is IReferenceTypeDeclaration referenceType)
            {
                ITypeDeclaration typeDeclaration = referenceType.ReferencedType.Type;
                if (typeDeclaration.Kind == DeclarationKind.Task)
                {
                    var messageText = "A " + DeclarationKind.ReferenceType.Stringify() + " cannot reference a " +
                                      typeDeclaration.Kind.Stringify() + ".";
                    DiagnosticTarget.ReportError(referenceType.ReferencedType.Location,
                        DiagnosticCodes.UnsupportedType, messageText);
                    return false;
                }
            }

            return true;
        }

        [NotNull]
        private static string AssembleSectionName([NotNull] IVariableDeclaration variable)
        {
            // Example: the GLOBAL section with the CONSTANT modifier gives "GLOBAL CONSTANT", and
            // with no modifier it gives just "GLOBAL".
            var storageString = variable.StorageModifier != StorageModifier.None ? " " + variable.StorageModifier.ToString().ToUpper() : string.Empty;
            return variable.Section.ToString().ToUpper() + storageString;
        }

        private static bool AllowsDirectAddressedVariables([NotNull] IVariableDeclaration variable)
        {
            // Only GLOBAL variables with no storage modifier, or with NonRetain, may have a direct
            // address.
            return variable.Section == Section.Global
                   && (variable.StorageModifier == StorageModifier.None || variable.StorageModifier == StorageModifier.NonRetain);
        }

        private void ReportInvalidTypeInstance([NotNull] IVariableDeclaration variable)
        {
            DiagnosticTarget.ReportError(variable.TypeAccess.Location, DiagnosticCodes.UnsupportedType, "Variables of type " +
                                                                variable.Type.Kind.Stringify() + " cannot be declared in " +
                                                                 AssembleSectionName(variable) + " section.");
        }

        private void ReportAbstractClassContainment([NotNull] IVariableDeclaration variable, [NotNull] ITypeDeclaration offendingType)
        {
            DiagnosticTarget.ReportError(variable.TypeAccess.Location, DiagnosticCodes.AbstractClassErrors,
                "Cannot declare " + DeclarationKind.Variable.Stringify() + " of ABSTRACT " +
                DeclarationKind.Class.Stringify() + " '" + offendingType.Name + "'.");
        }
        
        private void ReportArrayStarContainment([NotNull] IVariableDeclaration variable)
        {
            DiagnosticTarget.ReportError(variable.TypeAccess.Location, DiagnosticCodes.UnsupportedType,
                "Cannot declare " + DeclarationKind.Variable.Stringify() + " of " + DeclarationKind.Array.Stringify() + " with variable bounds.");
        }

        /// <summary>
        /// This names the fully qualified offending type, which may be nested deep inside the
        /// variable's type. The error is placed at the variable's own type access.
        /// </summary>
        private void ReportInvalidTypeContainment([NotNull] IVariableDeclaration variable, [NotNull] ITypeDeclaration offendingType)
        {
            DiagnosticTarget.ReportError(variable.TypeAccess.Location, DiagnosticCodes.UnsupportedType,
                "Variable '" + variable.Name + "' would instantiate " + offendingType.Kind.Stringify() + " '" +
                offendingType.FullyQualifiedName + "' in " + AssembleSectionName(variable) + " section directly or via containment.");
        }
    }
}
