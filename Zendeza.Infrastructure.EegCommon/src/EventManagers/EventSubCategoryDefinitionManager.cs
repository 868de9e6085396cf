/*
 * Groups event definitions by the ID of their sub-category and returns, for each group, a new
 * sub-category that copies the name, description and predefined flag of the shared one and holds
 * only that group's definitions. Marker lists are first reduced to their distinct definitions by
 * EventMarkerDefinitionManager. The public overloads take every sub-category, while
 * EventCategoryDefinitionManager calls the internal overload once per category copy to get only
 * that category's children.
 */
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Infrastructure.EegCommon.EventManagers
{
    /// <summary>
    /// Builds the sub-categories of a set of event definitions. Each sub-category returned is a copy holding
    /// only the given definitions, so that shared (predefined or setup) sub-categories are left untouched.
    /// </summary>
    public static class EventSubCategoryDefinitionManager
    {
        public static List<EventSubCategoryDefinition> GetFromEventMarker(List<EventMarker> eventMarkers)
        {
            return GetFromEventMarkerDefinition(EventMarkerDefinitionManager.GetFromEventMarker(eventMarkers));
        }

        public static List<EventSubCategoryDefinition> GetFromEventMarkerDefinition(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            return GetFromEventMarkerDefinition(eventMarkerDefinitions, null);
        }

        /// <summary>
        /// A null categoryDefinition means no filter; a non-null one keeps only sub-categories
        /// whose category has the same ID, compared by ID rather than by reference.
        /// </summary>
        internal static List<EventSubCategoryDefinition> GetFromEventMarkerDefinition(List<EventMarkerDefinition> eventMarkerDefinitions, EventCategoryDefinition categoryDefinition)
        {
            if (eventMarkerDefinitions == null)
            {
                return new List<EventSubCategoryDefinition>();
            }

            // Definitions without a sub-category are dropped. Under a filter, so are those whose
            // sub-category has no category.
            return eventMarkerDefinitions.Where(d => d.SubCategoryDefinition != null)
                .Where(d => categoryDefinition == null || (d.SubCategoryDefinition.CategoryDefinition != null && d.SubCategoryDefinition.CategoryDefinition.ID == categoryDefinition.ID))
                .GroupBy(d => d.SubCategoryDefinition.ID)
                .Select(g =>
                {
                    // The first definition of each group supplies the source sub-category, so if
                    // instances sharing an ID differ, the first one seen wins.
                    var source = g.First().SubCategoryDefinition;
                    return new EventSubCategoryDefinition(source.ID, source.Name, source.Description)
                    {
                        IsPredefined = source.IsPredefined,
                        CategoryDefinition = categoryDefinition ?? source.CategoryDefinition,
                        EventMarkerDefinitions = g.ToList()
                    };
                })
                .ToList();
        }
    }
}
