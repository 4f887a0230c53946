// Stand-in for the initializer messages of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
using System.Collections.Generic;

namespace AX.Languages.Iec.Symbols.V1
{
    /// <summary>
    /// An initial value: a constant, an array or a structure initializer. One of them is set at a time;
    /// setting one replaces the one set before.
    /// </summary>
    public sealed class Initializer
    {
        private object kind;

        public ConstantInitializer ConstantInitializer
        {
            get => this.kind as ConstantInitializer;
            set => OneOf.Set(ref this.kind, this.ConstantInitializer, value);
        }

        public ArrayInitializer ArrayInitializer
        {
            get => this.kind as ArrayInitializer;
            set => OneOf.Set(ref this.kind, this.ArrayInitializer, value);
        }

        public StructureInitializer StructureInitializer
        {
            get => this.kind as StructureInitializer;
            set => OneOf.Set(ref this.kind, this.StructureInitializer, value);
        }
    }

    /// <summary>
    /// A constant written as text (invariant culture numbers, high precision timestamps, strings or "NULL").
    /// </summary>
    public sealed class ConstantInitializer
    {
        private string constant = string.Empty;

        public string Constant
        {
            get => this.constant;
            set => this.constant = ProtoString.OrEmpty(value);
        }
    }

    public sealed class ArrayInitializer
    {
        public List<ArrayInitializerElement> Elements { get; } = new List<ArrayInitializerElement>();
    }

    public sealed class ArrayInitializerElement
    {
        public long RepetitionCount { get; set; }

        public Initializer Initializer { get; set; }
    }

    public sealed class StructureInitializer
    {
        public List<MemberInitializer> MemberInitializers { get; } = new List<MemberInitializer>();
    }

    public sealed class MemberInitializer
    {
        private string memberName = string.Empty;

        public string MemberName
        {
            get => this.memberName;
            set => this.memberName = ProtoString.OrEmpty(value);
        }

        public Initializer Initializer { get; set; }
    }
}
