/*
 * Reads and writes an event definition setup document. It holds a header handled by
 * EventDefinitionSetupHeaderSerializer plus the same definition layout used in event files,
 * without any markers.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Event4.Serializers
{
    internal class XmlSetupSerializer
    {
        public static void Deserialize(XDocument doc, 
                                        out EventDefinitionSetupHeader eventFileHeader,
                                        out List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            eventFileHeader = EventDefinitionSetupHeaderSerializer.Deserialize(doc);
            eventMarkerDefinitions = EventMarkerDefinitionsSerializer.Deserialize(doc);
        }

        private static XElement SerializeXmlEventTypes(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            return new XElement("EventTypes", EventMarkerDefinitionsSerializer.Serialize(eventMarkerDefinitions));
        }

        internal static XDocument Serialize(EventDefinitionSetupHeader eventDefinitionSetupHeader, List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            XElement result = null;

            // The root element comes from EventDefinitionSetupHeader.Serialize, and the EventTypes
            // wrapper is appended to it as a child. The definitions therefore sit one level below
            // the header element.
            result                      = EventDefinitionSetupHeader.Serialize(eventDefinitionSetupHeader);

            result.Add(SerializeXmlEventTypes(eventMarkerDefinitions));
            
            return new XDocument(result);
        }
    }
}
