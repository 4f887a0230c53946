/*
 * Type-checks the header of each FOR statement. The control variable must be of an AnyInt type,
 * and when it is, the end value and any step value must be assignable to that type. Expressions
 * whose type is not defined are skipped silently, so no error is raised on top of an earlier
 * resolution failure.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Checks.Code {
	sealed class ForIterationInitializerChecker : ISemanticChecker {
		[NotNull] private ISemanticDiagnosticTarget DiagnosticTarget { get; }

		public ForIterationInitializerChecker(ISemanticDiagnosticTarget diagnosticTarget) {
			DiagnosticTarget = diagnosticTarget;
		}

		private void CheckForStatement(ISemanticForStatement forStatement) {
			// The end and step values are checked only when the control variable's type is valid,
			// because controlVariableType is the reference they are compared against.
			if (IsValidLocalValueType(forStatement.InitialValueAssignment, out ITypeDeclaration controlVariableType)) {
				CheckFinIncValue(forStatement.FinalValueExpression, controlVariableType);
				if (forStatement.IncrementExpression != null) {
					CheckFinIncValue(forStatement.IncrementExpression, controlVariableType);
				}
			}
		}

		public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv) {
			csnv.AddVisitingMethod<ISemanticForStatement>(CheckForStatement);
		}

		bool IsValidLocalValueType(ISemanticAssignmentInstruction initialValueAssignment, out ITypeDeclaration controlVariableType) {
			// The out value is assigned before any return, so it is always set, even when the
			// method returns false.
			controlVariableType = initialValueAssignment.StorageLocation.Type;
			if (!initialValueAssignment.StorageLocation.IsTypeDefined) {
				return false;
			}

			// A control variable of any non-integer type, such as a REAL, is reported here and the
			// end and step checks are skipped.
			if (!controlVariableType.IsOfGenericType(GenericDataType.AnyInt)) {
				ReportErrorForInvalidInitialValueType(initialValueAssignment.StorageLocation);
				return false;
			}

			return true;
		}

		void ReportErrorForInvalidInitialValueType(ISemanticNode controlVariable) {
			DiagnosticTarget.ReportError(controlVariable.Location, Text.Diagnostics.DiagnosticCodes.TypeMismatch, $"The control variable '{controlVariable.GetText()}' is not of type {GenericDataType.AnySigned}.");
		}

		void CheckFinIncValue(ISemanticExpression valueExpression, ITypeDeclaration controlVariableType) {
			// For an INT control variable, a step expression whose type is not assignable to INT
			// is reported at that expression.
			if (valueExpression.IsTypeDefined && !valueExpression.Type.IsAssignableTo(controlVariableType)) {
				ReportErrorInvalidFinIncValueType(valueExpression, controlVariableType);
			}
		}

		void ReportErrorInvalidFinIncValueType(ISemanticNode valueExpression, IDeclaration controlVariableType) {
			DiagnosticTarget.ReportError(valueExpression.Location, Text.Diagnostics.DiagnosticCodes.TypeMismatch, "The value '" + valueExpression.GetText() + "' is not of type " + controlVariableType.Name + ".");
		}
	}
}
