/*
 * Keeps an XML event file in memory as event markers with their marker, sub-category and category
 * definitions, saves local changes back, and merges in changes that other writers make to the
 * file. In CreateNew and DefinitionsOnly mode it starts from empty lists and a new header.
 * Otherwise it loads the document and parses it lazily on the first read of EventMarkers, deriving
 * the definition lists from the markers. A FileSystemWatcher only raises a flag. A five-second
 * timer callback then keeps local unsaved entities, re-parses the file, re-adds them, saves and
 * raises FileChanged, while a ManualResetEvent lets Dispose wait for a running callback before
 * tearing down the watcher and timer.
 */
namespace Zendeza.Data.Event4
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using global::Common.Logging;

    using Zendeza.Data.Common;
    using Zendeza.Data.Event4.Serializers;
    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Core.Entities;
    using Zendeza.Domain.Entities;
    using Zendeza.Framework.Utility;
    using Zendeza.Infrastructure.EegCommon.EventManagers;

    using FileAttributes = System.IO.FileAttributes;

    /// <summary>
    /// State is touched both by the caller's thread and by watcher and timer callbacks on
    /// thread-pool threads. The only hand-off between callbacks and Dispose is watcherEwh.
    /// </summary>
    public sealed class EventFileContext4 : IEventContext
    {
        #region Constants and Fields

        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Switched from CreateNew to Edit after the first successful save. Other modes keep their
        /// value.
        /// </summary>
        private FileOpenMode openMode;

        /// <summary>
        /// Set by LoadDocument when the file exists, and replaced after each successful save. It
        /// stays null in CreateNew and DefinitionsOnly mode until the first save.
        /// </summary>
        private XDocument doc;

        #region Event List

        /// <summary>
        /// <see cref="SaveChanges"/> method is responsible
        /// to update this fields before serialization.
        /// </summary>
        /// <remarks>
        /// The <see cref="EventMarkers"/> property returns the current
        /// instance. We don't provide a back reference from a <see cref="EventMarker"/>
        /// instance but using all three fields make easier to navigate
        /// through this inside classes (in tree).
        /// </remarks>
        private List<EventMarker> eventMarkers;
        /// <summary>
        /// A null value means "derive from EventMarkers on the next read". The timer reload
        /// overwrites eventMarkerDefinitions and eventMarkers, while the sub-category and category
        /// caches keep their contents.
        /// </summary>
        private List<EventMarkerDefinition> eventMarkerDefinitions;
        private List<EventSubCategoryDefinition> eventSubCategoryDefinitions;
        private List<EventCategoryDefinition> eventCategoryDefinitions;
        #endregion Event List

        private EventFileHeader eventFileHeader;

        /// <summary>
        /// Together with the two handler fields, the watcher handlers are stored so that the exact
        /// delegate instances can be detached when the watcher is recreated or disposed.
        /// </summary>
        private FileSystemWatcher watcher;
        private FileSystemEventHandler watcherEventHandler;
        private ErrorEventHandler watcherErrorHandler;
        /// <summary>
        /// The watcher thread sets this flag, and the timer callback reads and clears it. It is the
        /// only signal passed from watcher to timer.
        /// </summary>
        private bool ChangesDetected = false;

        /// <summary>
        /// Periodical timer to reopen FileWatcher on error 
        /// and execute callbacks on file change
        /// </summary>
        private System.Threading.Timer watcherTimeout;

        /// <summary>
        /// Manual reset event to syncronize callback and new timer setup
        /// </summary>
        private System.Threading.ManualResetEvent watcherEwh;
        #endregion Constants and Fields

        #region Public Properties

        public string FilePath { get; set; }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Raised with the file path after the first successful save of a CreateNew context.
        /// </summary>
        public event EventHandler<string> FileCreated;

        /// <summary>
        /// Raised on the timer's thread after external changes were merged and saved.
        /// </summary>
        public event EventHandler FileChanged;
        #endregion Public Properties


        #region Constructors and Destructors

        private EventFileContext4()
        {
        }

        /// <summary>
        /// The watcher filters on the file name inside its directory, so the directory must exist
        /// while the file itself need not. Raising events is not enabled here; the first timer tick
        /// turns it on, so changes start being noticed after about five seconds.
        /// </summary>
        public EventFileContext4(string filePath, FileOpenMode openMode, DateTime begin, DateTime end)
        {
            this.FilePath = filePath;
            this.openMode = openMode;
            this.StartDate = begin;
            this.EndDate = end;

            FileInfo fileInfo = new FileInfo(filePath);

            this.watcherErrorHandler = new ErrorEventHandler(this.watcher_OnError);
            this.watcherEventHandler = new FileSystemEventHandler(this.watcher_OnChanged);
            this.watcher = new FileSystemWatcher(fileInfo.DirectoryName, fileInfo.Name);
            // Starts signaled, so Dispose does not block when no callback has run yet.
            this.watcherEwh = new System.Threading.ManualResetEvent(true);

            this.watcher.Changed += this.watcherEventHandler;
            this.watcher.Error += this.watcherErrorHandler;

            // Created with no due time, so it does not fire until Change arms it below.
            this.watcherTimeout = new System.Threading.Timer(this.watcherTimerCallback);

            // if not exist a file will be created
            if (openMode == FileOpenMode.CreateNew || openMode == FileOpenMode.DefinitionsOnly)
            {
                // No document is read in these modes. The lists start empty and non-null, so the
                // getters never try to parse a null document.
                this.eventFileHeader = EventFileHeader.CreateNew();

                this.eventMarkers = new List<EventMarker>();
                this.eventMarkerDefinitions = new List<EventMarkerDefinition>();
                this.eventSubCategoryDefinitions = new List<EventSubCategoryDefinition>();
                this.eventCategoryDefinitions = new List<EventCategoryDefinition>();

                // aspetta 5 secondi e poi eseguo watcherTimerCallback
                this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
            }
            else
            {
                // Loads the document but does not parse it. A missing file leaves doc null, and a
                // read failure throws InvalidDataException out of the constructor.
                this.LoadDocument();

                // aspetta 5 secondi e poi eseguo watcherTimerCallback
                this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));

                // errors come from deserialization
            }
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <summary>
        /// Reset cache in order to trigger a new load.
        /// </summary>
        public void ResetEntitiesCache()
        {
            // Re-reads the file and then clears only eventMarkers, so the next EventMarkers read
            // re-parses it while the definition caches stay as they are. If no document was ever
            // loaded, the cache is kept, so no parse of a null document is attempted.
            this.LoadDocument();

            if (this.doc != null)
            {
                this.eventMarkers = null;
            }
        }
        #endregion Public Methods and Operators

        #region Private Methods

        private void LoadDocument()
        {
            try
            {
                // A missing file is not an error here, and doc keeps its previous value.
                if (File.Exists(FilePath))
                {
                    this.doc = XDocument.Load(FilePath);
                }
            }
            catch (System.OutOfMemoryException exc)
            {
                // Only the message is logged and passed on, and both failure kinds leave as
                // InvalidDataException.
                log.Error("The event file too big (exception message: \"" + exc.Message + "\").");
                throw new InvalidDataException("The event file is too big (exception message: \"" + exc.Message + "\").");
            }
            catch (Exception exc)
            {
                log.Error("The event file is corrupted or has an invalid format (exception message: \"" + exc.Message + "\").");
                throw new InvalidDataException("The event file is corrupted or has an invalid format (exception message: \"" + exc.Message + "\").");
            }
        }


        /// <summary>
        /// Runs on a watcher thread. It turns notifications off, so a burst of Changed events for
        /// one write collapses into one flag, and leaves the reload to the timer. An
        /// ObjectDisposedException from a watcher being torn down is ignored.
        /// </summary>
        private void watcher_OnChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                this.watcher.EnableRaisingEvents = false;
                this.ChangesDetected = true;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
        }

        /// <summary>
        /// Replaces the failed watcher with a new one on the same path and filter. The stored
        /// handlers move across before the old instance is disposed, and raising events is turned
        /// back on at once.
        /// </summary>
        private void watcher_OnError(object sender, ErrorEventArgs e)
        {
            log.Error("EventFileContext4 FileSystemWatcher Error", e.GetException());

            FileSystemWatcher oldWatcher = this.watcher;
            oldWatcher.Changed -= this.watcherEventHandler;
            oldWatcher.Error -= this.watcherErrorHandler;
            this.watcher = new FileSystemWatcher(oldWatcher.Path, oldWatcher.Filter);
            oldWatcher.Dispose();
            this.watcher.Changed += this.watcherEventHandler;
            this.watcher.Error += this.watcherErrorHandler;
            this.watcher.EnableRaisingEvents = true;
        }

        private void watcherTimerCallback(object state)
        {
            try
            {
                // Resetting first makes Dispose wait until this run ends. If the handle is already
                // disposed, the callback exits without touching anything else.
                this.watcherEwh.Reset();
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            try
            {
                // Stops further ticks while the reload runs. Both the success path and the catch
                // path re-arm for five seconds.
                this.watcherTimeout.Change(-1, -1);

                // With no flagged change, the callback only re-enables the watcher and re-arms the
                // timer.
                if (this.ChangesDetected)
                {
                    // Local entities that are not Unchanged are collected before the reload,
                    // because deserializing below replaces the marker lists with what is on disk.
                    // Example: a marker added locally with status New is appended to the freshly
                    // read list and written out by the save below. Reading the properties can
                    // itself trigger a parse when a cache is empty.
                    List<EventMarker> newMarkers = new List<EventMarker>();
                    List<EventMarkerDefinition> newMarkerDefs = new List<EventMarkerDefinition>();
                    List<EventSubCategoryDefinition> newSubCatDefs = new List<EventSubCategoryDefinition>();
                    List<EventCategoryDefinition> newCatDefs = new List<EventCategoryDefinition>();

                    // sva EventMarkers
                    newMarkers.AddRange(this.EventMarkers.Where(e => e.EntityStatus != EntityStatus.Unchanged));

                    // sva EventMarkerDefinitions
                    newMarkerDefs.AddRange(this.EventMarkerDefinitions.Where(e => e.EntityStatus != EntityStatus.Unchanged));

                    // sva EventSubCategoryDefinitions
                    newSubCatDefs.AddRange(this.EventSubCategoryDefinitions.Where(e => e.EntityStatus != EntityStatus.Unchanged));

                    // sva EventCategoryDefinitions
                    newCatDefs.AddRange(this.EventCategoryDefinitions.Where(e => e.EntityStatus != EntityStatus.Unchanged));

                    // Re-reads the file and parses it straight into the fields, bypassing the lazy
                    // getters.
                    this.LoadDocument();
                    XmlSerializer.Deserialize(this.doc, out this.eventFileHeader, out this.eventMarkerDefinitions, out this.eventMarkers);

                    // A kept entity is re-added only when Contains finds no equal entry, so the
                    // entity type's equality decides what counts as a duplicate.
                    newCatDefs.ForEach(e =>
                        {
                            if (!this.EventCategoryDefinitions.Contains(e))
                            {
                                this.EventCategoryDefinitions.Add(e);
                            }
                        });

                    newSubCatDefs.ForEach(e =>
                        {
                            if (!this.EventSubCategoryDefinitions.Contains(e))
                            {
                                this.EventSubCategoryDefinitions.Add(e);
                            }
                        });

                    newMarkerDefs.ForEach(e =>
                        {
                            if (!this.EventMarkerDefinitions.Contains(e))
                            {
                                this.EventMarkerDefinitions.Add(e);
                            }
                        });

                    newMarkers.ForEach(e =>
                        {
                            if (!this.EventMarkers.Contains(e))
                            {
                                this.EventMarkers.Add(e);
                            }
                        });

                    // Writes the merged state back while the watcher is still disabled, so this
                    // write is not reported as a new external change.
                    this.SaveChanges();

                    // Raised on the timer's thread-pool thread.
                    this.FileChanged?.Invoke(this, new EventArgs());

                    // Cleared only after a successful merge. If anything above throws, the flag
                    // stays set and the next tick retries.
                    this.ChangesDetected = false;
                }

                // The only place that turns watching on after construction or after a Changed
                // event.
                this.watcher.EnableRaisingEvents = true;

                // aspetta 5 secondi e poi eseguo watcherTimerCallback
                this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
            }
            catch (Exception exc)
            {
                // The failure is logged and not rethrown, so an exception never leaves the timer
                // callback.
                log.Error("EventFileContext4 event file reload failed", exc);

                // aspetta 5 secondi e poi eseguo watcherTimerCallback
                try
                {
                    this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
                }
                catch (ObjectDisposedException)
                {
                }
            }
            finally
            {
                // Signals Dispose that no callback is running.
                this.watcherEwh.Set();
            }
        }
        #endregion Private Methods

        #region Public Properties

        #region Event List    
        /// <summary>
        /// Usually accessed before the Serializer was used in SaveChanges.
        /// But SaveChanges updates this properties too. In general
        /// SaveChanges shouldn't be called from client code of this
        /// class. This must be called by a specific handler. Please
        /// see the concerning presenter.
        /// </summary>
        /// <see cref="SaveChanges"/>
        public List<EventMarker> EventMarkers
        {
            get
            {
                // One Deserialize call fills the header, the marker definitions and the markers.
                // It replaces any definitions list that was assigned earlier.
                if (this.eventMarkers == null)
                {
                    // parse existing document, create lists
                    XmlSerializer.Deserialize(this.doc, out this.eventFileHeader, out this.eventMarkerDefinitions, out this.eventMarkers);
                }

                return this.eventMarkers;
            }

            set
            {
                this.eventMarkers = value;
            }
        }

        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get
            {
                // Usually already filled by the EventMarkers parse. Deriving from the markers only
                // happens after it was set to null.
                if (this.eventMarkerDefinitions == null)
                {
                    // generate list from EventMarkers
                    this.eventMarkerDefinitions = EventMarkerDefinitionManager.GetFromEventMarker(this.EventMarkers);
                }

                return this.eventMarkerDefinitions;
            }

            set
            {
                this.eventMarkerDefinitions = value;
            }
        }

        public List<EventSubCategoryDefinition> EventSubCategoryDefinitions
        {
            get
            {
                // Derived from the markers on first read. The timer reload does not reset it.
                if (this.eventSubCategoryDefinitions == null)
                {
                    // generate list from EventMarkers
                    this.eventSubCategoryDefinitions = EventSubCategoryDefinitionManager.GetFromEventMarker(this.EventMarkers);
                }

                return this.eventSubCategoryDefinitions;
            }

            set
            {
                this.eventSubCategoryDefinitions = value;
            }
        }

        public List<EventCategoryDefinition> EventCategoryDefinitions
        {
            get
            {
                // Derived from the markers on first read, in the same way as the sub-categories.
                if (this.eventCategoryDefinitions == null)
                {
                    // generate list from EventMarkers
                    this.eventCategoryDefinitions = EventCategoryDefinitionManager.GetFromEventMarker(this.EventMarkers);
                }

                return this.eventCategoryDefinitions;
            }

            set
            {
                this.eventCategoryDefinitions = value;
            }
        }
        #endregion Event List    
        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// After calling this method
        /// the entities are going to be in EntityStatus.Unchanged, because
        /// updates and new entities continue to be serialized to the current file
        /// </summary>
        public bool SaveChanges(
            bool keepEntityStatus = false,
            bool forceSaveChanges = false)
        {
            // Writes when some marker changed, or when forceSaveChanges is set and the list
            // exists. Example: an all-Unchanged list with forceSaveChanges true is rewritten,
            // while a null list returns true without writing even when forced.
            if (!this.PrepareEntitiesToSerialize(this.eventMarkers) && (!forceSaveChanges || this.eventMarkers == null))
            {
                return true;
            }

            // The definitions list is replaced with one built from the markers just before they
            // are serialized.
            this.eventMarkerDefinitions = EventMarkerDefinitionManager.BuildDefinitionsToSerialize(this.eventMarkers);

            try
            {
                // On failure, doc is unchanged, nothing is written and false is returned.
                this.doc = XmlSerializer.Serialize(this.eventFileHeader, this.eventMarkerDefinitions, this.eventMarkers);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                            "error while saving event definitions file  \"{0}\"",
                            ex.ToString());
                return false;
            }

            // Save sits outside the try, so an IO error propagates to the caller and statuses stay
            // as they were.
            this.doc.Save(this.FilePath);

            // After the first save a newly created file is opened for writing.
            if (this.openMode == FileOpenMode.CreateNew)
            {
                this.openMode = FileOpenMode.Edit;
                // Raised after the switch to Edit, so a handler already sees the context in Edit
                // mode.
                if (this.FileCreated != null)
                {
                    this.FileCreated(this, this.FilePath);
                }
            }

            // Without this reset, the next SaveChanges would treat the same markers as changed
            // again.
            if (!keepEntityStatus)
            {
                this.PrepareEntitiesAfterSerialization(this.eventMarkers);
            }

            return true;
        }

        /// <summary>
        /// Returns false if the list is missing or no EventMarker has been modified
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<EventMarker> t)
        {
            if (t == null)
            {
                // A null list means the markers were never parsed or set.
                return false;
            }

            if (!t.Exists(n => n.EntityStatus != EntityStatus.Unchanged))
            {
                return false;
            }

            // The name comes from the service container only when a UserManagerService is
            // registered. Otherwise it stays null.
            string loggedUser = null;
            if (IocServiceContainer.HasService<UserManagerService>())
            {
                loggedUser = IocServiceContainer.GetService<UserManagerService>().Username;
            }

            // Deleted markers leave the caller's list before IDs and audit data are assigned.
            t.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            foreach (EventMarker item in t)
            {
                // As newly created events have temporal GUIDs,
                // recreate the GUIDs
                if (item.IsTransient())
                {
                    // New IDs replace temporary ones, so references to the old ID no longer match.
                    item.ID = Guid.NewGuid();
                }

                // Assign loggedUser to the current event. If the Event Editor
                // is used without a log in procedure then the property loggedUser
                // is still null.
                IAuditableEntity auditable = item as IAuditableEntity;
                if (auditable != null)
                {
                    // Without a logged-in user, the item's existing CreatedBy is used for both
                    // created and updated fields. Example: a Modified item created by user U
                    // becomes UpdatedBy U.
                    string loggedUser2 = loggedUser == null ? auditable.CreatedBy : loggedUser;
                    // One timestamp per item, so a New item gets identical CreatedDate and
                    // UpdatedDate.
                    var now = DateTime.UtcNow;

                    if (item.EntityStatus == EntityStatus.New)
                    {
                        auditable.CreatedBy = loggedUser2;
                        auditable.CreatedDate = now;
                    }

                    // New items get both created and updated stamps, while Modified items get only
                    // the updated ones.
                    if (item.EntityStatus == EntityStatus.New || item.EntityStatus == EntityStatus.Modified)
                    {
                        auditable.UpdatedBy = loggedUser2;
                        auditable.UpdatedDate = now;
                    }
                }
            }

            // Markers are written ordered by Begin. List.Sort is not stable, so markers with equal
            // Begin may swap places.
            t.Sort((n1, n2) => n1.Begin.CompareTo(n2.Begin));

            return true;
        }

        /// <summary>
        /// The entity status of every item of the collection "t" is set to EntityStatus.Unchanged.
        /// </summary>
        public void PrepareEntitiesAfterSerialization(List<EventMarker> t)
        {
            // t must not be null.
            foreach (EventMarker item in t)
            {
                item.EntityStatus = EntityStatus.Unchanged;
            }
        }
        #endregion Public Methods and Operators

        /// <summary>
        /// Set from the constructor's begin and end arguments, as is EndDate below.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        #region Explicit Interface Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Blocks while a timer callback sits between its Reset and Set. The teardown below
            // then stops the timer, detaches the handlers and disposes watcher, timer and handle
            // in that order.
            this.watcherEwh.WaitOne();

            try
            {
                this.ChangesDetected = false;
                this.watcherTimeout.Change(-1, -1);

                this.watcher.Changed -= this.watcherEventHandler;
                this.watcher.Error -= this.watcherErrorHandler;
                if (this.watcher.EnableRaisingEvents)
                {
                    this.watcher.EnableRaisingEvents = false;
                }

                this.watcher.Dispose();
                this.watcherTimeout.Dispose();
                this.watcherEwh.Dispose();
            }
            catch (Exception exc)
            {
                // Teardown errors are logged and not thrown.
                log.ErrorFormat("EventFileContext4.Dispose failed: {0}", exc.ToString());
            }
        }



        #endregion
        #endregion Explicit Interface Methods

        /// <summary>
        /// Writes a file with only a fresh header and empty marker and definition lists, without
        /// creating a context or watcher. An existing file at the path is overwritten.
        /// </summary>
        public static void CreateEmptyFile(string filePath)
        {
            List<EventMarker> eventMarkers = null;
            List<EventMarkerDefinition> eventMarkerDefinitions = null;

            EventFileHeader eventFileHeader = EventFileHeader.CreateNew();

            eventMarkers = new List<EventMarker>();
            eventMarkerDefinitions = new List<EventMarkerDefinition>();
            new List<EventSubCategoryDefinition>();
            new List<EventCategoryDefinition>();

            XmlSerializer.Serialize(eventFileHeader, eventMarkerDefinitions, eventMarkers).Save(filePath);
        }
    }
}
