/*
 * Checks field and variable declarations for valid use of CONSTANT, skipping any whose type is
 * undefined. A variable linked to a constant declaration must itself be constant, and its type
 * must be one of the kinds allowed for constants. Storage with no link is checked only for its
 * type, and only when it is declared constant.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
internal class ConstantDeclarationsChecker : ISemanticChecker
{
[NotNull]
private ISemanticDiagnosticTarget DiagnosticTarget { get; }

public ConstantDeclarationsChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
{
DiagnosticTarget = diagnosticTarget;
}

private void CheckSingleStorageDeclaration(IStorageDeclaration storageDeclaration)
{
if (storageDeclaration.Type.Equals(UndefinedTypeDeclaration.Instance))
return;

if (storageDeclaration is IVariableDeclaration varDecl && varDecl.LinkedDeclaration != null)
{
// A variable linked to a constant declaration must also be constant. When it is, the check goes on
// to its type, as for unlinked storage.
if (varDecl.LinkedDeclaration.StorageModifier == StorageModifier.Constant && varDecl.StorageModifier != StorageModifier.Constant)
{
DiagnosticTarget.ReportError(
varDecl.Symbol.Location,
DiagnosticCodes.InvalidAccess,
"'" + varDecl.Symbol.Name + "' must be declared EXTERNAL CONSTANT.");
}
else if (varDecl.LinkedDeclaration.StorageModifier == StorageModifier.Constant)
{
CheckTypeCanBeUsedConstant(varDecl);
}
}
else
{
CheckTypeCanBeUsedConstant(storageDeclaration);
}
}

public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
{
csnv.AddVisitingMethod<IFieldDeclaration>(t => { CheckSingleStorageDeclaration(t); });
csnv.AddVisitingMethod<IVariableDeclaration>(t => { CheckSingleStorageDeclaration(t); });
}

private void CheckTypeCanBeUsedConstant(IStorageDeclaration storageDeclaration)
{
// Only scalar, enumeration, named value and string kinds are accepted. A constant of any other
// kind, such as an array, is reported at its type access.
var isValid = storageDeclaration.Type.Kind switch
{
DeclarationKind.ScalarType => true,
DeclarationKind.Enumeration => true,
DeclarationKind.NamedValueType => true,
DeclarationKind.String => true,
_ => false
};

if (storageDeclaration.StorageModifier == StorageModifier.Constant && !isValid)
{
DiagnosticTarget.ReportError(
storageDeclaration.TypeAccess.Location,
DiagnosticCodes.TypeMismatch,
"The type '" + storageDeclaration.Type.FullyQualifiedName + "' is not supported.");
}
}
}
}
