using System;
using System.Text.RegularExpressions;

namespace EVRARO.ST.Semantic.Literals
{
    /// <summary>
    /// Helpers for reading the parts of a literal matched by a regular expression.
    /// </summary>
    internal static class GroupCollectionExtensions
    {
        /// <summary>
        /// Parses the value of the named group after removing the <c>_</c> digit separators IEC 61131-3 allows in numbers.
        /// </summary>
        /// <param name="groups">The groups of a successful match.</param>
        /// <param name="groupName">The name of the group to read.</param>
        /// <param name="parse">The parser of the group's value (e.g. <c>byte.Parse</c>, <see cref="Fraction.GetNanos"/>).</param>
        /// <exception cref="FormatException">The group did not take part in the match or its value is invalid.</exception>
        /// <exception cref="OverflowException">The value is too large for the result type of <paramref name="parse"/>.</exception>
        public static T GetValue<T>(this GroupCollection groups, string groupName, Func<string, T> parse)
        {
            Group group = groups[groupName];
            // A group name missing from the pattern also yields an unsuccessful group and ends up
            // here.
            if (!group.Success)
            {
                throw new FormatException($"The literal part '{groupName}' is missing.");
            }

            // Every '_' is removed, e.g. "1_000" becomes "1000"; the patterns allow '_' only
            // between digits.
            return parse(group.Value.Replace("_", string.Empty));
        }
    }
}
