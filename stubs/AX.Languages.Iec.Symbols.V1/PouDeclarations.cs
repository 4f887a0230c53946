// Stand-in for the function, variable, task and configuration messages of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
using System.Collections.Generic;

namespace AX.Languages.Iec.Symbols.V1
{
    /// <summary>
    /// The signature of a function, program, method or method prototype.
    /// </summary>
    public sealed class FunctionSignature
    {
        public BaseAttributes BaseAttributes { get; set; }

        public int FunctionModifier { get; set; }

        /// <summary>
        /// The return type; null if there is no return value.
        /// </summary>
        public TypeInfo ReturnType { get; set; }

        public bool Extern { get; set; }

        public List<Variable> Parameters { get; } = new List<Variable>();
    }

    public sealed class Variable
    {
        public BaseAttributes BaseAttributes { get; set; }

        public int Section { get; set; }

        public int StorageModifier { get; set; }

        public TypeInfo TypeInfo { get; set; }

        public Initializer Initializer { get; set; }
    }

    public sealed class TaskDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public List<Variable> Variables { get; } = new List<Variable>();
    }

    public sealed class ConfigurationDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public List<Variable> Variables { get; } = new List<Variable>();

        public List<ProgramConfiguration> ProgramConfiguration { get; } = new List<ProgramConfiguration>();

        public List<TaskConfiguration> TaskConfiguration { get; } = new List<TaskConfiguration>();
    }

    /// <summary>
    /// A program instance of a configuration; an empty <see cref="TaskConfigName"/> means no task.
    /// </summary>
    public sealed class ProgramConfiguration
    {
        private string taskConfigName = string.Empty;

        public BaseAttributes BaseAttributes { get; set; }

        public SymbolicRef Program { get; set; }

        public string TaskConfigName
        {
            get => this.taskConfigName;
            set => this.taskConfigName = ProtoString.OrEmpty(value);
        }
    }

    public sealed class TaskConfiguration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public SymbolicRef Type { get; set; }

        public Initializer Initializer { get; set; }
    }
}
