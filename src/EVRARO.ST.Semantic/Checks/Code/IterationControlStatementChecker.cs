/*
 * Reports CONTINUE and EXIT instructions that are not inside a loop. For each function, program,
 * function block and method declaration, a fresh visitor walks the instructions with a shared
 * counter. Each FOR, WHILE and REPEAT visit raises the counter before visiting its children and
 * lowers it afterward, so the counter always equals the current loop nesting depth. A jump
 * instruction met at depth zero gets an UnresolvedJump error.
 */
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal sealed class IterationControlStatementChecker : ISemanticChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public IterationControlStatementChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            // Every declaration gets its own visitor and counter, so nesting depth never carries
            // over from one declaration to another.
            csnv.AddVisitingMethod<IFunctionDeclaration>(t => new IterationControlVisitor(t, DiagnosticTarget).Run());
            csnv.AddVisitingMethod<IProgramDeclaration>(t => new IterationControlVisitor(t, DiagnosticTarget).Run());
            csnv.AddVisitingMethod<IFunctionBlockDeclaration>(t => new IterationControlVisitor(t, DiagnosticTarget).Run());
            csnv.AddVisitingMethod<IMethodDeclaration>(t => new IterationControlVisitor(t, DiagnosticTarget).Run());
        }

        /// <summary>
        /// A reference type, so increments made in an outer Visit call are seen by nested calls. A
        /// plain int argument would be copied on each call and lose the change.
        /// </summary>
        private sealed class NestedLoopCounter
        {
            public int Count { get; set; }
        }

        private sealed class IterationControlVisitor : SemanticNodeVisitorBase<NestedLoopCounter>
        {
            private IPouDeclaration PouItem { get; }
            private ISemanticDiagnosticTarget DiagnosticTarget { get; }

            public IterationControlVisitor(IPouDeclaration pouItem, ISemanticDiagnosticTarget diagnosticTarget)
            {
                PouItem = pouItem;
                DiagnosticTarget = diagnosticTarget;
            }

            public void Run()
            {
                var nestedLoopCounter = new NestedLoopCounter();
                // The counter starts at zero because the top-level instructions of a declaration
                // are outside any loop.
                Visit(PouItem.Instructions, nestedLoopCounter);
            }

            public override void Visit(ISemanticForStatement forStatement, NestedLoopCounter nestedLoopCounter)
            {
                // The increment comes before base.Visit so jumps in the body see a depth of at
                // least 1. The decrement after it restores the depth for statements that follow
                // the loop. For a WHILE inside a FOR, the count is 2 inside the WHILE, 1 after it,
                // and 0 after the FOR.
                nestedLoopCounter.Count++;
                base.Visit(forStatement, nestedLoopCounter);
                nestedLoopCounter.Count--;
            }

            public override void Visit(ISemanticWhileStatement whileStatement, NestedLoopCounter nestedLoopCounter)
            {
                // Same pattern as for FOR, so a WHILE body counts as loop context.
                nestedLoopCounter.Count++;
                base.Visit(whileStatement, nestedLoopCounter);
                nestedLoopCounter.Count--;
            }

            public override void Visit(ISemanticRepeatStatement repeatStatement, NestedLoopCounter nestedLoopCounter)
            {
                // Same pattern as for FOR, so a REPEAT body counts as loop context.
                nestedLoopCounter.Count++;
                base.Visit(repeatStatement, nestedLoopCounter);
                nestedLoopCounter.Count--;
            }

            public override void Visit(ISemanticContinueInstruction instruction, NestedLoopCounter nestedLoopCounter)
            {
                // CONTINUE and EXIT share one check, and both only need some enclosing loop at any
                // depth.
                CheckAndReportJumpStatement(instruction, nestedLoopCounter);
            }

            public override void Visit(ISemanticExitInstruction instruction, NestedLoopCounter nestedLoopCounter)
            {
                CheckAndReportJumpStatement(instruction, nestedLoopCounter);
            }

            private void CheckAndReportJumpStatement(ISemanticInstruction instruction, NestedLoopCounter nestedLoopCounter)
            {
                // Any depth of 1 or more is accepted. The message quotes the instruction's own
                // text taken from its location.
                if (nestedLoopCounter.Count < 1)
                {
                    DiagnosticTarget.ReportError(instruction.Location, DiagnosticCodes.UnresolvedJump, $"Jump statement '{instruction.Location.GetText()}' without target.");
                }
            }
        }
    }
}
