namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    /// <summary>
    /// Семантическое описание переменной с прямым доступом
    /// 
    /// <para></para>
    /// 
    /// <c>foo AT%IX10 :BOOL</c>
    /// <item>
    /// <term>foo - объект, которому присваивается прямой доступ</term>
    /// <description>программная переменная</description>
    /// </item>
    /// <item>
    /// <term>%IX10</term>
    /// <description>Ссылка на адрес</description>
    /// </item>
    /// <item>
    /// <term>BOOL</term>
    /// <description>тип объекта, которому присваивается прямой доступ</description>
    /// </item>
    /// </summary>
    public interface IDirectAccess
    {
        DirectAccessArea Area { get; }

        /// <summary>
        /// Width is counted in bits, the same unit as BitOffset.
        /// </summary>
        int BitWidth { get; }

        /// <summary>
        /// Unsigned 64-bit while BitWidth is a signed int; C# will not mix them in arithmetic
        /// without an explicit conversion.
        /// </summary>
        ulong BitOffset { get; }

        bool IsValid { get; }
    }
}

namespace EVRARO.ST.Semantic.Model.Declarations
{
    using EVRARO.ST.Semantic.Model.Expressions;
    using EVRARO.ST.Semantic.Model.Declarations.Types;
    using JetBrains.Annotations;

    [PublicAPI]
    public interface IEnumValueDeclaration : IStorageDeclaration
    {
        decimal OrdinalValue { get; }
    }
}
