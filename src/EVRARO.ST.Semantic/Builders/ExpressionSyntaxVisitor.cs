/*
 * Translates a parsed Structured Text expression tree into semantic expression nodes by double
 * dispatch. VisitExpression wraps each child syntax node in a fresh CodeBuilderData linked to its
 * parent data, calls Visit so that the matching Accept overload runs, and reads back the node that
 * overload stored with SetReturnNode. Composite handlers first recurse through VisitExpression for
 * their operands and then build one semantic node from the results, so the tree is built
 * bottom-up. Operator and keyword tokens map onto semantic kinds or predefined scalar types, and
 * unknown ones throw. Literals are the only nodes typed through the injected lookup, using the
 * scope carried in the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    /// <summary>
    ///     This class represents a visitor able to traverse over syntax expressions.
    /// </summary>
    internal class ExpressionSyntaxVisitor : SyntaxNodeBaseVisitor<CodeBuilderData>
    {
        /// <summary>
        /// Resolves the predefined type of a non-null literal within the current POU scope; the
        /// literal handler is the only member that uses it.
        /// </summary>
        [NotNull]
        private PredefinedTypeLookup TypeLookup { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExpressionSyntaxVisitor " /> class.
        /// </summary>
        /// <param name="typeLookup">Type lookup object</param>
        public ExpressionSyntaxVisitor([NotNull] PredefinedTypeLookup typeLookup)
        {
            // Fails fast on a null lookup, so literal handling cannot reach a null reference
            // later.
            this.TypeLookup = typeLookup ?? throw new ArgumentNullException(nameof(typeLookup));
        }

        /// <summary>
        ///     Visits an expression syntax and translates it to a semantic expression.
        /// </summary>
        /// <param name="expressionSyntax">The expression syntax</param>
        /// <exception cref="ArgumentException">occurs if expression not known</exception>
        [NotNull]
        public ISemanticExpression VisitExpression(IExpressionSyntax expressionSyntax, CodeBuilderData data)
        {
            // Each child gets its own data object tied to the caller's data, so the result stored
            // by the child's handler lands there and does not overwrite the caller's own
            // ReturnNode.
            var newData = new CodeBuilderData(expressionSyntax, data);
            expressionSyntax.Visit(this, newData);
            // Relies on every Accept overload reached through Visit storing a semantic expression
            // on the data it receives. The cast throws InvalidCastException if a handler stores
            // some other kind of node.
            return (ISemanticExpression) newData.ReturnNode!;
        }

        public override void Accept(ICallExpressionSyntax callExpressionSyntax, CodeBuilderData data)
        {
            // The callee is itself an arbitrary expression, such as an identifier or a member
            // access, and it is translated before the arguments.
            ISemanticExpression callee = this.VisitExpression(callExpressionSyntax.Callee, data);

            // Always assigned by one of the two branches below, so the call node never receives a
            // null list.
            SemanticParameterList parameterList;
            if (callExpressionSyntax.ParameterList != null)
            {
                // The parameter list is visited directly and its result is cast to
                // SemanticParameterList, instead of going through the expression cast in
                // VisitExpression.
                var newData = new CodeBuilderData(callExpressionSyntax.ParameterList, data);
                callExpressionSyntax.ParameterList.Visit(this, newData);
                parameterList = (SemanticParameterList) newData.ReturnNode!;
            }
            else
            {
                // A missing list becomes an empty one with no source location. It is flagged the
                // same way as a named list, so later stages always see a non-null list.
                parameterList = new SemanticParameterList(Array.Empty<ISemanticParameterAssignment>(), Location.None, true);
            }
            // The final false marks an ordinary call; the super handler below builds the same node
            // type with true.
            data.SetReturnNode(callExpressionSyntax, new SemanticCallExpression(callee, parameterList, callExpressionSyntax.Location, false));
        }

        public override void Accept(INameOfExpressionSyntax nameOfExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression operand = this.VisitExpression(nameOfExpressionSyntax.Operand, data);
            // The operand is translated like any expression, and the current POU scope is captured
            // in the node together with it.
            data.SetReturnNode(nameOfExpressionSyntax, new SemanticNameOfExpression(data.PouScope, operand, nameOfExpressionSyntax.Location));
        }

        public override void Accept(INamedParamListSyntax namedParamAssignmentListSyntax, CodeBuilderData data)
        {
            // Each named assignment is dispatched to the IParameterAssignmentSyntax handler below
            // through its own child data, and the list keeps source order.
            List<ISemanticParameterAssignment> assignments = new List<ISemanticParameterAssignment>();
            foreach (IParameterAssignmentSyntax parameterAssignmentSyntax in namedParamAssignmentListSyntax.ParameterAssignments)
            {
                var newData = new CodeBuilderData(parameterAssignmentSyntax, data);
                parameterAssignmentSyntax.Visit(this, newData);
                assignments.Add((ISemanticParameterAssignment) newData.ReturnNode!);
            }

            // The true flag marks the list as named; the unnamed handler passes false.
            data.SetReturnNode(namedParamAssignmentListSyntax, new SemanticParameterList(assignments, namedParamAssignmentListSyntax.Location, true));
        }

        public override void Accept(IUnnamedParamListSyntax unnamedParamListSyntax, CodeBuilderData data)
        {
            List<ISemanticParameterAssignment> assignments = new List<ISemanticParameterAssignment>();
            foreach (IArgumentExpressionSyntax argument in unnamedParamListSyntax.ArgumentExpressions)
            {
                // Positional arguments have no parameter name, so each gets UndefinedSymbol and
                // AssignOperator.None. The assignment's location is the argument expression's
                // location, not that of the argument syntax.
                ISemanticExpression expr = this.VisitExpression(argument.Expression, data);
                var assignment = new SemanticParameterAssignment(AssignOperator.None, UndefinedSymbol.Instance, expr, expr.Location);
                assignments.Add(assignment);
            }

            data.SetReturnNode(unnamedParamListSyntax, new SemanticParameterList(assignments, unnamedParamListSyntax.Location, false));
        }

        public override void Accept(IParameterAssignmentSyntax parameterAssignmentSyntax, CodeBuilderData data)
        {
            // Only the identifier token of the left-hand side is kept; it becomes a fresh Symbol
            // carrying the token's text and location.
            ISyntaxToken tokenIdent = parameterAssignmentSyntax.Lhs.IdentifierToken;
            Symbol symbol = new Symbol(tokenIdent.Text, tokenIdent.Location);
            ISemanticExpression rhs = this.VisitExpression(parameterAssignmentSyntax.ArgumentExpression, data);
            // A present ColonEqualsToken gives Assign. Any assignment syntax without that token
            // maps to Arrow.
            var assignment =
                new SemanticParameterAssignment(
                    parameterAssignmentSyntax.ColonEqualsToken != null
                        ? AssignOperator.Assign
                        : AssignOperator.Arrow,
                    symbol,
                    rhs,
                    parameterAssignmentSyntax.Location
                    );

            data.SetReturnNode(parameterAssignmentSyntax, assignment);
        }

        public override void Accept(IParenthesesExpressionSyntax parenthesesExpressionSyntax, CodeBuilderData data)
        {
            // No semantic node is created for parentheses. The same data is retargeted to the
            // inner expression and passed on, so the inner handler's result becomes this data's
            // ReturnNode directly. For ((a + b)) both layers collapse, and the caller receives the
            // addition node.
            data.SyntaxTarget = parenthesesExpressionSyntax.Expression;
            parenthesesExpressionSyntax.Expression.Visit(this, data);
        }

        public override void Accept(IExponentiationExpressionSyntax exponentiationExpressionSyntax, CodeBuilderData data)
        {
            // Operands are translated left then right. No operator token needs checking, because
            // this syntax type has a single kind.
            ISemanticExpression lhs = this.VisitExpression(exponentiationExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(exponentiationExpressionSyntax.Rhs, data);
            data.SetReturnNode(exponentiationExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, SemanticBinaryExpressionKind.Exponentiation, exponentiationExpressionSyntax.Location));
        }

        public override void Accept(IAdditiveExpressionSyntax addExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(addExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(addExpressionSyntax.Rhs, data);

            SemanticBinaryExpressionKind semanticBinaryExpressionKind;
            // The operator token, not the node type, selects addition or subtraction. Any other
            // token throws InvalidOperationException.
            switch (addExpressionSyntax.OperatorToken.SyntaxKind)
            {
                case SyntaxKind.Plus:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Addition;
                    break;
                case SyntaxKind.Minus:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Subtraction;
                    break;
                default:
                    throw new InvalidOperationException($"cannot handle {addExpressionSyntax.SyntaxKind}");
            }

            data.SetReturnNode(addExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, semanticBinaryExpressionKind, addExpressionSyntax.Location));
        }

        public override void Accept(IMultiplicativeExpressionSyntax multiplyExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(multiplyExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(multiplyExpressionSyntax.Rhs, data);

            SemanticBinaryExpressionKind semanticBinaryExpressionKind;
            // Asterisk, slash and MOD map to multiply, divide and modulo. For a * b MOD c, the
            // operand nesting produced by the parser decides which node is outer; this switch only
            // names each node's kind.
            switch (multiplyExpressionSyntax.OperatorToken.SyntaxKind)
            {
                case SyntaxKind.Asterisk:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Multiply;
                    break;
                case SyntaxKind.Slash:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Divide;
                    break;
                case SyntaxKind.Mod:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Modulo;
                    break;
                default:
                    throw new InvalidOperationException($"cannot handle {multiplyExpressionSyntax.SyntaxKind}");
            }

            data.SetReturnNode(multiplyExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, semanticBinaryExpressionKind, multiplyExpressionSyntax.Location));
        }

        public override void Accept(IRelationalExpressionSyntax relExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(relExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(relExpressionSyntax.Rhs, data);

            SemanticBinaryExpressionKind semanticBinaryExpressionKind;
            // Each of the six comparison tokens maps to exactly one semantic kind; any other token
            // throws.
            switch (relExpressionSyntax.OperatorToken.SyntaxKind)
            {
                case SyntaxKind.EqualSign:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Equal;
                    break;
                case SyntaxKind.Less:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.LessThan;
                    break;
                case SyntaxKind.Greater:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.GreaterThan;
                    break;
                case SyntaxKind.NotEqual:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.NotEqual;
                    break;
                case SyntaxKind.GreaterEq:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.GreaterEqualThan;
                    break;
                case SyntaxKind.LessEq:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.LessEqualThan;
                    break;
                default:
                    throw new InvalidOperationException($"cannot handle {relExpressionSyntax.SyntaxKind}");
            }

            data.SetReturnNode(relExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, semanticBinaryExpressionKind, relExpressionSyntax.Location));
        }

        public override void Accept(IAndExpressionSyntax andExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(andExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(andExpressionSyntax.Rhs, data);

            // AND needs no token check, because the syntax type alone fixes the kind; the OR and
            // XOR handlers below follow the same shape.
            data.SetReturnNode(andExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, SemanticBinaryExpressionKind.And, andExpressionSyntax.Location));
        }

        public override void Accept(IOrExpressionSyntax orExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(orExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(orExpressionSyntax.Rhs, data);

            data.SetReturnNode(orExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, SemanticBinaryExpressionKind.Or, orExpressionSyntax.Location));
        }

        public override void Accept(IXOrExpressionSyntax xorExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(xorExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(xorExpressionSyntax.Rhs, data);

            data.SetReturnNode(xorExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, SemanticBinaryExpressionKind.Xor, xorExpressionSyntax.Location));
        }

        public override void Accept(INotExpressionSyntax notExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression operand = this.VisitExpression(notExpressionSyntax.Operand, data);

            // The operand is wrapped in a unary node of kind Not.
            data.SetReturnNode(notExpressionSyntax, new SemanticUnaryExpression(operand, SemanticUnaryExpressionKind.Not, notExpressionSyntax.Location));
        }

        public override void Accept(IReferenceExpressionSyntax referenceExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression operand = this.VisitExpression(referenceExpressionSyntax.Operand, data);
            // Wraps the translated operand without checking what it refers to; the dereference
            // handler below works the same way.
            data.SetReturnNode(referenceExpressionSyntax, new SemanticReferenceExpression(operand, referenceExpressionSyntax.Location));
        }

        public override void Accept(IDereferenceExpressionSyntax dereferenceExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression operand = this.VisitExpression(dereferenceExpressionSyntax.Operand, data);
            data.SetReturnNode(dereferenceExpressionSyntax, new SemanticDereferenceExpression(operand, dereferenceExpressionSyntax.Location));
        }

        public override void Accept(IRotateShiftExpressionSyntax rotateShiftExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(rotateShiftExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(rotateShiftExpressionSyntax.Rhs, data);
            SemanticBinaryExpressionKind semanticBinaryExpressionKind;

            // The keyword token may be null. A null token makes the switch see null and fall
            // through to the ArgumentException, and so does any keyword outside the four cases.
            switch (rotateShiftExpressionSyntax.OperatorKeywordToken?.SyntaxKind)
            {
                case SyntaxKind.RolKeyword:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Rol;
                    break;
                case SyntaxKind.RorKeyword:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Ror;
                    break;
                case SyntaxKind.ShlKeyword:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Shl;
                    break;
                case SyntaxKind.ShrKeyword:
                    semanticBinaryExpressionKind = SemanticBinaryExpressionKind.Shr;
                    break;
                default:
                    throw new ArgumentException("Rotate shift syntax without valid keyword.");
            }

            data.SetReturnNode(rotateShiftExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, semanticBinaryExpressionKind, rotateShiftExpressionSyntax.Location));
        }

        public override void Accept(IConvertExpressionSyntax convertExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression operand = this.VisitExpression(convertExpressionSyntax.Operand, data);
            // The target type comes solely from the conversion keyword. A null keyword, or one
            // outside this table, throws.
            SyntaxKind? convertKeywordKind = convertExpressionSyntax.ConvertKeywordToken?.SyntaxKind;
            IScalarTypeDeclaration semanticType;

            switch (convertKeywordKind)
            {
                case SyntaxKind.DtKeyword:                      semanticType = PredefinedTypeDeclarations.DT;       break;
                case SyntaxKind.LdtKeyword:                     semanticType = PredefinedTypeDeclarations.LDT;      break;
                case SyntaxKind.TodKeyword:                     semanticType = PredefinedTypeDeclarations.TOD;      break;
                case SyntaxKind.LtodKeyword:                    semanticType = PredefinedTypeDeclarations.LTOD;     break;
                case SyntaxKind.DateKeyword:                    semanticType = PredefinedTypeDeclarations.Date;     break;
                case SyntaxKind.LdateKeyword:                   semanticType = PredefinedTypeDeclarations.LDate;    break;
                case SyntaxKind.TimeKeyword:                    semanticType = PredefinedTypeDeclarations.Time;     break;
                case SyntaxKind.LtimeKeyword:                   semanticType = PredefinedTypeDeclarations.LTime;    break;
                case SyntaxKind.BoolKeyword:                    semanticType = PredefinedTypeDeclarations.Bool;     break;
                case SyntaxKind.ByteKeyword:                    semanticType = PredefinedTypeDeclarations.Byte;     break;
                case SyntaxKind.WordKeyword:                    semanticType = PredefinedTypeDeclarations.Word;     break;
                case SyntaxKind.DwordKeyword:                   semanticType = PredefinedTypeDeclarations.DWord;    break;
                case SyntaxKind.LwordKeyword:                   semanticType = PredefinedTypeDeclarations.LWord;    break;
                case SyntaxKind.SintKeyword:                    semanticType = PredefinedTypeDeclarations.SInt;     break;
                case SyntaxKind.IntKeyword:                     semanticType = PredefinedTypeDeclarations.Int;      break;
                case SyntaxKind.DintKeyword:                    semanticType = PredefinedTypeDeclarations.DInt;     break;
                case SyntaxKind.LintKeyword:                    semanticType = PredefinedTypeDeclarations.LInt;     break;
                case SyntaxKind.UsintKeyword:                   semanticType = PredefinedTypeDeclarations.USInt;    break;
                case SyntaxKind.UintKeyword:                    semanticType = PredefinedTypeDeclarations.UInt;     break;
                case SyntaxKind.UdintKeyword:                   semanticType = PredefinedTypeDeclarations.UDInt;    break;
                case SyntaxKind.UlintKeyword:                   semanticType = PredefinedTypeDeclarations.ULInt;    break;
                case SyntaxKind.RealKeyword:                    semanticType = PredefinedTypeDeclarations.Real;     break;
                case SyntaxKind.LrealKeyword:                   semanticType = PredefinedTypeDeclarations.LReal;    break;
                case SyntaxKind.CharKeyword:                    semanticType = PredefinedTypeDeclarations.Char;     break;
                case SyntaxKind.WcharKeyword:                   semanticType = PredefinedTypeDeclarations.WChar;    break;
                default:
                    throw new ArgumentException("convert_to_type syntax without valid keyword.");
            }

            // convertKeywordKind cannot be null here, because a null value took the default branch
            // and threw. GetValueOrDefault therefore yields the real keyword kind, which is stored
            // along with the resolved scalar type.
            data.SetReturnNode(convertExpressionSyntax, new SemanticConvertExpression(convertKeywordKind.GetValueOrDefault(), operand, convertExpressionSyntax.Location, semanticType));
        }

        public override void Accept(IBoundExpressionSyntax boundExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(boundExpressionSyntax.Lhs, data);
            ISemanticExpression rhs = this.VisitExpression(boundExpressionSyntax.Rhs, data);

            // Only an LBOUND keyword gives LowerBound. Any other value, including a missing
            // keyword token, yields UpperBound.
            data.SetReturnNode(boundExpressionSyntax, new SemanticBinaryExpression(lhs, rhs, boundExpressionSyntax.LowerBoundKeyword?.SyntaxKind == SyntaxKind.LboundKeyword ? SemanticBinaryExpressionKind.LowerBound : SemanticBinaryExpressionKind.UpperBound, boundExpressionSyntax.Location));
        }

        public override void Accept(ILiteralSyntax literalSyntax, CodeBuilderData data)
        {
            // A NULL literal becomes a dedicated node and skips the type lookup entirely.
            if (literalSyntax.LiteralToken.SyntaxKind == SyntaxKind.Null)
            {
                data.SetReturnNode(literalSyntax, new SemanticNullValue(literalSyntax.LiteralToken.Location));
                return;
            }

            // Every other literal keeps its raw token and gets its type from the lookup, which
            // receives the current POU scope and the whole literal syntax.
            data.SetReturnNode(literalSyntax, new SemanticLiteralExpression(literalSyntax.LiteralToken, this.TypeLookup.FindType(data.PouScope, literalSyntax)));
        }

        #region Access expressions

        public override void Accept(IPartialAccessExpressionSyntax partialAccessExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(partialAccessExpressionSyntax.Lhs, data);
            ISyntaxToken token = partialAccessExpressionSyntax.XbwdlAccessToken;

            IScalarTypeDeclaration type;
            // The third character of the access token selects the width, regardless of case. For a
            // token text of ".%W12", Text[2] is 'W', giving Word. The text must have at least
            // three characters, or the indexing throws.
            switch (token.Text[2])
            {
                case 'x':
                case 'X':
                    type = PredefinedTypeDeclarations.Bool;
                    break;
                case 'b':
                case 'B':
                    type = PredefinedTypeDeclarations.Byte;
                    break;
                case 'w':
                case 'W':
                    type = PredefinedTypeDeclarations.Word;
                    break;
                case 'd':
                case 'D':
                    type = PredefinedTypeDeclarations.DWord;
                    break;
                case 'l':
                case 'L':
                    type = PredefinedTypeDeclarations.LWord;
                    break;
                default:
                    throw new ArgumentException($"invalid partial access token {token.Text[2]}.");
            }

            // Substring(3) takes everything after the width letter, so ".%W12" yields offset 12
            // with offsetKnown true. A remainder that does not parse, including an empty one,
            // leaves offset 0 and offsetKnown false, so the node records an unknown offset instead
            // of failing.
            bool offsetKnown = int.TryParse(token.Text.Substring(3), out int offset);

            PartialVariableAccessOffset offsetValue = new PartialVariableAccessOffset(offset, offsetKnown);

            data.SetReturnNode(partialAccessExpressionSyntax, new PartialAccessExpression(lhs, type, offsetValue, partialAccessExpressionSyntax.Location));
        }

        public override void Accept(IIdentifierAccessSyntax accessSyntax, CodeBuilderData data)
        {
            ISyntaxToken symbolToken = accessSyntax.Identifier;
            // Plain identifiers are not resolved here. The symbol keeps only the token's text and
            // location, and false distinguishes this node from the this access below.
            var identifierAccess = new SemanticIdentifierAccess(new Symbol(symbolToken.Text, symbolToken.Location), symbolToken.Location, false);

            data.SetReturnNode(accessSyntax, identifierAccess);
        }

        public override void Accept(ISuperExpressionSyntax superExpressionSyntax, CodeBuilderData data)
        {
            // The identifier is visited with its own child data and must produce an
            // ISemanticIdentifierAccess, or the cast throws.
            var identifierData = new CodeBuilderData(superExpressionSyntax.IdentifierAccess, data);
            superExpressionSyntax.IdentifierAccess.Visit(this, identifierData);
            ISemanticIdentifierAccess identifierAccess = (ISemanticIdentifierAccess) identifierData.ReturnNode!;

            SemanticParameterList parameterList;
            if (superExpressionSyntax.ParameterList != null)
            {
                var parameterListData = new CodeBuilderData(superExpressionSyntax.ParameterList, data);
                superExpressionSyntax.ParameterList.Visit(this, parameterListData);
                parameterList = (SemanticParameterList) parameterListData.ReturnNode!;
            }
            else
            {
                // As with ordinary calls, a missing list becomes an empty, location-less list
                // flagged as named.
                parameterList = new SemanticParameterList(Array.Empty<ISemanticParameterAssignment>(), Location.None, true);
            }

            // Produces the same call node as an ordinary call, with the flag set to true, so a
            // super call differs from an ordinary call only by that flag.
            data.SetReturnNode(superExpressionSyntax, new SemanticCallExpression(identifierAccess, parameterList, superExpressionSyntax.Location, true));
        }

        public override void Accept(IQualifiedEnumAccessSyntax qualifiedEnumAccessSyntax, CodeBuilderData data)
        {
            // The enum type name is not visited; its tokens are combined directly into a qualified
            // access. The value part goes through the visitor and must come back as an identifier
            // access, or the cast throws.
            var typeAccess = new SemanticTypeAccess(SemanticQualifiedAccess.FromTokens(qualifiedEnumAccessSyntax.Type.TypeNameTokens), qualifiedEnumAccessSyntax.Type.Location);
            var valueAccess = (ISemanticIdentifierAccess) this.VisitExpression(qualifiedEnumAccessSyntax.Value, data);

            data.SetReturnNode(qualifiedEnumAccessSyntax, new SemanticQualifiedEnumAccess(typeAccess, valueAccess, qualifiedEnumAccessSyntax.Location));
        }

        public override void Accept(IMemberAccessExpressionSyntax memberAccessExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression lhs = this.VisitExpression(memberAccessExpressionSyntax.Lhs, data);
            // The member side is translated on its own with the caller's data, independently of
            // the left-hand side, and the resulting node pairs the two.
            ISemanticExpression memberAccess = this.VisitExpression(memberAccessExpressionSyntax.MemberAccess, data);

            data.SetReturnNode(memberAccessExpressionSyntax, new SemanticMemberAccessExpression(lhs, memberAccess, memberAccessExpressionSyntax.Location));
        }

        public override void Accept(IArrayAccessExpressionSyntax arrayAccessExpressionSyntax, CodeBuilderData data)
        {
            ISemanticExpression arrayAccess = this.VisitExpression(arrayAccessExpressionSyntax.Lhs, data);
            // Each index expression is translated in source order with the caller's data. ToArray
            // runs the translation immediately, so a failing index throws here rather than later.
            // For a[i, j+1] this gives two entries.
            ISemanticExpression[] indexes = arrayAccessExpressionSyntax.IndexList.ArrayAccessIndexs.Select(i => i.IndexExpression).Select(e => this.VisitExpression(e, data)).ToArray();

            data.SetReturnNode(arrayAccessExpressionSyntax, new SemanticArrayAccessExpression(arrayAccess, indexes, arrayAccessExpressionSyntax.Location));
        }

        public override void Accept(IThisAccessSyntax thisAccessSyntax, CodeBuilderData data)
        {
            // A this access is modeled as an identifier access whose symbol text is "this", with
            // the flag set to true where ordinary identifiers get false.
            data.SetReturnNode(thisAccessSyntax, new SemanticIdentifierAccess(new Symbol("this", thisAccessSyntax.Location), thisAccessSyntax.Location, true));
        }

        #endregion
    }
}
