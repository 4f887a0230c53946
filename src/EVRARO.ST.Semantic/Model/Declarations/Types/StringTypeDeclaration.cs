using System;
using System.Collections.Generic;
using System.Diagnostics;
using AX.Text;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a string type declaration, containing one of the following instances:
    /// <ul>
    /// <li>a fully qualified instance, e.g. <c>STRING[256]</c></li>
    /// <li>a non-qualified instance, e.g. <c>STRING</c></li>
    /// </ul>
    /// </summary>
    /// <seealso cref="Declaration" />
    /// <seealso cref="IStringTypeDeclaration" />
    [DebuggerDisplay("{" + nameof(Name) + "}")]
    internal class StringTypeDeclaration : TypeDeclaration, IStringTypeDeclaration, IAnonymousTypeDeclaration
    {
        /// <summary>
        /// STRING defaults to a capacity of 254 and allows at most 254. WSTRING defaults to 254 and
        /// allows at most 32656 / 2 = 16328.
        /// </summary>
        private const int DefaultStringCapacity = 254, DefaultWStringCapacity = 254, MaxStringCapacity = 254, MaxWStringCapacity = 32656 / 2;

        /// <summary>
        /// This is used only by GetLiteralValue to turn literal text into a string value.
        /// </summary>
        [NotNull]
        private IValueProvider<string> ValueProvider { get; }

        public StringTypeDeclaration(
            [NotNull] IScope parentScope,
            [NotNull] ISymbol symbol,
            [NotNull] Location declarationLocation,
            [NotNull] IScalarTypeDeclaration charType,
            [NotNull] IValueProvider<string> valueProvider,
            [CanBeNull] ISemanticExpression capacity = null,
            [CanBeNull] IReadOnlyCollection<IPragma> pragmas = null)
            : base(
                parentScope,
                symbol,
                declarationLocation,
                pragmas: pragmas)
        {
            CharType = charType;
            ValueProvider = valueProvider;
            CapacityExpression = capacity;
            // Whether this is a wide string is fixed here by comparing the char type with the
            // predefined WCHAR. It decides the name and the default and maximum capacities.
            IsWString = charType.IsEqualType(PredefinedTypeDeclarations.WChar);
        }


        /// <summary>
        /// Assembles the name depending on given parameters.
        /// </summary>
        private string AssembleName()
        {
            // The capacity appears in the name only when it was written explicitly. For example,
            // capacity 80 gives "STRING[80]", and no expression gives "STRING" even though
            // Capacity reports 254. An expression that can't be evaluated shows as "[0]".
            if (CapacityExpression != null)
            {
                return $"{NameWithoutCapacity}[{Capacity}]";
            }
            else
            {
                return NameWithoutCapacity;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a wide string type.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if the character type is <c>WCHAR</c>; otherwise, <see langword="false" />.
        /// </value>
        public bool IsWString { get; }

        /// <summary>
        /// Gets the name without capacity.
        /// </summary>
        /// <value>
        /// The name without capacity.
        /// </value>
        public string NameWithoutCapacity => IsWString ? "WSTRING" : "STRING";

        /// <summary>
        /// Gets the maximum type's capacity.
        /// </summary>
        public int MaxTypeCapacity => IsWString ? MaxWStringCapacity : MaxStringCapacity;

        /// <summary>
        /// Gets the default type's capacity.
        /// </summary>
        public int DefaultTypeCapacity => IsWString ? DefaultWStringCapacity : DefaultStringCapacity;

        /// <summary>
        /// Gets the name of this instance.
        /// </summary>
        public override string Name => AssembleName();

        /// <summary>
        /// Gets the fully qualified name.
        /// </summary>
        public override string FullyQualifiedName => Name;

        /// <summary>
        /// Gets the <see cref="DeclarationKind"/>.
        /// </summary>
        public override DeclarationKind Kind => DeclarationKind.String;

        /// <summary>
        /// Gets the <see cref="GenericDataType"/>.
        /// </summary>
        public override GenericDataType GenericType => GenericDataType.AnyString;

        /// <inheritdoc />
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                // The capacity expression is the only possible child; without it, the collection
                // is empty.
                if (CapacityExpression != null)
                {
                    yield return CapacityExpression;
                }
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data) => visitor.Visit(this, data);

        /// <inheritdoc />
        public override bool IsAssignableTo(ITypeDeclaration other)
        {
            // Capacity is ignored: STRING[10] is assignable to STRING[80] through the char type
            // check. STRING and WSTRING differ in char type, so that check rejects them.
            return this.IsEqualType(other) ||
                   other is IStringTypeDeclaration stringType && stringType.CharType.IsEqualType(CharType) ||
                   IsCompatibleNamedValue(other);
        }

        /// <inheritdoc/>
        public IScalarTypeDeclaration CharType { get; }

        /// <summary>
        /// Gets the capacity expression.
        /// </summary>
        /// <value>
        /// The capacity expression.
        /// </value>
        public ISemanticExpression CapacityExpression { get; }

        /// <summary>
        /// Gets the literal value of the specified literal string.
        /// </summary>
        /// <exception cref="ArgumentException">Argument 'literal' is null.</exception>
        public override T GetLiteralValue<T>(string literal) => (T) (object) ValueProvider.GetValue(literal ?? throw new ArgumentException("literal"));

        /// <summary>
        /// Gets the special capacity value from the capacity expression.
        /// </summary>
        public int Capacity
        {
            get
            {
                // With no explicit capacity, the default for the char type applies: 254 in both
                // cases.
                if (CapacityExpression is null)
                {
                    return DefaultTypeCapacity;
                }

                // Only signed or unsigned integer results are accepted; any other result, or a
                // failed evaluation, falls through to 0.
                if (CapacityExpression.TryGetValue(out IExpressionEvalResult expressionEvalResult)
                    && (expressionEvalResult.ResultType == ExpressionEvalResultType.SignedInteger
                        || expressionEvalResult.ResultType == ExpressionEvalResultType.UnsignedInteger))
                {
                    var capacity = expressionEvalResult.GetValue<decimal>();

                    // The range check comes before the cast because casting a decimal outside the
                    // int range throws OverflowException. Negative values and values above
                    // MaxTypeCapacity are returned unchanged.
                    if (capacity is >= int.MinValue and <= int.MaxValue)
                        return (int) capacity;
                }

                // don't crash: might destroy incremental compilation.
                return 0;
            }
        }
    }
}
