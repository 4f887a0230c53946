using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;

namespace EVRARO.ST.Semantic.Tree
{
    /// <summary>
    /// TContext is contravariant (in). A visitor written for a general context, such as
    /// ISemanticNodeVisitor&lt;object&gt;, can therefore be used where an
    /// ISemanticNodeVisitor&lt;string&gt; is expected; the context is only passed in, never
    /// returned.
    /// </summary>
    public interface ISemanticNodeVisitor<in TContext>
    {
        /// <summary>
        /// Every node parameter is marked NotNull, so callers must check for null before they call.
        /// The context parameter has no such mark and may be null or default.
        /// </summary>
        void Visit([NotNull]  IPartialSemanticTree   partialSemanticTree , TContext data);
        void Visit([NotNull]  ISymbol                symbol              , TContext data);
        /// <summary>
        /// No overload takes a plain ISemanticNode or IDeclaration, so a call whose argument is
        /// typed only as such a base interface does not compile; nodes held that way are reached
        /// through their Accept.
        /// </summary>
        void Visit([NotNull]  IPragma                pragma              , TContext data);


        //Program organization units
        void Visit([NotNull]  IConfigurationDeclaration      configurationDeclaration     , TContext data);
        /// <summary>
        /// The overload is chosen at compile time from the argument's static type.
        /// ITaskConfigurationDeclaration extends IVariableDeclaration, so a value typed as the
        /// former binds here, while the same object typed as IVariableDeclaration binds to the
        /// variable overload below.
        /// </summary>
        void Visit([NotNull]  ITaskConfigurationDeclaration  taskConfigurationDeclaration , TContext data);
        void Visit([NotNull]  ITaskDeclaration               taskDeclaration              , TContext data);
        void Visit([NotNull]  IProgramConfigurationDeclaration programConfigurationDeclaration, TContext data);


        //Type declarations
        void Visit([NotNull]  INamespaceDeclaration              namespaceDeclaration       , TContext data);
        void Visit([NotNull]  IUsingDirective                    usingDirective             , TContext data);
        void Visit([NotNull]  IProgramDeclaration                programDeclaration         , TContext data);
        void Visit([NotNull]  IClassDeclaration                  classDeclaration           , TContext data);
        void Visit([NotNull]  IInterfaceDeclaration              interfaceDeclaration       , TContext data);
        void Visit([NotNull]  IFunctionDeclaration               functionDeclaration        , TContext data);
        void Visit([NotNull]  IFunctionBlockDeclaration          functionBlockDeclaration   , TContext data);
        void Visit([NotNull]  IMethodDeclaration                 methodDeclaration          , TContext data);
        void Visit([NotNull]  IMethodPrototypeDeclaration        methodPrototypeDeclaration , TContext data);


        //Type declarations (self)
        void Visit([NotNull]  IScalarTypeDeclaration      scalarType               , TContext data);
        void Visit([NotNull]  IStructuredTypeDeclaration  structuredTypeDeclaration, TContext data);
        void Visit([NotNull]  IArrayTypeDeclaration       arrayTypeDeclaration     , TContext data);
        void Visit([NotNull]  IEnumTypeDeclaration        enumTypeDeclaration      , TContext data);
        void Visit([NotNull]  INamedValueTypeDeclaration  namedValueTypeDeclaration, TContext data);
        void Visit([NotNull]  IReferenceTypeDeclaration   referenceTypeDeclaration , TContext data);
        void Visit([NotNull]  IStringTypeDeclaration      stringTypeDeclaration    , TContext data);
        void Visit([NotNull]  IDimension                  dimension                , TContext data);
        void Visit([NotNull]  IFieldDeclaration           fieldDeclaration         , TContext data);
        void Visit([NotNull]  IVariableDeclaration        variableDeclaration      , TContext data);
        void Visit([NotNull]  IEnumValueDeclaration       enumValueDeclaration     , TContext data);
        void Visit([NotNull]  INamedValueDeclaration      namedValueDeclaration    , TContext data);


        //Init.Semantic
        void Visit([NotNull]  ISemanticInitializerExpression  initializerExpression, TContext data);
        void Visit([NotNull]  ISemanticArrayInitializer       arrayInitializer     , TContext data);
        void Visit([NotNull]  ISemanticStructureInitializer   structureInitializer , TContext data);
        void Visit([NotNull]  ISemanticMemberInitializer      memberInitializer    , TContext data);


        //Instructions
        void Visit([NotNull]  ISemanticTypeAccess                 semanticTypeAccess, TContext data);
        void Visit([NotNull]  ISemanticInstructionList            instrList         , TContext data);
        void Visit([NotNull]  ISemanticAssignmentInstruction      assignment        , TContext data);
        /// <summary>
        /// Unsafe assignments have their own overload, so a visitor handles them apart from
        /// ordinary assignments unless both overloads forward to shared code.
        /// </summary>
        void Visit([NotNull]  ISemanticUnsafeAssignmentInstruction      assignment        , TContext data);
        void Visit([NotNull]  ISemanticAssignmentAttemptInstruction           assignmentAttempt, TContext data);
        void Visit([NotNull]  ISemanticExpressionInstruction      expression        , TContext data);


        //Instructions -- statements
        void Visit([NotNull]  ISemanticIfConditionalStatement  condStatement     , TContext data);
        void Visit([NotNull]  IConditionalInstructionList      condInstrList     , TContext data);
        void Visit([NotNull]  ISemanticCaseStatement           caseStatement     , TContext data);
        void Visit([NotNull]  ISemanticCaseSelection           caseSelection     , TContext data);
        void Visit([NotNull]  ISemanticSubrange                subrange          , TContext data);
        void Visit([NotNull]  ISemanticForStatement            forStatement      , TContext data);
        void Visit([NotNull]  ISemanticWhileStatement          whileStatement    , TContext data);
        void Visit([NotNull]  ISemanticRepeatStatement         repeatStatement   , TContext data);
        void Visit([NotNull]  ISemanticContinueInstruction     continueInstruction,TContext data);
        void Visit([NotNull]  ISemanticExitInstruction         exitInstruction   , TContext data);
        void Visit([NotNull]  ISemanticReturnStatement         returnStatement   , TContext data);
        void Visit([NotNull]  ISemanticAsmStatement            asmStatement      , TContext data);


        //Expressions
        void Visit([NotNull]  ISemanticConstantExpression      constExpr         , TContext data);
        void Visit([NotNull]  ISemanticIdentifierAccess        identifierAccess  , TContext data);
        void Visit([NotNull]  ISemanticBinaryExpression        binExpr           , TContext data);
        void Visit([NotNull]  ISemanticUnaryExpression         unaryExpression   , TContext data);
        void Visit([NotNull]  ISemanticQualifiedEnumAccess     qualifiedEnumAccess, TContext data);
        void Visit([NotNull]  ISemanticMemberAccessExpression  memberAccessExpression, TContext data);
        void Visit([NotNull]  ISemanticArrayAccessExpression   arrayAccessExpression, TContext data);
        void Visit([NotNull]  ISemanticCallExpression          call              , TContext data);
        void Visit([NotNull]  ISemanticParameterList           paramList         , TContext data);
        void Visit([NotNull]  ISemanticParameterAssignment     paramAssignment   , TContext data);
        /// <summary>
        /// Partial access expressions close the list. A visitor that ignores a node kind still
        /// needs a body, even an empty one, for its overload.
        /// </summary>
        void Visit([NotNull]  IPartialAccessExpression         partialAccessExpression,TContext data);
    }
}
