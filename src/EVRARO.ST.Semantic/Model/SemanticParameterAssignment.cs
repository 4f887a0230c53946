/*
 * Node for one parameter assignment in a call, linking a parameter symbol to an argument
 * expression through an assignment operator. The arrow operator marks an output assignment. Each
 * time Parameter is set, ParameterExpression is rebuilt as an identifier access to that symbol, so
 * the two always agree.
 */
using System.Collections.Generic;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticParameterAssignment : SemanticNode, ISemanticParameterAssignment
    {
        public SemanticParameterAssignment(
            AssignOperator @operator,
            [NotNull] Symbols.ISymbol parameter,
            [NotNull] ISemanticExpression argument,
            [NotNull] Location location)
            : base(location)
        {
            Operator = @operator;
            // Assigned through the property rather than the field, so ParameterExpression is built
            // during construction as well.
            Parameter = parameter;
            Argument = argument;
        }

        public AssignOperator Operator { get; set; }

        [NotNull]
        private Symbols.ISymbol parameter;

        [NotNull]
        public Symbols.ISymbol Parameter
        {
            get => parameter;
            set
            {
                parameter = value;
                // Rebuilt on every set and placed at the parameter's own location; a null value
                // fails here when its Location is read.
                ParameterExpression = new SemanticIdentifierAccess(parameter, parameter.Location, false);
            }
        }

        public ISemanticExpression ParameterExpression { get; private set; }

        [NotNull]
        public ISemanticExpression Argument { get; set; }

        /// <summary>
        /// True only for the Arrow operator; any other operator counts as an input assignment.
        /// </summary>
        public bool IsOutputAssignment => Operator == AssignOperator.Arrow;

        /// <inheritdoc />
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The children are the parameter symbol itself, not ParameterExpression, followed
                // by the argument.
                yield return Parameter;
                yield return Argument;
            }
        }

        /// <inheritdoc />
        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);
    }
}
