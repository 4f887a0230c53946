/*
 * Walks the whole semantic tree from its root. For each call written with positional (non-formal)
 * parameters, it binds every argument in order to the callee's declared parameter, giving it a
 * symbol and an assignment operator.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
namespace EVRARO.ST.Semantic.Builders
{
    internal class InformalCallLinker : SemanticNodeVisitorBase<object>
    {
        public override void Visit(ISemanticCallExpression call, object data)
        {
            // When the callee's type is not callable, the method returns before base.Visit, so
            // nested calls inside that call's arguments are not visited either.
            if (!(call.Callee.Type is ICallableTypeDeclaration callableType))
            {
                return;
            }

            if (!call.ParameterList.IsFormal)
            {
                LinkFormalParameters(call, callableType);
            }

            base.Visit(call, data);
        }

        private static void LinkFormalParameters(ISemanticCallExpression call, ICallableTypeDeclaration callableType)
        {
            IReadOnlyList<IVariableDeclaration> parameters = callableType.Parameters;
            var parameterIndex = 0;
            foreach (SemanticParameterAssignment parameterAssignment in call.ParameterList)
            {
                // Surplus arguments stay unbound. For example, three arguments to a callee with
                // two parameters bind only the first two.
                if (parameterIndex >= parameters.Count)
                {
                    return;
                }

                IVariableDeclaration parameterDeclaration = parameters[parameterIndex];
                // The symbol is created with no source location and already points at the
                // parameter declaration.
                var symbol = new Symbol(parameterDeclaration.Name, Location.None) {Declaration = parameterDeclaration};
                parameterAssignment.Parameter = symbol;
                // Output parameters get the arrow operator, and every other section gets the plain
                // assignment operator.
                parameterAssignment.Operator = parameterDeclaration.Section == Section.Output ? AssignOperator.Arrow : AssignOperator.Assign;

                parameterIndex += 1;
            }
        }

        public void Link(ISemanticTree semanticTree)
        {
            semanticTree.GetRoot().Accept(this, null);
        }
    }
}
