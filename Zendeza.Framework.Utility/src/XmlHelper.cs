/*
 * Checks that a file parses as XML by reading every node, and treats any exception as invalid.
 */
using System.Xml;

namespace Zendeza.Framework.Utility
{
    public static class XmlHelper
    {
        /// <summary>
        /// True when the file exists and holds well-formed XML.
        /// </summary>
        public static bool IsValidXml(string path)
        {
            try
            {
                using (var reader = XmlReader.Create(path))
                {
                    // The whole file has to be read, because malformed content further on only
                    // throws when the reader reaches it.
                    while (reader.Read())
                    {
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
