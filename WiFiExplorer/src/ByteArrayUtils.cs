namespace WiFiExplorer
{
    public static class ByteArrayUtils
    {
        /// <summary>
        /// True when haystack holds all of needle starting at offset.
        /// </summary>
        public static bool Compare(byte[] haystack, byte[] needle, int offset)
        {
            return offset >= 0 && offset + needle.Length <= haystack.Length && haystack.AsSpan(offset, needle.Length).SequenceEqual(needle);
        }
    }
}
