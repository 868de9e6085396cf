/*
 * Holds one user's review position (name, page start, page length and colour) and converts it to
 * and from the children of a Content XML element. Child elements it does not recognise are kept in
 * a dictionary and written back, so a read followed by a write preserves them, placed after the
 * known elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Windows.Media;
using System.Globalization;

namespace Zendeza.EegReviewX.Services.Session
{
    public class SessionContent
    {
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public DateTime PagePosition { get; set; }
        public TimeSpan PageLength { get; set; }
        public Color UserColor { get; set; }

        private Dictionary<String, String> unmapped = new Dictionary<String, String>();

        public SessionContent() { }

        public SessionContent(XElement element)
        {
            // An element not named Content leaves every property at its default. An unknown child
            // name that appears twice throws from Dictionary.Add.
            if (element.Name == "Content")
                foreach (var child in element.Elements())
                    switch (child.Name.LocalName)
                    {
                        case "PagePosition": this.PagePosition = DateTime.Parse(child.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind); break;
                        case "PageLength": this.PageLength = TimeSpan.Parse(child.Value); break;
                        case "FirstName": this.FirstName = child.Value; break;
                        case "LastName": this.LastName = child.Value; break;
                        // UserColor is eight hex digits in A, R, G, B order, e.g. FF336699 gives
                        // A=255, R=51, G=102, B=153.
                        case "UserColor": this.UserColor = new Color
                        {
                            A = byte.Parse(child.Value.Substring(0, 2), NumberStyles.HexNumber),
                            R = byte.Parse(child.Value.Substring(2, 2), NumberStyles.HexNumber),
                            G = byte.Parse(child.Value.Substring(4, 2), NumberStyles.HexNumber),
                            B = byte.Parse(child.Value.Substring(6, 2), NumberStyles.HexNumber)
                        }; break;
                        default: this.unmapped.Add(child.Name.LocalName, child.Value); break;
                    }
        }

        /// <summary>
        /// Writes only the child elements, so the caller has to open and close the Content element
        /// around this call. PagePosition uses the round-trip o format so that the culture-aware
        /// parse restores it exactly.
        /// </summary>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteElementString("FirstName", this.FirstName);
            writer.WriteElementString("LastName", this.LastName);
            writer.WriteElementString("PagePosition", this.PagePosition.ToString("o", CultureInfo.InvariantCulture));
            writer.WriteElementString("PageLength", this.PageLength.ToString());
            writer.WriteElementString("UserColor", String.Format("{0:X2}{1:X2}{2:X2}{3:X2}", this.UserColor.A, this.UserColor.R, this.UserColor.G, this.UserColor.B));
            foreach (var kvp in this.unmapped)
                writer.WriteElementString(kvp.Key, kvp.Value);
        }
    }
}
