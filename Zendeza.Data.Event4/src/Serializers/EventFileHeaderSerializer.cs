/*
 * Converts an event file header to and from the attributes of an EventFile XML element: Guid,
 * CreationDate and Version. Reading falls back to a fresh header for a null document, and writing
 * may swap in a re-versioned copy before it emits the element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Zendeza.Data.Event4.Serializers
{
    internal static class EventFileHeaderSerializer
    {
        public static EventFileHeader Deserialize(XDocument doc)
        {
            if (doc == null)
            {
                return EventFileHeader.CreateNew();
            }

            // Takes the first EventFile element at any depth; if there is none, First throws, and
            // no fallback applies.
            var eventFileElement = doc.Descendants("EventFile").First();

            var eventFileCreationDate = DateTime.Parse((string)eventFileElement.Attribute("CreationDate"), null, System.Globalization.DateTimeStyles.RoundtripKind);

            // SpecifyKind relabels the parsed time as UTC without shifting its clock value. A
            // missing Version attribute becomes an empty string.
            var eventFileHeader    = EventFileHeader.Create(Guid.Parse((string)eventFileElement.Attribute("Guid")),
                                                            DateTime.SpecifyKind(eventFileCreationDate, DateTimeKind.Utc),
                                                            (string)eventFileElement.Attribute("Version") ?? string.Empty);
            return eventFileHeader;
        }

        public static XElement Serialize(EventFileHeader eventFileHeader)
        {
            if (eventFileHeader.Version != EventFileHeader.CurrentVersion)
            {
                eventFileHeader = EventFileHeader.DuplicateWithNewVersion(eventFileHeader);
            }

            XElement xmlEventFileHeader = new XElement("EventFile",
                                                        new XAttribute("Guid", eventFileHeader.EventFileGuid),
                                                        new XAttribute("CreationDate", eventFileHeader.CreationDateUtc.ToString("O")),
                                                        new XAttribute("Version", eventFileHeader.Version));
            return xmlEventFileHeader;
        }
    }
}
