/*
 * Adds a check that runs on every call expression and reports diagnostics when a call cannot be
 * made as written. The check stops quietly when any argument type is undefined. Otherwise it first
 * handles an ambiguous callee and an abstract method reached through SUPER, then rejects a callee
 * that is itself a call. A callee whose type is not a callable, non-program declaration is also
 * rejected, as is a function block or method reached through an input variable. Calls that pass
 * all of this go to the formal (named) or informal (positional) argument check, and every check
 * reports through the shared diagnostic target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Builders;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
internal sealed class CallExpressionChecker : ISemanticChecker
{
[NotNull]
private ISemanticDiagnosticTarget DiagnosticTarget { get; }

public CallExpressionChecker(ISemanticDiagnosticTarget diagnosticTarget)
{
DiagnosticTarget = diagnosticTarget;
}

public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
{
csnv.AddVisitingMethod<ISemanticCallExpression>(t => { CheckSingleCallExpression(t); });
}

private void CheckSingleCallExpression(ISemanticCallExpression callExpression)
{
// When any argument type is undefined, no call diagnostic is added on top of it.
if (callExpression.ParameterList.GetArguments().All(a => a.IsTypeDefined) == false)
return;

// The declaration of the callee's last descendant node, taken as a symbol, selects the early
// cases. If that node is not a symbol, the switch value is null and no case matches.
switch ((callExpression.Callee.GetDescendentNodes().LastOrDefault() as ISymbol)?.Declaration)
{
case IAmbiguousDeclaration ambiguousDeclaration:
ReportUnresolvedCall(callExpression, ambiguousDeclaration.Declarations);
return;
// An abstract method is reported only when it is called through SUPER. Called any other way, it
// falls through to the normal checks.
case IMethodDeclaration { MethodModifiers: var modifiers } when modifiers.HasFlag(MethodModifiers.Abstract) && callExpression.IsSuperCall:
ReportAbstractCallBySuper(callExpression);
return;
}
// This covers a chained call such as f()(). The error is placed on the inner call.
if (callExpression.Callee is ISemanticCallExpression callee)
{
ReportReturnValueNotCallable(callee);
return;
}
if (callExpression.Callee.IsTypeDefined == false)
return;

var calleeType = callExpression.Callee.Type;

// A program has a callable type declaration but is still treated as not callable.
if (!(calleeType is ICallableTypeDeclaration callableType) || callableType.Kind == DeclarationKind.Program)
{
ReportNotCallable(callExpression);
return;
}

// For function blocks and methods, the storage the callee is rooted in is checked as well.
if (callableType.Kind == DeclarationKind.FunctionBlock || callableType.Kind == DeclarationKind.Method)
{
if (!CheckSectionOfInstance(callExpression))
{
ReportNotCallable(callExpression);
return;
}
}

if (callExpression.ParameterList.IsFormal)
CheckFormalCallExpression(callExpression, callableType);
else
CheckInformalCallExpression(callExpression, callableType);
}

/// <summary>
/// Walks the callee in Root mode to find its storage declaration. It returns false only when that
/// storage is a variable declared in the Input section, and true in every other case, including
/// when no variable is found.
/// </summary>
private static bool CheckSectionOfInstance([NotNull] ISemanticCallExpression callExpression)
{
var visitor = ExpressionStorageVisitor.New();
callExpression.Callee.Accept(visitor, ExpressionStorageVisitor.Mode.Root);
return !(visitor.StorageDeclaration is IVariableDeclaration varDecl) || varDecl.Section != Section.Input;
}

private void CheckFormalCallExpression([NotNull] ISemanticCallExpression callExpression, [NotNull] ICallableTypeDeclaration callableType)
{
// A failed match is reported as an unresolved call, with the callable's POU as the only candidate
// listed.
if (CallArgumentMatcher.MatchFormalCall(callExpression.ParameterList, callableType, out _, out _) == false)
{
ReportUnresolvedCall(callExpression, Enumerable.Repeat(callableType.PouDeclaration, 1));
return;
}

var resolved = callExpression.ParameterList.GetResolvedParameters();
// Among the parameters that no argument resolved, only IN_OUT parameters and array-star parameters
// are reported. For example, with IN a and IN_OUT b, a call that assigns only a reports b. A
// missing plain input is not reported.
var missingParameters = callableType.Parameters.Except(resolved).Where(p => p.Section == Section.InOut || p.Type is IArrayTypeDeclaration arrDecl && arrDecl.IsArrayStar);

if (missingParameters.Any())
ReportMissingParameters(callExpression, missingParameters);

// Assignments are grouped by name, ignoring case. Every assignment in a group of two or more is
// reported, so (x := 1, X := 2) produces two errors.
foreach (var duplicateParameterAssignment in callExpression.ParameterList
.GroupBy(p => p.Parameter.Name, StringComparer.OrdinalIgnoreCase)
.Where(g => g.Count() > 1)
.SelectMany(p => p).ToArray())
{
ReportDuplicateParameters(duplicateParameterAssignment);
}
}

private void CheckInformalCallExpression([NotNull] ISemanticCallExpression callExpression, [NotNull] ICallableTypeDeclaration callableType)
{
var argumentCount = callExpression.ParameterList.Count();
var parameterCount = callableType.Parameters.Count;

// The counts must be equal before types are matched. With 3 parameters and 2 arguments, the
// message is "has 3 parameter(s) but is invoked with 2 argument(s)" and type matching is skipped.
if (parameterCount != argumentCount)
{
ReportParametersMismatch(callExpression, parameterCount, argumentCount);
return;
}

if (CallArgumentMatcher.MatchInformalCall(callExpression.ParameterList, callableType, out _, out _) == false)
{
ReportUnresolvedCall(callExpression, Enumerable.Repeat(callableType.PouDeclaration, 1));
return;
}
}

private void ReportMissingParameters([NotNull] ISemanticCallExpression callExpression, [NotNull, ItemNotNull] IEnumerable<IDeclaration> missingParameters)
{
DiagnosticTarget.ReportError(
callExpression.Callee.Location,
DiagnosticCodes.UnassignedValue,
"Missing argument(s) '" + string.Join(", ", missingParameters.Select(x => x.Name)) + "'.");
}

private void ReportDuplicateParameters([NotNull] ISemanticParameterAssignment duplicateAssignment)
{
DiagnosticTarget.ReportError(
duplicateAssignment.Parameter.Location,
DiagnosticCodes.Parameters,
"Duplicate usage of parameter '" + duplicateAssignment.Parameter.Name + "'.");
}

private void ReportNotCallable([NotNull] ISemanticCallExpression callExpression)
{
DiagnosticTarget.ReportError(
callExpression.Callee.Location,
DiagnosticCodes.InvalidAccess,
"'" + callExpression.Callee.Type.FullyQualifiedName + "' cannot be called.");
}

private void ReportReturnValueNotCallable([NotNull] ISemanticCallExpression callExpression)
{
DiagnosticTarget.ReportError(
callExpression.Location,
DiagnosticCodes.InvalidAccess,
"A return value cannot be called.");
}

private void ReportParametersMismatch([NotNull] ISemanticCallExpression callExpression, int parameterCount, int argumentCount)
{
DiagnosticTarget.ReportError(
callExpression.Callee.Location,
DiagnosticCodes.Parameters,
$"'{callExpression.Callee.Type.FullyQualifiedName}' has {parameterCount} parameter(s) but is invoked with {argumentCount} argument(s).");
}

/// <summary>
/// Adds one related message for each candidate that is a POU declaration, showing its printable
/// signature. Candidates of any other kind are left out of the diagnostic.
/// </summary>
private void ReportUnresolvedCall([NotNull] ISemanticCallExpression callExpression, [NotNull] IEnumerable<IDeclaration> candidates)
{
var errorMessage = "The call to '" + callExpression.GetPrintableRepresentation() + "' cannot be resolved.";
var builder = DiagnosticTarget.BuildErrorWithRelated(
callExpression.Location,
DiagnosticCodes.AmbiguousDeclaration,
errorMessage);
foreach (var declaration in candidates.OfType<IPouDeclaration>())
{
builder.AddRelatedMessage(declaration.Location, "Possible candidate '" + declaration.Type.GetPrintableSignature() + "'");
}

builder.Report();
}

private void ReportAbstractCallBySuper([NotNull] ISemanticCallExpression callExpression)
{
DiagnosticTarget.ReportError(
callExpression.Callee.Location,
DiagnosticCodes.AbstractCallBySuper,
"'" + callExpression.Callee.Type.FullyQualifiedName + "' is abstract and cannot be called through SUPER.");
}
}
}
