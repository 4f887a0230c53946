/*
 * Models a reference to a named symbol inside an expression and derives everything from the
 * symbol's declaration. Assignability and readability follow the declaration kind, and the type is
 * the declaration's type. Constant folding reads the initializer of the declaration, or of the
 * declaration it is linked to. GetValue and GetBytes throw InvalidOperationException when no
 * usable constant initializer exists, while TryGetValue defers to ConstantEvaluator. The only
 * child is the accessed symbol.
 */
using System;
using System.Collections.Generic;
using EVRARO.ST.Semantic.Arithmetic;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    [System.Diagnostics.DebuggerDisplay("{AccessedSymbol.Name} <{GetType().Name}>")]
    internal class SemanticIdentifierAccess : SemanticNode, ISemanticIdentifierAccess
    {
        public SemanticIdentifierAccess([NotNull] ISymbol accessedSymbol, [NotNull] Location location, bool isThis = false)
            : base(location)
        {
            IsThis = isThis;
            AccessedSymbol = accessedSymbol ?? throw new ArgumentNullException(nameof(accessedSymbol));
        }

        /// <summary>
        /// Follows LinkedDeclaration first, so a linked variable is judged by the address of the
        /// declaration it points to; non-variables and variables without an address give false.
        /// </summary>
        public bool IsDirectAccess(DirectAccessArea area)
        {
            if (AccessedSymbol.Declaration is IVariableDeclaration variableDeclaration)
            {
                if (variableDeclaration.LinkedDeclaration != null)
                {
                    variableDeclaration = variableDeclaration.LinkedDeclaration;
                }

                if (variableDeclaration?.Address != null)
                {
                    return variableDeclaration.Address.Area == area;
                }
            }

            return false;
        }

        public bool IsReadOnlyAccess => AccessedSymbol.Declaration is IStorageDeclaration declaration && declaration.IsDeclaredReadOnly;
        public bool IsThis { get; }

        public bool IsLValue
        {
            get
            {
                // Enum values and named values are never assignable, storage is assignable unless
                // declared constant, and a declaration of function kind counts as assignable;
                // anything else, including a null declaration, falls to default.
                switch (AccessedSymbol.Declaration)
                {
                    case IEnumValueDeclaration _:
                    case INamedValueDeclaration _:
                        return false;

                    case IStorageDeclaration storageDeclaration:
                        return !storageDeclaration.IsDeclaredConstant;

                    case {Kind: DeclarationKind.Function}:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool IsRValue
        {
            get
            {
                // Every kind accepted by IsLValue is readable here, including constants, so a
                // constant storage access is readable but not assignable.
                switch (AccessedSymbol.Declaration)
                {
                    case IEnumValueDeclaration _:
                    case INamedValueDeclaration _:
                    case IStorageDeclaration _:
                    case {Kind: DeclarationKind.Function}:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsConstant => DetermineIsConstant();

        public T GetValue<T>()
        {
            return DetermineConstantValue<T>();
        }

        public byte[] GetBytes()
        {
            // Serializes the initializer only when it is constant and its type can be assigned to
            // this access's type, and the bytes are produced using this access's type rather than
            // the initializer's.
            if (GetInitializerOfConstant() is ISemanticInitializerExpression initializer && initializer.Expression.IsConstant && initializer.Expression.Type.IsAssignableTo(Type))
            {
                return ConstantSerializer.SerializeValueOfExpression(initializer.Expression, Type);
            }

            throw new InvalidOperationException();
        }

        public bool TryGetValue(out IExpressionEvalResult expressionEvalResult)
        {
            return ConstantEvaluator.SafeTryGetValue(this, out expressionEvalResult);
        }

        public ITypeDeclaration Type => AccessedSymbol.Declaration.Type;
        public bool IsTypeDefined => !Type.Equals(UndefinedTypeDeclaration.Instance);
        public ISymbol AccessedSymbol { get; }

        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                yield return AccessedSymbol;
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
            visitor.Visit(this, data);
        }

        private bool DetermineIsConstant()
        {
            // Only storage declarations flagged constant count, so enum and named values are
            // readable but not reported as constant here.
            return AccessedSymbol.Declaration is IStorageDeclaration symbolDeclaration && symbolDeclaration.IsConstant;
        }

        private T DetermineConstantValue<T>()
        {
            // Unlike GetBytes, no type compatibility is checked; conversion to T is left to the
            // initializer expression's GetValue.
            if (GetInitializerOfConstant() is ISemanticInitializerExpression initializer && initializer.Expression.IsConstant)
            {
                return initializer.Expression.GetValue<T>();
            }

            throw new InvalidOperationException();
        }

        [CanBeNull]
        private ISemanticInitializer GetInitializerOfConstant()
        {
            switch (AccessedSymbol.Declaration)
            {
                // This case is tested before the storage case, so a variable with a link takes the
                // linked declaration's initializer even when that initializer is null.
                case IVariableDeclaration variableDeclaration when variableDeclaration.LinkedDeclaration != null:
                    return variableDeclaration.LinkedDeclaration.Initializer;
                case IStorageDeclaration storageDeclaration:
                    return storageDeclaration.Initializer;
                default:
                    return null;
            }
        }
    }
}
