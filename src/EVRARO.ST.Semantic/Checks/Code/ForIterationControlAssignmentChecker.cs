/*
 * Reports loop control variables that are reassigned inside their own FOR loop, and FOR loops
 * whose control variable is not a Temp or Input variable. Each function, program, function block
 * and method is walked with a fresh set of the control variables currently in effect. A FOR
 * statement adds its variable before visiting its bounds and body and removes it afterwards.
 * Assignments and output or in-out parameter bindings that target a variable in that set are
 * errors.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Checks.Code {
	internal sealed class ForIterationControlAssignmentChecker : ISemanticChecker {
		[NotNull] private ISemanticDiagnosticTarget DiagnosticTarget { get; }

		public ForIterationControlAssignmentChecker(ISemanticDiagnosticTarget diagnosticTarget) {
			DiagnosticTarget = diagnosticTarget;
		}

		public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv) {
			csnv.AddVisitingMethod<IFunctionDeclaration>(t => CheckControlAssignments(t));
			csnv.AddVisitingMethod<IProgramDeclaration>(t => CheckControlAssignments(t));
			csnv.AddVisitingMethod<IFunctionBlockDeclaration>(t => CheckControlAssignments(t));
			csnv.AddVisitingMethod<IMethodDeclaration>(t => CheckControlAssignments(t));
		}

		/// <summary>
		/// Each POU starts with an empty set, so control variables never leak between POUs.
		/// </summary>
		void CheckControlAssignments([NotNull] IPouDeclaration pouDeclaration) {
			var controlVariableAssignmentFinder = new ControlVariableAssignmentFinder(DiagnosticTarget);
			pouDeclaration.Instructions.Accept(controlVariableAssignmentFinder, new HashSet<IVariableDeclaration>());
		}


		sealed class ControlVariableAssignmentFinder : SemanticNodeVisitorBase<HashSet<IVariableDeclaration>> {
			ISemanticDiagnosticTarget DiagnosticTarget { get; }

			public ControlVariableAssignmentFinder(ISemanticDiagnosticTarget diagnosticTarget) {
				DiagnosticTarget = diagnosticTarget;
			}

			public override void Visit(ISemanticForStatement forStatement, HashSet<IVariableDeclaration> controlVariables) {
				// A target that is not an lvalue or has no resolved type is skipped without a
				// report, leaving the error to other checks.
				if (!forStatement.InitialValueAssignment.StorageLocation.IsLValue ||
				    !forStatement.InitialValueAssignment.StorageLocation.IsTypeDefined) {
					return;
				}

				var additionSucceeded = false;
				if (forStatement.InitialValueAssignment.StorageLocation is ISemanticIdentifierAccess iia &&
				    iia.AccessedSymbol.Declaration is IVariableDeclaration variableDeclaration &&
				    ControlVariableIsInValidSection(variableDeclaration)) {
					// Add fails when an enclosing FOR already uses the same variable, which counts
					// as assigning it inside that loop.
					additionSucceeded = controlVariables.Add(variableDeclaration);
					if (!additionSucceeded) {
						ReportErrorInvalidAssignment(iia.AccessedSymbol);
					}

					// The start, end, step and body are all visited while the variable is in the
					// set, so any nested assignment to it is caught.
					forStatement.InitialValueAssignment.Expression.Accept(this, controlVariables);
					forStatement.FinalValueExpression.Accept(this, controlVariables);
					forStatement.IncrementExpression?.Accept(this, controlVariables);
					forStatement.Instructions.Accept(this, controlVariables);
					// The variable is removed only if this loop added it. For a nested reuse, the
					// outer loop's entry stays in place until the outer loop finishes.
					if (additionSucceeded) {
						controlVariables.Remove(variableDeclaration);
					}

					// Set to true so the invalid-control-variable error below is not also raised
					// when a duplicate was already reported.
					additionSucceeded = true;
				}

				if (!additionSucceeded) {
					ReportErrorInvalidControlVariable(forStatement.InitialValueAssignment.StorageLocation);
				}
			}


			/// <summary>
			/// Only a plain identifier target is inspected; member or array targets are not matched
			/// against the set.
			/// </summary>
			public override void Visit(ISemanticAssignmentInstruction assignment, HashSet<IVariableDeclaration> controlVariables) {
				if (assignment.StorageLocation is ISemanticIdentifierAccess iia) {
					if (iia.AccessedSymbol.Declaration is IVariableDeclaration variableDeclaration &&
					    controlVariables.Contains(variableDeclaration)) {
						ReportErrorInvalidAssignment(iia.AccessedSymbol);
					}
				}
			}

			public override void Visit(ISemanticParameterAssignment paramAssignment, HashSet<IVariableDeclaration> controlVariables) {
				var argNode = paramAssignment.Argument;
				// The argument is visited first, so control-variable misuse nested inside it is
				// still reported.
				argNode.Accept(this, controlVariables);

				IVariableDeclaration variableDeclaration;
				if (argNode is ISemanticIdentifierAccess iia) {
					if (iia.AccessedSymbol.Declaration is IVariableDeclaration vd) {
						variableDeclaration = vd;
					}
					else {
						return;
					}
				}
				else {
					return;
				}

				if (!controlVariables.Contains(variableDeclaration)) {
					return;
				}

				if (!(paramAssignment.Parameter.Declaration is IVariableDeclaration parameter)) {
					return;
				}

				// Binding to an Output or InOut parameter can write the variable. Input and other
				// sections pass without error.
				switch (parameter.Section) {
					case Section.Output:
					case Section.InOut:
						ReportErrorInvalidAssignment(iia.AccessedSymbol);
						break;
				}
			}

			void ReportErrorInvalidAssignment(ISymbol variable) {
				DiagnosticTarget.ReportError(variable.Location, Text.Diagnostics.DiagnosticCodes.InvalidAccess, "The loop control variable '" + variable.Name + "' cannot be assigned inside a loop.");
			}

			void ReportErrorInvalidControlVariable(ISemanticExpression expr) {
				DiagnosticTarget.ReportError(expr.Location, Text.Diagnostics.DiagnosticCodes.InvalidAccess, "'" + expr.GetText() + "' cannot be used as loop control variable (take elementary local variables only).");
			}

			/// <summary>
			/// Only Temp and Input variables qualify as control variables.
			/// </summary>
			static bool ControlVariableIsInValidSection(IVariableDeclaration controlVariable) {
				return controlVariable.Section == Section.Temp || controlVariable.Section == Section.Input;
			}
		}
	}
}
