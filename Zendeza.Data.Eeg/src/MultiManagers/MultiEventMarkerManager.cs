/*
 * Presents the event markers of several EEG data contexts as one merged list and routes edits back
 * to the right context. GetAll concatenates every context's markers and sorts them by Begin.
 * SetAll dispatches each marker on its EntityStatus and records each touched context once in the
 * caller's changedEegFileContexts list, so the caller knows which contexts to save. A marker's
 * current context is found by its ID, and its target context by its Begin time.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Eeg.ExtensionMethods;
using Zendeza.Domain.Entities;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiEventMarkerManager : IMultiEntityArrayManager<EventMarker, IEegDataContext>
    {
        private MultiEegContext eegFileContextList;
        public MultiEventMarkerManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public List<EventMarker> GetAll()
        {
            var eventMarkers = new List<EventMarker>();
            foreach (var eegFileContext in eegFileContextList.EegDataContexts)
            {
                eventMarkers.AddRange(eegFileContext.EventMarkers);
            }

            // OrderBy is a stable sort, so markers with equal Begin keep their context order.
            eventMarkers = eventMarkers.OrderBy(v => v.Begin).ToList();
            return eventMarkers;
        }

        public bool SetAll(List<EventMarker> eventMarkers, List<IEegDataContext> changedEegFileContexts)
        {
            // A null list changes nothing and reports no modification.
            if (eventMarkers == null) return false;

            bool modified = false;
            foreach (var eventMarker in eventMarkers)
            {
                switch (eventMarker.EntityStatus)
                {
                    case EntityStatus.New:
                        AddEventMarker(eventMarker, changedEegFileContexts);
                        break;
                    case EntityStatus.Modified:
                        // A move that finds no destination context does not count as a
                        // modification.
                        if (!ModifyEventMarker(eventMarker, changedEegFileContexts)) continue;
                        break;
                    case EntityStatus.Deleted:
                        DeleteEventMarker(eventMarker, changedEegFileContexts);
                        break;
                    case EntityStatus.Unchanged:
                        continue;
                }
                // New and Deleted markers always count as a change, and Modified markers count
                // when ModifyEventMarker returns true.
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Deletion does not remove the marker from the context's list. It only records the owning
        /// context as changed.
        /// </summary>
        private void DeleteEventMarker(EventMarker eventMarker, List<IEegDataContext> changedEegFileContexts)
        {
            var ctx = eegFileContextList.GetEegFileContextByEventMarkerID(eventMarker.ID);
            if (!changedEegFileContexts.Contains(ctx))
            {
                changedEegFileContexts.Add(ctx);
            }
        }

        private void AddEventMarker(EventMarker eventMarker, List<IEegDataContext> changedEegFileContexts)
        {
            // The target is the context whose time covers Begin. If none does, the marker is
            // dropped without being recorded.
            var ctx = eegFileContextList.GetEegFileContextByDateTime(eventMarker.Begin);
            if (ctx == null) return;
            ctx.EventMarkers.Add(eventMarker);
            if (!changedEegFileContexts.Contains(ctx))
            {
                changedEegFileContexts.Add(ctx);
            }
        }
        
        private bool ModifyEventMarker(EventMarker eventMarker, List<IEegDataContext> changedEegFileContexts)
        {
            var sourceEffc = eegFileContextList.GetEegFileContextByEventMarkerID(eventMarker.ID);
            var destinationEffc = eegFileContextList.GetEegFileContextByDateTime(eventMarker.Begin);

            // With no destination, nothing is recorded and false is returned.
            if (destinationEffc == null) return false;
            if (!changedEegFileContexts.Contains(sourceEffc))
            {
                changedEegFileContexts.Add(sourceEffc);
            }
            // If Begin still falls in the same context, only that context needs saving.
            if (sourceEffc == destinationEffc)
            {
                return true;
            }

            // Moving a marker to another context marks the original Deleted in its source and adds
            // a copy with the same ID and New status to the destination. Both contexts are
            // recorded as changed.
            eventMarker.EntityStatus = EntityStatus.Deleted;

            var eventMarkerCopy = new EventMarker(eventMarker)
            {
                ID = eventMarker.ID,
                EntityStatus = EntityStatus.New
            };
            destinationEffc.EventMarkers.Add(eventMarkerCopy);
            if (!changedEegFileContexts.Contains(destinationEffc))
            {
                changedEegFileContexts.Add(destinationEffc);
            }

            return true;
        }
    }
}
