/*
 * Checks the assignment forms in structured text code and reports errors, warnings and hints to
 * one diagnostic target: plain assignments, assignment attempts (?=), unsafe assignments and
 * argument-to-parameter assignments in calls. A configurable visitor calls the registered
 * callbacks as it walks the semantic tree. Function, method and program declarations clear a
 * shared function-block context, and function block declarations set it. The section checks later
 * read that context, so they depend on the visitor reaching a declaration before the instructions
 * in its body. Each kind of assignment runs a chain of small checks that stops at the first one
 * that fails.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

#pragma warning disable CA2227 // Property setter should be made private
namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Keeps only per-walk state in FunctionBlockContext, so each instance should serve one tree
    /// walk at a time.
    /// </summary>
    internal sealed class AssignmentsChecker : ISemanticChecker
    {
        /// <summary>
        /// Receives every diagnostic this checker produces.
        /// </summary>
        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        /// <summary>
        /// The function block whose body is being walked, or null inside a function, method or
        /// program, because entering a method also clears it.
        /// </summary>
        [CanBeNull]
        private IFunctionBlockDeclaration FunctionBlockContext { get; set; }
#pragma warning restore CA2227 // Change 'FunctionBlockContext' to be read-only by removing the property setter.

        public AssignmentsChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor([NotNull] ConfigurableSemanticNodeVisitor csnv)
        {
            // The three callbacks above reset the context so that checks outside a function block
            // body never see a stale one.
            csnv.AddVisitingMethod((IFunctionDeclaration t) => FunctionBlockContext = null);
            csnv.AddVisitingMethod((IMethodDeclaration t) => FunctionBlockContext = null);
            csnv.AddVisitingMethod((IProgramDeclaration t) => FunctionBlockContext = null);
            csnv.AddVisitingMethod((IFunctionBlockDeclaration t) => FunctionBlockContext = t);
            // Each callback below routes one instruction kind to its own chain of checks.
            csnv.AddVisitingMethod((ISemanticAssignmentInstruction t) => CheckAssignment(t));
            csnv.AddVisitingMethod((ISemanticAssignmentAttemptInstruction t) => CheckAssignmentAttempt(t));
            csnv.AddVisitingMethod((ISemanticUnsafeAssignmentInstruction t) => CheckUnsafeAssignment(t));
            csnv.AddVisitingMethod((ISemanticParameterAssignment t) => CheckParameterAssignment(t));
        }

        /// <summary>
        /// Checks run in order, and &amp;&amp; stops at the first failure, so one broken assignment
        /// mostly yields one diagnostic. For example, a call to a procedure with no return value
        /// stops the chain before any type check runs.
        /// </summary>
        private void CheckAssignment([NotNull] ISemanticAssignmentInstruction assignment)
        {
            if (CheckExpressionIsNoVoidCall(assignment.Expression) &&
                CheckAssignmentTarget(assignment.StorageLocation, assignment.Expression) &&
                CheckAssignmentTargetIsValidSection(assignment.StorageLocation) &&
                CheckNoArrayStarAssignment(assignment.StorageLocation, assignment.Expression) &&
                CheckTypesAreAssignable(assignment.StorageLocation, assignment.Expression))
            {
                // The task-target check only runs once everything else has passed, and its result
                // is not used.
                CheckAssignmentTargetNoTask(assignment.StorageLocation);
            }
        }

        /// <summary>
        /// Uses the attempt-specific type rules instead of plain assignability.
        /// </summary>
        private void CheckAssignmentAttempt([NotNull] ISemanticAssignmentAttemptInstruction assignmentAttempt)
        {
            if (CheckExpressionIsNoVoidCall(assignmentAttempt.Expression) &&
                CheckAssignmentTarget(assignmentAttempt.StorageLocation, assignmentAttempt.Expression) &&
                CheckAssignmentTargetIsValidSection(assignmentAttempt.StorageLocation) &&
                CheckAssignmentAttemptTypes(assignmentAttempt.StorageLocation, assignmentAttempt.Expression))
            {
                // Only when the attempt is otherwise valid is it tested against the plain :=
                // rules, and a hint is given if those would also accept it.
                CheckAssignmentAttemptCanBeAssignment(assignmentAttempt);
            }
        }

        /// <summary>
        /// Skips the target-kind and type-assignability checks. Only the section check and the
        /// reference-type rule apply.
        /// </summary>
        private void CheckUnsafeAssignment([NotNull] ISemanticUnsafeAssignmentInstruction unsafeAssignment)
        {
            if (CheckExpressionIsNoVoidCall(unsafeAssignment.Expression) &&
                CheckAssignmentTargetIsValidSection(unsafeAssignment.StorageLocation))
            {
                CheckUnsafeAssignmentTypes(unsafeAssignment.StorageLocation, unsafeAssignment.Expression);
            }
        }

        /// <summary>
        /// Checks one argument binding in a call. The check direction depends on the parameter's
        /// section: inputs take the argument as source, while outputs and returns write into the
        /// argument.
        /// </summary>
        private void CheckParameterAssignment([NotNull] ISemanticParameterAssignment paramAssignment)
        {
            var argument = paramAssignment.Argument;

            if (!CheckExpressionIsNoVoidCall(argument))
            {
                return;
            }

            // Further checks would only cascade from an undefined argument type or an unresolved
            // parameter, so these return silently.
            if (!argument.IsTypeDefined)
            {
                return;
            }

            if (!paramAssignment.Parameter.IsDefined)
            {
                return;
            }

            var parameter = paramAssignment.ParameterExpression;
            // Parameters whose declaration is not a variable get Section.Undefined. That matches
            // no case below and accepts either operator.
            var section = paramAssignment.Parameter.Declaration is IVariableDeclaration variable
                              ? variable.Section
                              : Section.Undefined;

            // A wrong operator, such as => on an input, ends the check before target or type
            // checks add more diagnostics.
            if (!CheckAssignmentOperator(section, paramAssignment))
            {
                return;
            }

            switch (section)
            {
                // For inputs, the parameter is the target and the argument is only read, and the
                // result is not needed.
                case Section.Input:
                    CheckAssignmentTarget(parameter, argument);
                    break;
                // Here the argument receives the value, so it must be writable and must not live
                // in a read-only section such as an input of the caller.
                case Section.Output:
                case Section.Return:
                    _ = CheckAssignmentTarget(argument, parameter) && CheckAssignmentTargetIsValidSection(argument);
                    break;
                // IN_OUT binds by reference, so the argument must work both as source and as
                // target and must be a whole storage location. Indexed string characters, partial
                // accesses and components of another function block are rejected.
                case Section.InOut:
                    _ = CheckAssignmentTarget(parameter, argument) &&
                        CheckAssignmentTarget(argument, parameter) &&
                        CheckAssignmentTargetIsValidSection(argument) &&
                        CheckInOutArgumentIsNoFunctionBlockComponent(argument) &&
                        CheckNoIndexedStringForInOut(argument) &&
                        CheckNoPartialAccessForInOut(argument);
                    break;
            }

            // The type check always runs in the parameter-from-argument direction, whatever the
            // section and whatever the checks above returned.
            CheckTypesAreAssignable(parameter, argument);
        }

        /// <summary>
        /// Returns false after reporting if the operator does not suit the section. For example, an
        /// input bound with =&gt; gives an error naming "=&gt;" and Input. Return and Undefined
        /// sections accept both operators.
        /// </summary>
        private bool CheckAssignmentOperator(Section parameterSection, [NotNull] ISemanticParameterAssignment paramAssignment)
        {
            switch (parameterSection)
            {
                case Section.Input when paramAssignment.IsOutputAssignment:
                case Section.InOut when paramAssignment.IsOutputAssignment:
                    ReportErrorForInvalidAssignmentOperator(paramAssignment.Parameter.Location, "=>", parameterSection);
                    return false;
                // Output parameters must be bound with =>. Binding one with := reports the
                // operator ":=".
                case Section.Output when !paramAssignment.IsOutputAssignment:
                    ReportErrorForInvalidAssignmentOperator(paramAssignment.Parameter.Location, ":=", parameterSection);
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// AssignableChecker returns false when the expression is a call that yields no value, and
        /// it hands that call back through callExpression for the error location and callee name.
        /// </summary>
        private bool CheckExpressionIsNoVoidCall([NotNull] ISemanticExpression expression)
        {
            if (!AssignableChecker.CheckForPossiblyNeededReturnValue(expression, out var callExpression))
            {
                ReportForMissingReturnValue(callExpression);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports the mismatch at the source expression, naming the target's type.
        /// </summary>
        private bool CheckTypesAreAssignable([NotNull] ISemanticExpression to, [NotNull] ISemanticExpression from)
        {
            if (!AssignableChecker.CheckTypesAreAssignable(to, from))
            {
                ReportErrorForInvalidAssignmentType(from, to.Type);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects copying whole arrays between an ARRAY[*] and any array, in either direction. For
        /// example, to as ARRAY[*] OF INT and from as ARRAY[1..10] OF INT fails in the first
        /// branch. Both branches report at the source expression.
        /// </summary>
        private bool CheckNoArrayStarAssignment([NotNull] ISemanticExpression to, [NotNull] ISemanticExpression from)
        {
            if (to.Type is IArrayTypeDeclaration arrayDeclaration &&
                arrayDeclaration.IsArrayStar &&
                from.Type.Kind == DeclarationKind.Array)
            {
                ReportCannotAssignToOrFromArrayStar(from);
                return false;
            }

            if (from.Type is IArrayTypeDeclaration arrayTypeDeclaration &&
                arrayTypeDeclaration.IsArrayStar &&
                to.Type.Kind == DeclarationKind.Array)
            {
                ReportCannotAssignToOrFromArrayStar(from);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assignment attempts allow only a REF_TO class or an interface as target. The source must
        /// be a REF_TO class or an interface for a reference target, or a class or an interface for
        /// an interface target.
        /// </summary>
        private bool CheckAssignmentAttemptTypes(
            [NotNull] ISemanticExpression to, [NotNull] ISemanticExpression from)
        {
            // With either type undefined, returns true and reports nothing.
            if (!to.IsTypeDefined || !from.IsTypeDefined)
            {
                return true;
            }

            switch (to.Type)
            {
                // && binds tighter than ||, so the source passes when it is a REF_TO class or when
                // it is any interface.
                case IReferenceTypeDeclaration toReferenceDecl
                    when toReferenceDecl.ReferencedType.Type.Kind == DeclarationKind.Class:
                    if (from.Type is IReferenceTypeDeclaration fromReferenceDecl &&
                        fromReferenceDecl.ReferencedType.Type.Kind == DeclarationKind.Class ||
                        from.Type is IInterfaceDeclaration)
                    {
                        return true;
                    }

                    ReportErrorForInvalidAssignmentAttemptType(from);
                    return false;
                case IInterfaceDeclaration _ when from.Type is IClassDeclaration ||
                                                  from.Type is IInterfaceDeclaration:
                    return true;
                // An interface target with any other source kind is reported at the source.
                case IInterfaceDeclaration _:
                    ReportErrorForInvalidAssignmentAttemptSourceType(from);
                    return false;
                // Any other target type is reported at the target, not the source.
                default:
                    ReportErrorForInvalidAssignmentAttemptType(to);
                    return false;
            }
        }

        /// <summary>
        /// An attempt that plain assignment would also accept cannot fail at runtime, which is what
        /// the hint points out.
        /// </summary>
        private void CheckAssignmentAttemptCanBeAssignment([NotNull] ISemanticAssignmentAttemptInstruction instruction)
        {
            if (AssignableChecker.CheckTypesAreAssignable(instruction.StorageLocation, instruction.Expression))
            {
                ReportHintCanBeAssign(instruction);
            }
        }

        /// <summary>
        /// Returns false after reporting when the target cannot be written, or when either side
        /// touches a direct address in the risky direction. Several diagnostics can be reported in
        /// one call.
        /// </summary>
        private bool CheckAssignmentTarget([NotNull] ISemanticExpression to, [NotNull] ISemanticExpression from)
        {
            // A call result is never writable, whatever its value flags say.
            if (to is ISemanticCallExpression)
            {
                ReportErrorForInvalidAssignmentTarget(to);
                return false;
            }

            // Expressions that are not r-values pass unchecked, and in that case the source's
            // output-address check is skipped too.
            if (!to.IsRValue)
            {
                return true;
            }

            // A readable but not writable expression, such as a literal, is rejected.
            if (!to.IsLValue)
            {
                ReportErrorForInvalidAssignmentTarget(to);
                return false;
            }

            // The identifier checks below do not return early, so an identifier can collect
            // several diagnostics before false is returned.
            var result = true;

            if (to is ISemanticIdentifierAccess toIdentifierAccess)
            {
                // This is a warning only, but it still returns false, which stops the caller's
                // chain.
                if (toIdentifierAccess.IsDirectAccess(DirectAccessArea.Input))
                {
                    ReportWarningForDirectAccessTarget(
                        to,
                        "Writing to a global variable that references an input address might cause unexpected behavior.");
                    result = false;
                }

                if (toIdentifierAccess.IsThis)
                {
                    ReportErrorForInvalidAssignmentTarget(to);
                    result = false;
                }

                if (toIdentifierAccess.IsReadOnlyAccess)
                {
                    ReportErrorForInvalidAssignmentTarget(to);
                    result = false;
                }
            }

            // Reading from an output-mapped address is flagged the same way, and it too stops the
            // chain.
            if (from is ISemanticIdentifierAccess fromIdentifierAccess &&
                fromIdentifierAccess.IsDirectAccess(DirectAccessArea.Output))
            {
                ReportWarningForDirectAccessTarget(
                    from,
                    "Reading from a global variable that references an output address might cause unexpected behavior.");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Task-typed targets are rejected here. Callers run this only after the other checks have
        /// passed.
        /// </summary>
        private bool CheckAssignmentTargetNoTask(ISemanticExpression to)
        {
            if (to.Type.Kind == DeclarationKind.Task)
            {
                ReportErrorForInvalidAssignmentTarget(to);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks both ends of the access path: the root variable must not be an input, and a
        /// member ending in a function block output may only be written from within that function
        /// block.
        /// </summary>
        private bool CheckAssignmentTargetIsValidSection([NotNull] ISemanticExpression to)
        {
            // Root mode resolves the outermost variable. For a.b.c that is a, so writing into a
            // field of an input structure also fails.
            var rootStorageVisitor = ExpressionStorageVisitor.New();
            to.Accept(rootStorageVisitor, ExpressionStorageVisitor.Mode.Root);

            if (rootStorageVisitor.StorageDeclaration is IVariableDeclaration { Section: Section.Input })
            {
                ReportErrorForInvalidAssignmentTarget(to);
                return false;
            }

            // Only member accesses are checked at the leaf. Plain identifiers were covered by the
            // root check.
            if (to is ISemanticMemberAccessExpression memberAccess)
            {
                var leafStorageVisitor = ExpressionStorageVisitor.New();
                leafStorageVisitor.Visit(memberAccess, ExpressionStorageVisitor.Mode.Leaf);

                // Leaf mode resolves the last member. For fb.Q, with Q an output of the function
                // block type, writing is allowed only inside that function block's body.
                if (leafStorageVisitor.StorageDeclaration is IVariableDeclaration { Section: Section.Output } storage &&
                    storage.ContainingScope is IFunctionBlockDeclaration functionBlock)
                {
                    // The comparison is by declaration, not by instance, so inside that function
                    // block any instance's output of the same type may be written.
                    if (FunctionBlockContext != null &&
                        FunctionBlockContext.Equals(functionBlock))
                    {
                        return true;
                    }
                    
                    ReportErrorForInvalidAssignmentTarget(to);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects passing a variable member of a function block via IN_OUT, except when it is done
        /// within that same function block's body.
        /// </summary>
        private bool CheckInOutArgumentIsNoFunctionBlockComponent([NotNull] ISemanticExpression argument)
        {
            // Non-member arguments such as plain identifiers are whole instances or local values
            // and pass.
            if (!(argument is ISemanticMemberAccessExpression memberAccess))
            {
                return true;
            }

            var storageVisitor = ExpressionStorageVisitor.New();
            storageVisitor.Visit(memberAccess, ExpressionStorageVisitor.Mode.Leaf);

            // Any section counts here, not only outputs. The leaf variable only needs to be
            // declared directly in a function block.
            if (storageVisitor.StorageDeclaration is IVariableDeclaration finalAccess &&
                finalAccess.ContainingScope is IFunctionBlockDeclaration functionBlock)
            {
                if (FunctionBlockContext != null &&
                    FunctionBlockContext.Equals(functionBlock))
                {
                    return true;
                }
                
                ReportInvalidFunctionBlockComponentViaInOut(argument);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A single character of a string, such as s[2], cannot be bound by reference.
        /// </summary>
        private bool CheckNoIndexedStringForInOut([NotNull] ISemanticExpression argument)
        {
            if (argument is ISemanticArrayAccessExpression arrayAccess &&
                arrayAccess.IsCharInStringAccess)
            {
                ReportIndexedStringAsInOut(argument);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Partial (bit, byte or word) accesses are rejected for IN_OUT the same way.
        /// </summary>
        private bool CheckNoPartialAccessForInOut([NotNull] ISemanticExpression argument)
        {
            switch (argument)
            {
                case IPartialAccessExpression _:
                    ReportPartialAccessAsInOut(argument);
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Unsafe assignment needs both sides to be of the generic reference kind. With either type
        /// undefined, it reports nothing and returns true.
        /// </summary>
        private bool CheckUnsafeAssignmentTypes([NotNull] ISemanticExpression to, [NotNull] ISemanticExpression from)
        {
            if (!to.IsTypeDefined || !from.IsTypeDefined)
            {
                return true;
            }

            var result = true;

            // The local function writes to the captured result, so both sides are checked and both
            // can report before false is returned.
            void CheckExpressionType(ISemanticExpression expression)
            {
                if (expression.Type.GenericType == GenericDataType.AnyReference)
                {
                    return;
                }

                ReportErrorForInvalidUnsafeAssignment(expression);
                result = false;
            }

            CheckExpressionType(from);
            CheckExpressionType(to);

            return result;
        }

        /// <summary>
        /// The message names the reference-type kind through Stringify instead of the expression's
        /// actual type.
        /// </summary>
        private void ReportErrorForInvalidUnsafeAssignment([NotNull] ISemanticNode expression)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.TypeMismatch,
                $"'{expression.GetText()}' is not of {DeclarationKind.ReferenceType.Stringify()}.");
        }

        private void ReportInvalidFunctionBlockComponentViaInOut([NotNull] ISemanticExpression argument)
        {
            DiagnosticTarget.ReportError(
                argument.Location,
                DiagnosticCodes.InvalidAccess,
                $"Cannot pass '{argument.GetText()}' via IN_OUT to prevent unintentional side effects. Only a complete {DeclarationKind.FunctionBlock.Stringify()} instance can be passed via IN_OUT.");
        }

        private void ReportIndexedStringAsInOut([NotNull] ISemanticExpression argument)
        {
            DiagnosticTarget.ReportError(
                argument.Location,
                DiagnosticCodes.InvalidAccess,
                "Indexed string access not allowed for IN_OUT parameter.");
        }

        private void ReportPartialAccessAsInOut([NotNull] ISemanticExpression argument)
        {
            DiagnosticTarget.ReportError(
                argument.Location,
                DiagnosticCodes.InvalidAccess,
                "Partial access not allowed for IN_OUT parameter.");
        }

        private void ReportErrorForInvalidAssignmentTarget([NotNull] ISemanticExpression expression)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.InvalidAccess,
                $"'{expression.GetText()}' is not a valid assignment target.");
        }

        private void ReportErrorForInvalidAssignmentType(
            [NotNull] ISemanticNode expression,
            [NotNull] IDeclaration targetType)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.TypeMismatch,
                $"'{expression.GetText()}' is not of type {targetType.Name}.");
        }

        private void ReportErrorForInvalidAssignmentAttemptType([NotNull] ISemanticNode expression)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.TypeMismatch,
                $"'{expression.GetText()}' is not of type {DeclarationKind.Interface.Stringify()} or REF_TO {DeclarationKind.Class.Stringify()}.");
        }

        private void ReportErrorForInvalidAssignmentAttemptSourceType([NotNull] ISemanticNode expression)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.TypeMismatch,
                $"'{expression.GetText()}' is not of type {DeclarationKind.Interface.Stringify()} or {DeclarationKind.Class.Stringify()}.");
        }

        /// <summary>
        /// The section is formatted with the enum's own name, for example Output.
        /// </summary>
        private void ReportErrorForInvalidAssignmentOperator(
            [NotNull] Location location,
            [NotNull] string @operator,
            Section section)
        {
            DiagnosticTarget.ReportError(
                location,
                DiagnosticCodes.InvalidAccess,
                $"Cannot use assignment operator '{@operator}' for a {section} parameter.");
        }

        /// <summary>
        /// Names both the callee's declaration kind and its type name, such as a function or method
        /// without a return type.
        /// </summary>
        private void ReportForMissingReturnValue([NotNull] ISemanticCallExpression callExpression)
        {
            DiagnosticTarget.ReportError(
                callExpression.Location,
                DiagnosticCodes.UnassignedValue,
                $"{callExpression.Callee.Type.Kind.Stringify()} '{callExpression.Callee.Type.Name}' does not return a value.");
        }

        /// <summary>
        /// Warnings carry DiagnosticCodes.None, so only the message text tells the two
        /// direct-access cases apart.
        /// </summary>
        private void ReportWarningForDirectAccessTarget([NotNull] ISemanticNode expression, string message)
        {
            DiagnosticTarget.ReportWarning(expression.Location, DiagnosticCodes.None, message);
        }

        /// <summary>
        /// Points at the whole attempt statement but names only its target in the message.
        /// </summary>
        private void ReportHintCanBeAssign([NotNull] ISemanticAssignmentAttemptInstruction statement)
        {
            DiagnosticTarget.ReportHint(
                statement.Location,
                DiagnosticCodes.UseAssign,
                $"'{statement.StorageLocation.GetText()}' can be assigned using := instead of ?=.");
        }

        /// <summary>
        /// Reported at the source expression, even when the ARRAY[*] side is the target.
        /// </summary>
        private void ReportCannotAssignToOrFromArrayStar([NotNull] ISemanticNode expression)
        {
            DiagnosticTarget.ReportError(
                expression.Location,
                DiagnosticCodes.TypeMismatch,
                $"The assignment to or from an {DeclarationKind.Array.Stringify()} with variable bounds is not valid.");
        }
    }
}
