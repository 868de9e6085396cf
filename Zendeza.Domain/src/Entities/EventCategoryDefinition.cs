/*
 * Root of the event definition tree: a named category that holds its sub-categories, with Guid
 * identity and equality inherited from Entity.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Domain.Entities
{
    /// <summary>Top level of the event definition tree (category → sub-category → definition).</summary>
    public class EventCategoryDefinition : AuditableEntity<Guid>
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPredefined { get; set; }
        /// <summary>
        /// Filled by the EventSubCategoryDefinition.CategoryDefinition setter, which appends a
        /// sub-category only when Contains finds no equal one, that is, none with the same
        /// non-default ID or the same instance.
        /// </summary>
        public List<EventSubCategoryDefinition> SubCategoryDefinitions { get; set; } = new List<EventSubCategoryDefinition>();

        public EventCategoryDefinition() { }

        public EventCategoryDefinition(Guid id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }

        public override string ToString() => Name;
    }
}
