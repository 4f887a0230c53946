/*
 * Provides a base visitor for the semantic tree in which every Visit overload fails with a
 * SemanticNotSupportedException, so a derived visitor only overrides the node kinds it handles and
 * any other node it meets ends the walk with an error naming that node's type and location. Each
 * overload hands its node to the protected BuildException, which formats the message and throws it
 * itself. The TContext argument is passed to every overload but never read here, so state carried
 * through a walk belongs to subclasses. No fields exist, so one instance holds no state between
 * calls.
 */
using System;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;

namespace EVRARO.ST.Semantic.Tree
{
    /// <summary>Visitor for one instance of the semantic tree that does not support any node visit.</summary>
    internal class SemanticNodeVisitorNotSupported<TContext> : ISemanticNodeVisitor<TContext>
    {
        #region Methods: protected

        /// <summary>
        /// Throws rather than returns: the SemanticNotSupportedException is raised inside this
        /// method, so callers written as "throw BuildException(node)" never reach their own throw.
        /// An override that returns an exception instead of throwing would change that, because the
        /// caller's throw would then raise the returned value. A null node fails with a
        /// NullReferenceException on node.Location before the message is built.
        /// </summary>
        protected virtual Exception BuildException<T>(T node) where T : ISemanticNode
        {
            // T is inferred from the static type of the argument at the call site, so the message
            // names the interface, not the runtime class. For example, Visit(IProgramDeclaration,
            // ...) gives "The type of semantic node IProgramDeclaration is not supported at "
            // followed by whatever the location's debugger display returns.
            throw new SemanticNotSupportedException(
                $"The type of semantic node {typeof(T).Name} is not supported at {node.Location.GetDebuggerDisplay()}.");
        }

        #endregion

        #region Implementation of ISemanticNodeVisitor<TContext>

        /// <summary>
        /// The partial tree is the outermost node kind here, so a subclass that walks a whole tree
        /// must override at least this overload or the walk stops at once.
        /// </summary>
        public virtual void Visit(IPartialSemanticTree partialSemanticTree, TContext data)
        {
            throw BuildException(partialSemanticTree);
        }

        /// <summary>
        /// The configuration, task and program configuration overloads fail independently, so
        /// overriding the configuration overload does not let its children through unless they are
        /// overridden too.
        /// </summary>
        public virtual void Visit(IConfigurationDeclaration configurationDeclaration, TContext data)
        {
            throw BuildException(configurationDeclaration);
        }

        public virtual void Visit(ITaskConfigurationDeclaration taskConfigurationDeclaration, TContext data)
        {
            throw BuildException(taskConfigurationDeclaration);
        }

        public virtual void Visit(ITaskDeclaration taskDeclaration, TContext data)
        {
            throw BuildException(taskDeclaration);
        }

        public virtual void Visit(IProgramConfigurationDeclaration programConfigurationDeclaration, TContext data)
        {
            throw BuildException(programConfigurationDeclaration);
        }

        public virtual void Visit(INamespaceDeclaration namespaceDeclaration, TContext data)
        {
            throw BuildException(namespaceDeclaration);
        }

        /// <summary>
        /// Program, class, interface, function, function block and method declarations each have
        /// their own overload, so support for one kind of unit says nothing about the others.
        /// </summary>
        public virtual void Visit(IProgramDeclaration programDeclaration, TContext data)
        {
            throw BuildException(programDeclaration);
        }

        public virtual void Visit(IClassDeclaration classDeclaration, TContext data)
        {
            throw BuildException(classDeclaration);
        }

        public virtual void Visit(IInterfaceDeclaration interfaceDeclaration, TContext data)
        {
            throw BuildException(interfaceDeclaration);
        }

        public virtual void Visit(IFunctionDeclaration functionDeclaration, TContext data)
        {
            throw BuildException(functionDeclaration);
        }

        public virtual void Visit(IFunctionBlockDeclaration functionBlockDeclaration, TContext data)
        {
            throw BuildException(functionBlockDeclaration);
        }

        public virtual void Visit(IMethodDeclaration methodDeclaration, TContext data)
        {
            throw BuildException(methodDeclaration);
        }

        public virtual void Visit(IMethodPrototypeDeclaration methodPrototypeDeclaration, TContext data)
        {
            throw BuildException(methodPrototypeDeclaration);
        }

