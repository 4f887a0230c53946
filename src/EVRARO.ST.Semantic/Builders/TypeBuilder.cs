/*
 * Turns parsed type-declaration syntax into semantic type declarations for structs, arrays, enums,
 * named-value types, reference types and strings. Each Declare method creates a Symbol for the
 * type's name and builds the declaration object. It then sets symbol.Declaration, so the symbol
 * resolves back to the declaration. Instance methods use the injected initializer builder,
 * expression builder and scope table, while the static methods take an expression builder as a
 * parameter. Member and dimension lists are produced by local iterators and materialized with
 * ToArray. Several methods return null when required syntax is missing or erroneous, and erroneous
 * member nodes are skipped rather than reported here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Literals;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Pragmas;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
  internal class TypeBuilder
  {
    /// <summary>
    /// Shared by every instance and by the static methods: the first provider serves STRING-typed
    /// declarations and literals, the second serves WSTRING.
    /// </summary>
    [NotNull] private static readonly IValueProvider<string>  StringValueProvider  = new StringOrCharValueProvider(new DecimalValueProvider(74));
    [NotNull] private static readonly IValueProvider<string>  WStringValueProvider = new StringOrCharValueProvider(new DecimalValueProvider(75));

    [NotNull] private IInitializerBuilder InitializerBuilder { get; }
    [NotNull] private IExpressionBuilder  ExpressionBuilder  { get; }
    [NotNull] private IScopeTable         ScopeTable         { get; }

    /// <summary>
    /// All three dependencies are required; a null argument throws ArgumentNullException instead of
    /// failing later inside a Declare method.
    /// </summary>
    public TypeBuilder([NotNull] IInitializerBuilder initializerBuilder, [NotNull] IExpressionBuilder expressionBuilder, [NotNull] IScopeTable scopeTable)
    {
      this.InitializerBuilder = initializerBuilder ?? throw new ArgumentNullException(nameof(initializerBuilder));
      this.ExpressionBuilder  = expressionBuilder  ?? throw new ArgumentNullException(nameof(expressionBuilder));
      this.ScopeTable         = scopeTable         ?? throw new ArgumentNullException(nameof(scopeTable));
    }

    /// <summary>
    /// Anonymous arrays never carry an initializer and are always Public. The result is null
    /// whenever DeclareArrayInternal rejects the element type or the dimensions.
    /// </summary>
    [CanBeNull]
    public static ITypeDeclaration DeclareAnonymousArray([NotNull] IAnonymousArrayTypeSyntax anonymousArrayTypeSyntax, [NotNull] IScope parentScope, [NotNull] IExpressionBuilder expressionBuilder, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var symbol = new Symbol(anonymousArrayTypeSyntax.TypeName, anonymousArrayTypeSyntax.Location);
      return DeclareArrayInternal(anonymousArrayTypeSyntax.ArrayDeclaration, symbol, parentScope, null, AccessModifier.Public, pragmas?.ToArray(), expressionBuilder, anonymous: true);
    }

    /// <summary>
    /// Returns null if the referenced type cannot be turned into a type access. The declaration
    /// lives directly in parentScope, gets no scope of its own, and its access modifier is left
    /// unset.
    /// </summary>
    [CanBeNull]
    public static ITypeDeclaration DeclareAnonymousReferenceType([NotNull] IAnonymousReferenceTypeSyntax anonymousReferenceTypeSyntax, [NotNull] IScope parentScope, [NotNull] IExpressionBuilder expressionBuilder, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var typeAccess = anonymousReferenceTypeSyntax.Type.BuildTypeAccess(parentScope, expressionBuilder);
      if (typeAccess == null)
        return null;

      var symbol          = new Symbol(anonymousReferenceTypeSyntax.TypeName, anonymousReferenceTypeSyntax.Location);
      var typeDeclaration = new AnonymousReferenceTypeDeclaration(parentScope, symbol, anonymousReferenceTypeSyntax.Location, typeAccess, pragmas?.ToArray());

      symbol.Declaration = typeDeclaration;
      return typeDeclaration;
    }

    /// <summary>
    /// Gets or creates a scope named after the struct under the namespace's local scope, and the
    /// fields are declared into that scope. The symbol is linked before DeclareStructFields runs,
    /// so the struct is reachable through its symbol while its fields are built.
    /// </summary>
    [NotNull]
    public ITypeDeclaration DeclareStruct([NotNull] IStructTypeDeclarationSyntax structDeclarationSyntax, [NotNull] INamespaceDeclaration surroundingNamespace, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var typeName     = structDeclarationSyntax.Name.Text;
      var typeSymbol   = new Symbol(typeName, structDeclarationSyntax.Name.Location);
      var localScope   = this.ScopeTable.GetOrCreateScope(typeName, surroundingNamespace.LocalScope, isInternal: false);

      var typeDeclaration = new StructuredTypeDeclaration(localScope, typeSymbol, structDeclarationSyntax.Location, null, null, null, pragmas?.ToArray());
      typeSymbol.Declaration = typeDeclaration;

      typeDeclaration.AccessModifier = accessModifier;
      DeclareStructFields(typeDeclaration, structDeclarationSyntax.VariableDeclarations);
      return typeDeclaration;
    }

    /// <summary>
    /// Replaces Fields wholesale. One variable declaration may yield several fields, and every
    /// field is Public with StorageModifier.None. Nodes that NonErroneousNodes filters out
    /// contribute no fields.
    /// </summary>
    public void DeclareStructFields([NotNull] StructuredTypeDeclaration structuredTypeDeclaration, [NotNull, ItemNotNull] IEnumerable<IVariableDeclarationSyntax> variableDeclarations)
    {
      // ToArray runs the lazy iterator exactly once; storing the iterator instead would call
      // DeclareFields again on every enumeration.
      structuredTypeDeclaration.Fields = GetFields().ToArray();

      IEnumerable<IFieldDeclaration> GetFields()
      {
        foreach (var varDeclaration in variableDeclarations.NonErroneousNodes(NonErroneousNodesOptions.Direct))
        {
          foreach (var fieldDeclaration in varDeclaration.DeclareFields(structuredTypeDeclaration, this.InitializerBuilder, this.ExpressionBuilder, AccessModifier.Public, StorageModifier.None))
            yield return fieldDeclaration;
        }
      }
    }

    /// <summary>
    /// The initializer is built in parentScope, and only when it exists and has no errors;
    /// otherwise the array type has a null initializer.
    /// </summary>
    [CanBeNull]
    public ITypeDeclaration DeclareArray([NotNull] IArrayTypeDeclarationSyntax arrayTypeDeclarationSyntax, [NotNull] IScope parentScope, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var symbol           = new Symbol(arrayTypeDeclarationSyntax.Name.Text, arrayTypeDeclarationSyntax.Name.Location);
      ISemanticInitializer initializer = null;
      if (!arrayTypeDeclarationSyntax.ArrayInitializer.IsNullOrHasError())
        initializer = this.InitializerBuilder.Build(arrayTypeDeclarationSyntax.ArrayInitializer, parentScope);

      return DeclareArrayInternal(arrayTypeDeclarationSyntax.ArrayDeclaration, symbol, parentScope, initializer, accessModifier, pragmas, this.ExpressionBuilder, anonymous: false);
    }

    /// <summary>
    /// Returns null in any of these cases: the element type is missing or erroneous, its type
    /// access cannot be built, or the dimension list is rejected. The anonymous flag only chooses
    /// which declaration class is created. The access modifier and the symbol link are set after
    /// construction.
    /// </summary>
    [CanBeNull]
    private static ITypeDeclaration DeclareArrayInternal([NotNull] IArrayDeclarationSyntax arrayDeclarationSyntax, [NotNull] IEditableSymbol arrayTypeSymbol, [NotNull] IScope containingScope, [CanBeNull] ISemanticInitializer initializer, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas, [NotNull] IExpressionBuilder expressionBuilder, bool anonymous)
    {
      if (arrayDeclarationSyntax.Type.IsNullOrHasError())
        return null;

      var typeAccess = arrayDeclarationSyntax.Type.BuildTypeAccess(containingScope, expressionBuilder);
      if (typeAccess == null)
        return null;

      var dimensions = DeclareArrayDimensions();
      if (dimensions == null)
        return null;

      var location = arrayDeclarationSyntax.Location;
      TypeDeclaration typeDeclaration;
      if (anonymous)
        typeDeclaration = new AnonymousArrayTypeDeclaration(containingScope, arrayTypeSymbol, location, dimensions.ToArray(), typeAccess, initializer, pragmas?.ToArray());
      else
        typeDeclaration = new ArrayTypeDeclaration(containingScope, arrayTypeSymbol, location, dimensions.ToArray(), typeAccess, initializer, pragmas?.ToArray());

      typeDeclaration.AccessModifier = accessModifier;
      arrayTypeSymbol.Declaration = typeDeclaration;

      return typeDeclaration;

      // A single erroneous dimension makes the whole list null, and with it the whole array
      // declaration. For example, two dimensions where the first has bounds and the second is a
      // star yield a BoundDimension followed by a StarDimension.
      IEnumerable<IDimension> DeclareArrayDimensions()
      {
        var arrayDimensions = new List<IDimension>();
        if (arrayDeclarationSyntax.Dimensions.IsNullOrHasError())
          return null;

        foreach (var dimension in arrayDeclarationSyntax.Dimensions.ArrayDimensions)
        {
          if (dimension.IsNullOrHasError())
            return null;

          IDimension dim = null;
          // A star token takes precedence; the bounds are not inspected when it is present.
          if (dimension.StarToken != null)
            dim = new StarDimension(dimension.StarToken.Location);
          else if (!dimension.LowerBound.IsNullOrHasError() && !dimension.UpperBound.IsNullOrHasError())
          {
            var lowerBoundExpression = expressionBuilder.Build(dimension.LowerBound, containingScope);
            var upperBoundExpression = expressionBuilder.Build(dimension.UpperBound, containingScope);
            dim = new BoundDimension(dimension.Location, lowerBoundExpression, upperBoundExpression);
          }

          // A dimension with no star and a missing or erroneous bound is dropped silently, so the
          // array can end up with fewer dimensions than written. If every dimension is dropped,
          // the result is an empty list, not null, and the array is still declared.
          if (dim != null)
            arrayDimensions.Add(dim);
        }

        return arrayDimensions;
      }
    }

    /// <summary>
    /// The explicit initializer is built in parentScope. The values go into the enum's own scope,
    /// and each value is typed by a SemanticTypeAccess to the enum's symbol.
    /// </summary>
    [CanBeNull]
    public ITypeDeclaration DeclareEnum([NotNull] IEnumTypeDeclarationSyntax enumTypeDeclarationSyntax, [NotNull] IScope parentScope, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var typeName   = enumTypeDeclarationSyntax.Name.Text;
      var typeSymbol = new Symbol(typeName, enumTypeDeclarationSyntax.Name.Location);
      ISemanticInitializer initializer = null;
      if (!enumTypeDeclarationSyntax.ExpressionInitializer.IsNullOrHasError())
        initializer = this.InitializerBuilder.Build(enumTypeDeclarationSyntax.ExpressionInitializer, parentScope);

      var localScope      = this.ScopeTable.GetOrCreateScope(typeName, parentScope, isInternal: false);
      var typeDeclaration = new EnumTypeDeclaration(localScope, typeSymbol, enumTypeDeclarationSyntax.Location, initializer, pragmas?.ToArray());

      typeDeclaration.AccessModifier = accessModifier;
      typeSymbol.Declaration         = typeDeclaration;

      // GetValues calls typeDeclaration.Add while it yields, so ToArray also performs those
      // registrations, and performs them once.
      typeDeclaration.Values = GetValues().ToArray();

      // With no explicit initializer, the enum defaults to its first value's constant initializer,
      // which is 0. With no values, the initializer stays null.
      if (typeDeclaration.Initializer == null)
        typeDeclaration.Initializer = typeDeclaration.Values.FirstOrDefault()?.Initializer;

      return typeDeclaration;

      IEnumerable<IEnumValueDeclaration> GetValues()
      {
        var enumTypeAccess = new SemanticTypeAccess(typeSymbol, typeSymbol.Location);
        // The counter advances only for values that have a name, so skipped entries do not consume
        // a number. Declaring A, B and C gives 0, 1 and 2.
        var enumValue      = 0;
        foreach (var enumValueDeclarationSyntax in enumTypeDeclarationSyntax.EnumValues.NonErroneousNodes(NonErroneousNodesOptions.Direct))
        {
          if (enumValueDeclarationSyntax.Name != null)
          {
            var valueSymbol      = new Symbol(enumValueDeclarationSyntax.Name.Text, enumValueDeclarationSyntax.Name.Location);
            // The value is implicit and has no source text, hence Location.None. It is a decimal
            // constant whose type is the enum declaration itself.
            var valueExpression  = new SemanticConstantValue<decimal>(enumValue, typeDeclaration, Location.None);
            var valueInitializer = new SemanticInitializerExpression(valueExpression, Location.None);
            var enumDeclaration  = new EnumValueDeclaration(enumTypeAccess, valueSymbol, enumValueDeclarationSyntax.Location, valueInitializer, null);
            valueSymbol.Declaration = enumDeclaration;
            typeDeclaration.Add(enumDeclaration);

            yield return enumDeclaration;

            enumValue++;
          }
        }
      }
    }

    /// <summary>
    /// Never returns null, even when there are no values. Each named value's initializer is built
    /// in the type's own localScope rather than in parentScope, while the base type and the
    /// type-level initializer use parentScope.
    /// </summary>
    [NotNull]
    public ITypeDeclaration DeclareNamedValues([NotNull] INamedValueTypeDeclarationSyntax namedValueTypeDeclarationSyntax, [NotNull] IScope parentScope, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var typeName        = namedValueTypeDeclarationSyntax.Name.Text;
      var typeSymbol      = new Symbol(typeName, namedValueTypeDeclarationSyntax.Name.Location);
      var valueTypeAccess = namedValueTypeDeclarationSyntax.Type.BuildTypeAccess(parentScope, this.ExpressionBuilder);
      ISemanticInitializer initializer = null;
      if (!namedValueTypeDeclarationSyntax.ExpressionInitializer.IsNullOrHasError())
        initializer = this.InitializerBuilder.Build(namedValueTypeDeclarationSyntax.ExpressionInitializer, parentScope);

      var localScope      = this.ScopeTable.GetOrCreateScope(typeName, parentScope, isInternal: false);
      var typeDeclaration = new NamedValueTypeDeclaration(localScope, typeSymbol, namedValueTypeDeclarationSyntax.Location, valueTypeAccess, initializer, pragmas?.ToArray());

      typeDeclaration.AccessModifier = accessModifier;
      typeSymbol.Declaration         = typeDeclaration;

      typeDeclaration.Values = GetNamedValues().ToArray();
      // Unlike DeclareEnum, the default initializer here refers to the first value by identifier
      // instead of reusing that value's initializer expression.
      var firstValue = typeDeclaration.Values.FirstOrDefault();
      if (typeDeclaration.Initializer == null && firstValue != null)
      {
        var identifierAccess = new SemanticIdentifierAccess(firstValue.Symbol, firstValue.Location, isThis: false);
        typeDeclaration.Initializer = new SemanticInitializerExpression(identifierAccess, firstValue.Location);
      }

      return typeDeclaration;

      // Local function
      IEnumerable<INamedValueDeclaration> GetNamedValues()
      {
        foreach (var valueDeclarationSyntax in namedValueTypeDeclarationSyntax.NamedValues.NonErroneousNodes(NonErroneousNodesOptions.Direct))
        {
          var name = valueDeclarationSyntax.Name;
          if (name == null)
            continue;

          var valueSymbol = new Symbol(name.Text, name.Location);
          // A named value with no initializer, or with an error anywhere below it, is skipped
          // entirely. Its symbol was already created but is never linked or added.
          if (valueDeclarationSyntax.ExpressionInitializer.IsNullOrHasErrorDescendent())
            continue;

          var valueInitializer = this.InitializerBuilder.Build(valueDeclarationSyntax.ExpressionInitializer, localScope);
          var namedValue       = new NamedValueDeclaration(typeDeclaration, valueTypeAccess, valueSymbol, valueDeclarationSyntax.Location, valueInitializer, null);
          valueSymbol.Declaration = namedValue;
          typeDeclaration.Add(namedValue);

          yield return namedValue;
        }
      }
    }

    /// <summary>
    /// Returns null if the target type cannot be resolved. The declaration is placed directly in
    /// parentScope and gets no scope of its own.
    /// </summary>
    [CanBeNull]
    public ITypeDeclaration DeclareReferenceType([NotNull] IReferenceTypeDeclarationSyntax referenceTypeDeclarationSyntax, [NotNull] IScope parentScope, AccessModifier accessModifier, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      var typeAccess = referenceTypeDeclarationSyntax.Type.BuildTypeAccess(parentScope, this.ExpressionBuilder);
      if (typeAccess == null)
        return null;

      var typeSymbol      = new Symbol(referenceTypeDeclarationSyntax.Name.Text, referenceTypeDeclarationSyntax.Name.Location);
      var typeDeclaration = new ReferenceTypeDeclaration(parentScope, typeSymbol, referenceTypeDeclarationSyntax.Location, typeAccess, pragmas?.ToArray())
      {
        AccessModifier = accessModifier
      };

      typeSymbol.Declaration = typeDeclaration;
      return typeDeclaration;
    }

    /// <summary>
    /// Returns null when neither keyword is present; when StringKeyword is present, the type is
    /// treated as STRING. The Length expression is built but not evaluated here.
    /// </summary>
    [CanBeNull]
    public static ITypeDeclaration DeclareString([NotNull] IStringDeclarationSyntax stringTypeSyntax, [NotNull] IScope scope, [NotNull] IExpressionBuilder expressionBuilder, [CanBeNull, ItemNotNull] IEnumerable<IPragma> pragmas)
    {
      if (stringTypeSyntax.StringKeyword == null && stringTypeSyntax.WStringKeyword == null)
        return null;

      var isString     = stringTypeSyntax.StringKeyword != null;
      ISemanticExpression size = null;
      if (!stringTypeSyntax.Length.IsNullOrHasErrorDescendent())
        size = expressionBuilder.Build(stringTypeSyntax.Length, scope);

      if (size == null)
      {
        return isString ? PredefinedTypeDeclarations.String : PredefinedTypeDeclarations.WString;
      }

      var typeSymbol      = new Symbol(stringTypeSyntax.TypeName, stringTypeSyntax.Location);
      // Each call with a length creates a new declaration. Its element type is Char or WChar, and
      // its value provider matches the keyword.
      var typeDeclaration = new StringTypeDeclaration(scope, typeSymbol, stringTypeSyntax.Location, isString ? PredefinedTypeDeclarations.Char : PredefinedTypeDeclarations.WChar, isString ? StringValueProvider : WStringValueProvider, size, pragmas?.ToArray());
      typeSymbol.Declaration = typeDeclaration;
      return typeDeclaration;
    }

    /// <summary>
    /// Only StringLiteral and TypedStringLiteral count as narrow strings; every other token kind is
    /// treated as wide.
    /// </summary>
    [NotNull]
    public static ITypeDeclaration DeclareStringLiteralType([NotNull] ISyntaxToken literalToken, [NotNull] IScope scope)
    {
      var syntaxKind = literalToken.SyntaxKind;
      var isString   = syntaxKind == SyntaxKind.StringLiteral || syntaxKind == SyntaxKind.TypedStringLiteral;

      int length;
      try
      {
        // The length is that of the decoded value, not the raw token text, so a token whose
        // decoded value has 3 characters gives length 3.
        length = (isString ? StringValueProvider : WStringValueProvider).GetValue(literalToken.Text).Length;
      }
      catch (FormatException)
      {
        // If decoding throws FormatException, the code falls back to the raw text length minus 2;
        // a 7-character token gives 5. Other exception types propagate to the caller.
        length = literalToken.Text.Length - 2;
      }

      return DeclareStringLiteralType(scope, literalToken.Location, length, isString);
    }

    [NotNull]
    public static ITypeDeclaration DeclareStringLiteralType([NotNull] IScope scope, [NotNull] Location location, int length, bool isString)
    {
      var typeSymbol      = new Symbol(isString ? PredefinedTypeDeclarations.String.NameWithoutCapacity : PredefinedTypeDeclarations.WString.NameWithoutCapacity, location);
      var size            = new SemanticConstantValue<decimal>(length, PredefinedTypeDeclarations.Int, Location.None);
      var typeDeclaration = new StringTypeDeclaration(scope, typeSymbol, location, isString ? PredefinedTypeDeclarations.Char : PredefinedTypeDeclarations.WChar, isString ? StringValueProvider : WStringValueProvider, size, null);
      typeSymbol.Declaration = typeDeclaration;
      return typeDeclaration;
    }
  }
}
