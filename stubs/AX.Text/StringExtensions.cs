// Stand-in for the string formatting helper of the outside library AX.Text, which can't be had.
using System.Globalization;

namespace AX.Text
{
    public static class StringExtensions
    {
        /// <summary>
        /// Formats the string with the arguments, as <see cref="string.Format(string, object[])"/>.
        /// </summary>
        public static string With(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
