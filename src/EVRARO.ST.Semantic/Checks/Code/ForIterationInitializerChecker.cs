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

		private void CheckForStatement(ISemanticForStatement cond) {
			if (IsValidLocalValueType(cond.InitialValueAssignment, out ITypeDeclaration localValueType)) {
				CheckFinIncValue(cond.FinalValueExpression, localValueType);
				if (cond.IncrementExpression != null) {
					CheckFinIncValue(cond.IncrementExpression, localValueType);
				}
			}
		}

		public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv) {
			csnv.AddVisitingMethod<ISemanticForStatement>(CheckForStatement);
		}

		bool IsValidLocalValueType(ISemanticAssignmentInstruction condInitialValueAssignment, out ITypeDeclaration localValueType) {
			localValueType = condInitialValueAssignment.StorageLocation.Type;
			if (!condInitialValueAssignment.StorageLocation.IsTypeDefined) {
				return false;
			}

			if (!localValueType.IsOfGenericType(GenericDataType.AnyInt)) {
				ReportErrorForInvalidInitialValueType(condInitialValueAssignment.StorageLocation);
				return false;
			}

			return true;
		}

		void ReportErrorForInvalidInitialValueType(ISemanticNode assignmentInstruction) {
			DiagnosticTarget.ReportError(assignmentInstruction.Location, Text.Diagnostics.DiagnosticCodes.TypeMismatch, $"The control variable '{assignmentInstruction.GetText()}' is not of type {GenericDataType.AnySigned}.");
		}

		void CheckFinIncValue(ISemanticExpression condFinalValueExpression, ITypeDeclaration localValueType) {
			if (condFinalValueExpression.IsTypeDefined && !condFinalValueExpression.Type.IsAssignableTo(localValueType)) {
				ReportErrorInvalidFinIncValueType(condFinalValueExpression, localValueType);
			}
		}

		void ReportErrorInvalidFinIncValueType(ISemanticNode condFinalValueExpression, IDeclaration localValueType) {
			DiagnosticTarget.ReportError(condFinalValueExpression.Location, Text.Diagnostics.DiagnosticCodes.TypeMismatch, "The value '" + condFinalValueExpression.GetText() + "' is not of type " + localValueType.Name + ".");
		}
	}
}
