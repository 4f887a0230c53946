/*
 * Tags the kind of a declaration, covering configurations, POUs, types, members, namespaces and
 * named values.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    [PublicAPI]
    public enum DeclarationKind
    {
        /// <summary>
        /// The explicit zero makes Undefined the value of any unset DeclarationKind.
        /// </summary>
        Undefined = 0,

        Ambiguous,

        Configuration,
        Task,
        ProgramConfiguration,

        Program,

        Class,
        Function,
        FunctionBlock,

        ScalarType,
        Struct,
        Array,
        Field,

        Variable,
        Method,
        Namespace,
        Enumeration,
        EnumerationValue,
        ReferenceType,
        Interface,
        MethodPrototype,
        NamedValueType,  // Замена правой части объявления типа литерала. Выявляется автоматом.
        NamedValue,
        String,
    }
}
