using System;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    internal static partial class ThisQualifier
    {
        public static ISemanticTree Qualify(ISemanticTree semanticTree)
        {
            var visitor = new ThisQualifierVisitor();
            semanticTree.GetRoot().Accept(visitor, default);

            return semanticTree;
        }

        private sealed class ThisQualifierVisitor : SemanticNodeVisitorBase<BuilderData>
        {
            public override void Visit(IConfigurationDeclaration configurationDeclaration, BuilderData data)
            {
                // Do not recurse into nested components
            }

            public override void Visit(IProgramDeclaration programDeclaration, BuilderData data)
            {
                // Do not recurse into nested components
            }

            public override void Visit(IFunctionDeclaration functionDeclaration, BuilderData data)
            {
                // Do not recurse into nested components
            }

            public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, BuilderData data)
            {
                functionBlockDeclaration.Instructions
                    .Accept(this, new BuilderData(
                        functionBlockDeclaration.Type.This,
                        variable => functionBlockDeclaration.FunctionBlockType.Fields.Any(f =>
                            StringComparer.OrdinalIgnoreCase.Equals(f.Name, variable.Name))));
            }

            public override void Visit(IClassDeclaration classDeclaration, BuilderData data)
            {
                var allExtendedTypes = classDeclaration.GetAllExtendedTypes().Select(a => a.Type)
                    .OfType<IClassDeclaration>();
                foreach (var method in classDeclaration.Methods)
                {
                    method.Instructions
                        .Accept(this, new BuilderData(method.Type.This,
                            field => classDeclaration.Fields.Contains(field) ||
                                     allExtendedTypes.Any(s => s.Fields.Contains(field))));
                }
            }

            public override void Visit(ISemanticBinaryExpression binExpr, BuilderData data)
            {
                binExpr.Left.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticBinaryExpression)binExpr).Left = Qualify(a, binExpr.Left);
                    }));
                binExpr.Right.Accept(
                    this,
                    data.WithSetter(b =>
                    {
                        ((SemanticBinaryExpression)binExpr).Right = Qualify(b, binExpr.Right);
                    }));
            }

            public override void Visit(ISemanticUnaryExpression unaryExpression, BuilderData data)
            {
                unaryExpression.Operand.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticUnaryExpression)unaryExpression).Operand = Qualify(a, unaryExpression.Operand);
                    }));
            }

            public override void Visit(ISemanticArrayAccessExpression arrayAccessExpression, BuilderData data)
            {
                var arrayAccess = (SemanticArrayAccessExpression)arrayAccessExpression;
                arrayAccess.Lhs.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        arrayAccess.Lhs = Qualify(a, arrayAccess.Lhs);
                    }));

                var indices = new ISemanticExpression[arrayAccess.Indices.Count];
                for (int i = 0; i < arrayAccess.Indices.Count; i++)
                {
                    var originalIndex = arrayAccess.Indices[i];
                    indices[i] = originalIndex;
                    originalIndex.Accept(
                        this,
                        data.WithSetter(b =>
                        {
                            indices[i] = Qualify(b, indices[i]);
                        }));
                }

                arrayAccess.Indices = indices;
            }

            public override void Visit(ISemanticCallExpression call, BuilderData data)
            {
                call.Callee.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticCallExpression)call).Callee = Qualify(a, call.Callee);
                    }));

                call.ParameterList.Accept(this, data);
            }

            public override void Visit(ISemanticParameterList parameterList, BuilderData data)
            {
                base.Visit(parameterList, new BuilderData(data.This, data.NeedsQualifying));
            }

            public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, BuilderData data)
            {
                if (memberAccessExpression.Lhs is ISemanticIdentifierAccess lhs &&
                    lhs.AccessedSymbol.Declaration.Equals(data.This))
                {
                    memberAccessExpression.Member.Accept(this, data.WithSetter(e => { }));
                    return;
                }

                var memberAccess = memberAccessExpression.Member;
                memberAccessExpression.Lhs.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        var memberAccessNode = (SemanticMemberAccessExpression)memberAccessExpression;
                        memberAccessNode.Member = new SemanticMemberAccessExpression(memberAccessNode.Lhs, memberAccessNode.Member, memberAccessNode.Location);
                        memberAccessNode.Lhs = a;
                    }));
                memberAccess.Accept(this, data.WithForeignInstance());
            }

            public override void Visit(ISemanticIdentifierAccess identifierAccess, BuilderData data)
            {
                IDeclaration declaration = identifierAccess.AccessedSymbol.Declaration;
                if (data.This is null || data.IsForeignInstance)
                {
                    return;
                }

                if (declaration is IStorageDeclaration storage && data.NeedsQualifying(storage))
                {
                    var @this = new SemanticIdentifierAccess(new Symbol("this", Location.None)
                            { Declaration = data.This },
                        Location.None);
                    data.OnThis(@this);
                }
            }

            public override void Visit(ISemanticAssignmentInstruction assignment, BuilderData data)
            {
                assignment.Expression.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticAssignmentInstruction)assignment).Expression = Qualify(a, assignment.Expression);
                    }));
                assignment.StorageLocation.Accept(
                    this,
                    data.WithSetter(b =>
                    {
                        ((SemanticAssignmentInstruction)assignment).StorageLocation =
                            Qualify(b, assignment.StorageLocation);
                    }));
            }

            public override void Visit(ISemanticAssignmentAttemptInstruction assignmentAttempt, BuilderData data)
            {
                assignmentAttempt.Expression.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticAssignmentAttemptInstruction)assignmentAttempt).Expression =
                            Qualify(a, assignmentAttempt.Expression);
                    }));
                assignmentAttempt.StorageLocation.Accept(
                    this,
                    data.WithSetter(b =>
                    {
                        ((SemanticAssignmentAttemptInstruction)assignmentAttempt).StorageLocation =
                            Qualify(b, assignmentAttempt.StorageLocation);
                    }));
            }

            public override void Visit(ISemanticParameterAssignment paramAssignment, BuilderData data)
            {
                paramAssignment.Argument.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticParameterAssignment)paramAssignment).Argument =
                            Qualify(a, paramAssignment.Argument);
                    }));
            }

            public override void Visit(ISemanticExpressionInstruction expression, BuilderData data)
            {
                expression.Expression.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticExpressionInstruction)expression).Expression =
                            Qualify(a, expression.Expression);
                    }));
            }

            public override void Visit(ISemanticForStatement forStatement, BuilderData data)
            {
                forStatement.InitialValueAssignment.Accept(this, data);
                forStatement.FinalValueExpression.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticForStatement)forStatement).FinalValueExpression =
                            Qualify(a, forStatement.FinalValueExpression);
                    }));
                forStatement.IncrementExpression?.Accept(
                    this,
                    data.WithSetter(b =>
                    {
                        ((SemanticForStatement)forStatement).IncrementExpression =
                            Qualify(b, forStatement.IncrementExpression);
                    }));
                forStatement.Instructions.Accept(this, data);
            }

            public override void Visit(ISemanticSubrange subrange, BuilderData data)
            {
                subrange.Lower.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticSubrange)subrange).Lower = Qualify(a, subrange.Lower);
                    }));
                subrange.Upper?.Accept(
                    this,
                    data.WithSetter(b =>
                    {
                        ((SemanticSubrange)subrange).Upper = Qualify(b, subrange.Upper);
                    }));
            }

            public override void Visit(ISemanticCaseStatement caseStatement, BuilderData data)
            {
                caseStatement.CaseSelector.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((SemanticCaseStatement)caseStatement).CaseSelector = Qualify(a, caseStatement.CaseSelector);
                    }));
                foreach (var selection in caseStatement.CaseSelections)
                {
                    selection.Accept(this, data);
                }

                caseStatement.ElseInstructionList?.Accept(this, data);
            }

            public override void Visit(IConditionalInstructionList condInstrList, BuilderData data)
            {
                condInstrList.Condition.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        switch (condInstrList)
                        {
                            case SemanticRepeatStatement repeatStatement:
                                repeatStatement.Condition = Qualify(a, condInstrList.Condition);
                                break;
                            case SemanticIfConditionalStatement ifConditionalStatement:
                                ifConditionalStatement.Condition = Qualify(a, condInstrList.Condition);
                                break;
                            case SemanticWhileStatement whileStatement:
                                whileStatement.Condition = Qualify(a, condInstrList.Condition);
                                break;
                            case ConditionalInstructionList conditionalInstructionList:
                                conditionalInstructionList.Condition = Qualify(a, condInstrList.Condition);
                                break;
                            default:
                                throw new ArgumentException("Invalid type of conditional instruction list.");
                        }
                    }));
                condInstrList.Instructions.Accept(this, data);
            }

            public override void Visit(IPartialAccessExpression partialAccessExpression, BuilderData data)
            {
                partialAccessExpression.Expression.Accept(
                    this,
                    data.WithSetter(a =>
                    {
                        ((PartialAccessExpression)partialAccessExpression).Expression =
                            Qualify(a, partialAccessExpression.Expression);
                    }));
            }

            [NotNull]
            private static ISemanticMemberAccessExpression Qualify(
                [NotNull] ISemanticExpression @this,
                [NotNull] ISemanticExpression expression)
            {
                return new SemanticMemberAccessExpression(@this, expression, expression.Location);
            }
        }

        private
#if !BRIDGE
            readonly
#endif
            partial struct BuilderData
        {
            [NotNull]
            public Action<ISemanticExpression> OnThis { get; }

            [CanBeNull]
            public Predicate<IStorageDeclaration> NeedsQualifying { get; }

            [CanBeNull]
            public IVariableDeclaration This { get; }

            public bool IsForeignInstance { get; }

            public BuilderData WithForeignInstance()
            {
                return new BuilderData(This, true, OnThis, NeedsQualifying);
            }

            public BuilderData WithSetter(
                [NotNull]
                Action<ISemanticExpression> setter)
            {
                return new BuilderData(This, IsForeignInstance, setter, NeedsQualifying);
            }
        }
    }
}
