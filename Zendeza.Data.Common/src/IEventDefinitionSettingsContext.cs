/*
 * Declares a disposable, saveable store for event marker, category and subcategory definition
 * lists with a settable version string. It has no markers or file path.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IEventDefinitionSettingsContext : IDataContext, IDisposable
    {
        List<EventMarkerDefinition> EventMarkerDefinitions { get; set; }
        List<EventCategoryDefinition> EventCategoryDefinitions { get; set; }
        List<EventSubCategoryDefinition> EventSubCategoryDefinitions { get; set; }

        string Version { get; set; }
    }
}
