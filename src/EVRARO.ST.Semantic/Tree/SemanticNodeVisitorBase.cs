using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;

namespace EVRARO.ST.Semantic.Tree
{
    /// <summary>
    /// Helper visitor base class to free you from caring about traversing IST nodes.
    /// </summary>
    /// <remarks>
    /// All virtual functions are not function-specific, rather preserve generation of "child nodes" traversal code for
    /// each node group. Classes that are derived from this base class should not call its methods unless you really
    /// know what you're doing as it can produce duplicate visits.
    /// </remarks>
    /// <typeparam name="TContext">Semantic visitor context (optional)</typeparam>
    public abstract class SemanticNodeVisitorBase<TContext> : ISemanticNodeVisitor<TContext>
    {
        
        /// <inheritdoc />
        public virtual void Visit(IPartialSemanticTree partialSemanticTree, TContext data)
        {
            // A partial tree has no fixed shape, so every entry of ChildNodes is dispatched in
            // enumeration order.
            foreach (var child in partialSemanticTree.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IPragma pragma, TContext data)
        {
        }

        /// <inheritdoc />
        public virtual void Visit(ISymbol symbol, TContext data)
        {
        }

        #region Declarations

        /// <inheritdoc />
        public virtual void Visit(IConfigurationDeclaration configurationDeclaration, TContext data)
        {
            VisitDeclaration(configurationDeclaration, data);

            foreach (var variable in configurationDeclaration.Variables)
                variable.Accept(this, data);

            // Task configurations are visited before program configurations, so a task declared
            // here is reached before a program configuration refers to it through its Task
            // property below.
            foreach (var taskConfig in configurationDeclaration.TaskConfigurations)
                taskConfig.Accept(this, data);

            foreach (var progConfig in configurationDeclaration.ProgramConfigurations)
                progConfig.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ITaskConfigurationDeclaration taskConfigurationDeclaration, TContext data)
        {
            // This overload makes no VisitDeclaration call, so the task configuration's parts are
            // reached only through whatever its ChildNodes yields.
            foreach (var child in taskConfigurationDeclaration.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ITaskDeclaration taskDeclaration, TContext data)
        {
            VisitDeclaration(taskDeclaration, data);

            foreach (var child in taskDeclaration.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IProgramConfigurationDeclaration programConfigurationDeclaration, TContext data)
        {
            VisitDeclaration(programConfigurationDeclaration, data);

            // Program is dereferenced without a null check, while Task is optional and is skipped
            // when null.
            programConfigurationDeclaration.Program.Accept(this, data);
            programConfigurationDeclaration.Task?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(INamespaceDeclaration namespaceDeclaration, TContext data)
        {
            // Imports come before nested declarations, so an override that records imports in the
            // context has them before any declaration inside the namespace is visited.
            VisitDeclaration(namespaceDeclaration, data);

            foreach (var import in namespaceDeclaration.Imports)
                import.Accept(this, data);

            foreach (var decl in namespaceDeclaration.Declarations)
                decl.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(IUsingDirective usingDirective, TContext data)
        {
            // A using directive has no symbol step; only its ChildNodes are walked.
            foreach (var child in usingDirective.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IProgramDeclaration programDeclaration, TContext data)
        {
            VisitDeclaration(programDeclaration, data);

            foreach (var import in programDeclaration.Imports)
                import.Accept(this, data);

            foreach (var variable in programDeclaration.Variables)
                variable.Accept(this, data);

            programDeclaration.Instructions.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IClassDeclaration classDeclaration, TContext data)
        {
            // A class goes through VisitTypeDeclaration, which covers its symbol, base types,
            // interfaces and initializer. After that come imports, then fields, then methods.
            VisitTypeDeclaration(classDeclaration, data);

            foreach (var import in classDeclaration.Imports)
                import.Accept(this, data);

            foreach (var field in classDeclaration.Fields)
                field.Accept(this, data);

            foreach (var method in classDeclaration.Methods)
                method.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IInterfaceDeclaration interfaceDeclaration, TContext data)
        {
            // An interface visits its type-declaration parts, then imports, then methods; it has
            // no fields to walk.
            VisitTypeDeclaration(interfaceDeclaration, data);

            foreach (var import in interfaceDeclaration.Imports)
                import.Accept(this, data);

            foreach (var method in interfaceDeclaration.Methods)
                method.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IFunctionDeclaration functionDeclaration, TContext data)
        {
            // ReturnTypeAccess is optional and is skipped when null. When present, it is visited
            // before imports and variables.
            VisitDeclaration(functionDeclaration, data);

            functionDeclaration.ReturnTypeAccess?.Accept(this, data);

            foreach (var import in functionDeclaration.Imports)
                import.Accept(this, data);

            foreach (var variable in functionDeclaration.Variables)
                variable.Accept(this, data);

            functionDeclaration.Instructions.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IFunctionBlockDeclaration functionBlockDeclaration, TContext data)
        {
            // A function block has no return type, so after its symbol it walks imports, then
            // variables, then its instruction body.
            VisitDeclaration(functionBlockDeclaration, data);

            foreach (var import in functionBlockDeclaration.Imports)
                import.Accept(this, data);

            foreach (var variable in functionBlockDeclaration.Variables)
                variable.Accept(this, data);

            functionBlockDeclaration.Instructions.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IMethodDeclaration methodDeclaration, TContext data)
        {
            // A method uses the same order as a function: optional return type, then imports, then
            // variables, then the instruction body.
            VisitDeclaration(methodDeclaration, data);

            methodDeclaration.ReturnTypeAccess?.Accept(this, data);

            foreach (var import in methodDeclaration.Imports)
                import.Accept(this, data);

            foreach (var variable in methodDeclaration.Variables)
                variable.Accept(this, data);

            methodDeclaration.Instructions.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IMethodPrototypeDeclaration methodPrototypeDeclaration, TContext data)
        {
            // A prototype has no Instructions, so traversal ends after its variables.
            VisitDeclaration(methodPrototypeDeclaration, data);

            methodPrototypeDeclaration.ReturnTypeAccess?.Accept(this, data);

            foreach (var import in methodPrototypeDeclaration.Imports)
                import.Accept(this, data);

            foreach (var variable in methodPrototypeDeclaration.Variables)
                variable.Accept(this, data);
        }

        #endregion
        #region Type declarations

        /// <inheritdoc />
        public virtual void Visit(IScalarTypeDeclaration scalarType, TContext data)
        {
            // A scalar type contributes only the parts shared by all type declarations.
            VisitTypeDeclaration(scalarType, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IStructuredTypeDeclaration structuredTypeDeclaration, TContext data)
        {
            // A structured type visits its shared type parts first, then each field as a field
            // declaration.
            VisitTypeDeclaration(structuredTypeDeclaration, data);

            foreach (var field in structuredTypeDeclaration.Fields)
                field.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IArrayTypeDeclaration arrayTypeDeclaration, TContext data)
        {
            // Dimensions come before the element type. A two-dimensional array yields two
            // dimension visits, each with its bounds, followed by a single visit of the element
            // type access.
            VisitTypeDeclaration(arrayTypeDeclaration, data);

            foreach (var dim in arrayTypeDeclaration.Dimensions)
                dim.Accept(this, data);

            arrayTypeDeclaration.ElementTypeAccess.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IEnumTypeDeclaration enumTypeDeclaration, TContext data)
        {
            // Each enum value is dispatched in turn, normally reaching the enum value declaration
            // overload.
            VisitTypeDeclaration(enumTypeDeclaration, data);

            foreach (var value in enumTypeDeclaration.Values)
                value.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(INamedValueTypeDeclaration namedValueTypeDeclaration, TContext data)
        {
            // The underlying value type is visited before the named values, and ValueTypeAccess is
            // not null-checked.
            VisitTypeDeclaration(namedValueTypeDeclaration, data);

            namedValueTypeDeclaration.ValueTypeAccess.Accept(this, data);
            
            foreach (var value in namedValueTypeDeclaration.Values)
                value.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IReferenceTypeDeclaration referenceTypeDeclaration, TContext data)
        {
            // ReferencedType is required here; a null value would throw.
            VisitTypeDeclaration(referenceTypeDeclaration, data);

            referenceTypeDeclaration.ReferencedType.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(IStringTypeDeclaration stringTypeDeclaration, TContext data)
        {
            stringTypeDeclaration.CapacityExpression?.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(IDimension dimension, TContext data)
        {
            // Either bound may be null, and each one that is present is visited, the lower bound
            // first.
            dimension.LowerBound?.Accept(this, data);
            dimension.UpperBound?.Accept(this, data);
        }

        private void VisitTypeDeclaration(ITypeDeclaration decl, TContext data)
        {
            VisitDeclaration(decl, data);

            foreach (var typeAccess in decl.ExtendedTypeAccesses)
                typeAccess.Accept(this, data);
            
            foreach (var typeAccess in decl.ImplementedInterfaces)
                typeAccess.Accept(this, data);
            
            decl.Initializer?.Accept(this, data);
        }
        #endregion
        #region Declaration symbols

        /// <inheritdoc />
        public virtual void Visit(IFieldDeclaration fieldDeclaration, TContext data)
        {
            // A field visits its symbol, then its required type access, then its initializer when
            // one exists.
            VisitDeclaration(fieldDeclaration, data);

            fieldDeclaration.TypeAccess.Accept(this, data);

            fieldDeclaration.Initializer?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IVariableDeclaration variableDeclaration, TContext data)
        {
            VisitDeclaration(variableDeclaration, data);

            variableDeclaration.TypeAccess.Accept(this, data);

            variableDeclaration.Initializer?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IEnumValueDeclaration enumValueDeclaration, TContext data)
        {
            // An enum value has no type access, only an optional initializer after its symbol.
            VisitDeclaration(enumValueDeclaration, data);
            
            enumValueDeclaration.Initializer?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(INamedValueDeclaration namedValueDeclaration, TContext data)
        {
            VisitDeclaration(namedValueDeclaration, data);
            
            namedValueDeclaration.Initializer?.Accept(this, data);
        }

        #endregion
        #region Structured and array initializers

        /// <inheritdoc />
        public virtual void Visit(ISemanticInitializerExpression initializerExpression, TContext data)
        {
            // The wrapped expression is not null-checked, so every initializer expression must
            // carry one.
            initializerExpression.Expression.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticArrayInitializer arrayInitializer, TContext data)
        {
            // Only each element's Initializer is visited. The element entry itself is never passed
            // to Accept, so no overload sees it.
            foreach (var elementInit in arrayInitializer.ElementInitializers)
                elementInit.Initializer.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticStructureInitializer structureInitializer, TContext data)
        {
            // A structure initializer dispatches every child node, in order, to its matching
            // overload.
            foreach (var child in structureInitializer.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticMemberInitializer memberInitializer, TContext data)
        {
            // The member being initialized is visited before the value assigned to it.
            memberInitializer.Member.Accept(this, data);
            memberInitializer.Initializer.Accept(this, data);
        }

        #endregion

        /// <inheritdoc />
        public virtual void Visit(ISemanticTypeAccess semanticTypeAccess, TContext data)
        {
            // A type access walks its ChildNodes in order.
            foreach (var child in semanticTypeAccess.ChildNodes)
                child.Accept(this, data);
        }

        #region Instruction lists

        /// <inheritdoc />
        public virtual void Visit(ISemanticInstructionList instrList, TContext data)
        {
            // The instruction list is itself enumerable, and its instructions are visited in list
            // order.
            foreach (var instr in instrList)
                instr.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticAssignmentInstruction assignment, TContext data)
        {
            // The right-hand expression is visited before the storage location it is assigned to;
            // the same order holds for assignment attempts and unsafe assignments below.
            assignment.Expression.Accept(this, data);
            assignment.StorageLocation.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticAssignmentAttemptInstruction assignmentAttempt, TContext data)
        {
            assignmentAttempt.Expression.Accept(this, data);
            assignmentAttempt.StorageLocation.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticUnsafeAssignmentInstruction unsafeAssignment, TContext data)
        {
            unsafeAssignment.Expression.Accept(this, data);
            unsafeAssignment.StorageLocation.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticExpressionInstruction expression, TContext data)
        {
            expression.Expression.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticIfConditionalStatement condStatement, TContext data)
        {
            // The cast picks the conditional-list overload at compile time, so the IF's own
            // condition and THEN instructions go through that shared code. Any derived override of
            // Visit(IConditionalInstructionList) therefore also runs here.
            Visit((IConditionalInstructionList) condStatement, data);
            
            // Each ELSIF branch is dispatched in order, after the first branch.
            foreach (var elseIfList in condStatement.ElseIfConditionalInstructionLists)
                elseIfList.Accept(this, data);

            // The ELSE list is optional and is skipped when null.
            condStatement.ElseInstructionList?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IConditionalInstructionList condInstrList, TContext data)
        {
            // The condition is visited before the instructions for every conditional list,
            // including REPEAT, whose condition follows its body in the source text.
            condInstrList.Condition.Accept(this, data);
            condInstrList.Instructions.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticCaseStatement caseStatement, TContext data)
        {
            // A CASE statement visits its selector first, then each selection in order, then the
            // optional ELSE list.
            caseStatement.CaseSelector.Accept(this, data);

            foreach (var caseSelection in caseStatement.CaseSelections)
                caseSelection.Accept(this, data);
            
            caseStatement.ElseInstructionList?.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticCaseSelection caseSelection, TContext data)
        {
            // Every case label is visited before the selection's instructions.
            foreach (var item in caseSelection.CaseList)
                item.Accept(this, data);
            
            caseSelection.Instructions.Accept(this, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticSubrange subrange, TContext data)
        {
            // A subrange dispatches its ChildNodes in order.
            foreach (var child in subrange.ChildNodes)
                child.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticForStatement forStatement, TContext data)
        {
            // A FOR loop visits its initial assignment, then the final value, then the optional
            // increment (skipped when null), then the body.
            forStatement.InitialValueAssignment.Accept(this, data);
            forStatement.FinalValueExpression.Accept(this, data);
            forStatement.IncrementExpression?.Accept(this, data);
            forStatement.Instructions.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticWhileStatement whileStatement, TContext data)
        {
            // A WHILE loop is handled entirely by the conditional-list overload: condition first,
            // then instructions.
            Visit((IConditionalInstructionList) whileStatement, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticRepeatStatement repeatStatement, TContext data)
        {
            // A REPEAT loop also goes through the conditional-list overload, so its condition is
            // visited before its body.
            Visit((IConditionalInstructionList) repeatStatement, data);
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticContinueInstruction continueInstruction, TContext data)
        {
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticExitInstruction exitInstruction, TContext data)
        {
        }
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticReturnStatement returnStatement, TContext data)
        {
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticAsmStatement asmStatement, TContext data)
        {
        }
        #endregion
        #region Expressions
        
        /// <inheritdoc />
        public virtual void Visit(ISemanticConstantExpression constExpr, TContext data)
        {
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticIdentifierAccess identifierAccess, TContext data)
        {
            // Every identifier reference visits the symbol it resolves to. An override of
            // Visit(ISymbol) therefore runs for references as well as for declarations.
            identifierAccess.AccessedSymbol.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticBinaryExpression binExpr, TContext data)
        {
            // The left operand is visited before the right.
            binExpr.Left.Accept(this, data);
            binExpr.Right.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticUnaryExpression unaryExpression, TContext data)
        {
            unaryExpression.Operand.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, TContext data)
        {
            // The enum type is visited before the value taken from it.
            qualifiedEnumAccess.EnumType.Accept(this, data);
            qualifiedEnumAccess.Value.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticMemberAccessExpression memberAccessExpression, TContext data)
        {
            // The left-hand side is visited before the member selected from it.
            memberAccessExpression.Lhs.Accept(this, data);
            memberAccessExpression.Member.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticArrayAccessExpression arrayAccessExpression, TContext data)
        {
            // The array expression comes first and then each index in order, so a two-index access
            // makes three visits: the array, the first index, the second index.
            arrayAccessExpression.Lhs.Accept(this, data);
            
            foreach (var index in arrayAccessExpression.Indices)
                index.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticCallExpression call, TContext data)
        {
            // The callee is visited before its parameter list.
            call.Callee.Accept(this, data);
            call.ParameterList.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticParameterList paramList, TContext data)
        {
            // Parameter assignments are visited in list order.
            foreach (var paramAssignment in paramList)
                paramAssignment.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(ISemanticParameterAssignment paramAssignment, TContext data)
        {
            // Each parameter is visited before the argument bound to it.
            paramAssignment.Parameter.Accept(this, data);
            paramAssignment.Argument.Accept(this, data);
        }

        /// <inheritdoc />
        public virtual void Visit(IPartialAccessExpression partialAccessExpression, TContext data)
        {
            // A partial access visits only the expression it is taken from.
            partialAccessExpression.Expression.Accept(this, data);
        }

        #endregion

        protected void VisitDeclaration(IDeclaration decl, TContext data)
        {
            decl.Symbol.Accept(this, data);
            
            foreach (var pragma in decl.Pragmas)
                pragma.Accept(this, data);
        }
    }
}
