/*
 * Gathers event marker definitions, their sub-categories and categories, and the event markers
 * themselves for an exam unit of work, merging built-in sources with the repositories the unit of
 * work exposes. Each definition list puts the built-in entries first and appends external ones
 * whose ID is not already present, so on an ID clash the built-in entry wins. Marker queries sort
 * by Begin. The category and sub-category overloads narrow down through the hierarchy, from
 * category to sub-categories to definitions, before querying markers per definition. Every call
 * rebuilds its lists from the sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Infrastructure.EegCommon.Helpers;



namespace Zendeza.Services.Eeg.Event
{
    public static class EventsManager
    {
        #region Event Marker Definition

        public static List<EventMarkerDefinition> GetAllEventMarkerDefinitions(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            List<EventMarkerDefinition> definitions = new List<EventMarkerDefinition>();

            var definitionInDynamicCollection = EventDefinitionSetupService.Instance.GetAllEventDefinitions();
            definitions.AddRange(definitionInDynamicCollection);

            //external
            var definitionInExternal = multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.GetAll()
                .Where(xc => !definitions.Any(yc => xc.ID == yc.ID)).ToList();
            // The external filter ran to completion at ToList before this append, so it compares
            // only against the setup-service definitions; two external entries sharing an ID both
            // stay.
            definitions.AddRange(definitionInExternal);
            return definitions;
        }
        #endregion

        #region Event Sub Category Definition

        public static List<EventSubCategoryDefinition> GetAllEventSubCategoryDefinitions(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            List<EventSubCategoryDefinition> subCategories = new List<EventSubCategoryDefinition>();

            //predefined
            var predefinedSubCategories = Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined.AllEventSubCategoryDefinitionPredefined.ToList();
            subCategories.AddRange(predefinedSubCategories);

            //external
            var subCategoriesInExternal = multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.GetAll()
                .Where(xc => !subCategories.Any(yc => xc.ID == yc.ID)).ToList();
            // As above, external entries are checked only against the predefined ones, not against
            // each other.
            subCategories.AddRange(subCategoriesInExternal);
            return subCategories;
        }
        #endregion

        #region Event Category Definition

        public static List<EventCategoryDefinition> GetAllEventCategoryDefinitions(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            List<EventCategoryDefinition> categories = new List<EventCategoryDefinition>();

            //predefined
            var predefinedCategories = Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined.AllEventCategoryDefinitionPredefined.ToList();
            categories.AddRange(predefinedCategories);

            //external
            var categoriesInExternal = multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.GetAll()
                .Where(xc => !categories.Any(yc => xc.ID == yc.ID)).ToList();
            categories.AddRange(categoriesInExternal);
            return categories;
        }
        #endregion

        #region Try Get By Guid

        /// <summary>
        /// The Guid constructor throws on null or badly formed text rather than returning null; a
        /// well-formed ID with no match returns null. The whole definition list is rebuilt for each
        /// lookup.
        /// </summary>
        public static EventMarkerDefinition TryGetEventMarkerDefinition(MultiExamEegUnitOfWork multiExamUnitOfWork, string definitionGuidString)
        {
            var allDefinitions = GetAllEventMarkerDefinitions(multiExamUnitOfWork);
            var definitionGuid = new Guid(definitionGuidString);
            return allDefinitions.FirstOrDefault(d => d.ID == definitionGuid);
        }

        /// <summary>
        /// Same parsing and lookup rules as TryGetEventMarkerDefinition, applied to sub-category
        /// definitions.
        /// </summary>
        public static EventSubCategoryDefinition TryGetSubCategoryDefinitionType(MultiExamEegUnitOfWork multiExamUnitOfWork, string definitionGuidString)
        {
            var allDefinitions = GetAllEventSubCategoryDefinitions(multiExamUnitOfWork);
            var definitionGuid = new Guid(definitionGuidString);
            return allDefinitions.FirstOrDefault(d => d.ID == definitionGuid);
        }

        public static EventCategoryDefinition TryGetCategoryDefinitionType(MultiExamEegUnitOfWork multiExamUnitOfWork, string definitionGuidString)
        {
            var allDefinitions = GetAllEventCategoryDefinitions(multiExamUnitOfWork);
            var definitionGuid = new Guid(definitionGuidString);
            return allDefinitions.FirstOrDefault(d => d.ID == definitionGuid);
        }
        #endregion

        #region Get Event Marker

        public static List<EventMarker> GetAllEventMarkers(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            List<EventMarker> allExamEvents = new List<EventMarker>();

            //internal
            var eventMarkersInternal = multiExamUnitOfWork.InternalEventRepository.GetAll();
            allExamEvents.AddRange(eventMarkersInternal);

            //external
            var eventMarkersExternal = multiExamUnitOfWork.ExternalEventRepository.GetAll();
            // Internal and external markers are combined without any duplicate check.
            allExamEvents.AddRange(eventMarkersExternal);

            var allEventDefinition = GetAllEventMarkerDefinitions(multiExamUnitOfWork);

            // Attaches the merged definition whose ID matches the marker's current
            // EventDefinition, passing null when none matches; each marker must already carry an
            // EventDefinition.
            foreach (var item in allExamEvents)
            {
                item.InjectEventMarkerDefinition(allEventDefinition.FirstOrDefault(d => d.ID == item.EventDefinition.ID));
            }

            // OrderBy is stable, so markers with equal Begin keep internal-before-external order.
            return allExamEvents.OrderBy(ev => ev.Begin).ToList();
        }

        public static List<EventMarker> GetAllEventMarkers(MultiExamEegUnitOfWork multiExamUnitOfWork, EventMarkerDefinition eventDefinition)
        {
            List<EventMarker> allExamEvents;

            // The definition ID decides which single repository is queried, so a definition's
            // markers come from either the internal or the external repository, never both.
            if (EventMarkerDefinitionExtension.IsInternalInEegHeader4(eventDefinition.ID))
            {
                allExamEvents = multiExamUnitOfWork.InternalEventRepository
                    .Find(e => e.EventDefinition.ID == eventDefinition.ID).ToList();
            }
            else
            {
                allExamEvents = multiExamUnitOfWork.ExternalEventRepository
                    .Find(e => e.EventDefinition.ID == eventDefinition.ID).ToList();
            }

            // Markers here come straight from the repository, without the definition injection
            // done by the parameterless overload.
            return allExamEvents.OrderBy(ev => ev.Begin).ToList();
        }

        public static List<EventMarker> GetAllEventMarkers(MultiExamEegUnitOfWork multiExamUnitOfWork, EventSubCategoryDefinition subCategoryDefinition)
        {
            List<EventMarker> allExamEvents = new List<EventMarker>();
            var allEventMarkerDefinitions = GetAllEventMarkerDefinitions(multiExamUnitOfWork);

            //recuperation des évènements par SubType
            var definitionsFromSubcategory = allEventMarkerDefinitions.FindAll(d => d.SubCategoryDefinition.ID == subCategoryDefinition.ID);
            // Each definition matched by sub-category ID is queried separately through the
            // definition overload, so one repository query runs per match; with no match the
            // result is empty.
            foreach (var eventDefinition in definitionsFromSubcategory)
            {
                var eventsByEventDefinition = GetAllEventMarkers(multiExamUnitOfWork, eventDefinition);
                allExamEvents.AddRange(eventsByEventDefinition);
            }

            // Each definition's results are already sorted, and this re-sort merges them into one
            // time order.
            return allExamEvents.OrderBy(ev => ev.Begin).ToList();
        }

        public static List<EventMarker> GetAllEventMarkers(MultiExamEegUnitOfWork multiExamUnitOfWork, EventCategoryDefinition categoryDefinition)
        {
            List<EventMarker> allExamEvents = new List<EventMarker>();
            var allEventSubCategoryDefinitions = GetAllEventSubCategoryDefinitions(multiExamUnitOfWork);

            //recuperation des évènements par Category
            var subCategoryDefinitionsFromCategory = allEventSubCategoryDefinitions.FindAll(d => d.CategoryDefinition.ID == categoryDefinition.ID);
            // Same pattern one level up: each sub-category matched by category ID is expanded
            // through the sub-category overload, which rebuilds the full definition list for every
            // sub-category.
            foreach (var eventSubCategoryDefinition in subCategoryDefinitionsFromCategory)
            {
                var eventsBySubCategoryDefinition = GetAllEventMarkers(multiExamUnitOfWork, eventSubCategoryDefinition);
                allExamEvents.AddRange(eventsBySubCategoryDefinition);
            }

            return allExamEvents.OrderBy(ev => ev.Begin).ToList();
        }

        public static bool CanInsertEventMarker(MultiExamEegUnitOfWork multiExamUnitOfWork, EventMarker eventMarker)
        {
            //Verification que la version d'exam actuelle soit en lecture seule.
            if (multiExamUnitOfWork.multiEegContext.IsReadOnly) return false;

            // Returns false only when the unit of work's context is read-only; otherwise insertion
            // is allowed.
            return true;
        }
        #endregion
    }
}
