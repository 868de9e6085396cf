/*
 * Converts between an EventDefinitionSetupHeader and its EventDefinitionFile XML element.
 */
namespace Zendeza.Data.Event4.Serializers
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    internal static class EventDefinitionSetupHeaderSerializer
    {
        public static EventDefinitionSetupHeader Deserialize(XDocument doc)
        {
            // Takes the first EventDefinitionFile element anywhere in the document. First throws
            // if there is none.
            XElement element = doc.Descendants("EventDefinitionFile").First();

            // Guid.Parse throws on a missing or malformed Guid attribute, and a missing Version
            // becomes an empty string.
            return EventDefinitionSetupHeader.Create(
                Guid.Parse((string)element.Attribute("Guid")),
                (string)element.Attribute("Version") ?? string.Empty);
        }

        public static XElement Serialize(EventDefinitionSetupHeader eventFileHeader)
        {
            return new XElement(
                "EventDefinitionFile",
                new XAttribute("Guid", eventFileHeader.FileGuid),
                new XAttribute("Version", eventFileHeader.Version));
        }
    }
}
