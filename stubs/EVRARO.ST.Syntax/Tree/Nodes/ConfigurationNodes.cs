// Stand-in for the configuration syntax node classes (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System;
using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    using Kind = EVRARO.ST.Syntax.Tree.SyntaxKind;

    /// <summary>
    /// The node of <see cref="IConfigDeclarationSyntax"/>.
    /// </summary>
    public sealed class ConfigDeclarationSyntax : SyntaxNode, IConfigDeclarationSyntax
    {
        public ConfigDeclarationSyntax()
            : base(Kind.ConfigDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public IEnumerable<ISyntaxNode> ConfigurationElements { get; internal set; } = Array.Empty<ISyntaxNode>();

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.ConfigurationElements);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((IConfigDeclarationSyntax)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ITaskConfigSyntax"/>.
    /// </summary>
    public sealed class TaskConfigSyntax : SyntaxNode, ITaskConfigSyntax
    {
        public TaskConfigSyntax()
            : base(Kind.TaskConfigSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITaskInitSyntax TaskInit { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.TaskInit);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ITaskInitSyntax"/>.
    /// </summary>
    public sealed class TaskInitSyntax : SyntaxNode, ITaskInitSyntax
    {
        public TaskInitSyntax()
            : base(Kind.TaskInitSyntax)
        {
        }

        public IIntervalSpecSyntax IntervalSpec { get; internal set; }

        public IPrioritySpecSyntax PrioritySpec { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.IntervalSpec, this.PrioritySpec);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IIntervalSpecSyntax"/>.
    /// </summary>
    public sealed class IntervalSpecSyntax : SyntaxNode, IIntervalSpecSyntax
    {
        public IntervalSpecSyntax()
            : base(Kind.IntervalSpecSyntax)
        {
        }

        public ISyntaxToken IntervalKeyword { get; internal set; }

        public ILiteralSyntax Interval { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Interval);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IPrioritySpecSyntax"/>.
    /// </summary>
    public sealed class PrioritySpecSyntax : SyntaxNode, IPrioritySpecSyntax
    {
        public PrioritySpecSyntax()
            : base(Kind.PrioritySpecSyntax)
        {
        }

        public ISyntaxToken PriorityKeyword { get; internal set; }

        public ILiteralSyntax Priority { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Priority);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ITaskConfigurationDeclarationSyntax"/>.
    /// </summary>
    public sealed class TaskConfigurationDeclarationSyntax : SyntaxNode, ITaskConfigurationDeclarationSyntax
    {
        public TaskConfigurationDeclarationSyntax()
            : base(Kind.TaskConfigurationDeclarationSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITypeSyntax Type { get; internal set; }

        public IInitializerSyntax Initializer { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.Type, this.Initializer);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="IProgConfigSyntax"/>.
    /// </summary>
    public sealed class ProgConfigSyntax : SyntaxNode, IProgConfigSyntax
    {
        public ProgConfigSyntax()
            : base(Kind.ProgConfigSyntax)
        {
        }

        public IEnumerable<IPragmaSyntax> Pragmas { get; internal set; } = Array.Empty<IPragmaSyntax>();

        public ISyntaxToken Name { get; internal set; }

        public ITaskAssignmentSyntax TaskAssignment { get; internal set; }

        public ISyntaxToken ProgramName { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Collect(this.Pragmas, this.TaskAssignment);
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }

    /// <summary>
    /// The node of <see cref="ITaskAssignmentSyntax"/>.
    /// </summary>
    public sealed class TaskAssignmentSyntax : SyntaxNode, ITaskAssignmentSyntax
    {
        public TaskAssignmentSyntax()
            : base(Kind.TaskAssignmentSyntax)
        {
        }

        public ISyntaxToken TaskName { get; internal set; }

        protected override IEnumerable<ISyntaxNode> GetChildren()
        {
            return Array.Empty<ISyntaxNode>();
        }

        public override void Visit<T>(SyntaxNodeBaseVisitor<T> visitor, T data)
        {
            visitor.Accept((ISyntaxNode)this, data);
        }
    }
}
