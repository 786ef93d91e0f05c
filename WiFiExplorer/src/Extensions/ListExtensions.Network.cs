using System.Collections.Generic;
using System.Xml;

namespace WiFiExplorer.Extensions
{
    public static partial class ListExtensions
    {
        /// <summary>
        /// Appends the entries of an XML property list whose root is an array of dictionaries of
        /// strings: each &lt;key&gt; takes the text of the element after it. The DOCTYPE is
        /// skipped, so reading never fetches the DTD.
        /// </summary>
        public static void LoadFromFile(this List<Dictionary<string, string>> list, string path)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            var document = new XmlDocument();

            using (var reader = XmlReader.Create(path, settings))
            {
                document.Load(reader);
            }

            var array = document.SelectSingleNode("/plist/array") ?? throw new XmlException($"{path} holds no plist array.");

            foreach (XmlNode node in array.SelectNodes("dict")!)
            {
                var dictionary = new Dictionary<string, string>();

                foreach (XmlNode key in node.SelectNodes("key")!)
                {
                    dictionary[key.InnerText] = key.SelectSingleNode("following-sibling::*[1]")?.InnerText ?? string.Empty;
                }

                list.Add(dictionary);
            }
        }
    }
}
