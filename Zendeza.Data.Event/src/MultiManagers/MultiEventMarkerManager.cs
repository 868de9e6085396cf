/*
 * Presents the event markers of several event contexts as one list and sends edits back to the
 * context that owns each marker. GetAll merges and sorts, while SetAll reads each marker's
 * EntityStatus and fills the caller's changedDataContext list, without duplicates, with every
 * context that must be saved. A context is found by the marker's ID when the marker already
 * belongs to one and by its Begin time when it is placed. A marker whose time moved into another
 * context is therefore flagged Deleted in the old one and re-added to the new one.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Event.ExtensionMethods;

namespace Zendeza.Data.Event.MultiManagers
{
    public class MultiEventMarkerManager : IMultiEntityManager<EventMarker, IEventContext>
    {
        private IMultiEventContext multiEventContext;

        public MultiEventMarkerManager(IMultiEventContext multiEventContext)
        {
            this.multiEventContext = multiEventContext;
        }

        public List<EventMarker> GetAll()
        {
            List<EventMarker> eventMarkers = new List<EventMarker>();

            foreach (var eventFileContext in multiEventContext.Contexts)
            {
                eventMarkers.AddRange(eventFileContext.EventMarkers);
            }

            // Sorting by Begin interleaves the markers of all contexts; OrderBy is stable, so
            // markers with the same Begin keep the order of the contexts.
            return eventMarkers.OrderBy(v => v.Begin).ToList();
        }

        public bool SetAll(List<EventMarker> eventMarkers, List<IEventContext> changedDataContext)
        {
            // A null list gives false, and an empty list also gives false because the loop never
            // runs.
            if (eventMarkers == null)
                return false;
            
            bool setAll = false;

            foreach (EventMarker eventMarker in eventMarkers)
            {
                switch (eventMarker.EntityStatus)
                {
                    // Unchanged markers are skipped and do not count toward the result.
                    case EntityStatus.Unchanged:
                        continue;
                    case EntityStatus.New:
                    case EntityStatus.AddedWithNicControlUser:
                        AddEntity(eventMarker, changedDataContext);
                        break;
                    case EntityStatus.Modified:
                        ModifyEntity(eventMarker, changedDataContext);
                        break;
                    case EntityStatus.Deleted:
                        DeleteEntity(eventMarker, changedDataContext);
                        break;
                   
                }

                // Reached for every status except Unchanged, including any status not listed in
                // the switch, so the result is true as soon as one marker is not Unchanged.
                setAll = true;
            }
            return setAll;
        }


        private void DeleteEntity(EventMarker eventMarker, List<IEventContext> changedEventFileContexts)
        {
            // The marker is not removed from any list here; its owner keeps it with status Deleted
            // and is only flagged as changed.
            IEventContext eventFileContext = multiEventContext.GetEventFileContextByEventMarkerID(eventMarker.ID);

            if (!changedEventFileContexts.Contains(eventFileContext))
            {
                changedEventFileContexts.Add(eventFileContext);
            }
        }


        private void AddEntity(EventMarker eventMarker, List<IEventContext> changedEventFileContexts)
        {
            // The target context is the one covering the marker's Begin time.
            IEventContext eventFileContext = multiEventContext.GetEventFileContextByDateTime(eventMarker.Begin);
            eventFileContext.EventMarkers.Add(eventMarker);
            if (!changedEventFileContexts.Contains(eventFileContext))
            {
                changedEventFileContexts.Add(eventFileContext);
            }
        }

        private bool ModifyEntity(EventMarker eventMarker, List<IEventContext> changedEventFileContexts)
        {
            IEventContext oldEventFileContext = multiEventContext.GetEventFileContextByEventMarkerID(eventMarker.ID);
            IEventContext newEventFileContext = multiEventContext.GetEventFileContextByDateTime(eventMarker.Begin);

            // When no context covers the new Begin, nothing is recorded and the marker keeps its
            // status.
            if (newEventFileContext == null)
                return false;

            if (!changedEventFileContexts.Contains(oldEventFileContext))
            {
                changedEventFileContexts.Add(oldEventFileContext);
            }
            // The interface references are compared by identity; in the same context the marker
            // was edited in place, so flagging its owner is enough.
            if (oldEventFileContext == newEventFileContext)
                return true;

            //Eseguo un delete dalla vecchia lista
            eventMarker.EntityStatus = EntityStatus.Deleted;
            //Eseguo un add sulla nuova lista; solo per il nuovo context setto i dati del Marker modificati
            EventMarker newEventMarkerModified = new EventMarker(eventMarker);
            // The copy keeps the original ID and is marked New in the new context, while the
            // original, now Deleted, stays in the old one; a marker moved into the time span of
            // the next file is thus deleted from the first and added to the second, and both are
            // flagged.
            newEventMarkerModified.ID = eventMarker.ID;
            newEventMarkerModified.EntityStatus = EntityStatus.New;
            newEventFileContext.EventMarkers.Add(newEventMarkerModified);


            if (!changedEventFileContexts.Contains(newEventFileContext))
            {
                changedEventFileContexts.Add(newEventFileContext);
            }
            return true;
        }
    }
}
