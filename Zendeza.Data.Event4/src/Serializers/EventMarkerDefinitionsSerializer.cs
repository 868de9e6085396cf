/*
 * Converts event marker definitions between a flat list and an XML tree of Category, SubCategory
 * and Definition elements. Reading builds categories, sub-categories and definitions from the
 * document. It links each definition to its sub-category and each sub-category to its category,
 * then returns only the definitions. Writing regroups the list into categories and emits the tree.
 * Parsing problems are logged and the affected item is skipped, except that a failure while
 * building the categories empties the whole result.
 */
using Common.Logging;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Infrastructure.EegCommon.EventManagers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Zendeza.Data.Event4.Serializers
{
    internal static class EventMarkerDefinitionsSerializer
    {
        /// <summary>
        /// Deserialization failures are written through the logger named "filelogger" and swallowed
        /// rather than rethrown.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// These element names are shared by the readers and the writers below, so renaming one
        /// changes both sides at once; documents written with a different name would no longer be
        /// matched.
        /// </summary>
        private const string eventCategoryString = "Category";
        private const string eventSubCategoryString = "SubCategory";
        private const string eventMarkerDefinitionString = "Definition";

        /// <summary>
        /// Parses each SubCategory element into a sub-category holding its nested event marker
        /// definitions. Each element is handled in its own try block, so the returned list can be
        /// shorter than the input but never holds a partly built sub-category.
        /// </summary>
        private static List<EventSubCategoryDefinition> DeserializeXmlEventSubCategoryDefinitions(IEnumerable<XElement> eventSubCategoryDefinitions)
        {
            var subCategoryDefinitions = new List<EventSubCategoryDefinition>();

            foreach (var eventSubCategoryDefinitionElement in eventSubCategoryDefinitions)
            {
                try
                {
                    // Guid and the other fields are child elements while Name is an attribute,
                    // mirroring SerializeXmlEventSubCategoryDefinitions. A missing Guid or
                    // IsPredefined element throws, because Guid.Parse and the bool cast reject
                    // null.
                    var id = Guid.Parse((string)eventSubCategoryDefinitionElement.Element("Guid"));
                    var name = (string)eventSubCategoryDefinitionElement.Attribute("Name");
                    var description = (string)eventSubCategoryDefinitionElement.Element("Description");
                    var isPredefined = (bool)eventSubCategoryDefinitionElement.Element("IsPredefined");
                    // Descendants matches Definition elements at any depth below this
                    // sub-category, not only its direct children.
                    var eventMarkerDefinitionElements = eventSubCategoryDefinitionElement.Descendants(eventMarkerDefinitionString);
                    var eventMarkerDefinitions = DeserializeXmlEventDefinitions(eventMarkerDefinitionElements);
                    var subCategoryDefinition = new EventSubCategoryDefinition(id, name, description)
                    {
                        IsPredefined = isPredefined,
                        EventMarkerDefinitions = eventMarkerDefinitions
                    };
                    subCategoryDefinitions.Add(subCategoryDefinition);
                }
                catch (Exception e)
                {
                    // A broken sub-category is logged and skipped together with all the
                    // definitions it contains; the loop carries on with the next element.
                    log.ErrorFormat("EventMarkerDefinitionsSerializer->DeserializeXmlEventSubCategoryDefinitions failed: {0}", e.ToString());
                }
            }

            return subCategoryDefinitions;
        }

        /// <summary>
        /// Parses each Definition element into an EventMarkerDefinition plus its
        /// EventMarkerUserSetting. Name, Description and FontFamily come back null when absent, and
        /// TextPositionType has a default. Every other field is required, because a missing element
        /// makes its parse or cast throw.
        /// </summary>
        private static List<EventMarkerDefinition> DeserializeXmlEventDefinitions(IEnumerable<XElement> eventMarkerDefinitions)
        {
            var eventDefinitions = new List<EventMarkerDefinition>();

            foreach (var eventDefinition in eventMarkerDefinitions)
            {

                try
                {
                    var id = Guid.Parse((string)eventDefinition.Element("Guid"));
                    var name = (string)eventDefinition.Attribute("Name");
                    var description = (string)eventDefinition.Element("Description");
                    var isPredefined = (bool)eventDefinition.Element("IsPredefined");
                    var isDefinitionAdjustable = (bool)eventDefinition.Element("IsDefinitionAdjustable");
                    var canInsert = (bool)eventDefinition.Element("CanInsert");
                    var canDelete = (bool)eventDefinition.Element("CanDelete");
                    var canUpdateText = (bool)eventDefinition.Element("CanUpdateText");
                    var canUpdatePosition = (bool)eventDefinition.Element("CanUpdatePosition");
                    var canReassign = (bool)eventDefinition.Element("CanReassign");
                    // Enum.Parse accepts the member names that XElement writes for enum values,
                    // and also plain numbers. An unknown name throws and drops the whole
                    // definition.
                    var insertionType = (EventMarkerInsertionType)Enum.Parse(typeof(EventMarkerInsertionType),
                                                                             (string)eventDefinition.Element("InsertionType"));
                    // FixedInsertionDuration holds an xs:duration string, the form XElement writes
                    // for a TimeSpan; for example PT5S parses to five seconds.
                    var fixedDurationTicks = XmlConvert.ToTimeSpan((string)eventDefinition.Element("FixedInsertionDuration"));
                    var textType = (EventMarkerTextType)Enum.Parse(typeof(EventMarkerTextType),
                                                                           (string)eventDefinition.Element("TextType"));
                    var referenceType = (EventMarkerReferenceType)Enum.Parse(typeof(EventMarkerReferenceType), (string)eventDefinition.Element("ReferenceType"));
                    var durationType = (EventMarkerDurationType)Enum.Parse(typeof(EventMarkerDurationType),
                                                                           (string)eventDefinition.Element("DurationType"));
                    // Colors are stored as unsigned decimal integers, matching the uint values the
                    // writer emits.
                    var textArgbColor = uint.Parse((string)eventDefinition.Element("TextArgbColor"));
                    var graphicArgbColor = uint.Parse((string)eventDefinition.Element("GraphicArgbColor"));
                    var graphicType = (EventMarkerGraphicType)Enum.Parse(typeof(EventMarkerGraphicType), (string)eventDefinition.Element("GraphicType"));
                    // When the TextPositionType element is absent the position defaults to Center
                    // instead of throwing. A present but unknown value still makes Enum.Parse
                    // throw.
                    var textPositionType = (VerticalAlignmentType)(eventDefinition.Element("TextPositionType") != null ? Enum.Parse(typeof(VerticalAlignmentType), (string)eventDefinition.Element("TextPositionType")) : VerticalAlignmentType.Center);
                    var visualizationType = (EventMarkerVisualizationType)Enum.Parse(typeof(EventMarkerVisualizationType),
                                                                           (string)eventDefinition.Element("VisualizationType"));
                    var fontFamily = (string)eventDefinition.Element("FontFamily");
                    // The invariant culture keeps the decimal point fixed, so a stored 12.5 reads
                    // back as 12.5 even where the current culture uses a comma.
                    var fontSize = double.Parse((string)eventDefinition.Element("FontSize"), CultureInfo.InvariantCulture);
                    var fontItalic = (bool)eventDefinition.Element("FontItalic");
                    var fontBold = (bool)eventDefinition.Element("FontBold");

                    // The single Description value feeds both the user setting and the definition
                    // constructor. The writer takes it back from UserSetting.Description.
                    var userSetting = new EventMarkerUserSetting()
                    {
                        Description = description,
                        TextArgbColor = textArgbColor,
                        GraphicArgbColor = graphicArgbColor,
                        GraphicType = graphicType,
                        TextPositionType = textPositionType,
                        VisualizationType = visualizationType,
                        FontFamily = fontFamily,
                        FontSize = fontSize,
                        FontItalic = fontItalic,
                        FontBold = fontBold,
                    };

                    var eventMarkerDefinition = new EventMarkerDefinition(id, name, description)
                    {
                        IsPredefined = isPredefined,
                        IsDefinitionAdjustable = isDefinitionAdjustable,
                        CanInsert = canInsert,
                        CanDelete = canDelete,
                        CanUpdateText = canUpdateText,
                        CanUpdatePosition = canUpdatePosition,
                        CanReassign = canReassign,
                        InsertionType = insertionType,
                        FixedInsertionDuration = fixedDurationTicks,
                        TextType = textType,
                        ReferenceType = referenceType,
                        DurationType = durationType,
                        UserSetting = userSetting
                    };

                    eventDefinitions.Add(eventMarkerDefinition);
                }
                catch (Exception e)
                {
                    // A definition with any unparsable field is logged and left out, while the
                    // other definitions of the same sub-category are kept.
                    log.ErrorFormat("EventMarkerDefinitionsSerializer->DeserializeXmlEventDefinitions failed: {0}", e.ToString());
                }

            }

            return eventDefinitions;
        }

        /// <summary>
        /// Returns every event marker definition found in the document as one flat list; the
        /// categories are reachable only through back-references. A null document gives an empty
        /// list.
        /// </summary>
        public static List<EventMarkerDefinition> Deserialize(XDocument doc)
        {
            if (doc == null)
                return new List<EventMarkerDefinition>();

            IEnumerable<EventCategoryDefinition> eventCategoryDefinitions;

            try
            {
                // Select is deferred, so each category object is built only when the foreach below
                // enumerates it, and that includes its Guid, IsPredefined and sub-category
                // parsing. Their exceptions therefore surface inside the second try block. new
                // Guid(string) throws on a missing Guid element.
                eventCategoryDefinitions = doc.Descendants(eventCategoryString).Select(c => new EventCategoryDefinition(new Guid((string)c.Element("Guid")),
                                                                                       (string)c.Attribute("Name"),
                                                                                       (string)c.Element("Description"))
                                                                                       {
                                                                                            IsPredefined = (bool)c.Element("IsPredefined"),
                                                                                            SubCategoryDefinitions
                                                                                               = DeserializeXmlEventSubCategoryDefinitions(c.Descendants(eventSubCategoryString))
                                                                                       });
            }
            catch (Exception e)
            {
                log.ErrorFormat("EventMarkerDefinitionsSerializer->Deserialize failed: {0}", e.ToString());
                return new List<EventMarkerDefinition>();
            }

            List<EventMarkerDefinition> result = new List<EventMarkerDefinition>();

            try
            {
                // The deferred sequence is enumerated only once here, so the category instances
                // that receive back-references are the same ones reachable from the returned
                // definitions.
                foreach (var eventCategoryDefinition in eventCategoryDefinitions)
                {
                    foreach (var eventSubCategoryDefinition in eventCategoryDefinition.SubCategoryDefinitions)
                    {
                        // Back-references are wired upward because the result is flat: each
                        // definition reaches its sub-category, and that sub-category reaches its
                        // category. For example, two categories that each have one sub-category of
                        // three definitions yield six entries.
                        eventSubCategoryDefinition.CategoryDefinition = eventCategoryDefinition;

                        foreach (var eventMarkerDefinition in eventSubCategoryDefinition.EventMarkerDefinitions)
                        {
                            eventMarkerDefinition.SubCategoryDefinition = eventSubCategoryDefinition;
                            result.Add(eventMarkerDefinition);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while building any category discards everything gathered so far. This
                // differs from the per-item skipping inside sub-categories and definitions.
                log.ErrorFormat("EventMarkerDefinitionsSerializer->Deserialize failed: {0}", e.ToString());
                return new List<EventMarkerDefinition>();
            }

            return result;
        }

        /// <summary>
        /// Writes each category as a Category element with a Name attribute and Description,
        /// IsPredefined and Guid children, followed by its SubCategory elements. A
        /// List&lt;XElement&gt; passed as content is added as individual children. A null
        /// Description produces an empty element, which reads back as an empty string.
        /// </summary>
        private static List<XElement> SerializeXmlEventCategoryDefinitions(List<EventCategoryDefinition> eventCategoryDefinitions)
        { 
            // A null list yields no elements rather than throwing.
            if (eventCategoryDefinitions == null)
            {
                return new List<XElement>();
            }

            // XAttribute rejects a null value, so every category must carry a Name.
            return eventCategoryDefinitions.Select(category => new XElement(eventCategoryString,
                                                                          new XAttribute("Name", category.Name),
                                                                          new XElement("Description", category.Description),
                                                                          new XElement("IsPredefined", category.IsPredefined),
                                                                          new XElement("Guid", category.ID),
                                                                          SerializeXmlEventSubCategoryDefinitions(category.SubCategoryDefinitions))).ToList();
        }

        private static List<XElement> SerializeXmlEventSubCategoryDefinitions(List<EventSubCategoryDefinition> eventSubCategoryDefinitions)
        {
            if (eventSubCategoryDefinitions == null)
                return new List<XElement>();

            // Uses the same layout as categories one level down, with Definition elements nested
            // inside each SubCategory; a null Name throws here as well.
            return eventSubCategoryDefinitions.Select(subCategory => new XElement(eventSubCategoryString,
                                                                              new XAttribute("Name", subCategory.Name),
                                                                              new XElement("Description", subCategory.Description),
                                                                              new XElement("IsPredefined", subCategory.IsPredefined),
                                                                              new XElement("Guid", subCategory.ID),
                                                                              SerializeXmlEventDefinitions(subCategory.EventMarkerDefinitions))).ToList();
        }

        /// <summary>
        /// Emits one Definition element per definition, carrying every field the reader expects.
        /// The reader looks up each child by name, so the order of child elements does not matter.
        /// UserSetting must be non-null, because several fields are read from it.
        /// </summary>
        private static List<XElement> SerializeXmlEventDefinitions(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (eventMarkerDefinitions == null)
                return new List<XElement>();

            // XElement writes the TimeSpan as an xs:duration and the bool and double values in
            // invariant form, which is what XmlConvert.ToTimeSpan, the bool casts and the
            // invariant double.Parse expect.
            return eventMarkerDefinitions.Select(definition => new XElement(eventMarkerDefinitionString,
                                                                            new XAttribute("Name", definition.Name),
                                                                            new XElement("Guid", definition.ID),
                                                                            new XElement("Description", definition.UserSetting.Description),
                                                                            new XElement("IsPredefined", definition.IsPredefined),
                                                                            new XElement("IsDefinitionAdjustable", definition.IsDefinitionAdjustable),
                                                                            new XElement("CanInsert", definition.CanInsert),
                                                                            new XElement("CanDelete", definition.CanDelete),
                                                                            new XElement("CanUpdateText", definition.CanUpdateText),
                                                                            new XElement("CanUpdatePosition", definition.CanUpdatePosition),
                                                                            new XElement("CanReassign", definition.CanReassign),
                                                                            new XElement("InsertionType", definition.InsertionType),
                                                                            new XElement("FixedInsertionDuration", definition.FixedInsertionDuration),
                                                                            new XElement("TextType", definition.TextType),
                                                                            new XElement("ReferenceType", definition.ReferenceType),
                                                                            new XElement("DurationType", definition.DurationType),
                                                                            new XElement("TextArgbColor", definition.UserSetting.TextArgbColor),
                                                                            new XElement("GraphicArgbColor", definition.UserSetting.GraphicArgbColor),
                                                                            new XElement("GraphicType", definition.UserSetting.GraphicType),
                                                                            new XElement("TextPositionType", definition.UserSetting.TextPositionType),
                                                                            new XElement("VisualizationType", definition.UserSetting.VisualizationType),
                                                                            new XElement("FontFamily", definition.UserSetting.FontFamily),
                                                                            new XElement("FontSize", definition.UserSetting.FontSize),
                                                                            new XElement("FontItalic", definition.UserSetting.FontItalic),
                                                                            new XElement("FontBold", definition.UserSetting.FontBold))).ToList();
        }

        /// <summary>
        /// Regroups the flat list into categories through
        /// EventCategoryDefinitionManager.GetFromEventMarkerDefinition and writes that tree; a null
        /// grouping yields an empty list. This is the inverse of Deserialize, which flattens the
        /// tree and keeps only the back-references.
        /// </summary>
        public static List<XElement> Serialize(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            List<EventCategoryDefinition> eventCategoryDefinitions = EventCategoryDefinitionManager.GetFromEventMarkerDefinition(eventMarkerDefinitions);
            return SerializeXmlEventCategoryDefinitions(eventCategoryDefinitions);
        }

    }
}
