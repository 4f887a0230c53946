// Stand-in for the declarations syntax node classes (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    using Kind = EVRARO.ST.Syntax.Tree.SyntaxKind;

    /// <summary>
    /// The root of a syntax tree: the using directives, namespaces, POUs, TYPE sections, tasks and configurations of one source file.
    /// </summary>
    public sealed class CompilationUnitSyntax : SyntaxNode
    {
        public CompilationUnitSyntax()
            : base(Kind.CompilationUnitSyntax)
        {
        }

        public IEnumerable<ISyntaxNode> Members { get; internal set; } = Array.Empty<ISyntaxNode>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Members);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IUsingDirectiveSyntax"/>.
    /// </summary>
    public sealed class UsingDirectiveSyntax : SyntaxNode, IUsingDirectiveSyntax
    {
        public UsingDirectiveSyntax()
            : base(Kind.UsingDirectiveSyntax)
        {
        }

        public IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.QualifiedIdentifierList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IUsingDirectiveSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="INamespaceDeclarationSyntax"/>.
    /// </summary>
    public sealed class NamespaceDeclarationSyntax : SyntaxNode, INamespaceDeclarationSyntax
    {
        public NamespaceDeclarationSyntax()
            : base(Kind.NamespaceDeclarationSyntax)
        {
        }

        public IQualifiedNameSyntax Name { get; internal set; }

        public IEnumerable<ISyntaxNode> Members { get; internal set; } = Array.Empty<ISyntaxNode>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Name, this.Members);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((INamespaceDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IQualifiedNameSyntax"/>.
    /// </summary>
    public sealed class QualifiedNameSyntax : SyntaxNode, IQualifiedNameSyntax
    {
        public QualifiedNameSyntax()
            : base(Kind.QualifiedNameSyntax)
        {
        }

        public IEnumerable<ISyntaxToken> Identifiers { get; internal set; } = Array.Empty<ISyntaxToken>();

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
    /// The node of <see cref="IQualifiedIdentifierListSyntax"/>.
    /// </summary>
    public sealed class QualifiedIdentifierListSyntax : SyntaxNode, IQualifiedIdentifierListSyntax
    {
        public QualifiedIdentifierListSyntax()
            : base(Kind.QualifiedIdentifierListSyntax)
        {
        }

        public IEnumerable<IQualifiedIdentifierListElementSyntax> ListElements { get; internal set; } = Array.Empty<IQualifiedIdentifierListElementSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.ListElements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IQualifiedIdentifierListElementSyntax"/>.
    /// </summary>
    public sealed class QualifiedIdentifierListElementSyntax : SyntaxNode, IQualifiedIdentifierListElementSyntax
    {
        public QualifiedIdentifierListElementSyntax()
            : base(Kind.QualifiedIdentifierListElementSyntax)
        {
        }

        public IQualifiedNameSyntax Name { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Name);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IImplementsListSyntax"/>.
    /// </summary>
    public sealed class ImplementsListSyntax : SyntaxNode, IImplementsListSyntax
    {
        public ImplementsListSyntax()
            : base(Kind.ImplementsListSyntax)
        {
        }

        public IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.QualifiedIdentifierList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExtendsListSyntax"/>.
    /// </summary>
    public sealed class ExtendsListSyntax : SyntaxNode, IExtendsListSyntax
    {
        public ExtendsListSyntax()
            : base(Kind.ExtendsListSyntax)
        {
        }

        public IQualifiedIdentifierListSyntax QualifiedIdentifierList { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.QualifiedIdentifierList);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IPragmaSyntax"/>.
    /// </summary>
    public sealed class PragmaSyntax : SyntaxNode, IPragmaSyntax
    {
        public PragmaSyntax()
            : base(Kind.PragmaSyntax)
        {
        }

        public string PragmaContent { get; internal set; }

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
    /// The node of <see cref="IAccessModifierSyntax"/>.
    /// </summary>
    public sealed class AccessModifierSyntax : SyntaxNode, IAccessModifierSyntax
    {
        public AccessModifierSyntax()
            : base(Kind.AccessModifierSyntax)
        {
        }

        public ISyntaxToken ModifierKeyword { get; internal set; }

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
    /// The node of <see cref="IProgramDeclarationSyntax"/>.
    /// </summary>
    public sealed class ProgramDeclarationSyntax : SyntaxNode, IProgramDeclarationSyntax
    {
        public ProgramDeclarationSyntax()
            : base(Kind.ProgramDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        public ICodeBodySyntax CodeBody { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.UsingDirectives, this.Declarations, this.CodeBody);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IProgramDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IFunctionDeclarationSyntax"/>.
    /// </summary>
    public sealed class FunctionDeclarationSyntax : SyntaxNode, IFunctionDeclarationSyntax
    {
        public FunctionDeclarationSyntax()
            : base(Kind.FunctionDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax ReturnType { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        public ICodeBodySyntax CodeBody { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.ReturnType, this.UsingDirectives, this.Declarations, this.CodeBody);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IFunctionDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IExternFunctionDeclarationSyntax"/>.
    /// </summary>
    public sealed class ExternFunctionDeclarationSyntax : SyntaxNode, IExternFunctionDeclarationSyntax
    {
        public ExternFunctionDeclarationSyntax()
            : base(Kind.ExternFunctionDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax ReturnType { get; internal set; }

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.ReturnType, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IExternFunctionDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IFunctionBlockDeclarationSyntax"/>.
    /// </summary>
    public sealed class FunctionBlockDeclarationSyntax : SyntaxNode, IFunctionBlockDeclarationSyntax
    {
        public FunctionBlockDeclarationSyntax()
            : base(Kind.FunctionBlockDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        public ICodeBodySyntax CodeBody { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.UsingDirectives, this.Declarations, this.CodeBody);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IFunctionBlockDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IClassDeclarationSyntax"/>.
    /// </summary>
    public sealed class ClassDeclarationSyntax : SyntaxNode, IClassDeclarationSyntax
    {
        public ClassDeclarationSyntax()
            : base(Kind.ClassDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken FinalKeyword { get; internal set; }

        public ISyntaxToken AbstractKeyword { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public IQualifiedNameSyntax BaseClassName { get; internal set; }

        public IImplementsListSyntax ImplementsList { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<ISyntaxNode> Declarations { get; internal set; } = Array.Empty<ISyntaxNode>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.BaseClassName, this.ImplementsList, this.UsingDirectives, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IClassDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IMethodDeclarationSyntax"/>.
    /// </summary>
    public sealed class MethodDeclarationSyntax : SyntaxNode, IMethodDeclarationSyntax
    {
        public MethodDeclarationSyntax()
            : base(Kind.MethodDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken FinalKeyword { get; internal set; }

        public ISyntaxToken OverrideKeyword { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax ReturnType { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        public ICodeBodySyntax CodeBody { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.ReturnType, this.UsingDirectives, this.Declarations, this.CodeBody);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IAbstractMethodDeclarationSyntax"/>.
    /// </summary>
    public sealed class AbstractMethodDeclarationSyntax : SyntaxNode, IAbstractMethodDeclarationSyntax
    {
        public AbstractMethodDeclarationSyntax()
            : base(Kind.AbstractMethodDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax ReturnType { get; internal set; }

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.ReturnType, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IInterfaceDeclarationSyntax"/>.
    /// </summary>
    public sealed class InterfaceDeclarationSyntax : SyntaxNode, IInterfaceDeclarationSyntax
    {
        public InterfaceDeclarationSyntax()
            : base(Kind.InterfaceDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public IExtendsListSyntax ExtendsList { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IMethodPrototypeDeclarationSyntax> Declarations { get; internal set; } = Array.Empty<IMethodPrototypeDeclarationSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.ExtendsList, this.UsingDirectives, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IInterfaceDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IMethodPrototypeDeclarationSyntax"/>.
    /// </summary>
    public sealed class MethodPrototypeDeclarationSyntax : SyntaxNode, IMethodPrototypeDeclarationSyntax
    {
        public MethodPrototypeDeclarationSyntax()
            : base(Kind.MethodPrototypeDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax ReturnType { get; internal set; }

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.ReturnType, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ICodeBodySyntax"/>.
    /// </summary>
    public sealed class CodeBodySyntax : SyntaxNode, ICodeBodySyntax
    {
        public CodeBodySyntax()
            : base(Kind.CodeBodySyntax)
        {
        }

        public IStatementListSyntax Statements { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Statements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ICodeBodySyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ITaskDeclarationSyntax"/>.
    /// </summary>
    public sealed class TaskDeclarationSyntax : SyntaxNode, ITaskDeclarationSyntax
    {
        public TaskDeclarationSyntax()
            : base(Kind.TaskDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public IAccessModifierSyntax AccessModifier { get; internal set; }

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<IUsingDirectiveSyntax> UsingDirectives { get; internal set; } = Array.Empty<IUsingDirectiveSyntax>();

        public IEnumerable<IVarDeclarationSectionSyntax> Declarations { get; internal set; } = Array.Empty<IVarDeclarationSectionSyntax>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.AccessModifier, this.UsingDirectives, this.Declarations);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ITaskDeclarationSyntax)this, data);
        }
    }
}
