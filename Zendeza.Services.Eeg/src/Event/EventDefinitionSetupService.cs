using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Common;
using Zendeza.Data.Event;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.EegCommon.Events;

namespace Zendeza.Services.Eeg.Event
{
    /// <summary>
    /// Service to setup event definition settings
    /// </summary>
    public sealed class EventDefinitionSetupService
    {
        private static volatile EventDefinitionSetupService instance;
        private static object syncRoot = new object();

        private EventDefinitionSetupService()
        {
        }

        public static EventDefinitionSetupService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new EventDefinitionSetupService();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Event definition setting context
        /// </summary>
        public static IEventDefinitionSettingsContext eventDefinitionSettingsContext = null;

        /// <summary>
        /// Initialize service with specified file path.
        /// File should be xml which contains event definitions.
        /// If initialize with null, service will try to read file from system defined file location.
        /// </summary>
        /// <param name="filePath">File path. Should be xml</param>
        public void Init(string filePath)
        {
            if (eventDefinitionSettingsContext == null)
            {
                eventDefinitionSettingsContext = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(filePath);
            }
        }

        /// <summary>
        /// Get all event definitions
        /// </summary>
        /// <returns></returns>
        public List<EventMarkerDefinition> GetAllEventDefinitions()
        {
            if (eventDefinitionSettingsContext == null)
            {
                return new List<EventMarkerDefinition>();
            }

            var eventDefinitions = eventDefinitionSettingsContext.EventMarkerDefinitions;

            InjectPredefinedDescriptionsFromLanguageResource(eventDefinitions);

            return eventDefinitions;
        }

        /// <summary>
        /// Save all event definitions
        /// </summary>
        /// <param name="eventDefinitions">All event definitions to save</param>
        public void SetAllEventDefinitions(List<EventMarkerDefinition> eventDefinitions)
        {
            if (eventDefinitionSettingsContext == null)
            {
                throw new System.InvalidOperationException("EventDefinitionSetupService is not initialized!");
            }

            foreach (var eventPredefined in eventDefinitions)
            {
                eventPredefined.EntityStatus = Domain.Core.Common.Types.EntityStatus.Modified;
            }

            eventDefinitionSettingsContext.EventMarkerDefinitions = eventDefinitions;
            eventDefinitionSettingsContext.SaveChanges(false, false);
        }

        /// <summary>
        /// Inject predefined event's Description and SubCategoryName and CategoryName from language resource file
        /// </summary>
        /// <param name="eventMarkerDefinitions">eventMarkerDefinitions</param>
        private void InjectPredefinedDescriptionsFromLanguageResource(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (eventMarkerDefinitions == null)
                throw new System.ArgumentNullException("eventMarkerDefinitions");

            foreach (var item in eventMarkerDefinitions.FindAll(ev => ev.IsPredefined))
            {
                //Predefined event id is same with eventguid and eventdefinitionTypeGuid
                var eventMarkerDefinitonPredefined = EventMarkerDefinitionPredefined.AllEventMarkerDefinitionPredefined.Find(ev => ev.ID == item.ID);

                if (eventMarkerDefinitonPredefined != null)
                {
                    item.SubCategoryDefinition.Description = eventMarkerDefinitonPredefined.SubCategoryDefinition.Description;
                    item.SubCategoryDefinition.CategoryDefinition.Description = eventMarkerDefinitonPredefined.SubCategoryDefinition.CategoryDefinition.Description;
                    item.UserSetting.Description = eventMarkerDefinitonPredefined.UserSetting.Description;
                }
            }
        }

        /// <summary>
        /// Set version for event definition settings
        /// </summary>
        /// <param name="version"></param>
        public void SetVersion(string version)
        {
            eventDefinitionSettingsContext.Version = version;
        }

        /// <summary>
        /// Get version for event definition settings
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            if (eventDefinitionSettingsContext == null)
            {
                throw new System.InvalidOperationException("EventDefinitionSetupService is not initialized!");
            }

            return eventDefinitionSettingsContext.Version;
        }
    }
}
