/*
 * Loads an XML event-definition setup file, exposes its marker definitions and the sub-category
 * and category lists derived from them, and writes modified definitions back to the same file. The
 * constructor checks that the file exists and is well-formed XML and keeps the loaded document,
 * but parsing into entities waits until EventMarkerDefinitions or Version is first read. One
 * Deserialize call fills both the setup header and the marker definitions, and the other two lists
 * are then derived from those definitions. SaveChanges drops Deleted entries, gives transient
 * entries new IDs, relinks the category tree, serializes header and definitions into a new
 * document, saves it and, by default, marks every entry Unchanged.
 */
namespace Zendeza.Data.Event4
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using global::Common.Logging;

    using Zendeza.Data.Common;
    using Zendeza.Data.Event4.Serializers;
    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Entities;
    using Zendeza.Framework.Utility;
    using Zendeza.Infrastructure.EegCommon.EventManagers;

    /// <summary>
    /// Every member reads or writes this instance's document and caches, and a null cache field
    /// means "not built yet".
    /// </summary>
    public sealed class EventDefinitionSettingsContext4 : IEventDefinitionSettingsContext
    {
        #region Constants and Fields

        private const string currentVersion = "1.01";

        /// <summary>
        /// Both the constructor's checks and the file that SaveChanges overwrites use this path.
        /// </summary>
        private readonly string filePath;
        /// <summary>
        /// The constructor loads this document, and each successful SaveChanges replaces it with
        /// the freshly serialized one, so later lazy parsing reads the last saved state.
        /// </summary>
        private XDocument doc;

        private static readonly ILog log = LogManager.GetLogger("filelogger");

        #region Event List

        /// <summary>
        /// <see cref="SaveChanges"/> method is responsible
        /// to update this fields before serialization.
        /// </summary>
        /// <remarks>
        /// The <see cref="EventMarkerDefinitions"/> property returns the current
        /// instance. We don't provide a back reference from a <see cref="EventMarkerDefinition"/>
        /// instance but using all three fields make easier to navigate
        /// through this inside classes (in tree).
        /// </remarks>
        private List<EventMarkerDefinition> eventMarkerDefinitions;
        /// <summary>
        /// Built on first read of EventSubCategoryDefinitions. SaveChanges builds its own local
        /// lists and leaves this field and eventCategoryDefinitions as they are.
        /// </summary>
        private List<EventSubCategoryDefinition> eventSubCategoryDefinitions;
        private List<EventCategoryDefinition> eventCategoryDefinitions;
        #endregion Event List

        /// <summary>
        /// Filled by the same Deserialize call as eventMarkerDefinitions, or created by the Version
        /// setter while it is still null.
        /// </summary>
        private EventDefinitionSetupHeader eventDefinitionSetupHeader;
        #endregion Constants and Fields

        #region Constructors and Destructors

        /// <summary>
        /// Only reached by chaining from the public constructor.
        /// </summary>
        private EventDefinitionSettingsContext4()
        {
        }

        /// <summary>
        /// Checks run in order: existence first, then XML validity through XmlHelper. Each failure
        /// logs the path and throws InvalidDataException, so a constructed instance always holds a
        /// loaded document.
        /// </summary>
        public EventDefinitionSettingsContext4(string filePath)
            : this()
        {
            this.filePath = filePath;

            // Errors
            if (!File.Exists(filePath))
            {
                log.ErrorFormat(
                    "System event definition file '{0}' doesn't exist!",
                    filePath);
                throw new InvalidDataException("System event definition file doesn't exist");
            }

            if (!XmlHelper.IsValidXml(filePath))
            {
                log.ErrorFormat(
                    "System event definition file '{0}' has invalid format!",
                    filePath);
                throw new InvalidDataException(
                    "System event definition file has invalid format");
            }

            this.doc = XDocument.Load(filePath);
        }
        #endregion Constructors and Destructors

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
        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get
            {
                // Null is the not-parsed marker, so assigning null through the setter forces a
                // fresh parse of doc on the next read. Parsing also replaces the header through
                // its out parameter.
                if (this.eventMarkerDefinitions == null)
                {
                    // parse existing document, create lists
                    XmlSetupSerializer.Deserialize(this.doc, out this.eventDefinitionSetupHeader, out this.eventMarkerDefinitions);
                }

                return this.eventMarkerDefinitions;
            }

            set
            {
                // Replaces the list that SaveChanges writes. The cached sub-category and category
                // lists are not rebuilt here.
                this.eventMarkerDefinitions = value;
            }
        }

        public List<EventSubCategoryDefinition> EventSubCategoryDefinitions
        {
            get
            {
                // Reads EventMarkerDefinitions rather than the field, so the document is parsed
                // first if nothing has been loaded yet.
                if (this.eventSubCategoryDefinitions == null)
                {
                    // generate list from EventMarkerDefinitions
                    this.eventSubCategoryDefinitions =
                        EventSubCategoryDefinitionManager.GetFromEventMarkerDefinition(this.EventMarkerDefinitions);
                }

                return this.eventSubCategoryDefinitions;
            }

            set
            {
                // A null value makes the next read derive the list again from the marker
                // definitions.
                this.eventSubCategoryDefinitions = value;
            }
        }

        public List<EventCategoryDefinition> EventCategoryDefinitions
        {
            get
            {
                // Derived in the same way as the sub-categories, through the property so that
                // parsing happens if needed.
                if (this.eventCategoryDefinitions == null)
                {
                    // generate list from EventMarkerDefinitions
                    this.eventCategoryDefinitions =
                        EventCategoryDefinitionManager.GetFromEventMarkerDefinition(this.EventMarkerDefinitions);
                }

                return this.eventCategoryDefinitions;
            }

            set
            {
                // A null value makes the next read derive the list again from the marker
                // definitions.
                this.eventCategoryDefinitions = value;
            }
        }
        #endregion Event List    
        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// After calling this method, unless keepEntityStatus is set,
        /// the entities are going to be in EntityStatus.Unchanged, because
        /// updates and new entities continue to be serialized to the current file
        /// </summary>
        public bool SaveChanges(
            bool keepEntityStatus = false,
            bool forceSaveChanges = false)
        {
            // Uses the field rather than the property. If the definitions were never read, the
            // field is null, so nothing is parsed or written and the method returns true. True is
            // also returned when every entry is Unchanged.
            if (!this.PrepareEntitiesToSerialize(this.eventMarkerDefinitions))
            {
                return true;
            }

            // Runs after PrepareEntitiesToSerialize, so Deleted definitions are already out of the
            // list and are not linked into any sub-category.
            this.BuildDefinitionsToSerialize(this.eventMarkerDefinitions);

            try
            {
                // The serializer returns a new document that replaces doc. On an exception, doc
                // keeps its old value, nothing is written and false is returned.
                this.doc = XmlSetupSerializer.Serialize(
                    this.eventDefinitionSetupHeader,
                    this.eventMarkerDefinitions);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                            "error while saving event definitions setup file  \"{0}\"",
                            ex.ToString());
                return false;
            }

            // Save sits outside the try, so an IO failure here reaches the caller instead of
            // returning false, and entity statuses stay as they were.
            this.doc.Save(this.filePath);

            // With keepEntityStatus the statuses are left alone, so a later SaveChanges sees the
            // same entries as changed and writes them again.
            if (!keepEntityStatus)
            {
                this.PrepareEntitiesAfterSerialization(this.eventMarkerDefinitions);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds category and sub-category objects from the marker definitions. It then fills
        /// each parent's child list by matching IDs and points each child at the rebuilt parent, so
        /// the serializer walks one consistent tree. Example: two definitions whose
        /// SubCategoryDefinition.ID is X both land in the EventMarkerDefinitions list of rebuilt
        /// sub-category X and both reference that same object.
        /// </summary>
        private void BuildDefinitionsToSerialize(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            var eventSubCategoryDefinitions = EventSubCategoryDefinitionManager.GetFromEventMarkerDefinition(eventMarkerDefinitions);
            var eventCategoryDefinitions = EventCategoryDefinitionManager.GetFromEventMarkerDefinition(eventMarkerDefinitions);

            foreach (var item in eventCategoryDefinitions)
            {
                // Matches on ID, so a sub-category whose CategoryDefinition is a different
                // instance with the same ID still groups under this category. Each sub-category
                // needs a non-null CategoryDefinition here.
                item.SubCategoryDefinitions = eventSubCategoryDefinitions.FindAll(s => s.CategoryDefinition.ID == item.ID);
            }

            foreach (var item in eventSubCategoryDefinitions)
            {
                // Each definition needs a non-null SubCategoryDefinition, because its ID is read
                // directly.
                item.EventMarkerDefinitions = eventMarkerDefinitions.FindAll(d => d.SubCategoryDefinition.ID == item.ID);
            }

            foreach (var item in eventSubCategoryDefinitions)
            {
                // A sub-category whose category ID is not found in the rebuilt list keeps its
                // existing reference.
                var toAssign = eventCategoryDefinitions.FirstOrDefault(s => s.ID == item.CategoryDefinition.ID);
                if (toAssign != null)
                {
                    item.CategoryDefinition = toAssign;
                }
            }

            foreach (var item in eventMarkerDefinitions)
            {
                // The same relinking one level down: a definition with no matching rebuilt
                // sub-category keeps its old reference.
                var toAssign = eventSubCategoryDefinitions.FirstOrDefault(s => s.ID == item.SubCategoryDefinition.ID);
                if (toAssign != null)
                {
                    item.SubCategoryDefinition = toAssign;
                }
            }
        }

        /// <summary>
        /// Returns false if the list is missing or no EventMarkerDefinition has been modified
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<EventMarkerDefinition> t)
        {
            // A null list means the definitions were never loaded or set, so there is nothing to
            // write.
            if (t == null)
            {
                return false;
            }

            // Any status other than Unchanged counts as a change. Without one, the list is left
            // untouched.
            if (!t.Exists(n => n.EntityStatus != EntityStatus.Unchanged))
            {
                return false;
            }

            // Removal happens in place on the caller's list, so Deleted entries also vanish from
            // EventMarkerDefinitions after a save.
            t.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            foreach (var entity in t)
            {
                // As newly created events have temporal GUIDs,
                // recreate the GUIDs
                if (entity.IsTransient())
                {
                    // Transient IDs change here, so anything still holding the temporary ID will
                    // no longer match the saved entity.
                    entity.ID = Guid.NewGuid();
                }
            }

            return true;
        }

        /// <summary>
        /// SaveChanges calls this unless keepEntityStatus is set. It resets every entry so the next
        /// SaveChanges finds nothing to write. t must not be null.
        /// </summary>
        public void PrepareEntitiesAfterSerialization(List<EventMarkerDefinition> t)
        {
            foreach (EventMarkerDefinition item in t)
            {
                item.EntityStatus = EntityStatus.Unchanged;
            }
        }
        #endregion Public Methods and Operators

        /// <summary>
        /// Gets or sets the version of the application the file has been built with.
        /// </summary>
        public string Version
        {
            get
            {
                // A null header means the document is unparsed. Parsing also sets
                // eventMarkerDefinitions from the file, replacing a list assigned earlier through
                // the setter.
                if (this.eventDefinitionSetupHeader == null)
                {
                    XmlSetupSerializer.Deserialize(this.doc, out this.eventDefinitionSetupHeader, out this.eventMarkerDefinitions);
                }

                return this.eventDefinitionSetupHeader.Version;
            }

            set
            {
                if (this.eventDefinitionSetupHeader == null)
                {
                    // Setting Version before any parse creates a header with a fresh GUID instead
                    // of reading the file. A later parse triggered by EventMarkerDefinitions
                    // overwrites this header.
                    this.eventDefinitionSetupHeader = EventDefinitionSetupHeader.Create(Guid.NewGuid(), value);
                }
                else
                {
                    this.eventDefinitionSetupHeader.Version = value;
                }
            }
        }

        #region Explicit Interface Methods

        #region IDisposable Members

        /// <summary>
        /// All state is in memory and the file is not held open after loading, so there is nothing
        /// to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #endregion Explicit Interface Methods
    }
}
