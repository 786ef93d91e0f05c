using System.Text;

namespace WiFiExplorer.Extensions
{
    public static partial class ByteArrayExtensions
    {
        /// <summary>
        /// Reads the whole array as UTF-8 text. Bytes that are not valid UTF-8 become U+FFFD.
        /// </summary>
        public static string Decode(this byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Reads count bytes from offset as UTF-8 text. A range past the end of the array throws.
        /// </summary>
        public static string Decode(this byte[] data, int offset, int count)
        {
            return Encoding.UTF8.GetString(data, offset, count);
        }
    }
}
