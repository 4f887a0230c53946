// Stand-in for the types syntax interfaces (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A <c>TYPE ... END_TYPE</c> section.
    /// </summary>
    public interface ITypeDeclarationSectionSyntax : ISyntaxNode
    {
        /// <summary>
        /// The access modifier of all types in the section; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }
    }

    /// <summary>
    /// A STRUCT type declaration.
    /// </summary>
    public interface IStructTypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The type name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The members.
        /// </summary>
        IEnumerable<IVariableDeclarationSyntax> VariableDeclarations { get; }
    }

    /// <summary>
    /// An ARRAY type declaration.
    /// </summary>
    public interface IArrayTypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The type name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The array specification.
        /// </summary>
        IArrayDeclarationSyntax ArrayDeclaration { get; }

        /// <summary>
        /// The initial value; null when absent.
        /// </summary>
        IInitializerSyntax ArrayInitializer { get; }
    }

    /// <summary>
    /// An enumeration type declaration <c>E : (A, B) [:= A];</c>.
    /// </summary>
    public interface IEnumTypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The type name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The values, in declaration order.
        /// </summary>
        IEnumerable<IEnumValueDeclarationSyntax> EnumValues { get; }

        /// <summary>
        /// The default value; null when absent.
        /// </summary>
        IExpressionInitializerSyntax ExpressionInitializer { get; }
    }

    /// <summary>
    /// One value of an enumeration.
    /// </summary>
    public interface IEnumValueDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The value name.
        /// </summary>
        ISyntaxToken Name { get; }
    }

    /// <summary>
    /// A named-value type declaration <c>E : INT (A := 1, B := 2) [:= A];</c>.
    /// </summary>
    public interface INamedValueTypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The type name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The base type.
        /// </summary>
        ITypeSyntax Type { get; }

        /// <summary>
        /// The values, in declaration order.
        /// </summary>
        IEnumerable<INamedValueDeclarationSyntax> NamedValues { get; }

        /// <summary>
        /// The default value; null when absent.
        /// </summary>
        IExpressionInitializerSyntax ExpressionInitializer { get; }
    }

    /// <summary>
    /// One value of a named-value type: <c>A := 1</c>.
    /// </summary>
    public interface INamedValueDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The value name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IExpressionInitializerSyntax ExpressionInitializer { get; }
    }

    /// <summary>
    /// A reference type declaration <c>R : REF_TO T;</c>.
    /// </summary>
    public interface IReferenceTypeDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The type name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The referenced type.
        /// </summary>
        ITypeSyntax Type { get; }
    }

    /// <summary>
    /// A VAR section (VAR, VAR_INPUT, VAR_OUTPUT, VAR_IN_OUT, VAR_TEMP, VAR_EXTERNAL, VAR_GLOBAL).
    /// </summary>
    public interface IVarDeclarationSectionSyntax : ISyntaxNode
    {
        /// <summary>
        /// The section keyword.
        /// </summary>
        ISyntaxToken SectionKeyword { get; }

        /// <summary>
        /// The access modifier; null when absent.
        /// </summary>
        IAccessModifierSyntax AccessModifier { get; }

        /// <summary>
        /// CONSTANT, RETAIN or NON_RETAIN; null when absent.
        /// </summary>
        IVarSectionModifierSyntax SectionModifier { get; }

        /// <summary>
        /// The declarations of the section.
        /// </summary>
        IEnumerable<IVariableDeclarationSyntax> VariableDeclarations { get; }
    }

    /// <summary>
    /// The storage modifier of a VAR section.
    /// </summary>
    public interface IVarSectionModifierSyntax : ISyntaxNode
    {
        /// <summary>
        /// The CONSTANT keyword; null when absent.
        /// </summary>
        ISyntaxToken ConstantKeyword { get; }

        /// <summary>
        /// The RETAIN keyword; null when absent.
        /// </summary>
        ISyntaxToken RetainKeyword { get; }

        /// <summary>
        /// The NON_RETAIN keyword; null when absent.
        /// </summary>
        ISyntaxToken NonRetainKeyword { get; }
    }

    /// <summary>
    /// A variable declaration <c>a, b : T := init;</c> or <c>a AT %IX0.0 : BOOL;</c>.
    /// </summary>
    public interface IVariableDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The declared names; null when the AT form is used.
        /// </summary>
        IVariableListSyntax VariableList { get; }

        /// <summary>
        /// The name with its address; null unless the AT form is used.
        /// </summary>
        IVariableNameAtSyntax VariableNameAt { get; }

        /// <summary>
        /// The type.
        /// </summary>
        ITypeSyntax Type { get; }

        /// <summary>
        /// The initial value; null when absent.
        /// </summary>
        IInitializerSyntax Initializer { get; }
    }

    /// <summary>
    /// The names of a variable declaration.
    /// </summary>
    public interface IVariableListSyntax : ISyntaxNode
    {
        /// <summary>
        /// All names, the first one included.
        /// </summary>
        IEnumerable<IAdditionalVariableNameSyntax> AdditionalVariableNames { get; }
    }

    /// <summary>
    /// One name of a variable list.
    /// </summary>
    public interface IAdditionalVariableNameSyntax : ISyntaxNode
    {
        /// <summary>
        /// The name.
        /// </summary>
        ISyntaxToken Name { get; }
    }

    /// <summary>
    /// A located variable name <c>a AT %IX0.0</c>.
    /// </summary>
    public interface IVariableNameAtSyntax : ISyntaxNode
    {
        /// <summary>
        /// The name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The direct address, e.g. <c>%IX0.1</c>.
        /// </summary>
        ISyntaxToken Address { get; }
    }

    /// <summary>
    /// A type given by name (elementary type keyword or qualified name).
    /// </summary>
    public interface INamedTypeSyntax : ITypeSyntax
    {
        /// <summary>
        /// The identifiers of the name.
        /// </summary>
        IEnumerable<ISyntaxToken> TypeNameTokens { get; }
    }

    /// <summary>
    /// An ARRAY type written in place.
    /// </summary>
    public interface IAnonymousArrayTypeSyntax : ITypeSyntax
    {
        /// <summary>
        /// The display name (the source text).
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// The array specification.
        /// </summary>
        IArrayDeclarationSyntax ArrayDeclaration { get; }
    }

    /// <summary>
    /// A REF_TO type written in place.
    /// </summary>
    public interface IAnonymousReferenceTypeSyntax : ITypeSyntax
    {
        /// <summary>
        /// The pragmas of the type.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The display name (the source text).
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// The referenced type.
        /// </summary>
        ITypeSyntax Type { get; }
    }

    /// <summary>
    /// A STRING or WSTRING type, with an optional length.
    /// </summary>
    public interface IStringDeclarationSyntax : ITypeSyntax
    {
        /// <summary>
        /// The pragmas of the type.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The display name (the source text).
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// The STRING keyword; null for WSTRING.
        /// </summary>
        ISyntaxToken StringKeyword { get; }

        /// <summary>
        /// The WSTRING keyword; null for STRING.
        /// </summary>
        ISyntaxToken WStringKeyword { get; }

        /// <summary>
        /// The length; null when absent.
        /// </summary>
        IExpressionSyntax Length { get; }
    }

    /// <summary>
    /// An array specification <c>ARRAY[..] OF T</c>.
    /// </summary>
    public interface IArrayDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas of the array specification.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The dimensions.
        /// </summary>
        IArrayDimensionsSyntax Dimensions { get; }

        /// <summary>
        /// The element type.
        /// </summary>
        ITypeSyntax Type { get; }
    }

    /// <summary>
    /// The dimensions of an array specification.
    /// </summary>
    public interface IArrayDimensionsSyntax : ISyntaxNode
    {
        /// <summary>
        /// The dimensions, in order.
        /// </summary>
        IEnumerable<IArrayDimensionSyntax> ArrayDimensions { get; }
    }

    /// <summary>
    /// One dimension <c>lo..hi</c> or <c>*</c>.
    /// </summary>
    public interface IArrayDimensionSyntax : ISyntaxNode
    {
        /// <summary>
        /// The <c>*</c> of a variable-length dimension; null otherwise.
        /// </summary>
        ISyntaxToken StarToken { get; }

        /// <summary>
        /// The lower bound; null for <c>*</c>.
        /// </summary>
        IExpressionSyntax LowerBound { get; }

        /// <summary>
        /// The upper bound; null for <c>*</c>.
        /// </summary>
        IExpressionSyntax UpperBound { get; }
    }

    /// <summary>
    /// An initial value given by an expression.
    /// </summary>
    public interface IExpressionInitializerSyntax : IInitializerSyntax
    {
        /// <summary>
        /// The expression; null when the value is a qualified enumeration value.
        /// </summary>
        IExpressionSyntax Expression { get; }

        /// <summary>
        /// The value when it is a qualified enumeration value <c>T#V</c>; null otherwise.
        /// </summary>
        IQualifiedEnumAccessSyntax QualifiedEnumAccess { get; }
    }

    /// <summary>
    /// An array initial value <c>[...]</c>.
    /// </summary>
    public interface IArrayInitializerSyntax : IInitializerSyntax
    {
        /// <summary>
        /// The elements.
        /// </summary>
        IArrayInitializerListSyntax ArrayInitializerList { get; }
    }

    /// <summary>
    /// The elements of an array initial value.
    /// </summary>
    public interface IArrayInitializerListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The elements, in order.
        /// </summary>
        IEnumerable<IArrayElementInitializerSyntax> ArrayElementInitializers { get; }
    }

    /// <summary>
    /// One element <c>init</c> or <c>n(init)</c> of an array initial value.
    /// </summary>
    public interface IArrayElementInitializerSyntax : ISyntaxNode
    {
        /// <summary>
        /// The repetition count; null when absent.
        /// </summary>
        ISyntaxToken Count { get; }

        /// <summary>
        /// The value; null for an empty repetition <c>n()</c>.
        /// </summary>
        IInitializerSyntax Initializer { get; }
    }

    /// <summary>
    /// A structure initial value <c>(a := 1, b := 2)</c>.
    /// </summary>
    public interface IStructureInitializerSyntax : IInitializerSyntax
    {
        /// <summary>
        /// The member values.
        /// </summary>
        IStructureInitializerListSyntax StructureInitializerList { get; }
    }

    /// <summary>
    /// The member values of a structure initial value.
    /// </summary>
    public interface IStructureInitializerListSyntax : ISyntaxNode
    {
        /// <summary>
        /// The member values, in order.
        /// </summary>
        IEnumerable<IMemberInitializerSyntax> MemberInitializers { get; }
    }

    /// <summary>
    /// One member value <c>name := init</c>.
    /// </summary>
    public interface IMemberInitializerSyntax : ISyntaxNode
    {
        /// <summary>
        /// The member name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The value.
        /// </summary>
        IInitializerSyntax Initializer { get; }
    }
}