        /// <summary>
        /// Type declaration overloads (structured, array, enum, reference, string, scalar and named
        /// value types) are separate from the member declarations below, so a type-only visitor
        /// still fails on fields and variables it reaches.
        /// </summary>
        public virtual void Visit(IStructuredTypeDeclaration structuredTypeDeclaration, TContext data)
        {
            throw BuildException(structuredTypeDeclaration);
        }

        public virtual void Visit(IArrayTypeDeclaration arrayTypeDeclaration, TContext data)
        {
            throw BuildException(arrayTypeDeclaration);
        }

        public virtual void Visit(IEnumTypeDeclaration enumTypeDeclaration, TContext data)
        {
            throw BuildException(enumTypeDeclaration);
        }

        public virtual void Visit(IReferenceTypeDeclaration referenceTypeDeclaration, TContext data)
        {
            throw BuildException(referenceTypeDeclaration);
        }

        public virtual void Visit(IStringTypeDeclaration stringTypeDeclaration, TContext data)
        {
            throw BuildException(stringTypeDeclaration);
        }

        /// <summary>
        /// A dimension is visited as its own node, so array type support also needs this overload
        /// if the subclass descends into the dimensions.
        /// </summary>
        public virtual void Visit(IDimension dimension, TContext data)
        {
            throw BuildException(dimension);
        }

        public virtual void Visit(IFieldDeclaration fieldDeclaration, TContext data)
        {
            throw BuildException(fieldDeclaration);
        }

        public virtual void Visit(IVariableDeclaration variableDeclaration, TContext data)
        {
            throw BuildException(variableDeclaration);
        }

        public virtual void Visit(IEnumValueDeclaration enumValueDeclaration, TContext data)
        {
            throw BuildException(enumValueDeclaration);
        }

        /// <summary>
        /// Instruction lists, single instructions, control-flow statements and parameter lists all
        /// fall through to the same failure until a subclass overrides them one by one.
        /// </summary>
        public virtual void Visit(ISemanticInstructionList instrList, TContext data)
        {
            throw BuildException(instrList);
        }

        public virtual void Visit(ISemanticAssignmentInstruction assignment, TContext data)
        {
            throw BuildException(assignment);
        }

        public virtual void Visit(ISemanticAssignmentAttemptInstruction assignmentAttempt, TContext data)
        {
            throw BuildException(assignmentAttempt);
        }

        public virtual void Visit(ISemanticParameterList paramList, TContext data)
        {
            throw BuildException(paramList);
        }

        public virtual void Visit(ISemanticParameterAssignment paramAssignment, TContext data)
        {
            throw BuildException(paramAssignment);
        }

        public virtual void Visit(ISemanticExpressionInstruction expression, TContext data)
        {
            throw BuildException(expression);
        }

        public virtual void Visit(ISemanticIfConditionalStatement condStatement, TContext data)
        {
            throw BuildException(condStatement);
        }

        public virtual void Visit(ISemanticCaseStatement caseStatement, TContext data)
        {
            throw BuildException(caseStatement);
        }

        /// <summary>
        /// Case selections and subranges are visited separately from the case statement, so
        /// overriding only the statement still throws once its selections are walked.
        /// </summary>
        public virtual void Visit(ISemanticCaseSelection caseSelection, TContext data)
        {
            throw BuildException(caseSelection);
        }

        public virtual void Visit(ISemanticSubrange subrange, TContext data)
        {
            throw BuildException(subrange);
        }

        public virtual void Visit(ISemanticForStatement forStatement, TContext data)
        {
            throw BuildException(forStatement);
        }

        public virtual void Visit(ISemanticWhileStatement whileStatement, TContext data)
        {
            throw BuildException(whileStatement);
        }

        public virtual void Visit(ISemanticRepeatStatement repeatStatement, TContext data)
        {
            throw BuildException(repeatStatement);
        }

        public virtual void Visit(ISemanticContinueInstruction continueInstruction, TContext data)
        {
            throw BuildException(continueInstruction);
        }

        public virtual void Visit(ISemanticExitInstruction exitInstruction, TContext data)
        {
            throw BuildException(exitInstruction);
        }

