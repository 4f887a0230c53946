// Stand-in for the types syntax node classes (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    using Kind = EVRARO.ST.Syntax.Tree.SyntaxKind;

    /// <summary>
    /// The node of <see cref="ITypeDeclarationSectionSyntax"/>.
    /// </summary>
    public sealed class TypeDeclarationSectionSyntax : SyntaxNode, ITypeDeclarationSectionSyntax
    {
        public TypeDeclarationSectionSyntax()
            : base(Kind.TypeDeclarationSectionSyntax)
        {
        }

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public IEnumerable<ISyntaxNode> TypeDeclarations { get; internal set; } = Array.Empty<ISyntaxNode>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.AccessModifier, this.TypeDeclarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ITypeDeclarationSectionSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IStructTypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class StructTypeDeclarationSyntax : SyntaxNode, IStructTypeDeclarationSyntax
    {
        public StructTypeDeclarationSyntax()
            : base(Kind.StructTypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<IVariableDeclarationSyntax> VariableDeclarations { get; internal set; } = Array.Empty<IVariableDeclarationSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.VariableDeclarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IStructTypeDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayTypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class ArrayTypeDeclarationSyntax : SyntaxNode, IArrayTypeDeclarationSyntax
    {
        public ArrayTypeDeclarationSyntax()
            : base(Kind.ArrayTypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public IArrayDeclarationSyntax ArrayDeclaration { get; internal set; }

        public IInitializerSyntax ArrayInitializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.ArrayDeclaration, this.ArrayInitializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IArrayTypeDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IEnumTypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class EnumTypeDeclarationSyntax : SyntaxNode, IEnumTypeDeclarationSyntax
    {
        public EnumTypeDeclarationSyntax()
            : base(Kind.EnumTypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<IEnumValueDeclarationSyntax> EnumValues { get; internal set; } = Array.Empty<IEnumValueDeclarationSyntax>();

        public IExpressionInitializerSyntax ExpressionInitializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.EnumValues, this.ExpressionInitializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IEnumTypeDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IEnumValueDeclarationSyntax"/>.
    /// </summary>
    public sealed class EnumValueDeclarationSyntax : SyntaxNode, IEnumValueDeclarationSyntax
    {
        public EnumValueDeclarationSyntax()
            : base(Kind.EnumValueDeclarationSyntax)
        {
        }

        public ISyntaxToken Name { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INamedValueTypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class NamedValueTypeDeclarationSyntax : SyntaxNode, INamedValueTypeDeclarationSyntax
    {
        public NamedValueTypeDeclarationSyntax()
            : base(Kind.NamedValueTypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        public IEnumerable<INamedValueDeclarationSyntax> NamedValues { get; internal set; } = Array.Empty<INamedValueDeclarationSyntax>();

        public IExpressionInitializerSyntax ExpressionInitializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Type, this.NamedValues, this.ExpressionInitializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((INamedValueTypeDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INamedValueDeclarationSyntax"/>.
    /// </summary>
    public sealed class NamedValueDeclarationSyntax : SyntaxNode, INamedValueDeclarationSyntax
    {
        public NamedValueDeclarationSyntax()
            : base(Kind.NamedValueDeclarationSyntax)
        {
        }

        public ISyntaxToken Name { get; internal set; }

        public IExpressionInitializerSyntax ExpressionInitializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ExpressionInitializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IReferenceTypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class ReferenceTypeDeclarationSyntax : SyntaxNode, IReferenceTypeDeclarationSyntax
    {
        public ReferenceTypeDeclarationSyntax()
            : base(Kind.ReferenceTypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Type);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IReferenceTypeDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IVarDeclarationSectionSyntax"/>.
    /// </summary>
    public sealed class VarDeclarationSectionSyntax : SyntaxNode, IVarDeclarationSectionSyntax
    {
        public VarDeclarationSectionSyntax()
            : base(Kind.VarDeclarationSectionSyntax)
        {
        }

        public ISyntaxToken SectionKeyword { get; internal set; }

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public IVarSectionModifierSyntax SectionModifier { get; internal set; }

        public IEnumerable<IVariableDeclarationSyntax> VariableDeclarations { get; internal set; } = Array.Empty<IVariableDeclarationSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.AccessModifier, this.SectionModifier, this.VariableDeclarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IVarSectionModifierSyntax"/>.
    /// </summary>
    public sealed class VarSectionModifierSyntax : SyntaxNode, IVarSectionModifierSyntax
    {
        public VarSectionModifierSyntax()
            : base(Kind.VarSectionModifierSyntax)
        {
        }

        public ISyntaxToken ConstantKeyword { get; internal set; }

        public ISyntaxToken RetainKeyword { get; internal set; }

        public ISyntaxToken NonRetainKeyword { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IVariableDeclarationSyntax"/>.
    /// </summary>
    public sealed class VariableDeclarationSyntax : SyntaxNode, IVariableDeclarationSyntax
    {
        public VariableDeclarationSyntax()
            : base(Kind.VariableDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IVariableListSyntax VariableList { get; internal set; }

        public IVariableNameAtSyntax VariableNameAt { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        public IInitializerSyntax Initializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.VariableList, this.VariableNameAt, this.Type, this.Initializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IVariableListSyntax"/>.
    /// </summary>
    public sealed class VariableListSyntax : SyntaxNode, IVariableListSyntax
    {
        public VariableListSyntax()
            : base(Kind.VariableListSyntax)
        {
        }

        public IEnumerable<IAdditionalVariableNameSyntax> AdditionalVariableNames { get; internal set; } = Array.Empty<IAdditionalVariableNameSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.AdditionalVariableNames);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAdditionalVariableNameSyntax"/>.
    /// </summary>
    public sealed class AdditionalVariableNameSyntax : SyntaxNode, IAdditionalVariableNameSyntax
    {
        public AdditionalVariableNameSyntax()
            : base(Kind.AdditionalVariableNameSyntax)
        {
        }

        public ISyntaxToken Name { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IVariableNameAtSyntax"/>.
    /// </summary>
    public sealed class VariableNameAtSyntax : SyntaxNode, IVariableNameAtSyntax
    {
        public VariableNameAtSyntax()
            : base(Kind.VariableNameAtSyntax)
        {
        }

        public ISyntaxToken Name { get; internal set; }

        public ISyntaxToken Address { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INamedTypeSyntax"/>.
    /// </summary>
    public sealed class NamedTypeSyntax : SyntaxNode, INamedTypeSyntax
    {
        public NamedTypeSyntax()
            : base(Kind.NamedTypeSyntax)
        {
        }

        public IEnumerable<ISyntaxToken> TypeNameTokens { get; internal set; } = Array.Empty<ISyntaxToken>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAnonymousArrayTypeSyntax"/>.
    /// </summary>
    public sealed class AnonymousArrayTypeSyntax : SyntaxNode, IAnonymousArrayTypeSyntax
    {
        public AnonymousArrayTypeSyntax()
            : base(Kind.AnonymousArrayTypeSyntax)
        {
        }

        public string TypeName { get; internal set; }

        public IArrayDeclarationSyntax ArrayDeclaration { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArrayDeclaration);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAnonymousReferenceTypeSyntax"/>.
    /// </summary>
    public sealed class AnonymousReferenceTypeSyntax : SyntaxNode, IAnonymousReferenceTypeSyntax
    {
        public AnonymousReferenceTypeSyntax()
            : base(Kind.AnonymousReferenceTypeSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public string TypeName { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Type);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IStringDeclarationSyntax"/>.
    /// </summary>
    public sealed class StringDeclarationSyntax : SyntaxNode, IStringDeclarationSyntax
    {
        public StringDeclarationSyntax()
            : base(Kind.StringDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public string TypeName { get; internal set; }

        public ISyntaxToken StringKeyword { get; internal set; }

        public ISyntaxToken WStringKeyword { get; internal set; }

        public IExpressionSyntax Length { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Length);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayDeclarationSyntax"/>.
    /// </summary>
    public sealed class ArrayDeclarationSyntax : SyntaxNode, IArrayDeclarationSyntax
    {
        public ArrayDeclarationSyntax()
            : base(Kind.ArrayDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IArrayDimensionsSyntax Dimensions { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Dimensions, this.Type);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayDimensionsSyntax"/>.
    /// </summary>
    public sealed class ArrayDimensionsSyntax : SyntaxNode, IArrayDimensionsSyntax
    {
        public ArrayDimensionsSyntax()
            : base(Kind.ArrayDimensionsSyntax)
        {
        }

        public IEnumerable<IArrayDimensionSyntax> ArrayDimensions { get; internal set; } = Array.Empty<IArrayDimensionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArrayDimensions);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayDimensionSyntax"/>.
    /// </summary>
    public sealed class ArrayDimensionSyntax : SyntaxNode, IArrayDimensionSyntax
    {
        public ArrayDimensionSyntax()
            : base(Kind.ArrayDimensionSyntax)
        {
        }

        public ISyntaxToken StarToken { get; internal set; }

        public IExpressionSyntax LowerBound { get; internal set; }

        public IExpressionSyntax UpperBound { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.LowerBound, this.UpperBound);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExpressionInitializerSyntax"/>.
    /// </summary>
    public sealed class ExpressionInitializerSyntax : SyntaxNode, IExpressionInitializerSyntax
    {
        public ExpressionInitializerSyntax()
            : base(Kind.ExpressionInitializerSyntax)
        {
        }

        public IExpressionSyntax Expression { get; internal set; }

        public IQualifiedEnumAccessSyntax QualifiedEnumAccess { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Expression, this.QualifiedEnumAccess);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayInitializerSyntax"/>.
    /// </summary>
    public sealed class ArrayInitializerSyntax : SyntaxNode, IArrayInitializerSyntax
    {
        public ArrayInitializerSyntax()
            : base(Kind.ArrayInitializerSyntax)
        {
        }

        public IArrayInitializerListSyntax ArrayInitializerList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArrayInitializerList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayInitializerListSyntax"/>.
    /// </summary>
    public sealed class ArrayInitializerListSyntax : SyntaxNode, IArrayInitializerListSyntax
    {
        public ArrayInitializerListSyntax()
            : base(Kind.ArrayInitializerListSyntax)
        {
        }

        public IEnumerable<IArrayElementInitializerSyntax> ArrayElementInitializers { get; internal set; } = Array.Empty<IArrayElementInitializerSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ArrayElementInitializers);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IArrayElementInitializerSyntax"/>.
    /// </summary>
    public sealed class ArrayElementInitializerSyntax : SyntaxNode, IArrayElementInitializerSyntax
    {
        public ArrayElementInitializerSyntax()
            : base(Kind.ArrayElementInitializerSyntax)
        {
        }

        public ISyntaxToken Count { get; internal set; }

        public IInitializerSyntax Initializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Initializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IStructureInitializerSyntax"/>.
    /// </summary>
    public sealed class StructureInitializerSyntax : SyntaxNode, IStructureInitializerSyntax
    {
        public StructureInitializerSyntax()
            : base(Kind.StructureInitializerSyntax)
        {
        }

        public IStructureInitializerListSyntax StructureInitializerList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.StructureInitializerList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IStructureInitializerListSyntax"/>.
    /// </summary>
    public sealed class StructureInitializerListSyntax : SyntaxNode, IStructureInitializerListSyntax
    {
        public StructureInitializerListSyntax()
            : base(Kind.StructureInitializerListSyntax)
        {
        }

        public IEnumerable<IMemberInitializerSyntax> MemberInitializers { get; internal set; } = Array.Empty<IMemberInitializerSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.MemberInitializers);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IMemberInitializerSyntax"/>.
    /// </summary>
    public sealed class MemberInitializerSyntax : SyntaxNode, IMemberInitializerSyntax
    {
        public MemberInitializerSyntax()
            : base(Kind.MemberInitializerSyntax)
        {
        }

        public ISyntaxToken Name { get; internal set; }

        public IInitializerSyntax Initializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Initializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }
}
