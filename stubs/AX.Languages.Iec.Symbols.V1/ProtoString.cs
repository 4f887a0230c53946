// Stand-in for the string field behaviour of the outside library AX.Languages.Iec.Symbols.V1, which can't be had.
namespace AX.Languages.Iec.Symbols.V1
{
    /// <summary>
    /// String fields of the symbol model are never null: unset or null reads as the empty string.
    /// </summary>
    internal static class ProtoString
    {
        public static string OrEmpty(string value) => value ?? string.Empty;
    }
}
