/*
 * The definition of an event type: name, display and insertion settings, per-action permission
 * flags, and its sub-category in the category → sub-category → definition tree. Assigning
 * SubCategoryDefinition also lists this definition in that sub-category, which keeps both
 * directions of the link in step. GetImageResourceString derives an icon file name from the
 * duration and reference types.
 */
using System;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.Entities
{
    /// <summary>The definition of an event type: its place in the tree, display settings and insertion rules.</summary>
    public class EventMarkerDefinition : AuditableEntity<Guid>
    {
        /// <summary>
        /// Backing field, so that the setter can also register this definition in the
        /// sub-category's list.
        /// </summary>
        private EventSubCategoryDefinition subCategoryDefinition;

        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPredefined { get; set; }
        public EventMarkerUserSetting UserSetting { get; set; }
        public EventMarkerDurationType DurationType { get; set; }
        public EventMarkerTextType TextType { get; set; }
        public EventMarkerReferenceType ReferenceType { get; set; }
        public EventMarkerInsertionType InsertionType { get; set; }
        public TimeSpan FixedInsertionDuration { get; set; }
        public int QuickInsertionButtonNumber { get; set; }
        /// <summary>
        /// All permission flags default to true, so a newly built definition allows every action
        /// until it is restricted.
        /// </summary>
        public bool CanInsert { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanUpdateText { get; set; } = true;
        public bool CanUpdatePosition { get; set; } = true;
        public bool CanReassign { get; set; } = true;
        public bool IsDefinitionAdjustable { get; set; } = true;

        /// <summary>Setting the sub-category also lists this definition in it.</summary>
        public EventSubCategoryDefinition SubCategoryDefinition
        {
            get { return subCategoryDefinition; }
            set
            {
                subCategoryDefinition = value;
                // Contains uses Entity equality: another instance with the same non-default Guid
                // counts as present and is not added. The list of the previous sub-category is
                // left unchanged.
                if (value?.EventMarkerDefinitions != null && !value.EventMarkerDefinitions.Contains(this))
                    value.EventMarkerDefinitions.Add(this);
            }
        }

        public EventMarkerDefinition() { }

        public EventMarkerDefinition(Guid id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }

        /// <summary>Image file that shows the kind of event: instant or interval, on one line or on all lines.</summary>
        public string GetImageResourceString(bool large = false)
        {
            // Example: Interval with AllLines and large = true gives "IntervalAllLines32.png". Any
            // other duration type maps to Instant, and any other reference type maps to
            // SingleLine.
            string shape = DurationType == EventMarkerDurationType.Interval ? "Interval" : "Instant";
            string reference = ReferenceType == EventMarkerReferenceType.AllLines ? "AllLines" : "SingleLine";
            return $"{shape}{reference}{(large ? "32" : "16")}.png";
        }

        public override string ToString() => Name;
    }
}
