/*
 * Declares a disposable, saveable store of event markers and their marker, subcategory and
 * category definitions. It is tied to a file path and settable start and end dates, can clear its
 * entity cache, and raises FileCreated.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IEventContext : IDataContext, IDisposable
    {
        string FilePath { get; set; }

        DateTime StartDate { get; set; }

        DateTime EndDate { get; set; }

        List<EventMarker> EventMarkers { get; set; }

        List<EventMarkerDefinition> EventMarkerDefinitions { get; set; }
        List<EventSubCategoryDefinition> EventSubCategoryDefinitions { get; set; }
        List<EventCategoryDefinition> EventCategoryDefinitions { get; set; }

        void ResetEntitiesCache();

        event EventHandler<string> FileCreated;
    }
}
