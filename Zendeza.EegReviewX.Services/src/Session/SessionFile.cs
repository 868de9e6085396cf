/*
 * Reads and writes a session description as a UTF-8 XML file whose root is named SessionFile,
 * holding host, user, service id, timestamps and a nested SessionContent. Both directions report
 * failure through a false result instead of exceptions. Elements with unknown names are kept and
 * written back. Files are opened with FileShare.ReadWrite, so other processes may hold the same
 * file open while it is read or written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Xml;

namespace Zendeza.EegReviewX.Services.Session
{
    public class SessionFile
    {
        public SessionContent Content { get; set; }

        public SessionFile() { }

        public string FilePath { get; set; }

        public string Hostname { get; set; }
        public string Username { get; set; }
        public int ServiceId { get; set; }

        public DateTime Modified { get; set; }
        public DateTime Created { get; set; }

        private Dictionary<String, String> unmapped = new Dictionary<String, String>();

        /// <summary>
        /// Returns false when the file cannot be read, the XML does not parse, the root has another
        /// name or a child value fails to parse. In the last case output already holds a partly
        /// filled object, so only the return value tells success.
        /// </summary>
        public static Boolean TryDeserialize(string path, out SessionFile output)
        {
            output = null;
            try
            {
                byte[] buffer = new byte[0];
                using (Stream fs = System.IO.Stream.Synchronized
                    (new System.IO.FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                }

                var document = XDocument.Parse(Encoding.UTF8.GetString(buffer));
                if (document.Root.Name == typeof(SessionFile).Name)
                {
                    output = new SessionFile();
                    foreach (var element in document.Root.Elements())
                        switch (element.Name.LocalName)
                        {
                            case "Hostname": output.Hostname = element.Value; break;
                            case "Username": output.Username = element.Value; break;
                            case "ServiceId": output.ServiceId = int.Parse(element.Value); break;
                            case "Modified": output.Modified = DateTime.Parse(element.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind); break;
                            case "Created": output.Created = DateTime.Parse(element.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind); break;
                            // A missing Content element leaves Content null.
                            case "Content": output.Content = new SessionContent(element); break;
                            default: output.unmapped.Add(element.Name.LocalName, element.Value); break;
                        }
                    return true;
                }
                else
                    return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Builds indented XML in memory: Content first, then the scalar values with dates in
        /// round-trip o format, then the preserved unknown elements. Content has to be set, because
        /// its Serialize is called directly.
        /// </summary>
        string serialize()
        {
            StringWriter strWriter = new StringWriter();
            using (XmlWriter xWriter = XmlWriter.Create(strWriter, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Document, Indent = true }))
            {
                xWriter.WriteStartDocument();
                {
                    xWriter.WriteStartElement(typeof(SessionFile).Name);
                    {
                        xWriter.WriteStartElement("Content");
                        {
                            this.Content.Serialize(xWriter);
                        }
                        xWriter.WriteEndElement();
                        xWriter.WriteElementString("Hostname", this.Hostname);
                        xWriter.WriteElementString("Username", this.Username);
                        xWriter.WriteElementString("ServiceId", this.ServiceId.ToString());
                        xWriter.WriteElementString("Modified", this.Modified.ToString("o", CultureInfo.InvariantCulture));
                        xWriter.WriteElementString("Created", this.Created.ToString("o", CultureInfo.InvariantCulture));
                        foreach (var kvp in this.unmapped)
                            xWriter.WriteElementString(kvp.Key, kvp.Value);
                    }
                    xWriter.WriteEndElement();
                }
                xWriter.WriteEndDocument();
                xWriter.Flush();
            }
            return strWriter.ToString();
        }

        /// <summary>
        /// Writes from the start of the file and then sets its length, so a shorter new text drops
        /// the old tail, e.g. 500 old bytes and 300 new ones leave a 300-byte file. Any exception,
        /// including one from a null Content, yields false.
        /// </summary>
        public bool Serialize(string path)
        {
            try
            {                
                using (Stream fs = System.IO.Stream.Synchronized
                    (new System.IO.FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite)))
                {
                    var bytes = Encoding.UTF8.GetBytes(serialize());
                    fs.Seek(0, SeekOrigin.Begin);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.SetLength(bytes.Length);
                    fs.Flush();
                }
                return true;
            }
            catch { return false; }
        }
    }
}
