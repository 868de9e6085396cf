/*
 * Header of an event-definition setup file: a file GUID fixed at creation and a Version that can
 * be changed later. Create is the only way to build one. Serialize writes it as an
 * EventDefinitionFile element with Guid and Version attributes.
 */
namespace Zendeza.Data.Event4.Serializers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;

    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1026:CodeMustNotContainSpaceAfterNewKeyword", Justification = "Bug of the analyzer.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated.")]
    internal class EventDefinitionSetupHeader
    {
        public Guid FileGuid { get; private set; }
        public string Version { get; set; }

        private EventDefinitionSetupHeader()
        {
        }

        public static EventDefinitionSetupHeader Create(Guid fileGuid, string version)
        {
            return new EventDefinitionSetupHeader 
            { 
                FileGuid = fileGuid, 
                Version = version 
            };
        }

        /// <summary>
        /// Version must be non-null, because XAttribute rejects a null value.
        /// </summary>
        internal static XElement Serialize(EventDefinitionSetupHeader eventDefinitionSetupHeader)
        {
            return new XElement(
                "EventDefinitionFile",
                new XAttribute("Guid", eventDefinitionSetupHeader.FileGuid),
                new XAttribute("Version", eventDefinitionSetupHeader.Version));
        }
    }
}
