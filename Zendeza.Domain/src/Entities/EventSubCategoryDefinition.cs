/*
 * Middle level of the event definition tree: a named sub-category with its event definitions.
 * Assigning CategoryDefinition also lists it in the category, while EventMarkerDefinition fills
 * the list below it.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Domain.Entities
{
    public class EventSubCategoryDefinition : AuditableEntity<Guid>
    {
        private EventCategoryDefinition categoryDefinition;

        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPredefined { get; set; }
        /// <summary>
        /// Appended to by the EventMarkerDefinition.SubCategoryDefinition setter.
        /// </summary>
        public List<EventMarkerDefinition> EventMarkerDefinitions { get; set; } = new List<EventMarkerDefinition>();

        /// <summary>Setting the category also lists this sub-category in it.</summary>
        public EventCategoryDefinition CategoryDefinition
        {
            get { return categoryDefinition; }
            set
            {
                categoryDefinition = value;
                // The duplicate check uses Entity equality by non-default Guid or by reference.
                // The previous category keeps this entry.
                if (value?.SubCategoryDefinitions != null && !value.SubCategoryDefinitions.Contains(this))
                    value.SubCategoryDefinitions.Add(this);
            }
        }

        public EventSubCategoryDefinition() { }

        public EventSubCategoryDefinition(Guid id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }

        public override string ToString() => Name;
    }
}