        public virtual void Visit(ISemanticReturnStatement returnStatement, TContext data)
        {
            throw BuildException(returnStatement);
        }

        public virtual void Visit(ISemanticAsmStatement asmStatement, TContext data)
        {
            throw BuildException(asmStatement);
        }

        public virtual void Visit(IPragma pragma, TContext data)
        {
            throw BuildException(pragma);
        }

        /// <summary>
        /// Initializer overloads (expression, array, structure and member) share no handling, so
        /// each kind met during a walk needs its own override.
        /// </summary>
        public virtual void Visit(ISemanticInitializerExpression initializerExpression, TContext data)
        {
            throw BuildException(initializerExpression);
        }

        public virtual void Visit(ISemanticArrayInitializer arrayInitializer, TContext data)
        {
            throw BuildException(arrayInitializer);
        }

        public virtual void Visit(ISemanticTypeAccess semanticTypeAccess, TContext data)
        {
            throw BuildException(semanticTypeAccess);
        }

        public virtual void Visit(ISymbol symbol, TContext data)
        {
            throw BuildException(symbol);
        }

        public virtual void Visit(IUsingDirective usingDirective, TContext data)
        {
            throw BuildException(usingDirective);
        }

        public virtual void Visit(IScalarTypeDeclaration scalarType, TContext data)
        {
            throw BuildException(scalarType);
        }

        public virtual void Visit(ISemanticStructureInitializer structureInitializer, TContext data)
        {
            throw BuildException(structureInitializer);
        }

        public virtual void Visit(ISemanticMemberInitializer memberInitializer, TContext data)
        {
            throw BuildException(memberInitializer);
        }

        public virtual void Visit(IConditionalInstructionList condInstrList, TContext data)
        {
            throw BuildException(condInstrList);
        }

        /// <summary>
        /// Expression overloads cover constants, unary and binary operators, identifier, enum,
        /// member and array accesses, calls and partial accesses; each one fails independently of
        /// the others.
        /// </summary>
        public virtual void Visit(ISemanticConstantExpression constExpr, TContext data)
        {
            throw BuildException(constExpr);
        }

        public virtual void Visit(ISemanticBinaryExpression binExpr, TContext data)
        {
            throw BuildException(binExpr);
        }

        public virtual void Visit(ISemanticUnaryExpression unaryExpression, TContext data)
        {
            throw BuildException(unaryExpression);
        }

        public virtual void Visit(ISemanticIdentifierAccess identifierAccess, TContext data)
        {
            throw BuildException(identifierAccess);
        }

        public virtual void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, TContext data)
        {
            throw BuildException(qualifiedEnumAccess);
        }

        public virtual void Visit(ISemanticMemberAccessExpression memberAccessExpression, TContext data)
        {
            throw BuildException(memberAccessExpression);
        }

        public virtual void Visit(ISemanticArrayAccessExpression arrayAccessExpression, TContext data)
        {
            throw BuildException(arrayAccessExpression);
        }

        public virtual void Visit(ISemanticCallExpression call, TContext data)
        {
            throw BuildException(call);
        }

        public virtual void Visit(IPartialAccessExpression partialAccessExpression, TContext data)
        {
            throw BuildException(partialAccessExpression);
        }

        /// <summary>
        /// Unlike the overloads above, the result of BuildException is not thrown here, so this
        /// overload fails only because the base BuildException throws on its own; with an override
        /// that returns instead, it would return normally.
        /// </summary>
        public virtual void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, TContext data)
        {
            BuildException(namedValueTypeDeclaration);
        }

        /// <summary>
        /// Behaves the same as the named value type overload: the failure comes only from
        /// BuildException throwing by itself.
        /// </summary>
        public virtual void Visit(INamedValueDeclaration namedValueDeclaration, TContext data)
        {
            BuildException(namedValueDeclaration);
        }
        
        /// <summary>
        /// The annotation marks the node as never null; a null would still reach BuildException and
        /// fail there on node.Location, and, as with the two overloads above, the exception is
        /// never thrown at this level.
        /// </summary>
        public virtual void Visit([NotNull] ISemanticUnsafeAssignmentInstruction unsafeAssignment, TContext data)
        {
            BuildException(unsafeAssignment);
        }

        #endregion
    }
}
