/*
 * Reports semantic errors for expressions in the semantic tree: member, array and string access,
 * binary and unary operators, type conversions, references and partial accesses. AddCheckToVisitor
 * hooks one handler per expression interface into a ConfigurableSemanticNodeVisitor, and every
 * handler funnels into CheckExpression, which dispatches on the node's type. Operands are first
 * checked as usable values (identifiers that are storage or rvalues, calls that return something),
 * and type rules run only when that passes and the types are defined. Binary operators without a
 * dedicated rule are checked against a table of allowed generic operand-type pairs built in the
 * constructor. Problems go to the injected diagnostic target as errors, except redundant
 * conversions, which produce a hint.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

// ReSharper disable CognitiveComplexity
// ReSharper disable CyclomaticComplexity

namespace EVRARO.ST.Semantic.Checks.Code
{
    /// <summary>
    /// Holds only the diagnostic target and the operator table, both set once in the constructor;
    /// no check method changes either of them.
    /// </summary>
    internal sealed class ExpressionChecker : ISemanticChecker
    {
        /// <summary>
        /// Upper limit for a constant dimension argument of LowerBound and UpperBound, tied to the
        /// array declaration's own maximum so both stay in step.
        /// </summary>
        private const int MaxArrayDimensions = ArrayTypeDeclaration.MaxDimensionCount;

        /// <summary>
        /// Receives every diagnostic this checker produces; errors go through ReportError and the
        /// redundant-conversion hint goes through ReportHint.
        /// </summary>
        [NotNull]
        private ISemanticDiagnosticTarget DiagnosticTarget
        {
            get;
        }

        /// <summary>
        /// Maps each binary operator kind to the generic operand-type pairs it accepts; consulted
        /// only for kinds that CheckBinaryExpression does not handle with a dedicated case.
        /// </summary>
        [NotNull]
        private Dictionary<SemanticBinaryExpressionKind, AllowedOperandTypes> AllowedTypesForOperation
        {
            get;
        }

        public ExpressionChecker([NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
            // The table is built before any check can run, so the lookup in
            // CheckTypesAreAllowedForOperation finds a key for every enum value.
            AllowedTypesForOperation = BuildSupportedTypes();
        }

        /// <summary>
        /// Each registration forwards to the same CheckExpression, which re-dispatches by pattern;
        /// a new expression interface needs both a registration here and a case there to be
        /// checked.
        /// </summary>
        public void AddCheckToVisitor([NotNull] Tree.ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<ISemanticArrayAccessExpression>(t => CheckExpression(t));
            csnv.AddVisitingMethod<ISemanticBinaryExpression>(t => CheckExpression(t));
            csnv.AddVisitingMethod<ISemanticMemberAccessExpression>(t => CheckExpression(t));
            csnv.AddVisitingMethod<ISemanticUnaryExpression>(t => CheckExpression(t));
            csnv.AddVisitingMethod<IPartialAccessExpression>(t => CheckExpression(t));
            // ISemanticIdentifierAccess accesses are not checked, as any identifier is fine alone by itself
            // ISemanticCallExpression expressions are not checked, as the callee and the arguments are checked as part of
            // those expression types themselves
        }

        /// <summary>
        /// Cases are tested in order, so a node that implemented more than one of these interfaces
        /// would only get the first matching check; an expression of any other type is ignored.
        /// </summary>
        private void CheckExpression([NotNull] ISemanticExpression expression)
        {
            switch (expression)
            {
                case ISemanticMemberAccessExpression memberAccessExpression:
                    CheckMemberAccessExpression(memberAccessExpression);
                    break;

                case ISemanticArrayAccessExpression arrayAccessExpression:
                    CheckArrayOrStringAccessExpression(arrayAccessExpression);
                    break;

                case ISemanticBinaryExpression binaryExpression:
                    CheckBinaryExpression(binaryExpression);
                    break;

                case ISemanticUnaryExpression unaryExpression:
                    CheckUnaryExpression(unaryExpression);
                    break;

                case IPartialAccessExpression partialAccessExpression:
                    CheckPartialVariableAccessExpression(partialAccessExpression);
                    break;
            }
        }

        /// <summary>
        /// Validates slices of a bit or integer variable by width and offset. Example: a 32-bit
        /// container read with an 8-bit access allows offsets 0 to 3, since 32 / 8 - 1 = 3.
        /// </summary>
        private void CheckPartialVariableAccessExpression([NotNull] IPartialAccessExpression expression)
        {
            // Nothing is reported while the expression's type is unresolved.
            if (!expression.IsTypeDefined)
            {
                return;
            }

            var type = expression.Expression.Type;

            // The extra BOOL test rejects it whatever the generic-type test says, so a BOOL
            // container is never sliced.
            if (!type.IsOfGenericType(GenericDataType.AnySigned | GenericDataType.AnyUnsigned | GenericDataType.AnyBit)
                || type.Equals(PredefinedTypeDeclarations.Bool))
            {
                DiagnosticTarget.ReportError(expression.Location, DiagnosticCodes.UnsupportedType, "Partial accesses are only supported for variables of bit and integer types except BOOL.");
                return;
            }

            // An invalid offset is reported but does not end the method, so the width checks below
            // still run and can add a second error for the same expression.
            if (!expression.AccessOffset.IsValid)
            {
                DiagnosticTarget.ReportError(expression.Location, DiagnosticCodes.NotAllowedAddress, "Partial variable access is out of range. Access offset is an invalid number.");
            }

            // The casts rely on every type that passed the test above being an
            // IScalarTypeDeclaration; a non-scalar type here would throw InvalidCastException.
            var containerType = (IScalarTypeDeclaration) expression.Expression.Type;
            var accessType    = (IScalarTypeDeclaration) expression.AccessType;

            // An access wider than its container leaves no valid offset, so only the width error
            // is given and no maximum index is computed.
            if (accessType.BitWidth > containerType.BitWidth)
            {
                DiagnosticTarget.ReportError(expression.Location, DiagnosticCodes.WidthMismatch, $"Partial variable access is out of range. '{accessType}' access on type '{type}' is not allowed.");
            }
            else
            {
                // Integer division counts how many access-sized parts fit. Example: a 16-bit
                // container with an 8-bit access gives 16 / 8 - 1 = 1, so offset 2 is reported.
                var maxIndex = (containerType.BitWidth / accessType.BitWidth) - 1;
                if (expression.AccessOffset.Offset > maxIndex)
                {
                    DiagnosticTarget.ReportError(expression.Location, DiagnosticCodes.WidthMismatch, $"Partial variable access is out of range. '{accessType}' access on type '{type}' allows a maximum index of {maxIndex}.");
                }
            }
        }

        /// <summary>
        /// Operands count as compatible if either type is assignable to the other, so the order of
        /// left and right does not matter.
        /// </summary>
        private static bool CheckTypesAreAssignable([NotNull] ISemanticBinaryExpression binaryExpression)
        {
            ITypeDeclaration left = binaryExpression.Left.Type;
            ITypeDeclaration right = binaryExpression.Right.Type;

            return left.IsAssignableTo(right) || right.IsAssignableTo(left);
        }

        /// <summary>
        /// Validates the left side of a dot access; the member part is checked here only when the
        /// left side names a namespace.
        /// </summary>
        private void CheckMemberAccessExpression([NotNull] ISemanticMemberAccessExpression memberAccessExpression)
        {
            ISemanticExpression lhs = memberAccessExpression.Lhs;

            switch (lhs)
            {
                // With a namespace prefix the member is the real target, so it may name a
                // function, function block or method but not another namespace.
                case ISemanticIdentifierAccess identifierAccess when identifierAccess.AccessedSymbol.Declaration.Kind == DeclarationKind.Namespace:
                {
                    if (memberAccessExpression.Member is ISemanticIdentifierAccess memberIdentifierAccess)
                    {
                        CheckIdentifier(memberIdentifierAccess, allowNamespace: false, allowCallables: true);
                    }

                    break;
                }
                // Any other identifier on the left must be usable as storage; callables and
                // non-lvalue identifiers are reported.
                case ISemanticIdentifierAccess identifierAccess:
                    CheckIdentifier(identifierAccess, allowNamespace: true, allowCallables: false);
                    break;

                // A call on the left must return a value to access a member of; any other
                // left-hand expression is not checked here.
                case ISemanticCallExpression callExpression:
                    CheckCallHasReturn(callExpression);
                    break;
            }
        }

        /// <summary>
        /// Handles bracket indexing for both arrays and strings. The left side must first pass the
        /// identifier or call-return test, and a false result stops here so one bad prefix yields
        /// one error.
        /// </summary>
        private void CheckArrayOrStringAccessExpression([NotNull] ISemanticArrayAccessExpression arrayAccessExpression)
        {
            ISemanticExpression lhs = arrayAccessExpression.Lhs;
            if (!CheckIdentifierOrCallReturn(lhs))
            {
                return;
            }

            // With an undefined left type there is nothing to compare the indices against, so no
            // further diagnostic is produced.
            if (lhs.Type.Kind == DeclarationKind.Undefined)
            {
                return;
            }

            if (lhs.Type is IArrayTypeDeclaration arrayType)
            {
                CheckArrayAccessExpression(arrayAccessExpression, arrayType);
            }
            else if (lhs.Type is IStringTypeDeclaration stringType)
            {
                CheckStringAccessExpression(arrayAccessExpression, stringType);
            }
            else
            {
                // Any other defined type cannot be indexed; the message names both kinds that can
                // be.
                ReportMessage(lhs.Location, DiagnosticCodes.InvalidAccess, $"'{lhs.GetText()}' is no {DeclarationKind.Array.Stringify()} or {DeclarationKind.String.Stringify()} type.");
            }
        }

        /// <summary>
        /// String indices are one-based: exactly one index is required and, when it is constant, it
        /// must lie in 1..capacity. Example: with a capacity of 10, the indices 0 and 11 are
        /// reported, while 1 and 10 pass.
        /// </summary>
        private void CheckStringAccessExpression([NotNull] ISemanticArrayAccessExpression arrayAccessExpression, [NotNull] IStringTypeDeclaration stringType)
        {
            if (arrayAccessExpression.Indices.Count != 1)
            {
                ReportMessage(arrayAccessExpression.Location, DiagnosticCodes.InvalidAccess, $"Wrong number of indices for {stringType.NameWithoutCapacity} access, expected 1.");
                return;
            }

            ISemanticExpression indexExpression = arrayAccessExpression.Indices[0];
            // A non-integer index is reported and ends the check; an index whose type is undefined
            // is let through to the constant test.
            if (indexExpression.IsTypeDefined && !indexExpression.Type.IsOfGenericType(GenericDataType.AnyInt))
            {
                ReportErrorForInvalidOperationType(indexExpression, indexExpression.Type);
                return;
            }

            if (indexExpression.IsConstant)
            {
                var value    = indexExpression.GetValue<decimal>();
                // Without a declared capacity expression, the type's maximum capacity becomes the
                // upper bound.
                var capacity = stringType.CapacityExpression?.GetValue<decimal>() ?? stringType.MaxTypeCapacity;
                if (value < 1 || value > capacity)
                {
                    ReportMessage(indexExpression.Location, DiagnosticCodes.InvalidAccess, $"The index of '{value}' exceeds the bounds of " + $"1..{capacity}.");
                }
            }
        }

        /// <summary>
        /// The index count must match the dimension count; each index is then checked on its own,
        /// so a single access can report several indices.
        /// </summary>
        private void CheckArrayAccessExpression([NotNull] ISemanticArrayAccessExpression arrayAccessExpression, [NotNull] IArrayTypeDeclaration arrayType)
        {
            if (arrayAccessExpression.Indices.Count != arrayType.Dimensions.Count)
            {
                ReportMessage(arrayAccessExpression.Location, DiagnosticCodes.InvalidAccess, $"Wrong number of indices for '{arrayType.Name}', expected {arrayType.Dimensions.Count}.");
                return;
            }

            for (var index = 0; index < arrayAccessExpression.Indices.Count; index++)
            {
                ISemanticExpression arrayDimensionIndex = arrayAccessExpression.Indices[index];
                // Indices of undefined type are skipped, and a non-integer index is reported, but
                // the loop still continues with the next dimension.
                if (!arrayDimensionIndex.IsTypeDefined)
                {
                    continue;
                }

                if (!arrayDimensionIndex.Type.IsOfGenericType(GenericDataType.AnyInt))
                {
                    ReportErrorForInvalidOperationType(arrayDimensionIndex, arrayDimensionIndex.Type);
                    continue;
                }

                // Bounds are compared only for a constant index against a dimension whose bounds
                // are constant integers; any other index is accepted here. Example: for bounds
                // 0..9, a constant 10 is reported and 9 passes.
                if (arrayDimensionIndex.IsConstant)
                {
                    IDimension dimension = arrayType.Dimensions[index];
                    if (!dimension.AreBoundsConstantInteger)
                    {
                        continue;
                    }

                    var indexValue = arrayDimensionIndex.GetValue<decimal>();
                    if (indexValue < dimension.LowerBoundValue || indexValue > dimension.UpperBoundValue)
                    {
                        ReportMessage(arrayDimensionIndex.Location, DiagnosticCodes.InvalidAccess, $"The index of '{indexValue}' exceeds the bounds of " + $"{dimension.LowerBoundValue}..{dimension.UpperBoundValue}.");
                    }
                }
            }
        }

        /// <summary>
        /// Dedicated rules cover date and time arithmetic, shifts and rotations, exponentiation and
        /// array bound queries; all other kinds fall through to the operator table.
        /// </summary>
        private void CheckBinaryExpression([NotNull] ISemanticBinaryExpression binaryExpression)
        {
            // The non-short-circuit & evaluates both operand checks, so problems in the left and
            // the right operand are both reported before the method stops.
            if (!(CheckIdentifierOrRValueOrCallReturn(binaryExpression.Left) & CheckIdentifierOrRValueOrCallReturn(binaryExpression.Right)))
            {
                return;
            }

            // Type rules need both operand types; if either is undefined, no type error is
            // produced.
            if (!binaryExpression.Left.IsTypeDefined || !binaryExpression.Right.IsTypeDefined)
            {
                return;
            }

            ITypeDeclaration left = binaryExpression.Left.Type;
            ITypeDeclaration right = binaryExpression.Right.Type;
            switch (binaryExpression.Kind)
            {
                case SemanticBinaryExpressionKind.AddDateTime:
                case SemanticBinaryExpressionKind.SubDateTime:
                    // Exactly four operand pairs are accepted: TOD with TIME, LTOD with LTIME, DT
                    // with TIME and LDT with LTIME. Example: DT with LTIME is reported.
                    if (!(left.Equals(PredefinedTypeDeclarations.TOD) && right.Equals(PredefinedTypeDeclarations.Time)) && !(left.Equals(PredefinedTypeDeclarations.LTOD) && right.Equals(PredefinedTypeDeclarations.LTime)) && !(left.Equals(PredefinedTypeDeclarations.DT) && right.Equals(PredefinedTypeDeclarations.Time)) && !(left.Equals(PredefinedTypeDeclarations.LDT) && right.Equals(PredefinedTypeDeclarations.LTime)))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }

                    break;

                case SemanticBinaryExpressionKind.SubDateDate:
                    // Both operands must be of the same type.
                    if (!left.IsEqualType(right))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }

                    break;

                case SemanticBinaryExpressionKind.Ror:
                case SemanticBinaryExpressionKind.Rol:
                case SemanticBinaryExpressionKind.Shl:
                case SemanticBinaryExpressionKind.Shr:
                    // The shifted value must be a bit type and the count must be unsigned; because
                    // of the else-if, only the first failing side is reported, and the message
                    // shows both types.
                    if (!left.IsOfGenericType(GenericDataType.AnyBit))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }
                    else if (!right.IsOfGenericType(GenericDataType.AnyUnsigned))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }

                    break;

                case SemanticBinaryExpressionKind.Exponentiation:
                    // The base must be real and the exponent any numeric type; as with shifts,
                    // only the first failure is reported.
                    if (!left.IsOfGenericType(GenericDataType.AnyReal))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }
                    else if (!right.IsOfGenericType(GenericDataType.AnyNum))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }

                    break;

                case SemanticBinaryExpressionKind.LowerBound:
                case SemanticBinaryExpressionKind.UpperBound:
                    // Bound queries apply only to arrays whose IsArrayStar is set. The right
                    // operand selects the dimension and must be an integer, and a constant one
                    // must lie in 1..MaxArrayDimensions. Example: a constant 0 is reported, as is
                    // any value above the maximum.
                    if (!(left is IArrayTypeDeclaration arrayType) || !arrayType.IsArrayStar)
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }
                    else if (!right.IsOfGenericType(GenericDataType.AnyInt))
                    {
                        ReportErrorForInvalidOperationType(binaryExpression, left, right);
                    }
                    else
                    {
                        ISemanticExpression dimensionExpression = binaryExpression.Right;
                        if (dimensionExpression.IsConstant)
                        {
                            var dimension = dimensionExpression.GetValue<decimal>();
                            if (dimension < 1 || dimension > MaxArrayDimensions)
                            {
                                ReportMessage(dimensionExpression.Location, DiagnosticCodes.InvalidAccess, $"The dimension must be between [1..{MaxArrayDimensions}].");
                            }
                        }
                    }

                    break;

                // Time multiplication and division get no operand check here.
                case SemanticBinaryExpressionKind.MulTime:
                case SemanticBinaryExpressionKind.DivTime:
                    break;

                default:
                    // Every remaining kind is checked against the table; a kind whose list is
                    // empty always gets the invalid-operation error there.
                    CheckTypesAreAllowedForOperation(binaryExpression);
                    break;
            }
        }

        /// <summary>
        /// Each unary kind has its own rule. An unknown kind throws NotSupportedException, so a new
        /// kind needs a case here.
        /// </summary>
        private void CheckUnaryExpression([NotNull] ISemanticUnaryExpression unaryExpression)
        {
            switch (unaryExpression.Kind)
            {
                case SemanticUnaryExpressionKind.Not:
                    if (!CheckIdentifierOrRValueOrCallReturn(unaryExpression.Operand))
                    {
                        return;
                    }

                    if (!unaryExpression.Operand.IsTypeDefined)
                    {
                        return;
                    }

                    // The test uses the unary expression's own type, while the error is placed at
                    // the operand's location.
                    if (!unaryExpression.Type.IsOfGenericType(GenericDataType.AnyBit))
                    {
                        ReportErrorForInvalidOperationType(unaryExpression.Operand, unaryExpression.Type);
                    }

                    break;

                case SemanticUnaryExpressionKind.Dereference:
                    CheckDereferenceExpression(unaryExpression.Operand);
                    break;

                case SemanticUnaryExpressionKind.Reference:
                    CheckReferenceExpression(unaryExpression.Operand);
                    break;

                case SemanticUnaryExpressionKind.Convert:
                case SemanticUnaryExpressionKind.ConvertDate:
                    // The cast assumes both the Convert and the ConvertDate kinds are represented
                    // by SemanticConvertExpression; any other node would throw
                    // InvalidCastException.
                    CheckConvertExpression((SemanticConvertExpression) unaryExpression);
                    break;

                case SemanticUnaryExpressionKind.NameOf:
                    // the operand type is irrelevant here as the ANY type is always valid
                    if (!unaryExpression.IsConstant)
                    {
                        // Whether the NameOf expression is constant is the only test made, and the
                        // error is placed on the operand.
                        DiagnosticTarget.ReportError(unaryExpression.Operand.Location, DiagnosticCodes.InvalidAccess, $"'{unaryExpression.Operand.GetText()}' does not have a name.");
                    }

                    break;

                default:
                    throw new System.NotSupportedException($"Unhandled unary expression kind {unaryExpression.Kind}.");
            }
        }

        /// <summary>
        /// Checks a conversion in three stages. Converting a type to itself is an error, and the
        /// target keyword selects which source types are allowed. A conversion that passes both
        /// stages gets a redundancy hint when AssignableChecker finds the operand already
        /// assignable. Each failing case returns early, so a hint never follows an error.
        /// </summary>
        private void CheckConvertExpression([NotNull] SemanticConvertExpression convertExpression)
        {
            ISemanticExpression operand = convertExpression.Operand;
            ITypeDeclaration type = convertExpression.Type;

            ITypeDeclaration source = operand.Type;
            if (source.Equals(type))
            {
                ReportErrorForInvalidOperationType(convertExpression, source);
                return;
            }

            // Each case lists the source types accepted for one target keyword. Example: DWORD
            // takes signed, unsigned or bit types, any character type, or exactly REAL, so an
            // LREAL source is reported there, while LWORD accepts it.
            switch (convertExpression.ToTypeKind)
            {
                case SyntaxKind.BoolKeyword:
                    if (!source.IsOfGenericType(GenericDataType.AnyBit))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, source);
                        return;
                    }

                    break;

                case SyntaxKind.ByteKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnySigned | GenericDataType.AnyUnsigned | GenericDataType.AnyBit) || source.Equals(PredefinedTypeDeclarations.Char)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, source);
                        return;
                    }

                    break;

                case SyntaxKind.WordKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnySigned | GenericDataType.AnyUnsigned | GenericDataType.AnyBit) || source.IsOfGenericType(GenericDataType.AnyChar)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, source);
                        return;
                    }

                    break;

                case SyntaxKind.DwordKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnySigned | GenericDataType.AnyUnsigned | GenericDataType.AnyBit) || source.IsOfGenericType(GenericDataType.AnyChar) || source.Equals(PredefinedTypeDeclarations.Real)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, source);
                        return;
                    }

                    break;

                case SyntaxKind.LwordKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnySigned | GenericDataType.AnyUnsigned | GenericDataType.AnyBit) || source.IsOfGenericType(GenericDataType.AnyChar) || source.Equals(PredefinedTypeDeclarations.LReal)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, source);
                        return;
                    }

                    break;

                case SyntaxKind.UsintKeyword:
                    // USINT also accepts CHAR. The other integer targets below accept only numeric
                    // and bit sources, and LINT also accepts TIME and LTIME.
                    if (!(source.Equals(PredefinedTypeDeclarations.Char) || source.IsOfGenericType(GenericDataType.AnyNum) || source.IsOfGenericType(GenericDataType.AnyBit)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.SintKeyword:
                case SyntaxKind.IntKeyword:
                case SyntaxKind.DintKeyword:
                case SyntaxKind.UintKeyword:
                case SyntaxKind.UdintKeyword:
                case SyntaxKind.UlintKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnyNum) || source.IsOfGenericType(GenericDataType.AnyBit)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.LintKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnyNum) || source.IsOfGenericType(GenericDataType.AnyBit) || source.Equals(PredefinedTypeDeclarations.LTime) || source.Equals(PredefinedTypeDeclarations.Time)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.RealKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnyNum) || source.Equals(PredefinedTypeDeclarations.DWord)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.LrealKeyword:
                    if (!(source.IsOfGenericType(GenericDataType.AnyNum) || source.Equals(PredefinedTypeDeclarations.LWord)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                // Date and time targets take only specific predefined types: DT only from LDT, LDT
                // only from DT, and TOD, LTOD, DATE and LDATE from either DT or LDT.
                case SyntaxKind.DtKeyword:
                    if (!source.Equals(PredefinedTypeDeclarations.LDT))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.TodKeyword:
                case SyntaxKind.LtodKeyword:
                case SyntaxKind.DateKeyword:
                case SyntaxKind.LdateKeyword:
                    if (!(source.Equals(PredefinedTypeDeclarations.DT) || source.Equals(PredefinedTypeDeclarations.LDT)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.LdtKeyword:
                    if (!source.Equals(PredefinedTypeDeclarations.DT))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                // TIME and LTIME each convert from the other or from LINT; CHAR and WCHAR each
                // convert from the other or from BYTE and WORD respectively.
                case SyntaxKind.TimeKeyword:
                    if (!(source.Equals(PredefinedTypeDeclarations.LTime) || source.Equals(PredefinedTypeDeclarations.LInt)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.LtimeKeyword:
                    if (!(source.Equals(PredefinedTypeDeclarations.Time) || source.Equals(PredefinedTypeDeclarations.LInt)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.CharKeyword:
                    if (!(source.Equals(PredefinedTypeDeclarations.WChar) || source.Equals(PredefinedTypeDeclarations.Byte)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                case SyntaxKind.WcharKeyword:
                    if (!(source.Equals(PredefinedTypeDeclarations.Word) || source.Equals(PredefinedTypeDeclarations.Char)))
                    {
                        ReportErrorForInvalidOperationType(convertExpression, operand.Type);
                        return;
                    }

                    break;

                default:
                    // An unlisted target keyword throws, so adding a conversion target requires a
                    // case here.
                    throw new System.NotSupportedException($"Unhandled convert expression kind {EVRARO.ST.Syntax.Tree.SyntaxKind.GetKindText(convertExpression.ToTypeKind)}.");
            }

            // Reached only when no error was reported above; the result is a hint, not an error.
            if (AssignableChecker.CheckTypesAreAssignable(convertExpression, convertExpression.Operand))
            {
                DiagnosticTarget.ReportHint(convertExpression.Location, DiagnosticCodes.Redundant, "Type conversion is redundant.");
            }
        }

        /// <summary>
        /// The operand must be a usable value, not constant, and of a reference type; an undefined
        /// type stops the check without an error.
        /// </summary>
        private void CheckDereferenceExpression([NotNull] ISemanticExpression operand)
        {
            if (!CheckIdentifierOrRValueOrCallReturn(operand))
            {
                return;
            }

            // A constant has no storage to dereference.
            if (operand.IsConstant)
            {
                ReportNoValidStorage(operand);
                return;
            }

            if (!operand.IsTypeDefined)
            {
                return;
            }

            if (!(operand.Type is IReferenceTypeDeclaration))
            {
                ReportErrorForInvalidOperationType(operand, operand.Type);
                return;
            }
        }

        /// <summary>
        /// Taking a reference needs an operand that is not already a reference and is an lvalue.
        /// The storage visitor then finds the declaration behind it, and only variable declarations
        /// get the further rules on read-only status, memory section and direct addressing.
        /// </summary>
        private void CheckReferenceExpression([NotNull] ISemanticExpression operand)
        {
            // A value that is already of a reference type cannot be referenced again.
            if (operand.Type.IsOfGenericType(GenericDataType.AnyReference))
            {
                ReportErrorForInvalidOperationType(operand, operand.Type);
                return;
            }

            if (!operand.IsLValue)
            {
                ReportNoValidStorage(operand);
                return;
            }

            // The visitor walks the operand in Root mode and leaves what it found in
            // StorageDeclaration; anything that is not a variable declaration passes without
            // further checks.
            var visitor = ExpressionStorageVisitor.New();
            operand.Accept(visitor, ExpressionStorageVisitor.Mode.Root);

            if (visitor.StorageDeclaration is IVariableDeclaration variableDeclaration)
            {
                if (variableDeclaration.IsDeclaredReadOnly)
                {
                    ReportNoValidStorage(operand);
                    return;
                }

                // Variables outside global memory may be referenced only from certain sections:
                // inside a function block, its Input, Output and Static sections; in any other
                // scope, only Section.This.
                if (!variableDeclaration.IsInGlobalMemory)
                {
                    if (variableDeclaration.ContainingScope is IFunctionBlockDeclaration)
                    {
                        Section section = variableDeclaration.Section;
                        if (section != Section.Input && section != Section.Output && section != Section.Static)
                        {
                            ReportNoValidStorage(operand);
                        }
                    }
                    else
                    {
                        if (variableDeclaration.Section != Section.This)
                        {
                            ReportNoValidStorage(operand);
                        }

                        // This return skips the direct-address check for non-global variables
                        // outside function blocks, whether or not an error was reported.
                        return;
                    }
                }

                // Reached for global variables and for function-block variables; a directly
                // addressed variable cannot be referenced.
                if (variableDeclaration.IsDirectAddressed)
                {
                    ReportMessage(operand, $"Direct addressed {DeclarationKind.Variable.Stringify()} '{variableDeclaration.Name}' cannot be referenced.");
                }
            }
        }

        /// <summary>
        /// Pairs are tried in order, and the first pair that both operands satisfy decides the
        /// result; when none matches, the operator is not defined for these types.
        /// </summary>
        private void CheckTypesAreAllowedForOperation([NotNull] ISemanticBinaryExpression binaryExpression)
        {
            AllowedOperandTypes allowed = AllowedTypesForOperation[binaryExpression.Kind];
            foreach ((GenericDataType Left, GenericDataType Right) possibility in allowed.SupportedList)
            {
                GenericDataType left = possibility.Left;
                GenericDataType right = possibility.Right;
                if (binaryExpression.Left.Type.IsOfGenericType(left) && binaryExpression.Right.Type.IsOfGenericType(right))
                {
                    // When both operands are interface declarations, the assignability test is
                    // skipped; in every other match, the two types must be assignable in at least
                    // one direction, or a different-types error is given. Example: for Modulo, two
                    // AnyInt operands that are not assignable either way get that error.
                    if (!(binaryExpression.Left.Type is InterfaceDeclaration) || !(binaryExpression.Right.Type is InterfaceDeclaration))
                    {
                        if (!CheckTypesAreAssignable(binaryExpression))
                        {
                            ReportErrorForDifferentDataTypes(binaryExpression);
                        }
                    }

                    // Returns after the first match, so this method gives at most one diagnostic.
                    return;
                }
            }

            ReportErrorForInvalidOperationType(binaryExpression, binaryExpression.Left.Type, binaryExpression.Right.Type);
            return;
        }

        /// <summary>
        /// Builds an entry for every value of SemanticBinaryExpressionKind, including kinds with
        /// dedicated rules, so the indexer lookup never misses.
        /// </summary>
        [NotNull]
        private static Dictionary<SemanticBinaryExpressionKind, AllowedOperandTypes> BuildSupportedTypes()
        {
            AllowedOperandTypes GetAllowedOperandTypes(SemanticBinaryExpressionKind expressionKind)
            {
                switch (expressionKind)
                {
                    case SemanticBinaryExpressionKind.Equal:
                    case SemanticBinaryExpressionKind.NotEqual:
                        // Both sides receive the same combined flags, so the pair does not by
                        // itself force both operands into one category; mismatches are left to the
                        // assignability test.
                        return new AllowedOperandTypes().AllowTwoOperandsOf(
                            GenericDataType.AnySigned |
                            GenericDataType.AnyUnsigned |
                            GenericDataType.AnyReal |
                            GenericDataType.AnyDuration |
                            GenericDataType.AnyBit |
                            GenericDataType.AnyString |
                            GenericDataType.AnyChar |
                            GenericDataType.AnyDate |
                            GenericDataType.AnyEnum |
                            GenericDataType.AnyInterface |
                            GenericDataType.AnyReference
                        );

                    case SemanticBinaryExpressionKind.LessThan:
                    case SemanticBinaryExpressionKind.LessEqualThan:
                    case SemanticBinaryExpressionKind.GreaterThan:
                    case SemanticBinaryExpressionKind.GreaterEqualThan:
                        // Relational comparisons accept any elementary type on both sides.
                        return new AllowedOperandTypes().AllowTwoOperandsOf(GenericDataType.AnyElementary);

                    case SemanticBinaryExpressionKind.Addition:
                    case SemanticBinaryExpressionKind.Subtraction:
                        // Numbers, durations and characters are separate pairs, so the first pair
                        // that both operands satisfy is the one used.
                        return new AllowedOperandTypes()
                               .AllowTwoOperandsOf(GenericDataType.AnyNum)
                               .AllowTwoOperandsOf(GenericDataType.AnyDuration)
                               .AllowTwoOperandsOf(GenericDataType.AnyChar);

                    case SemanticBinaryExpressionKind.Multiply:
                        return new AllowedOperandTypes()
                               .AllowTwoOperandsOf(GenericDataType.AnyNum);

                    case SemanticBinaryExpressionKind.Divide:
                        return new AllowedOperandTypes()
                               .AllowTwoOperandsOf(GenericDataType.AnyNum);

                    case SemanticBinaryExpressionKind.Modulo:
                        return new AllowedOperandTypes().AllowTwoOperandsOf(GenericDataType.AnyInt);

                    case SemanticBinaryExpressionKind.Xor:
                    case SemanticBinaryExpressionKind.Or:
                    case SemanticBinaryExpressionKind.And:
                        return new AllowedOperandTypes().AllowTwoOperandsOf(GenericDataType.AnyBit);

                    // Kinds not listed get an empty list and are always rejected by
                    // CheckTypesAreAllowedForOperation.
                    default:
                        return new AllowedOperandTypes();
                }
            }

            var supportedTypesForOperands = new Dictionary<SemanticBinaryExpressionKind, AllowedOperandTypes>();
            // Enum.GetValues covers every declared value, so a new enum member gets at least an
            // empty entry.
            foreach (SemanticBinaryExpressionKind value in System.Enum.GetValues(typeof(SemanticBinaryExpressionKind)))
            {
                supportedTypesForOperands[value] = GetAllowedOperandTypes(value);
            }

            return supportedTypesForOperands;
        }

        /// <summary>
        /// An identifier marked as an rvalue passes without the storage test; anything else goes
        /// through CheckIdentifierOrCallReturn.
        /// </summary>
        private bool CheckIdentifierOrRValueOrCallReturn([NotNull] ISemanticExpression expression)
        {
            if (expression is ISemanticIdentifierAccess identifierAccess && identifierAccess.IsRValue)
            {
                return true;
            }

            return CheckIdentifierOrCallReturn(expression);
        }

        /// <summary>
        /// Returns false after reporting when the expression cannot be used as a value; expressions
        /// that are neither identifiers nor calls pass.
        /// </summary>
        private bool CheckIdentifierOrCallReturn([NotNull] ISemanticExpression expression)
        {
            switch (expression)
            {
                case ISemanticIdentifierAccess identifierAccess:
                    return CheckIdentifier(identifierAccess, allowNamespace: false, allowCallables: false);

                case ISemanticCallExpression callExpression:
                    return CheckCallHasReturn(callExpression);
            }

            return true;
        }

        /// <summary>
        /// Undefined symbols return true without a report. Namespaces and callables (function,
        /// function block, method) are allowed only when the flags say so, and any other
        /// declaration must be accessed as an lvalue. A false result always comes with a reported
        /// error.
        /// </summary>
        private bool CheckIdentifier([NotNull] ISemanticIdentifierAccess identifierAccess, bool allowNamespace, bool allowCallables)
        {
            if (!identifierAccess.AccessedSymbol.IsDefined)
            {
                return true;
            }

            IDeclaration declaration = identifierAccess.AccessedSymbol.Declaration;
            if (declaration.Kind == DeclarationKind.Namespace)
            {
                if (allowNamespace)
                {
                    return true;
                }

                ReportNoValidStorage(identifierAccess);
                return false;
            }

            if (declaration.Kind == DeclarationKind.Function || declaration.Kind == DeclarationKind.FunctionBlock || declaration.Kind == DeclarationKind.Method)
            {
                if (allowCallables)
                {
                    return true;
                }

                ReportNoValidStorage(identifierAccess);
                return false;
            }

            if (!identifierAccess.IsLValue)
            {
                ReportNoValidStorage(identifierAccess);
                return false;
            }

            return true;
        }

        private bool CheckCallHasReturn([NotNull] ISemanticCallExpression callExpression)
        {
            // Only callees typed as ICallableTypeDeclaration are checked; a null Return means the
            // call yields no value.
            if (callExpression.Callee.Type is ICallableTypeDeclaration calleeType && calleeType.Return == null)
            {
                ReportForMissingReturnValue(callExpression.Location, calleeType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the InvalidAccess code and quotes the expression's text in the message.
        /// </summary>
        private void ReportNoValidStorage([NotNull] ISemanticExpression expression)
        {
            ReportMessage(expression.Location, DiagnosticCodes.InvalidAccess, $"'{expression.GetText()}' is no valid storage location.");
        }

        private void ReportErrorForInvalidOperationType([NotNull] ISemanticExpression expression, [NotNull] ITypeDeclaration typeToReport)
        {
            ReportMessage(expression, $"The operation is not defined for the type {typeToReport.FullyQualifiedName}.");
        }

        private void ReportErrorForInvalidOperationType([NotNull] ISemanticExpression expression, [NotNull] ITypeDeclaration typeToReportLeft, [NotNull] ITypeDeclaration typeToReportRight)
        {
            ReportMessage(expression, $"The operation is not defined for {typeToReportLeft.FullyQualifiedName} as left operand and {typeToReportRight.FullyQualifiedName} as right operand.");
        }

        private void ReportErrorForDifferentDataTypes([NotNull] ISemanticBinaryExpression binaryExpression)
        {
            ReportMessage(binaryExpression, $"The operands have different types ({binaryExpression.Left.Type.FullyQualifiedName}, {binaryExpression.Right.Type.FullyQualifiedName}).");
        }

        private void ReportForMissingReturnValue([NotNull] Location location, [NotNull] ICallableTypeDeclaration callee)
        {
            DiagnosticTarget.ReportError(location, DiagnosticCodes.UnassignedValue, $"{callee.Kind.Stringify()} '{callee.FullyQualifiedName}' does not return a value.");
        }

        /// <summary>
        /// This overload always uses the TypeMismatch code; callers that need another code use the
        /// location overload.
        /// </summary>
        private void ReportMessage([NotNull] ISemanticNode expression, [NotNull] string message)
        {
            ReportMessage(expression.Location, DiagnosticCodes.TypeMismatch, message);
        }

        private void ReportMessage([NotNull] Location location, string diagnosticCode, [NotNull] string message)
        {
            DiagnosticTarget.ReportError(location, diagnosticCode, message);
        }

        /// <summary>
        /// Fluent builder for the allowed pairs: AllowTwoOperandsOf appends one pair with the same
        /// type on both sides and returns the same instance, so calls can be chained.
        /// </summary>
        private class AllowedOperandTypes
        {
            public List<(GenericDataType Left, GenericDataType Right)> SupportedList
            {
                get;
            }

            public AllowedOperandTypes()
            {
                SupportedList = new List<(GenericDataType, GenericDataType)>();
            }

            public AllowedOperandTypes AllowTwoOperandsOf(GenericDataType operandType)
            {
                SupportedList.Add((operandType, operandType));
                return this;
            }
        }
    }
}
