/*
 * Warns when a function or method has a return variable or unaddressed output that is not assigned
 * on every code path. The return variable and the outputs are collected and each is searched for
 * separately by one reused VariableAssignmentFinder. The finder treats a variable as definitely
 * assigned only through direct assignments, FOR control variables and identifier arguments. Loops
 * are ignored, instructions after a RETURN are ignored, and an IF counts only if every branch,
 * including an ELSE, assigns the variable.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Checks.Code {
	internal sealed class FunctionReturnValueChecker : ISemanticChecker {
		[NotNull] private ISemanticDiagnosticTarget DiagnosticTarget { get; }

		public FunctionReturnValueChecker(ISemanticDiagnosticTarget diagnosticTarget) {
			DiagnosticTarget = diagnosticTarget;
		}

		public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv) {
			csnv.AddVisitingMethod<IFunctionDeclaration>(CheckFunctionReturnValueAssignment);
			csnv.AddVisitingMethod<IMethodDeclaration>(CheckMethodReturnValueAssignment);
		}

		void CheckFunctionReturnValueAssignment(IFunctionDeclaration function) {
			IVariableDeclaration functionReturnValue = function.Variables.FirstOrDefault(v => v.Section == Section.Return);
			var functionHasReturn = functionReturnValue != null;
			if (!functionHasReturn) {
				// The finder runs with a null target here, and its result is discarded through out
				// _.
				CheckAssignmentToFunctionWithVoidReturnType(function, null);
			}

			CheckAssignmentToAllOutputs(function, functionHasReturn, functionReturnValue);
		}

		void CheckMethodReturnValueAssignment(IMethodDeclaration method) {
			IVariableDeclaration functionReturnValue = method.Variables.FirstOrDefault(v => v.Section == Section.Return);
			var functionHasReturn = functionReturnValue != null;
			if (!functionHasReturn) {
				CheckAssignmentToFunctionWithVoidReturnType(method, null);
			}

			CheckAssignmentToAllOutputs(method, functionHasReturn, functionReturnValue);
		}

		private void CheckAssignmentToAllOutputs(IPouDeclaration function, bool functionHasReturn, IVariableDeclaration functionReturnValue) {
			var outputVariables = new List<IVariableDeclaration>();
			if (functionHasReturn) {
				outputVariables.Add(functionReturnValue);
			}

			// Outputs with an Address are left out, so only unaddressed Output-section locals must
			// be assigned.
			var outputs = function.LocalScope.GetDeclarations(LookupStrategy.Local).OfType<IVariableDeclaration>().Where(s => s.Section == Section.Output && s.Address == null);
			outputVariables.AddRange(outputs);

			CheckAssignments(outputVariables.ToArray(), function, out List<IVariableDeclaration> unassignedOutputs);

			foreach (IVariableDeclaration outputVariableDeclaration in unassignedOutputs) {
				Text.Location varLocation = outputVariableDeclaration.Symbol.Location;
				// A declaration with no source location falls back to the POU's own symbol
				// location, so the warning still has a place to point.
				if (outputVariableDeclaration.Location == Text.Location.None) {
					varLocation = function.Symbol.Location;
				}

				DiagnosticTarget.ReportWarning(varLocation, Text.Diagnostics.DiagnosticCodes.None, "Not all code paths assign a value for '" + outputVariableDeclaration.Name + "'.");
			}
		}

		private void CheckAssignmentToFunctionWithVoidReturnType(IPouDeclaration function, IVariableDeclaration functionReturnValue) {
			CheckAssignments(new[] {functionReturnValue}, function, out _);
		}

		/// <summary>
		/// A single finder serves all variables. Its flag is reset before each walk, so one
		/// variable's result never carries into the next.
		/// </summary>
		private static void CheckAssignments(IEnumerable<IVariableDeclaration> variablesThatMustBeAssigned, IPouDeclaration function, out List<IVariableDeclaration> unassignedVariables) {
			VariableAssignmentFinder variableAssignmentFinder = new VariableAssignmentFinder();
			unassignedVariables = new List<IVariableDeclaration>();

			foreach (var varToAssign in variablesThatMustBeAssigned) {
				variableAssignmentFinder.VariableIsAssigned = false;
				function.Instructions.Accept(variableAssignmentFinder, varToAssign);
				if (!variableAssignmentFinder.VariableIsAssigned) {
					unassignedVariables.Add(varToAssign);
				}
			}
		}

		private sealed class VariableAssignmentFinder : SemanticNodeVisitorBase<IVariableDeclaration> {
			public bool VariableIsAssigned { get; set; }

			/// <summary>
			/// WHILE and REPEAT bodies are not visited, so assignments inside them never count as
			/// definite.
			/// </summary>
			public override void Visit(ISemanticWhileStatement whileStatement, IVariableDeclaration variableToAssign) { }

			public override void Visit(ISemanticRepeatStatement repeatStatement, IVariableDeclaration variableToAssign) { }

			/// <summary>
			/// Only the control variable counts. The FOR loop's body is not visited.
			/// </summary>
			public override void Visit(ISemanticForStatement forStatement, IVariableDeclaration variableToAssign) {
				if (!(forStatement.InitialValueAssignment.StorageLocation is ISemanticIdentifierAccess forLoopIdAccess)) {
					return;
				}

				if (!forLoopIdAccess.AccessedSymbol.IsDefined) {
					return;
				}

				VariableIsAssigned |= forLoopIdAccess.AccessedSymbol.Declaration.Equals(variableToAssign);
			}

			public override void Visit(ISemanticAssignmentInstruction assignment, IVariableDeclaration variableToAssign) {
				if (!(assignment.StorageLocation is ISemanticIdentifierAccess idAccess)) {
					return;
				}

				if (!idAccess.AccessedSymbol.IsDefined) {
					return;
				}

				VariableIsAssigned |= idAccess.AccessedSymbol.Declaration.Equals(variableToAssign);

				// After the target is matched, base.Visit continues into the rest of the
				// assignment node.
				base.Visit(assignment, variableToAssign);
			}

			/// <summary>
			/// Walking stops at the first RETURN, so an assignment placed after it in the same list
			/// does not count.
			/// </summary>
			public override void Visit(ISemanticInstructionList instrList, IVariableDeclaration variableToAssign) {
				foreach (ISemanticInstruction instruction in instrList) {
					if (instruction is ISemanticReturnStatement) {
						break;
					}

					instruction.Accept(this, variableToAssign);
				}
			}

			public override void Visit(ISemanticParameterAssignment parameterAssignment, IVariableDeclaration variableToAssign) {
				if (parameterAssignment.Argument is ISemanticIdentifierAccess identifierAccess) {
					// Passing the variable itself as an argument counts as assigning it.
					VariableIsAssigned |= identifierAccess.AccessedSymbol.Declaration.Equals(variableToAssign);
				}
			}

			/// <summary>
			/// For `IF c THEN r := 1; ELSE r := 2; END_IF`, the THEN list sets the flag, which is
			/// reset and then set again by the ELSE list, so it ends true. Without an ELSE, the
			/// list is null after the reset, so the flag stays false and the IF returns false. An
			/// unassigning THEN or ELSIF likewise returns early with the flag false.
			/// </summary>
			public override void Visit(ISemanticIfConditionalStatement condStatement, IVariableDeclaration variableToAssign) {
				if (VariableIsAssigned) {
					return; // variable is already guaranteed assigned
				}

				condStatement.Instructions.Accept(this, variableToAssign);
				if (!VariableIsAssigned) {
					return; // variable is not assigned within the first if statement
				}

				VariableIsAssigned = false; // reset
				foreach (IConditionalInstructionList elseIfInstruction in condStatement.ElseIfConditionalInstructionLists) {
					elseIfInstruction.Accept(this, variableToAssign);
					if (!VariableIsAssigned) {
						return; // variable is not assigned within all else if statements
					}

					VariableIsAssigned = false; // reset
				}

				// The null ELSE list is what makes an IF without ELSE never count as definite
				// assignment.
				condStatement.ElseInstructionList?.Accept(this, variableToAssign);
				if (!VariableIsAssigned) {
					return; // variable is not assigned within the else statement
				}

				VariableIsAssigned = true;
			}
		}
	}
}
