/*
 * Checks the condition of each conditional instruction list. If the condition is a call that does
 * not provide a needed return value, only that is reported. Otherwise, an rvalue condition whose
 * type is not BOOL is reported as a type mismatch.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
internal sealed class ConditionalStatementChecker : ISemanticChecker
{
[NotNull]
private readonly ISemanticDiagnosticTarget diagnosticTarget;
[NotNull]
private readonly IScope globalScope;

public ConditionalStatementChecker(
[NotNull] ISemanticDiagnosticTarget diagnosticTarget, [NotNull] IScope globalScope)
{
this.diagnosticTarget = diagnosticTarget;
this.globalScope = globalScope;
}

public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
{
csnv.AddVisitingMethod<IConditionalInstructionList>(t => { CheckCondition(t.Condition); });
}

private void CheckCondition(ISemanticExpression expression)
{
if (expression is ISemanticCallExpression && !AssignableChecker.CheckForPossiblyNeededReturnValue(expression, out var returnCall))
{
ReportForMissingReturnValue(returnCall);
return;
}

// Only rvalue conditions are type-checked here. Conditions that are not rvalues get no diagnostic
// from this check.
if (expression.IsRValue && !expression.Type.IsEqualType(PredefinedTypeDeclarations.Bool))
{
ReportErrorForInvalidConditionType(expression);
}
}

private void ReportErrorForInvalidConditionType(ISemanticNode expression)
{
diagnosticTarget.ReportError(
expression.Location,
DiagnosticCodes.TypeMismatch,
"The condition '" + expression.GetText() +
"' is not of type " + PredefinedTypeDeclarations.Bool.Name + ".");
}

private void ReportForMissingReturnValue([NotNull] ISemanticCallExpression callExpression)
{
diagnosticTarget.ReportError(
callExpression.Location,
DiagnosticCodes.UnassignedValue,
callExpression.Callee.Type.Kind.Stringify() + " '" + callExpression.Callee.Type.Name + "' does not return a value.");
}
}
}
