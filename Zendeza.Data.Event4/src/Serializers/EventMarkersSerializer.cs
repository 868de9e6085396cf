/*
 * Converts event markers to and from Event XML elements. Each marker refers to its definition by
 * Guid, which reading resolves against a definition list supplied by the caller. Optional elements
 * such as Text, Value, IsExternal and the derivation IDs get defaults when absent. Writing omits
 * the elements that would only restate those defaults. A malformed event is logged and skipped
 * without stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Zendeza.Domain;
using Zendeza.Domain.Entities;
using System.Globalization;
using Common.Logging;

namespace Zendeza.Data.Event4.Serializers
{
    internal static class EventMarkersSerializer
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Builds markers from every Event element in the document, linking each one to a
        /// definition from eventMarkerDefinitions. A null document gives an empty list.
        /// </summary>
        public static List<EventMarker> Deserialize(XDocument doc, List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            var events = new List<EventMarker>();

            if (doc != null)
            {
                // Events are found at any depth, and each is parsed in its own try block, so one
                // malformed event is logged and dropped while the others are kept.
                foreach (var eventElement in doc.Descendants("Event"))
                {
                    try
                    {
                        var id                  = Guid.Parse((string)eventElement.Attribute("Guid"));
                        // If no Guid matches, definition stays null and the marker is still built
                        // with it. The (Guid) cast runs inside the lambda, so a missing
                        // EventDefinitionGuid throws only when the list has at least one entry;
                        // with an empty list the marker simply gets a null definition. A null list
                        // makes FirstOrDefault throw, so every event is skipped.
                        var definition          = eventMarkerDefinitions.FirstOrDefault(d => d.ID == (Guid)eventElement.Element("EventDefinitionGuid"));
                        Tuple<long, long> invNotInvElectrodeIDs;
                        // A pair is formed only when both derivation IDs are present. If either is
                        // missing, the shared Globals.DerivationAll tuple is used, which is also
                        // the value Serialize leaves out.
                        if (eventElement.Element("DerivationInvID") == null || eventElement.Element("DerivationNotInvID") == null)
                            invNotInvElectrodeIDs = Globals.DerivationAll;
                        else
                            invNotInvElectrodeIDs   = new Tuple<long, long>(long.Parse((string)eventElement.Element("DerivationInvID")),
                                                                                                    long.Parse((string)eventElement.Element("DerivationNotInvID")));
                        // Begin, End and the audit dates are written in the "O" format, and
                        // RoundtripKind restores their Kind. A Z suffix gives Utc, an offset gives
                        // a Local time converted from it, and no suffix gives Unspecified.
                        var begin               = DateTime.Parse((string)eventElement.Element("Begin"),
                                                                            null, System.Globalization.DateTimeStyles.RoundtripKind);
                        var end                 = DateTime.Parse((string)eventElement.Element("End"),
                                                                            null, System.Globalization.DateTimeStyles.RoundtripKind);
                       
                        // A missing Text element becomes an empty string, the same value Serialize
                        // omits, so empty text round-trips.
                        var text                = (string)eventElement.Element("Text") ?? string.Empty;                  

                        var createdDate         = DateTime.Parse((string)eventElement.Element("CreatedDate"),
                                                                            null, System.Globalization.DateTimeStyles.RoundtripKind);
                        var createdBy           = (string)eventElement.Element("CreatedBy") ?? string.Empty;
                        var updatedDate         = DateTime.Parse((string)eventElement.Element("UpdatedDate"),
                                                                            null, System.Globalization.DateTimeStyles.RoundtripKind);
                        var updatedBy           = (string)eventElement.Element("UpdatedBy") ?? string.Empty;
                        // Value and ExtraValue are optional and default to 0; when present they
                        // are parsed with the invariant culture.
                        long value = 0;
                        if (eventElement.Element("Value") != null)
                           value                = long.Parse((string)eventElement.Element("Value"), CultureInfo.InvariantCulture);

                        double extraValue = 0;
                        if (eventElement.Element("ExtraValue") != null)
                            extraValue = double.Parse((string)eventElement.Element("ExtraValue"), CultureInfo.InvariantCulture);

                        var extraText           = (string) eventElement.Element("ExtraText") ?? string.Empty;
                        // IsExternal defaults to true, not false, when its element is absent.
                        var isExternal = true;
                        if (eventElement.Element("IsExternal") != null)
                            isExternal          = (bool) eventElement.Element("IsExternal");

                        var eventMarker         = new EventMarker(id, definition, begin,
                                                                              end, text, value, extraValue, extraText, isExternal, invNotInvElectrodeIDs,
                                                                              createdDate, createdBy, updatedDate, updatedBy);
                        
                        events.Add(eventMarker);
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat("EventMarkersSerializer->Deserialize failed: {0}", e.ToString());
                    }
                }
            }

            return events;
        }

        /// <summary>
        /// Writes one Event element per marker. eventMarkers and each marker's EventDefinition must
        /// be non-null, because both are dereferenced. ToList forces the deferred Select, so any
        /// failure surfaces inside this call rather than in the caller.
        /// </summary>
        public static List<XElement> Serialize(List<EventMarker> eventMarkers)
        {
            // Optional parts are given as null content, which XElement ignores, so they simply
            // vanish. A null Text passes the empty-string test and is written as an empty Text
            // element, which reads back as an empty string. Tuple has no != operator, so the
            // derivation test compares references. Only the Globals.DerivationAll instance itself
            // is left out, while a separate tuple with equal values is written as explicit IDs.
            var result = eventMarkers.Select(item =>               
                                                            new XElement("Event",
                                                                new XAttribute("Guid", item.ID),
                                                                    new XElement("EventDefinitionGuid", item.EventDefinition.ID),
                                                                    new XElement("Begin", item.Begin.ToString("O")),
                                                                    new XElement("End", item.End.ToString("O")),
                                                                    item.Text != string.Empty ?
                                                                    new XElement("Text", item.Text)
                                                                    :
                                                                    null,                                                                
                                                                    new XElement("Value", item.Value),
                                                                    new XElement("ExtraValue", item.ExtraValue),
                                                                    item.ExtraText != string.Empty ?
                                                                    new XElement("ExtraText", item.ExtraText)
                                                                    :
                                                                    null,
                                                                    new XElement("IsExternal", item.IsExternal),
                                                                    item.InvNotInvElectrodeIDs != Globals.DerivationAll ?
                                                                    new XElement("DerivationInvID", item.InvNotInvElectrodeIDs.Item1)
                                                                    :
                                                                    null,
                                                                    item.InvNotInvElectrodeIDs != Globals.DerivationAll ?
                                                                    new XElement("DerivationNotInvID", item.InvNotInvElectrodeIDs.Item2)
                                                                    :
                                                                    null,
                                                                    new XElement("CreatedBy", item.CreatedBy),
                                                                    new XElement("CreatedDate", item.CreatedDate.ToString("O")),
                                                                    new XElement("UpdatedBy", item.UpdatedBy),
                                                                    new XElement("UpdatedDate", item.UpdatedDate.ToString("O"))
                                                                    
                                                            )
                                                 );

            return result.ToList();
        }
    }
}
