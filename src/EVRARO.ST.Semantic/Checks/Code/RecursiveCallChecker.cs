/*
 * Reports recursion in function, function block and method declarations by walking each body's
 * call graph from that declaration. For every defined declaration, a fresh CallVisitor pushes the
 * declaration onto a stack and visits its instructions. On each call, it descends into the
 * callee's instructions and keeps the stack equal to the current call path. An error is reported
 * when a call reaches the declaration at the bottom of the stack.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Creates an error for every recursive call.
    /// <br/>
    /// Currently, it really checks recursion only in POU declarations. It can be tested for POU
    /// calls in any body - expression or instruction body.
    /// </summary>
    internal sealed class RecursiveCallChecker : ISemanticChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public RecursiveCallChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            // Each lambda starts an independent walk rooted at the visited declaration, so a cycle
            // is reported once for each declaration on it that is visited.
            csnv.AddVisitingMethod<IFunctionDeclaration>(t =>
                {
                    if (t.Symbol.IsDefined)
                    {
                        new CallVisitor(DiagnosticTarget).Run(t);
                    }
                }
            );
            csnv.AddVisitingMethod<IFunctionBlockDeclaration>(t =>
                {
                    if (t.Symbol.IsDefined)
                    {
                        new CallVisitor(DiagnosticTarget).Run(t);
                    }
                }
            );
            csnv.AddVisitingMethod<IMethodDeclaration>(t =>
                {
                    if (t.Symbol.IsDefined)
                    {
                        new CallVisitor(DiagnosticTarget).Run(t);
                    }
                }
            );
        }

        /// <summary>
        /// Holds the call path from the root declaration (bottom) to the declaration whose body is
        /// being walked (top).
        /// </summary>
        private sealed class DeclarationStackData
        {
            public Stack<IPouDeclaration> Stack { get; }

            public DeclarationStackData(Stack<IPouDeclaration> stack)
            {
                Stack = stack;
            }
        }

        private sealed class CallVisitor : SemanticNodeVisitorBase<DeclarationStackData>
        {
            [NotNull]
            private ISemanticDiagnosticTarget DiagnosticTarget { get; }

            public CallVisitor([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
            {
                DiagnosticTarget = diagnosticTarget;
            }

            public void Run([NotNull] IPouDeclaration pou)
            {
                DeclarationStackData data = new DeclarationStackData(new Stack<IPouDeclaration>());
                data.Stack.Push(pou);

                Run(pou, data);
            }

            private void Run([NotNull] IPouDeclaration pou, [NotNull] DeclarationStackData data)
            {
                Visit(pou.Instructions, data);
            }

            public override void Visit(ISemanticCallExpression call, [NotNull] DeclarationStackData data)
            {
                if (!(call.Callee.Type is ICallableTypeDeclaration declaration))
                {
                    return;
                }

                if (call.IsSuperCall)
                {
                    return;
                }

                // A callee already on the path is not entered again, which stops the walk on any
                // cycle. Cycles that do not pass through the root are only cut off here; they are
                // reported when their own declaration is the root.
                if (data.Stack.Contains(declaration.PouDeclaration))
                {
                    // Stack enumerates from top to bottom, so Last() is the root declaration.
                    IDeclaration last = data.Stack.Last();
                    if (last.Equals(declaration.PouDeclaration))
                    {
                        // Reverse lists the path root-first and Skip drops the root. For example,
                        // if A calls B and B calls A, the stack is [B, A] and the message is "'A'
                        // is recursive via 'B'". If A calls itself directly, the stack is [A] and
                        // the message is "'A' is recursive via 'A'".
                        string cycle = data.Stack.Count > 1
                                           ? string.Join(", ", data.Stack.Reverse().Skip(1).Select(s => s.Name))
                                           : string.Join(", ", data.Stack.Reverse().Select(s => s.Name));

                        DiagnosticTarget.ReportError(declaration.Symbol.Location, DiagnosticCodes.Recursive,
                                                     $"'{last.Name}' is recursive via '{cycle}'.");
                    }
                }
                else
                {
                    // The Pop restores the path, so sibling calls in the same body are checked
                    // against the caller's path only.
                    data.Stack.Push(declaration.PouDeclaration);
                    Run(declaration.PouDeclaration, data);
                    data.Stack.Pop();
                }

                // Arguments are visited in every case, including after a reported cycle, so calls
                // nested inside argument expressions are traced too.
                VisitCallArguments(call.ParameterList, data);
            }

            private void VisitCallArguments(ISemanticParameterList callParameterList, DeclarationStackData data)
            {
                foreach (ISemanticParameterAssignment argument in callParameterList)
                {
                    argument.Argument.Accept(this, data);
                }
            }
        }
    }
}
