using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Infrastructure.EegCommon.EventManagers
{
    /// <summary>
    /// Builds the category → sub-category → definition tree of a set of event definitions. Each category and
    /// sub-category returned is a copy holding only the given definitions, so that shared (predefined or setup)
    /// categories are left untouched.
    /// </summary>
    public static class EventCategoryDefinitionManager
    {
        public static List<EventCategoryDefinition> GetFromEventMarker(List<EventMarker> eventMarkers)
        {
            return GetFromEventMarkerDefinition(EventMarkerDefinitionManager.GetFromEventMarker(eventMarkers));
        }

        public static List<EventCategoryDefinition> GetFromEventMarkerDefinition(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (eventMarkerDefinitions == null)
            {
                return new List<EventCategoryDefinition>();
            }

            return eventMarkerDefinitions.Where(d => d.SubCategoryDefinition != null && d.SubCategoryDefinition.CategoryDefinition != null)
                .Select(d => d.SubCategoryDefinition.CategoryDefinition)
                .GroupBy(c => c.ID)
                .Select(g =>
                {
                    var source = g.First();
                    var category = new EventCategoryDefinition(source.ID, source.Name, source.Description)
                    {
                        IsPredefined = source.IsPredefined
                    };
                    category.SubCategoryDefinitions = EventSubCategoryDefinitionManager.GetFromEventMarkerDefinition(eventMarkerDefinitions, category);
                    return category;
                })
                .ToList();
        }
    }
}
