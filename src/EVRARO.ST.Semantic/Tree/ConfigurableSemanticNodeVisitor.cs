/*
 * Dispatches semantic-tree visits to callbacks that callers register per node interface, so a pass
 * can react to chosen node kinds without writing its own visitor subclass. AddVisitingMethod files
 * each callback under its type argument, and every Visit override first runs the callbacks filed
 * under its own parameter type and then hands the node to the base visitor. Lookup matches the
 * override's parameter type exactly. A callback registered for ISemanticNode, a concrete node
 * class or a narrower interface that has no override here is never called. Callbacks should be
 * registered before the visit starts, because they share the one dictionary.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;

namespace EVRARO.ST.Semantic.Tree {
	internal sealed class ConfigurableSemanticNodeVisitor : SemanticNodeVisitorBase<object> {
		/// <summary>
		/// Maps each node interface to its callbacks in registration order. Every entry under key K
		/// holds Action&lt;K&gt; objects, and CallVisitingMethods relies on that when it casts them
		/// back.
		/// </summary>
		private readonly IDictionary<Type, List<object>> type2VisitingFunctions;

		public ConfigurableSemanticNodeVisitor() {
			type2VisitingFunctions = new Dictionary<Type, List<object>>();
		}

		/// <summary>
		/// Registers a callback to visit a semantic node.
		/// </summary>
		/// <typeparam name="T">The type of the node that we want to visit.</typeparam>
		/// <param name="callback">The method you want to be called when visiting a node of type T.</param>
		public void AddVisitingMethod<T>(Action<T> callback)
			where T : ISemanticNode {
			// The first registration for a type creates its list. Later ones append to it, so
			// registering the same delegate twice makes it run twice per node.
			if (!type2VisitingFunctions.TryGetValue(typeof(T), out var methodsAssociatedToTheActualType)) {
				methodsAssociatedToTheActualType = new List<object>();
				type2VisitingFunctions.Add(typeof(T), methodsAssociatedToTheActualType);
			}

			methodsAssociatedToTheActualType.Add(callback);
		}

		/// <summary>
		/// T is inferred from the static type of the argument at each call site, not from the
		/// node's runtime type. For example, Visit(IFunctionDeclaration) looks up
		/// typeof(IFunctionDeclaration).
		/// </summary>
		private void CallVisitingMethods<T>(T semanticNode) {
			// If nothing is registered for this type, the method returns without doing any work.
			if (!type2VisitingFunctions.TryGetValue(typeof(T), out var visitingMethods) ||
			    visitingMethods.Count == 0) {
				return;
			}

			// Callbacks run in the order they were added. If a callback registers another callback
			// for the same type while this loop runs, the List being enumerated changes and List
			// throws InvalidOperationException.
			foreach (var visitingMethod in visitingMethods) {
				((Action<T>)visitingMethod).Invoke(semanticNode);
			}
		}

		/// <summary>
		/// Each override follows the same order: the node's callbacks run first, then base.Visit
		/// handles the node. Callbacks on a node therefore fire before callbacks on any nodes the
		/// base visitor goes on to reach from it.
		/// </summary>
		public override void Visit(IPartialSemanticTree partialSemanticTree, object data) {
			CallVisitingMethods(partialSemanticTree);
			base.Visit(partialSemanticTree, data);
		}

		/// <summary>
		/// With a callback added through AddVisitingMethod&lt;IConfigurationDeclaration&gt;, it
		/// fires here once for each configuration declaration visited.
		/// </summary>
		public override void Visit(IConfigurationDeclaration configurationDeclaration, object data) {
			CallVisitingMethods(configurationDeclaration);
			base.Visit(configurationDeclaration, data);
		}

		public override void Visit(ITaskConfigurationDeclaration taskConfigurationDeclaration, object data) {
			CallVisitingMethods(taskConfigurationDeclaration);
			base.Visit(taskConfigurationDeclaration, data);
		}

		public override void Visit(ITaskDeclaration taskDeclaration, object data) {
			CallVisitingMethods(taskDeclaration);
			base.Visit(taskDeclaration, data);
		}

		public override void Visit(IProgramConfigurationDeclaration programConfigurationDeclaration,
			object data) {
			CallVisitingMethods(programConfigurationDeclaration);
			base.Visit(programConfigurationDeclaration, data);
		}

		public override void Visit(INamespaceDeclaration namespaceDeclaration, object data) {
			CallVisitingMethods(namespaceDeclaration);
			base.Visit(namespaceDeclaration, data);
		}

		public override void Visit(IProgramDeclaration programDeclaration, object data) {
			CallVisitingMethods(programDeclaration);
			base.Visit(programDeclaration, data);
		}

		public override void Visit(IClassDeclaration classDeclaration, object data) {
			CallVisitingMethods(classDeclaration);
			base.Visit(classDeclaration, data);
		}

		public override void Visit(IInterfaceDeclaration interfaceDeclaration, object data) {
			CallVisitingMethods(interfaceDeclaration);
			base.Visit(interfaceDeclaration, data);
		}

		/// <summary>
		/// Only callbacks registered exactly as AddVisitingMethod&lt;IFunctionDeclaration&gt; fire
		/// here. Callbacks registered under a base interface of IFunctionDeclaration are not run
		/// for this node.
		/// </summary>
		public override void Visit(IFunctionDeclaration functionDeclaration, object data) {
			CallVisitingMethods(functionDeclaration);
			base.Visit(functionDeclaration, data);
		}

		public override void Visit(IFunctionBlockDeclaration functionBlockDeclaration, object data) {
			CallVisitingMethods(functionBlockDeclaration);
			base.Visit(functionBlockDeclaration, data);
		}

		public override void Visit(IMethodDeclaration methodDeclaration, object data) {
			CallVisitingMethods(methodDeclaration);
			base.Visit(methodDeclaration, data);
		}

		public override void Visit(IMethodPrototypeDeclaration methodPrototypeDeclaration, object data) {
			CallVisitingMethods(methodPrototypeDeclaration);
			base.Visit(methodPrototypeDeclaration, data);
		}

		public override void Visit(IStructuredTypeDeclaration structuredTypeDeclaration, object data) {
			CallVisitingMethods(structuredTypeDeclaration);
			base.Visit(structuredTypeDeclaration, data);
		}

		public override void Visit(IArrayTypeDeclaration arrayTypeDeclaration, object data) {
			CallVisitingMethods(arrayTypeDeclaration);
			base.Visit(arrayTypeDeclaration, data);
		}

		public override void Visit(IEnumTypeDeclaration enumTypeDeclaration, object data) {
			CallVisitingMethods(enumTypeDeclaration);
			base.Visit(enumTypeDeclaration, data);
		}

		public override void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, object data) {
			CallVisitingMethods(namedValueTypeDeclaration);
			base.Visit(namedValueTypeDeclaration, data);
		}

		public override void Visit(IEnumValueDeclaration enumValueDeclaration, object data) {
			CallVisitingMethods(enumValueDeclaration);
			base.Visit(enumValueDeclaration, data);
		}

		public override void Visit(INamedValueDeclaration namedValueDeclaration, object data) {
			CallVisitingMethods(namedValueDeclaration);
			base.Visit(namedValueDeclaration, data);
		}

		public override void Visit(IReferenceTypeDeclaration referenceTypeDeclaration, object data) {
			CallVisitingMethods(referenceTypeDeclaration);
			base.Visit(referenceTypeDeclaration, data);
		}

		/// <summary>
		/// Dimensions are visited as nodes of their own, so IDimension callbacks fire separately
		/// from the array type declaration that holds them.
		/// </summary>
		public override void Visit(IDimension dimension, object data) {
			CallVisitingMethods(dimension);
			base.Visit(dimension, data);
		}

		public override void Visit(IFieldDeclaration fieldDeclaration, object data) {
			CallVisitingMethods(fieldDeclaration);
			base.Visit(fieldDeclaration, data);
		}

		public override void Visit(IVariableDeclaration variableDeclaration, object data) {
			CallVisitingMethods(variableDeclaration);
			base.Visit(variableDeclaration, data);
		}

		/// <summary>
		/// Constant expressions are reported here before the base visitor handles the node.
		/// </summary>
		public override void Visit(ISemanticConstantExpression constExpr, object data) {
			CallVisitingMethods(constExpr);
			base.Visit(constExpr, data);
		}

		public override void Visit(ISemanticIfConditionalStatement condStatement, object data) {
			CallVisitingMethods(condStatement);
			base.Visit(condStatement, data);
		}

		public override void Visit(ISemanticCaseStatement caseStatement, object data) {
			CallVisitingMethods(caseStatement);
			base.Visit(caseStatement, data);
		}

		public override void Visit(ISemanticCaseSelection caseSelection, object data) {
			CallVisitingMethods(caseSelection);
			base.Visit(caseSelection, data);
		}

		public override void Visit(IConditionalInstructionList condInstrList, object data) {
			CallVisitingMethods(condInstrList);
			base.Visit(condInstrList, data);
		}

		public override void Visit(ISemanticBinaryExpression binExpr, object data) {
			CallVisitingMethods(binExpr);
			base.Visit(binExpr, data);
		}

		/// <summary>
		/// For nameof, callbacks on the unary expression itself still fire, but its operand is
		/// never passed to the base visitor. Identifier-access callbacks are therefore not raised
		/// for the name inside nameof.
		/// </summary>
		public override void Visit(ISemanticUnaryExpression unaryExpression, object data) {
			CallVisitingMethods(unaryExpression);
			if (unaryExpression.Kind != SemanticUnaryExpressionKind.NameOf) {
				// Naturally, we don't want the nameof function's identifier argument to be visited.
				base.Visit(unaryExpression, data);
			}
		}

		public override void Visit(ISemanticIdentifierAccess identifierAccess, object data) {
			CallVisitingMethods(identifierAccess);
			base.Visit(identifierAccess, data);
		}

		public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, object data) {
			CallVisitingMethods(memberAccessExpression);
			base.Visit(memberAccessExpression, data);
		}

		public override void Visit(ISemanticArrayAccessExpression arrayAccessExpression, object data) {
			CallVisitingMethods(arrayAccessExpression);
			base.Visit(arrayAccessExpression, data);
		}

		public override void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, object data) {
			CallVisitingMethods(qualifiedEnumAccess);
			base.Visit(qualifiedEnumAccess, data);
		}

		/// <summary>
		/// Instruction lists get their callbacks before the base visitor handles the list itself.
		/// </summary>
		public override void Visit(ISemanticInstructionList instrList, object data) {
			CallVisitingMethods(instrList);
			base.Visit(instrList, data);
		}

		public override void Visit(ISemanticAssignmentInstruction assignment, object data) {
			CallVisitingMethods(assignment);
			base.Visit(assignment, data);
		}

		/// <summary>
		/// Unsafe assignments have their own key. Callbacks registered for
		/// ISemanticAssignmentInstruction do not fire for them here.
		/// </summary>
		public override void Visit(ISemanticUnsafeAssignmentInstruction unsafeAssignment, object data) {
			CallVisitingMethods(unsafeAssignment);
			base.Visit(unsafeAssignment, data);
		}

		public override void Visit(ISemanticAssignmentAttemptInstruction assignmentAttempt, object data) {
			CallVisitingMethods(assignmentAttempt);
			base.Visit(assignmentAttempt, data);
		}

		public override void Visit(ISemanticParameterAssignment paramAssignment, object data) {
			CallVisitingMethods(paramAssignment);
			base.Visit(paramAssignment, data);
		}

		public override void Visit(ISemanticParameterList paramList, object data) {
			CallVisitingMethods(paramList);
			base.Visit(paramList, data);
		}

		public override void Visit(ISemanticExpressionInstruction expression, object data) {
			CallVisitingMethods(expression);
			base.Visit(expression, data);
		}

		/// <summary>
		/// Call-expression callbacks fire before the base visitor handles the call.
		/// </summary>
		public override void Visit(ISemanticCallExpression call, object data) {
			CallVisitingMethods(call);
			base.Visit(call, data);
		}

		public override void Visit(ISemanticForStatement forStatement, object data) {
			CallVisitingMethods(forStatement);
			base.Visit(forStatement, data);
		}

		public override void Visit(ISemanticWhileStatement whileStatement, object data) {
			CallVisitingMethods(whileStatement);
			base.Visit(whileStatement, data);
		}

		public override void Visit(ISemanticRepeatStatement repeatStatement, object data) {
			CallVisitingMethods(repeatStatement);
			base.Visit(repeatStatement, data);
		}

		public override void Visit(ISemanticContinueInstruction continueInstruction, object data) {
			CallVisitingMethods(continueInstruction);
			base.Visit(continueInstruction, data);
		}

		public override void Visit(ISemanticExitInstruction exitInstruction, object data) {
			CallVisitingMethods(exitInstruction);
			base.Visit(exitInstruction, data);
		}

		public override void Visit(ISemanticAsmStatement asmStatement, object data) {
			CallVisitingMethods(asmStatement);
			base.Visit(asmStatement, data);
		}

		/// <summary>
		/// Lookup is keyed on ISymbol, so a callback registered for a more specific symbol
		/// interface is not called from this override.
		/// </summary>
		public override void Visit(ISymbol symbol, object data) {
			CallVisitingMethods(symbol);
			base.Visit(symbol, data);
		}

		public override void Visit(IPragma pragma, object data) {
			CallVisitingMethods(pragma);
			base.Visit(pragma, data);
		}

		public override void Visit(ISemanticInitializerExpression initializerExpression, object data) {
			CallVisitingMethods(initializerExpression);
			base.Visit(initializerExpression, data);
		}

		/// <summary>
		/// Array initializers have their own key. Callbacks registered for
		/// ISemanticInitializerExpression do not fire for them.
		/// </summary>
		public override void Visit(ISemanticArrayInitializer arrayInitializer, object data) {
			CallVisitingMethods(arrayInitializer);
			base.Visit(arrayInitializer, data);
		}

		public override void Visit(ISemanticTypeAccess semanticTypeAccess, object data) {
			CallVisitingMethods(semanticTypeAccess);
			base.Visit(semanticTypeAccess, data);
		}

		/// <summary>
		/// Partial access expressions follow the same order: callbacks first, then the base
		/// visitor.
		/// </summary>
		public override void Visit(IPartialAccessExpression partialAccessExpression, object data) {
			CallVisitingMethods(partialAccessExpression);
			base.Visit(partialAccessExpression, data);
		}
	}
}
