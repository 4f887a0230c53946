/*
 * Reports an error for every configuration and program declaration visited, because neither is
 * supported when compiling to a library. The error is placed at the declaration's symbol and names
 * the declaration's kind.
 */
using System.Runtime.CompilerServices;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
internal class CompileToLibraryChecker : ISemanticChecker
{
private ISemanticDiagnosticTarget DiagnosticTarget { get; }

public CompileToLibraryChecker(ISemanticDiagnosticTarget diagnosticTarget)
{
DiagnosticTarget = diagnosticTarget;
}

public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
{
csnv.AddVisitingMethod<IConfigurationDeclaration>(configuration => { ReportWrongUsage(configuration); });
csnv.AddVisitingMethod<IProgramDeclaration>(pd => { ReportWrongUsage(pd); });
}

private void ReportWrongUsage([NotNull] IDeclaration declaration)
{
DiagnosticTarget.ReportError(
declaration.Symbol.Location,
DiagnosticCodes.NotAllowedAddress,
"Usage of " + declaration.Kind.Stringify() + " is not supported in a library context.");
}
}
}
