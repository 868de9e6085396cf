/*
 * Reads and writes a complete event file by combining the header, definition and marker
 * serializers. The result has one EventFile root whose attributes hold the header and whose
 * EventTypes and Events children hold the definitions and markers. The readers locate their
 * elements with Descendants, so the wrapper elements are not checked on input.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Event4.Serializers
{
    internal class XmlSerializer
    {
        public static void Deserialize(XDocument doc, 
                                        out EventFileHeader eventFileHeader,
                                        out List<EventMarkerDefinition> eventMarkerDefinitions,
                                        out List<EventMarker> eventMarkers)
        {
            eventFileHeader = EventFileHeaderSerializer.Deserialize(doc);
            eventMarkerDefinitions = EventMarkerDefinitionsSerializer.Deserialize(doc);
            // Markers are read last because each one looks up its definition in the list just
            // deserialized. A definition dropped there leaves its markers with a null definition.
            eventMarkers = EventMarkersSerializer.Deserialize(doc, eventMarkerDefinitions);
        }  

        private static XElement SerializeXmlEventTypes(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            return new XElement("EventTypes", EventMarkerDefinitionsSerializer.Serialize(eventMarkerDefinitions));
        }

        private static XElement SerializeXmlEvents(List<EventMarker> eventMarkers)
        {
            return new XElement("Events", EventMarkersSerializer.Serialize(eventMarkers));
        }
       

        public static XDocument Serialize(EventFileHeader eventFileHeader, List<EventMarkerDefinition> eventMarkerDefinitions, List<EventMarker> eventMarkers)
        {
            XElement xmlEventFileHeader = null;

            xmlEventFileHeader             = EventFileHeaderSerializer.Serialize(eventFileHeader);

            xmlEventFileHeader.Add(         SerializeXmlEventTypes(eventMarkerDefinitions));
            xmlEventFileHeader.Add(         SerializeXmlEvents(eventMarkers));

            return new XDocument(           xmlEventFileHeader);
        }
    }
}
