/*
 * Combines several event files into one view: each file gets its own context, and four manager
 * objects merge the contexts' markers and definitions into lists that are cached here. The lazy
 * properties call a manager's GetAll on first read, and a FileChanged from any context drops all
 * four caches so the next read merges again. SaveChanges writes back only the marker list, by
 * letting the marker manager spread it over the contexts and then saving each context it reports
 * as changed.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Event.MultiManagers;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Data.Event
{
    public sealed class MultiEventContext : IMultiEventContext
    {
        private MultiEventMarkerManager multiEventMarkerManager;
        private MultiEventMarkerDefinitionManager multiEventMarkerDefinitionManager;
        private MultiEventSubCategoryDefinitionManager multiEventSubCategoryDefinitionManager;
        private MultiEventCategoryDefinitionManager multiEventCategoryDefinitionManager;

        public event EventHandler<string> FileCreated;
        public event EventHandler FileChanged;

        /// <summary>
        /// Cached merged lists; null means not loaded, and the matching getter below rebuilds it
        /// from all contexts.
        /// </summary>
        private List<EventMarker> eventMarkers;
        private List<EventMarkerDefinition> eventMarkerDefinitions;
        private List<EventSubCategoryDefinition> eventSubCategoryDefinitions;
        private List<EventCategoryDefinition> eventCategoryDefinitions;

        public List<IEventContext> Contexts { get; }

        /// <summary>
        /// Each tuple's first item is the file path, the second forces CreateNew, and the two dates
        /// are passed on to the file context. Example: with Item2 true a file opens as CreateNew;
        /// with false it uses globalOpenMode.
        /// </summary>
        public MultiEventContext(IReadOnlyCollection<Tuple<string, bool, DateTime, DateTime>> fileInformationList, FileOpenMode globalOpenMode)
        {
            Contexts = new List<IEventContext>();

            foreach (var fileInformation in fileInformationList)
            {
                FileOpenMode fileOpenMode = fileInformation.Item2 ? FileOpenMode.CreateNew : globalOpenMode;

                Zendeza.Data.Event4.EventFileContext4 context;
                try
                {
                    context = new Zendeza.Data.Event4.EventFileContext4(fileInformation.Item1, fileOpenMode, fileInformation.Item3, fileInformation.Item4);
                }
                catch
                {
                    // If one file fails to open, the contexts already added are disposed before
                    // the exception is rethrown, so a failed constructor leaves none of them open;
                    // the failing context was never added.
                    Dispose();
                    throw;
                }

                // Subscribing before adding ties every stored context to the cache clearing and
                // event forwarding below.
                context.FileCreated += eventContext_FileCreated;
                context.FileChanged += eventContext_FileChanged;

                Contexts.Add(context);
            }


            // Managers are created only after every context is added; each holds this instance and
            // reads Contexts whenever its GetAll runs.
            multiEventMarkerManager = new MultiEventMarkerManager(this);
            multiEventMarkerDefinitionManager = new MultiEventMarkerDefinitionManager(this);
            multiEventSubCategoryDefinitionManager = new MultiEventSubCategoryDefinitionManager(this);
            multiEventCategoryDefinitionManager = new MultiEventCategoryDefinitionManager(this);
        }

        private void eventContext_FileChanged(object sender, EventArgs e)
        {
            // Caches are cleared before subscribers are told, so a handler that reads EventMarkers
            // or a definition list gets a fresh merge from the files rather than the old list.
            eventMarkers = null;
            eventMarkerDefinitions = null;
            eventSubCategoryDefinitions = null;
            eventCategoryDefinitions = null;

            FileChanged?.Invoke(this, e);
        }

        private void eventContext_FileCreated(object sender, string e)
        {
            // Re-raises the context's FileCreated with this instance as sender and the string
            // argument unchanged.
            FileCreated?.Invoke(this, e);
        }

        public List<EventMarker> EventMarkers
        {
            get
            {
                // The getter hands out the cached list itself, so entities that repositories add
                // to it stay here until the cache is reloaded or cleared.
                if (eventMarkers == null)
                    eventMarkers = multiEventMarkerManager.GetAll();

                return eventMarkers;
            }
            // Assigning null makes the next read rebuild from the contexts; assigning the same
            // list changes nothing.
            set { if (eventMarkers != value) { eventMarkers = value;} }
        }

        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get
            {
                if (eventMarkerDefinitions == null)
                    eventMarkerDefinitions = multiEventMarkerDefinitionManager.GetAll();

                return eventMarkerDefinitions;
            }
            set
            { if (eventMarkerDefinitions != value) { eventMarkerDefinitions = value;} }
        }
        public List<EventSubCategoryDefinition> EventSubCategoryDefinitions
        {
            get
            {
                if (eventSubCategoryDefinitions == null)
                    eventSubCategoryDefinitions = multiEventSubCategoryDefinitionManager.GetAll();

                return eventSubCategoryDefinitions;
            }
            set { if (eventSubCategoryDefinitions != value) { eventSubCategoryDefinitions = value; } }
        }
        public List<EventCategoryDefinition> EventCategoryDefinitions
        {
            get
            {
                if (eventCategoryDefinitions == null)
                    eventCategoryDefinitions = multiEventCategoryDefinitionManager.GetAll();

                return eventCategoryDefinitions;
            }
            set { if (eventCategoryDefinitions != value) { eventCategoryDefinitions = value; } }
        }

        /// <summary>
        /// Replaces the file path of the context opened at tempPath with finalPath
        /// Uwaga: Nie sprawdza obecności pliku docelowego
        /// </summary>
        public void UpdateFilePath(string tempPath, string finalPath)
        {
            // Only the first context whose FilePath equals tempPath by ordinal string comparison
            // is renamed; with no match nothing happens.
            var context = Contexts.FirstOrDefault(e => e.FilePath == tempPath);
            if (context != null)
            {
                context.FilePath = finalPath;
            }        
        }

        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)        
        {
            bool isChanged = false;

            // Starts empty; only contexts that SetAll adds to it are saved afterwards.
            List<IEventContext> changedEventFileContexts = new List<IEventContext>();

            // The cached marker list goes to the manager as it is; the three definition caches are
            // not written back by this method.
            isChanged = multiEventMarkerManager.SetAll(eventMarkers, changedEventFileContexts); 

            if (isChanged)
            {
                foreach (var context in changedEventFileContexts)
                {
                    context.SaveChanges(false, false);
                }
            }

            // After the save the cache is replaced with a fresh merge of what every context now
            // holds, whether or not anything was saved.
            eventMarkers = multiEventMarkerManager.GetAll();

            return true;
        }

        public void Dispose()
        {
            // Disposes every context in Contexts; the constructor also calls this to release
            // contexts opened before a failure.
            foreach(var eventFileContext in Contexts)
            {
                eventFileContext?.Dispose();
            }
        }


    }
}
