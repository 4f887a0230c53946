// Stand-in for AX.Languages.Iec.Symbols.V1.SymbolInfo of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
using System.Collections.Generic;

namespace AX.Languages.Iec.Symbols.V1
{
    /// <summary>
    /// All public symbols of one library. Repeated fields keep the order they were filled in:
    /// namespaces list parents before children, type declarations list referenced types first.
    /// </summary>
    public sealed class SymbolInfo
    {
        /// <summary>
        /// The version of the symbol model that this code writes.
        /// </summary>
        public const int CurrentVersion = 1;

        public int Version { get; set; }

        public List<Type> TypeDeclarations { get; } = new List<Type>();

        public List<Namespace> Namespaces { get; } = new List<Namespace>();

        public List<FunctionSignature> Functions { get; } = new List<FunctionSignature>();

        public List<FunctionSignature> Programs { get; } = new List<FunctionSignature>();

        public List<TaskDeclaration> TaskDeclarations { get; } = new List<TaskDeclaration>();

        public List<ConfigurationDeclaration> ConfigurationDeclarations { get; } = new List<ConfigurationDeclaration>();
    }

    /// <summary>
    /// A namespace; <see cref="Parent"/> is the fully qualified name of the containing namespace, empty for the global one.
    /// </summary>
    public sealed class Namespace
    {
        private string name = string.Empty;
        private string parent = string.Empty;

        public string Name
        {
            get => this.name;
            set => this.name = ProtoString.OrEmpty(value);
        }

        public string Parent
        {
            get => this.parent;
            set => this.parent = ProtoString.OrEmpty(value);
        }

        public List<Pragma> Pragmas { get; } = new List<Pragma>();
    }

    public sealed class Pragma
    {
        private string content = string.Empty;

        public string Content
        {
            get => this.content;
            set => this.content = ProtoString.OrEmpty(value);
        }
    }

    /// <summary>
    /// What every declaration carries: its name, the fully qualified name of its namespace, its access modifier and its pragmas.
    /// </summary>
    public sealed class BaseAttributes
    {
        private string name = string.Empty;
        private string @namespace = string.Empty;

        public string Name
        {
            get => this.name;
            set => this.name = ProtoString.OrEmpty(value);
        }

        public string Namespace
        {
            get => this.@namespace;
            set => this.@namespace = ProtoString.OrEmpty(value);
        }

        public int AccessModifier { get; set; }

        public List<Pragma> Pragmas { get; } = new List<Pragma>();
    }

    /// <summary>
    /// A reference by name to a declaration; an empty <see cref="Namespace"/> means lookup from the global scope.
    /// </summary>
    public sealed class SymbolicRef
    {
        private string name = string.Empty;
        private string @namespace = string.Empty;

        public string Name
        {
            get => this.name;
            set => this.name = ProtoString.OrEmpty(value);
        }

        public string Namespace
        {
            get => this.@namespace;
            set => this.@namespace = ProtoString.OrEmpty(value);
        }
    }
}
