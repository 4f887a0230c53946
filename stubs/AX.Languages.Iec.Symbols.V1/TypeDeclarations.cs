// Stand-in for the type declaration messages of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
using System.Collections.Generic;

namespace AX.Languages.Iec.Symbols.V1
{
    public sealed class InterfaceTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public List<SymbolicRef> ExtendedInterfaces { get; } = new List<SymbolicRef>();

        public List<FunctionSignature> Methods { get; } = new List<FunctionSignature>();
    }

    public sealed class ClassTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public int ClassModifier { get; set; }

        /// <summary>
        /// The base class; null if the class extends none.
        /// </summary>
        public SymbolicRef ExtendedType { get; set; }

        public List<SymbolicRef> ImplementedInterfaces { get; } = new List<SymbolicRef>();

        public List<Field> Fields { get; } = new List<Field>();

        public List<FunctionSignature> Methods { get; } = new List<FunctionSignature>();
    }

    public sealed class StructTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public List<Field> Fields { get; } = new List<Field>();
    }

    /// <summary>
    /// A field of a class or a structure.
    /// </summary>
    public sealed class Field
    {
        public BaseAttributes BaseAttributes { get; set; }

        public int StorageModifier { get; set; }

        public TypeInfo Type { get; set; }

        public Initializer Initializer { get; set; }
    }

    public sealed class ArrayTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public TypeInfo ElementType { get; set; }

        public Initializer Initializer { get; set; }

        public List<ArrayDimension> Dimensions { get; } = new List<ArrayDimension>();
    }

    public sealed class AnonymousArrayDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public TypeInfo ElementType { get; set; }

        public Initializer Initializer { get; set; }

        public List<ArrayDimension> Dimensions { get; } = new List<ArrayDimension>();
    }

    /// <summary>
    /// One dimension of an array: either a star dimension or the bounds.
    /// </summary>
    public sealed class ArrayDimension
    {
        public bool Star { get; set; }

        public decimal LowerBound { get; set; }

        public decimal UpperBound { get; set; }
    }

    public sealed class ReferenceTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public TypeInfo ReferencedType { get; set; }

        public Initializer Initializer { get; set; }
    }

    public sealed class AnonymousReferenceDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public TypeInfo ReferencedType { get; set; }

        public Initializer Initializer { get; set; }
    }

    /// <summary>
    /// A STRING[n] or WSTRING[n]; a <see cref="Capacity"/> of 0 means no explicit capacity.
    /// </summary>
    public sealed class StringTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public SymbolicRef CharType { get; set; }

        public int Capacity { get; set; }
    }

    public sealed class EnumTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public Initializer Initializer { get; set; }

        public List<EnumValue> EnumValues { get; } = new List<EnumValue>();
    }

    public sealed class EnumValue
    {
        private string name = string.Empty;

        public string Name
        {
            get => this.name;
            set => this.name = ProtoString.OrEmpty(value);
        }

        public Initializer Initializer { get; set; }

        public List<Pragma> Pragmas { get; } = new List<Pragma>();
    }

    public sealed class NamedValueTypeDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public TypeInfo ValueType { get; set; }

        public Initializer Initializer { get; set; }

        public List<NamedValueDeclaration> Values { get; } = new List<NamedValueDeclaration>();
    }

    public sealed class NamedValueDeclaration
    {
        private string name = string.Empty;

        public string Name
        {
            get => this.name;
            set => this.name = ProtoString.OrEmpty(value);
        }

        public Initializer Initializer { get; set; }

        public List<Pragma> Pragmas { get; } = new List<Pragma>();
    }

    /// <summary>
    /// A function block with its input, output, in-out and static variables.
    /// </summary>
    public sealed class FunctionBlockDeclaration
    {
        public BaseAttributes BaseAttributes { get; set; }

        public List<Variable> Variables { get; } = new List<Variable>();
    }
}
