// Stand-in for AX.Languages.Iec.Symbols.V1.Type and TypeInfo of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
namespace AX.Languages.Iec.Symbols.V1
{
    /// <summary>
    /// A named type declaration of a library. Exactly one kind is set at a time (a oneof):
    /// setting a kind replaces the one set before, setting the current kind to null leaves none.
    /// </summary>
    public sealed class Type
    {
        private object kind;

        /// <summary>
        /// Which kind is set.
        /// </summary>
        public enum KindOneofCase
        {
            None = 0,
            InterfaceType = 1,
            ClassType = 2,
            StructType = 3,
            ArrayType = 4,
            ReferenceType = 5,
            EnumType = 6,
            NamedValueType = 7,
            FunctionBlockType = 8,
        }

        public KindOneofCase KindCase { get; private set; }

        public InterfaceTypeDeclaration InterfaceType
        {
            get => this.Get<InterfaceTypeDeclaration>(KindOneofCase.InterfaceType);
            set => this.Set(value, KindOneofCase.InterfaceType);
        }

        public ClassTypeDeclaration ClassType
        {
            get => this.Get<ClassTypeDeclaration>(KindOneofCase.ClassType);
            set => this.Set(value, KindOneofCase.ClassType);
        }

        public StructTypeDeclaration StructType
        {
            get => this.Get<StructTypeDeclaration>(KindOneofCase.StructType);
            set => this.Set(value, KindOneofCase.StructType);
        }

        public ArrayTypeDeclaration ArrayType
        {
            get => this.Get<ArrayTypeDeclaration>(KindOneofCase.ArrayType);
            set => this.Set(value, KindOneofCase.ArrayType);
        }

        public ReferenceTypeDeclaration ReferenceType
        {
            get => this.Get<ReferenceTypeDeclaration>(KindOneofCase.ReferenceType);
            set => this.Set(value, KindOneofCase.ReferenceType);
        }

        public EnumTypeDeclaration EnumType
        {
            get => this.Get<EnumTypeDeclaration>(KindOneofCase.EnumType);
            set => this.Set(value, KindOneofCase.EnumType);
        }

        public NamedValueTypeDeclaration NamedValueType
        {
            get => this.Get<NamedValueTypeDeclaration>(KindOneofCase.NamedValueType);
            set => this.Set(value, KindOneofCase.NamedValueType);
        }

        public FunctionBlockDeclaration FunctionBlockType
        {
            get => this.Get<FunctionBlockDeclaration>(KindOneofCase.FunctionBlockType);
            set => this.Set(value, KindOneofCase.FunctionBlockType);
        }

        public override string ToString()
        {
            return this.KindCase == KindOneofCase.None ? "Type { }" : $"Type {{ {this.KindCase}: {this.Name} }}";
        }

        private string Name
        {
            get
            {
                switch (this.kind)
                {
                    case InterfaceTypeDeclaration t: return t.BaseAttributes?.Name;
                    case ClassTypeDeclaration t: return t.BaseAttributes?.Name;
                    case StructTypeDeclaration t: return t.BaseAttributes?.Name;
                    case ArrayTypeDeclaration t: return t.BaseAttributes?.Name;
                    case ReferenceTypeDeclaration t: return t.BaseAttributes?.Name;
                    case EnumTypeDeclaration t: return t.BaseAttributes?.Name;
                    case NamedValueTypeDeclaration t: return t.BaseAttributes?.Name;
                    case FunctionBlockDeclaration t: return t.BaseAttributes?.Name;
                    default: return null;
                }
            }
        }

        private T Get<T>(KindOneofCase kindCase)
            where T : class
        {
            return this.KindCase == kindCase ? (T) this.kind : null;
        }

        private void Set(object value, KindOneofCase kindCase)
        {
            if (value != null)
            {
                this.kind = value;
                this.KindCase = kindCase;
            }
            else if (this.KindCase == kindCase)
            {
                this.kind = null;
                this.KindCase = KindOneofCase.None;
            }
        }
    }

    /// <summary>
    /// The type of a field, variable, element or return value: a reference to a named type or an anonymous type
    /// (array, reference, STRING[n]). One of them is set at a time; setting one replaces the one set before.
    /// </summary>
    public sealed class TypeInfo
    {
        private object kind;

        public SymbolicRef SymbolicTypeRef
        {
            get => this.kind as SymbolicRef;
            set => OneOf.Set(ref this.kind, this.SymbolicTypeRef, value);
        }

        public AnonymousArrayDeclaration AnonymousArray
        {
            get => this.kind as AnonymousArrayDeclaration;
            set => OneOf.Set(ref this.kind, this.AnonymousArray, value);
        }

        public AnonymousReferenceDeclaration AnonymousRef
        {
            get => this.kind as AnonymousReferenceDeclaration;
            set => OneOf.Set(ref this.kind, this.AnonymousRef, value);
        }

        public StringTypeDeclaration StringRef
        {
            get => this.kind as StringTypeDeclaration;
            set => OneOf.Set(ref this.kind, this.StringRef, value);
        }
    }

    /// <summary>
    /// Helper for the oneof fields whose kinds all have different types.
    /// </summary>
    internal static class OneOf
    {
        /// <summary>
        /// Sets <paramref name="kind"/> to <paramref name="value"/>; null clears the field only if it holds <paramref name="current"/> (this kind).
        /// </summary>
        public static void Set(ref object kind, object current, object value)
        {
            if (value != null)
            {
                kind = value;
            }
            else if (current != null)
            {
                kind = null;
            }
        }
    }
}
