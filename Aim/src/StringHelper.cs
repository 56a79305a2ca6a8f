namespace Aim
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helper functions for strings
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Case-insensitive match of the whole text against a pattern in which * stands for any
        /// characters and ? for one.
        /// </summary>
        public static bool Like(string text, string pattern)
        {
            if (null == text || null == pattern) return false;
            var regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// Whether the text starts with something Like the pattern: "IntX" starts like "int".
        /// </summary>
        public static bool StartsWithLike(string text, string pattern)
        {
            return Like(text, pattern + "*");
        }

        /// <summary>
        /// Puts a space before each word that starts with an upper case letter: "MaxCount" gives
        /// "Max Count".
        /// </summary>
        public static string SeparateUpperCase(this string text)
        {
            if (text.IsNil()) return text;
            return Regex.Replace(text, @"(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}
