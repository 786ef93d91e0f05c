using System.Linq;

namespace WiFiExplorer.Extensions
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// Replaces each control character (such as NUL, tab or newline) with U+FFFD, so text taken
        /// from frames shows on one line and its non-printable bytes stay visible.
        /// </summary>
        public static string ReplaceNonPrintableCharacters(this string value)
        {
            return new string(value.Select(c => char.IsControl(c) ? '\uFFFD' : c).ToArray());
        }
    }
}
