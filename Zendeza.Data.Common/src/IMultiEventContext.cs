/*
 * Declares a disposable event facade over a list of IEventContext instances. It exposes markers
 * and their definitions, raises FileCreated and FileChanged, and takes a temporary and a final
 * path through UpdateFilePath.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IMultiEventContext : IDisposable
    {
        event EventHandler<string> FileCreated;
        event EventHandler FileChanged;

        List<IEventContext> Contexts { get; }

        /// <summary>
        /// This interface declares its own SaveChanges instead of inheriting IDataContext, so it
        /// cannot be passed where an IDataContext is expected.
        /// </summary>
        bool SaveChanges( bool keepEntityStatus = false,
                          bool forceSaveChanges = false);

        void UpdateFilePath(string tempPath, string finalPath);

        List<EventMarker> EventMarkers { get; set; }

        List<EventMarkerDefinition> EventMarkerDefinitions { get; set; }
        List<EventSubCategoryDefinition> EventSubCategoryDefinitions { get; set; }
        List<EventCategoryDefinition> EventCategoryDefinitions { get; set; }
    }
}
