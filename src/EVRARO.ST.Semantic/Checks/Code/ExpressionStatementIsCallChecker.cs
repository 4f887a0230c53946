/*
 * Flags expression statements that do not end in a call. Member-access chains are unwrapped
 * through their Member side, so only a call as the innermost member passes. Every other expression
 * statement gets an InvalidStatement error at the statement's location.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Checks.Code {
	internal sealed class ExpressionStatementIsCallChecker : ISemanticChecker {
		private readonly ISemanticDiagnosticTarget diagnosticTarget;

		public ExpressionStatementIsCallChecker(ISemanticDiagnosticTarget diagnosticTarget) {
			this.diagnosticTarget = diagnosticTarget;
		}

		public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv) {
			csnv.AddVisitingMethod<ISemanticExpressionInstruction>(CheckExpressionInstruction);
		}

		private void CheckExpressionInstruction(ISemanticExpressionInstruction expressionInstruction) {
			ISemanticExpression expression = expressionInstruction.Expression;
			// Only the Member side is followed, never the left-hand side. A chain whose final
			// member is a call counts as a call statement, while a chain ending in a plain field
			// access does not.
			while (expression is ISemanticMemberAccessExpression memberAccess) {
				expression = memberAccess.Member;
			}

			if (expression is ISemanticCallExpression) {
				return;
			}
			ReportErrorForInvalidExpressionStatement(expressionInstruction);
		}

		private void ReportErrorForInvalidExpressionStatement(ISemanticNode instruction) {
			this.diagnosticTarget.ReportError(instruction.Location, Text.Diagnostics.DiagnosticCodes.InvalidStatement, "Only assignment and call expressions can be used as a statement.");
		}
	}
}
