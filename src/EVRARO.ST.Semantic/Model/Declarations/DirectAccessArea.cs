namespace EVRARO.ST.Semantic.Model.Declarations
{
    using JetBrains.Annotations;

    /// <summary>
    /// Перечисление, описывающее доступ к области прямой адресации %I, %IX, %IW, %ID, %Q, %QX, %QW, %QD, %M,...
    /// </summary>
    [PublicAPI]
    public enum DirectAccessArea
    {
        Undefined,
        Input,
        Output,
        Memory
    }
}
