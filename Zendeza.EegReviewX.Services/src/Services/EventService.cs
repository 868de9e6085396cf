/*
 * Manages EEG event markers for the exams held by a multi-exam unit of work. It adds them, reads
 * them by definition or by time window, updates them and deletes them, and it also keeps the
 * quick-insertion button setup for event definitions. Each marker is routed by its definition ID
 * to either the internal or the external event repository, and external additions also register
 * any missing definition, sub-category and category. Writes stay pending in the unit of work until
 * Commit: DeleteEventOnCache leaves its removal pending for DeleteEvent or CommitCache, while the
 * other write methods call Commit themselves. Adds, modifications and committed deletions each
 * send an audit event.
 */
using Common.Logging;

using Zendeza.Data.Exam;
using Zendeza.Domain;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Helpers;
using Zendeza.Services.Dto;
using Zendeza.Services.Eeg.Event;
using Zendeza.Services.Eeg.Reference;
using Zendeza.Services.Settings;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.EegReviewX.Services.Services
{
    public sealed class EventService
    {
        /// <summary>
        /// Writes to the logger registered under the name "filelogger". It is static, so all
        /// instances share it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;
        private readonly IExternalMontageUnitOfWork externalMontageUnitOfWork;
        /// <summary>
        /// Both services are resolved from the IoC container whenever an instance is constructed,
        /// because field initializers run before the constructor body. userManagerService only
        /// supplies the current user name for log messages.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        private readonly UserManagerService userManagerService = IocServiceContainer.GetService<UserManagerService>();

        /// <summary>
        /// The multi-exam unit of work holds every event repository and the pending changes. The
        /// external montage unit of work is only passed on to the montage lookup in the
        /// montage-filtered queries.
        /// </summary>
        public EventService(MultiExamEegUnitOfWork multiExamUnitOfWork, IExternalMontageUnitOfWork externalMontageUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
            this.externalMontageUnitOfWork = externalMontageUnitOfWork;
        }

        #region public API
        /// <summary>
        /// Adds without user attribution, because the external path calls Add rather than
        /// AddWithUser. Returns null when the marker cannot be inserted.
        /// </summary>
        public EventMarker AddEvent(EventMarker eventMarker)
        {
            return AddEvent(eventMarker, false);
        }

        /// <summary>
        /// Uses AddWithUser on the external path and logs the stored marker, falling back to the
        /// current user name when CreatedBy is the empty string. A null result, meaning the
        /// insertion was refused, is returned without logging.
        /// </summary>
        public EventMarker AddExternalEvent(EventMarker eventMarker)
        {
            EventMarker result = AddEvent(eventMarker, true);
            if (result != null)
            {
                log.InfoFormat("Added event {0} by user \"{1}\"", result.ToString(), result.CreatedBy != string.Empty ? result.CreatedBy : this.userManagerService.Username);
            }
            return result;
        }

        /// <summary>
        /// Batch version of the add path: each marker is validated and staged, and rejected ones
        /// become ErrorDto entries in the returned notification instead of stopping the loop. A
        /// single Commit at the end saves every staged marker and definition together. Unlike
        /// AddEvent, staged markers are not reloaded or connected. For example, with three markers
        /// where the second fails CanInsertEventMarker, the first and third are committed and the
        /// notification holds one error.
        /// </summary>
        public NotificationDto AddExternalEventList(List<EventMarker> exchangeEventMarkers)
        {
            // Set once to true and not changed in the loop, so the external branch stages markers
            // through AddWithUser.
            bool withUser = true;

            NotificationDto notification = new NotificationDto();

            foreach (EventMarker eventMarker in exchangeEventMarkers)
            {
                //check the event definition for having the right properties

                EventMarkerDefinition eventMarkerDefinition = EventsManager.GetAllEventMarkerDefinitions(multiExamUnitOfWork).FirstOrDefault(d => d.ID == eventMarker.EventDefinition.ID);
                // Replaces the caller's definition with the stored one of the same ID, so later
                // checks and name lookups use the repository's object. Unknown IDs keep the
                // caller's definition, which the external branch can then register.
                if (eventMarkerDefinition != null)
                {
                    eventMarker.EventDefinition = eventMarkerDefinition;
                }

                // A marker that fails the insert check is skipped with a warning and an error
                // entry. When the definition lookup found nothing, the null definition formats as
                // an empty string in the message.
                if (!EventsManager.CanInsertEventMarker(multiExamUnitOfWork, eventMarker))
                {
                    string tempString = string.Format("Cannot Insert EventMarker [{0}] begin={1} end={2}",
                        eventMarkerDefinition, eventMarker.Begin, eventMarker.End);
                    log.Warn(tempString);
                    notification.Errors.Add(new ErrorDto(tempString));
                    continue;
                }

                EventMarker dbEvent = null;
                // Internal markers only need the event itself stored; the continue skips the
                // definition registration that the external branch performs.
                if (eventMarker.EventDefinition.ID.IsInternalInEegHeader4())
                {
                    dbEvent = multiExamUnitOfWork.InternalEventRepository.Add(eventMarker);

                    // The audit text is built from the marker returned by the repository, and code
                    // 22 is paired with the same add description that AddEvent uses.
                    string message = "Add  " + dbEvent.EventDefinition.Name + " " + dbEvent.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
                    AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(22, message, "Add a new event");
                    AuditLogService.Instance.SendEvent(22, message, "Add a new event");

                    continue;   //next eventMarker
                }
                else
                {
                    if (withUser)
                    {
                        dbEvent = multiExamUnitOfWork.ExternalEventRepository.AddWithUser(eventMarker);
                    }
                    else
                    {
                        dbEvent = multiExamUnitOfWork.ExternalEventRepository.Add(eventMarker);
                    }

                    string message = "Add  " + dbEvent.EventDefinition.Name + " " + dbEvent.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
                    AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(22, message, "Add a new event");
                    AuditLogService.Instance.SendEvent(22, message, "Add a new event");

                    //if EventMarkerDefinition do not present, add it
                    if (!multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.GetAll().Exists(d => d.ID == eventMarker.EventDefinition.ID))
                    {
                        // Registration runs in the order definition, then sub-category, then
                        // category. Each check reads the whole repository with GetAll and compares
                        // by ID, so a definition already present is not added again. These lookups
                        // dereference SubCategoryDefinition and its CategoryDefinition, so an
                        // external definition needs both set.
                        multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.Add(eventMarker.EventDefinition);
                    }

                    //if EventSubCategoryDefinition  not present, add it
                    if (!multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.GetAll().Exists(s => s.ID == eventMarker.EventDefinition.SubCategoryDefinition.ID))
                    {
                        multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.Add(eventMarker.EventDefinition.SubCategoryDefinition);
                    }

                    //if EventCategoryDefinition  not present, add it
                    if (!multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.GetAll().Exists(c => c.ID == eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition.ID))
                    {
                        multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.Add(
                            eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition);
                    }
                }
            }
            // One commit covers the whole batch, and it runs even when every marker was rejected.
            multiExamUnitOfWork.Commit();
            return notification;
        }


        #region AddEvent private methods
        /// <summary>
        /// Shared single-marker add path. It swaps in the stored definition, refuses the marker by
        /// returning null when CanInsertEventMarker fails, stages it in the internal or external
        /// repository, commits, then re-reads it by ID so callers get the repository's stored
        /// marker. On the external branch the missing definition, sub-category and category are
        /// staged before the commit, so one commit saves them together with the marker.
        /// </summary>
        private EventMarker AddEvent(EventMarker eventMarker, bool withUser)
        {
            EventMarkerDefinition eventMarkerDefinition = EventsManager.GetAllEventMarkerDefinitions(multiExamUnitOfWork).FirstOrDefault(d => d.ID == eventMarker.EventDefinition.ID);
            if (eventMarkerDefinition != null)
            {
                eventMarker.EventDefinition = eventMarkerDefinition;
            }

            if (!EventsManager.CanInsertEventMarker(multiExamUnitOfWork, eventMarker))
            {
                return null;
            }

            EventMarker result = null;
            if (eventMarker.EventDefinition.ID.IsInternalInEegHeader4())
            {
                result = multiExamUnitOfWork.InternalEventRepository.Add(eventMarker);
                multiExamUnitOfWork.Commit();
                result = multiExamUnitOfWork.InternalEventRepository.GetByID(result.ID);
            }
            else
            {
                if (withUser)
                {
                    result = multiExamUnitOfWork.ExternalEventRepository.AddWithUser(eventMarker);
                }
                else
                {
                    result = multiExamUnitOfWork.ExternalEventRepository.Add(eventMarker);
                }

                //if EventMarkerDefinition do not present, add it
                if (!multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.GetAll().Exists(d => d.ID == eventMarker.EventDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.Add(eventMarker.EventDefinition);
                }

                //if EventSubCategoryDefinition  not present, add it
                if (!multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.GetAll().Exists(s => s.ID == eventMarker.EventDefinition.SubCategoryDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.Add(eventMarker.EventDefinition.SubCategoryDefinition);
                }

                //if EventCategoryDefinition  not present, add it
                if (!multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.GetAll().Exists(c => c.ID == eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.Add(
                        eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition);
                }

                // This commit saves the marker together with any definitions staged just above.
                multiExamUnitOfWork.Commit();

                result = multiExamUnitOfWork.ExternalEventRepository.GetByID(result.ID);
                // Only the external branch attaches the Connect record; internal markers are
                // returned without it.
                result.Connect(multiExamUnitOfWork.ConnectRepository.Get());
            }

            // The audit event is sent only after a successful add, since refused markers have
            // already returned null above.
            string message = "Add  " + result.EventDefinition.Name + " " + result.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
            AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(22, message, "Add a new event");
            AuditLogService.Instance.SendEvent(22, message, "Add a new event");

            return result;
        }
        /// <summary>
        /// Follows the same steps as AddEvent(EventMarker, bool), including both commits and the
        /// audit event. It takes the same withUser switch and returns null when insertion is
        /// refused.
        /// </summary>
        private EventMarker AddEventOnCache(EventMarker eventMarker, bool withUser)
        {
            EventMarkerDefinition eventMarkerDefinition = EventsManager.GetAllEventMarkerDefinitions(multiExamUnitOfWork).FirstOrDefault(d => d.ID == eventMarker.EventDefinition.ID);
            if (eventMarkerDefinition != null)
            {
                eventMarker.EventDefinition = eventMarkerDefinition;
            }

            if (!EventsManager.CanInsertEventMarker(multiExamUnitOfWork, eventMarker))
            {
                return null;
            }

            EventMarker result = null;
            if (eventMarker.EventDefinition.ID.IsInternalInEegHeader4())
            {
                result = multiExamUnitOfWork.InternalEventRepository.Add(eventMarker);
                multiExamUnitOfWork.Commit();
                result = multiExamUnitOfWork.InternalEventRepository.GetByID(result.ID);
            }
            else
            {
                if (withUser)
                {
                    result = multiExamUnitOfWork.ExternalEventRepository.AddWithUser(eventMarker);
                }
                else
                {
                    result = multiExamUnitOfWork.ExternalEventRepository.Add(eventMarker);
                }

                //if EventMarkerDefinition do not present, add it
                if (!multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.GetAll().Exists(d => d.ID == eventMarker.EventDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventMarkerDefinitionRepository.Add(eventMarker.EventDefinition);
                }

                //if EventSubCategoryDefinition  not present, add it
                if (!multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.GetAll().Exists(s => s.ID == eventMarker.EventDefinition.SubCategoryDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventSubCategoryDefinitionRepository.Add(eventMarker.EventDefinition.SubCategoryDefinition);
                }

                //if EventCategoryDefinition  not present, add it
                if (!multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.GetAll().Exists(c => c.ID == eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition.ID))
                {
                    multiExamUnitOfWork.ExternalEventCategoryDefinitionRepository.Add(
                        eventMarker.EventDefinition.SubCategoryDefinition.CategoryDefinition);
                }

                multiExamUnitOfWork.Commit();

                result = multiExamUnitOfWork.ExternalEventRepository.GetByID(result.ID);
                result.Connect(multiExamUnitOfWork.ConnectRepository.Get());
            }

            string message = "Add  " + result.EventDefinition.Name + " " + result.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
            AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(22, message, "Add a new event");
            AuditLogService.Instance.SendEvent(22, message, "Add a new event");

            return result;
        }

        #endregion

        /// <summary>
        /// Returns every marker EventsManager reads from the unit of work, each connected to the
        /// shared Connect record.
        /// </summary>
        public List<EventMarker> GetAllEvents()
        {
            List<EventMarker> events = EventsManager.GetAllEventMarkers(multiExamUnitOfWork);
            ConnectEvents(events);

            return events;
        }
        /// <summary>
        /// GetAllEventMarkers resolves the string as a definition, sub-category or category GUID;
        /// an unmatched string gives an empty list.
        /// </summary>
        public List<EventMarker> GetAllEvents(string definitionGuidString)
        {
            List<EventMarker> events = GetAllEventMarkers(definitionGuidString);
            ConnectEvents(events);
            return events;
        }

        /// <summary>
        /// Obsolete! use GetEventsByInterval(Guid montageID, DateTime begin, TimeSpan duration);
        /// </summary>
        /// <param name="definitionGuids"></param>
        /// <returns></returns>
        [Obsolete]
        public List<EventMarker> GetAllOtherEvents(List<string> definitionGuids)
        {
            // Returns all markers except those matched by any of the given GUID strings, compared
            // by ID. For example, with markers A, B and C where the strings match A and C, only B
            // is returned. The results are not connected.
            List<EventMarker> events = EventsManager.GetAllEventMarkers(multiExamUnitOfWork);

            List<EventMarker> eventsToRemove = new List<EventMarker>();
            foreach (string definitionGuidString in definitionGuids)
            {
                eventsToRemove.AddRange(GetAllEventMarkers(definitionGuidString));
            }

            // Each marker is checked against every matched marker, so the cost grows with the
            // product of the two list sizes. An empty definitionGuids list returns every marker.
            var otherEvents = events.Where(xc => !eventsToRemove.Any(yc => xc.ID == yc.ID)).ToList();
            return otherEvents;
        }

        /// <summary>
        /// Obsolete! use GetEventsByInterval(Guid montageID, DateTime begin, TimeSpan duration);
        /// </summary>
        /// <param name="montageID"></param>
        /// <param name="definitionGuids"></param>
        /// <returns></returns>
        [Obsolete]
        public List<EventMarker> GetAllOtherEvents(Guid montageID, List<string> definitionGuids)
        {
            // Does the same exclusion as the overload above, then keeps only the markers on a
            // derivation of the given montage.
            List<EventMarker> events = EventsManager.GetAllEventMarkers(multiExamUnitOfWork);

            List<EventMarker> eventsToRemove = new List<EventMarker>();
            foreach (string definitionGuidString in definitionGuids)
            {
                eventsToRemove.AddRange(GetAllEventMarkers(definitionGuidString));
            }

            var otherEvents = events.Where(xc => !eventsToRemove.Any(yc => xc.ID == yc.ID)).ToList();

            Montage montage = ConnectedMontageManager.GetConnectedMontageByID(montageID, multiExamUnitOfWork, externalMontageUnitOfWork);

            var derivations = montage.MontageLines.Select(m => m.InvNotInvElectrodeIDs).ToList();
            // Adds the all-derivations value so that markers attached to every derivation pass the
            // filter, alongside those on one of the montage's lines.
            derivations.Add(Globals.DerivationAll);

            // Filters with the In helper against the derivation array; the results are not
            // connected.
            List<EventMarker> avents = otherEvents.FindAll(e => e.InvNotInvElectrodeIDs.In(derivations.ToArray()));

            return avents.ToList();
        }

        /// <summary>
        /// Overlap query: a marker is included when it ends at or after begin and starts at or
        /// before begin + duration, so markers touching either edge count. For example, a begin of
        /// 10:00:00 with a duration of 30 s includes a marker spanning 09:59:50 to 10:00:00 and
        /// also one starting at 10:00:30.
        /// </summary>
        public List<EventMarker> GetEventsByInterval(DateTime begin, TimeSpan duration)
        {
            List<EventMarker> result = new List<EventMarker>();

            List<EventMarker> internalEvents = multiExamUnitOfWork.InternalEventRepository.Find(
                e => e.End >= begin && e.Begin <= (begin + duration)).ToList();

            result.AddRange(internalEvents);

            List<EventMarker> externalEvents = multiExamUnitOfWork.ExternalEventRepository.Find(
                e => e.End >= begin && e.Begin <= (begin + duration)).ToList();

            // Only the external markers are connected; internal ones are returned as stored.
            this.ConnectEvents(externalEvents);

            result.AddRange(externalEvents);

            return result;
        }

        /// <summary>
        /// Uses the same overlap window, but external markers must also lie on one of the montage's
        /// derivations or on the all-derivations value. Internal markers are not filtered by
        /// montage.
        /// </summary>
        public List<EventMarker> GetEventsByInterval(Guid montageID, DateTime begin, TimeSpan duration)
        {
            List<EventMarker> result = new List<EventMarker>();

            List<EventMarker> internalEvents = multiExamUnitOfWork.InternalEventRepository.Find(
                e => e.End >= begin && e.Begin <= (begin + duration)).ToList();

            result.AddRange(internalEvents);

            // The montage is looked up through both units of work.
            Montage montage = ConnectedMontageManager.GetConnectedMontageByID(montageID, multiExamUnitOfWork, externalMontageUnitOfWork);
            var derivations = montage.MontageLines.Select(m => m.InvNotInvElectrodeIDs).ToList();
            derivations.Add(Globals.DerivationAll);
            List<EventMarker> externalEvents = multiExamUnitOfWork.ExternalEventRepository.Find(
                e => e.End >= begin && e.Begin <= (begin + duration) && derivations.Contains(e.InvNotInvElectrodeIDs)).ToList();

            result.AddRange(externalEvents);

            // Only the external markers are passed to Connect.
            this.ConnectEvents(externalEvents);
            return result;
        }

        public EventMarkerDefinition GetEventDefinition(string definitionGuid)
        {
            // Guid.Parse throws ArgumentNullException on null and FormatException on malformed
            // text. A well-formed GUID with no stored definition returns null.
            Guid id = Guid.Parse(definitionGuid);

            return EventsManager.GetAllEventMarkerDefinitions(multiExamUnitOfWork).FirstOrDefault(d => d.ID == id);
        }

        public List<EventMarkerDefinition> GetAllEventDefinitions()
        {
            return EventsManager.GetAllEventMarkerDefinitions(multiExamUnitOfWork);
        }

        /// <summary>
        /// Internal markers are replaced whole: oldValue is removed and newValue added. External
        /// markers are updated in place: the stored marker with newValue.ID is loaded and only
        /// Begin, End, Text, Value, ExtraValue, ExtraText and IsExternal are copied onto it, so
        /// other fields such as the definition stay as stored. When no external marker has that ID,
        /// nothing is written or committed.
        /// </summary>
        public void UpdateEvent(EventMarker newValue, EventMarker oldValue)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException("eventMarkerDto");
            }
            // Routing uses newValue's definition, so on the internal path oldValue is removed from
            // the internal repository.
            if (newValue.EventDefinition.ID.IsInternalInEegHeader4())
            {
                multiExamUnitOfWork.InternalEventRepository.Remove(oldValue);
                multiExamUnitOfWork.InternalEventRepository.Add(newValue);
                multiExamUnitOfWork.Commit();
                log.InfoFormat("Updated event {0} by user \"{1}\"", newValue.ToString(), newValue.UpdatedBy != string.Empty ? newValue.UpdatedBy : this.userManagerService.Username);
            }
            else
            {
                EventMarker eventToUpdate = multiExamUnitOfWork.ExternalEventRepository.GetByID(newValue.ID);
                if (eventToUpdate != null)
                {
                    eventToUpdate.Begin = newValue.Begin;
                    eventToUpdate.End = newValue.End;
                    eventToUpdate.Text = newValue.Text;
                    eventToUpdate.Value = newValue.Value;
                    eventToUpdate.ExtraValue = newValue.ExtraValue;
                    eventToUpdate.ExtraText = newValue.ExtraText;
                    eventToUpdate.IsExternal = newValue.IsExternal;

                    multiExamUnitOfWork.ExternalEventRepository.Update(eventToUpdate);
                    multiExamUnitOfWork.Commit();

                    log.InfoFormat("Updated event {0} by user \"{1}\"", eventToUpdate.ToString(), eventToUpdate.UpdatedBy != string.Empty ? eventToUpdate.UpdatedBy : this.userManagerService.Username);
                }
            }

            // The modify audit, code 24, is sent on both paths, including when no stored external
            // marker matched.
            string message = "Modify  " + newValue.EventDefinition.Name + " " + newValue.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
            AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(24, message, "Modify Event");
            AuditLogService.Instance.SendEvent(24, message, "Modify Event");
        }

        /// <summary>
        /// Stages the removal without committing, so a caller can remove several markers and then
        /// save them with CommitCache, or remove one and save it through DeleteEvent. Returns
        /// false, and logs at debug level, when no stored marker has the ID. No audit event is sent
        /// here.
        /// </summary>
        public bool DeleteEventOnCache(EventMarker eventToRemove)
        {
            if (eventToRemove == null)
            {
                throw new ArgumentNullException("eventToRemove");
            }

            var success = false;
            if (eventToRemove.EventDefinition.ID.IsInternalInEegHeader4())
            {
                var internalEvent = multiExamUnitOfWork.InternalEventRepository.GetByID(eventToRemove.ID);
                if (internalEvent != null)
                {
                    multiExamUnitOfWork.InternalEventRepository.Remove(internalEvent);
                    success = true;
                }
            }
            else
            {
                EventMarker externalEvent = multiExamUnitOfWork.ExternalEventRepository.GetByID(eventToRemove.ID);
                if (externalEvent != null)
                {
                    multiExamUnitOfWork.ExternalEventRepository.Remove(externalEvent);
                    success = true;
                }
            }
            if (success)
                log.Info($"Deleted on cache the event {eventToRemove} by user \"{this.userManagerService.Username}\"");
            else
                log.Debug($"{nameof(DeleteEventOnCache)} failed: event {eventToRemove} not found");

            return success;
        }

        /// <summary>
        /// Removes and commits one marker, then logs and audits it. When no stored marker matches,
        /// nothing is committed or audited. A null argument throws from DeleteEventOnCache.
        /// </summary>
        public void DeleteEvent(EventMarker eventMarkerDto)
        {
            if (this.DeleteEventOnCache(eventMarkerDto))
            {
                multiExamUnitOfWork.Commit();
                log.Info($"{nameof(DeleteEvent)} succeeded");

                // The audit text uses the caller's marker, not the stored one that was removed.
                string message = "Delete  " + eventMarkerDto.EventDefinition.Name + " " + eventMarkerDto.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
                AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(23, message, "Delete Event");
                AuditLogService.Instance.SendEvent(23, message, "Delete Event");
            }
        }

        /// <summary>
        /// Removes each listed marker by ID from the repository its definition selects, logging and
        /// auditing each one found and skipping those not found without a message. A single Commit
        /// at the end saves all removals, and it runs even when none were found.
        /// </summary>
        public void DeleteEvents(List<EventMarker> eventMarkerDtos)
        {
            if (eventMarkerDtos == null)
            {
                throw new ArgumentNullException("eventMarkerDtos");
            }
            foreach (EventMarker eventMarkerDto in eventMarkerDtos)
            {
                bool removed = false;
                if (eventMarkerDto.EventDefinition.ID.IsInternalInEegHeader4())
                {
                    EventMarker eventToRemove = multiExamUnitOfWork.InternalEventRepository.GetByID(eventMarkerDto.ID);
                    if (eventToRemove != null)
                    {
                        multiExamUnitOfWork.InternalEventRepository.Remove(eventToRemove);
                        removed = true;
                    }
                }
                else
                {
                    EventMarker eventToRemove = multiExamUnitOfWork.ExternalEventRepository.GetByID(eventMarkerDto.ID);
                    if (eventToRemove != null)
                    {
                        multiExamUnitOfWork.ExternalEventRepository.Remove(eventToRemove);
                        removed = true;
                    }
                }

                if (!removed)
                {
                    continue;
                }

                log.InfoFormat("Deleted event {0} by user \"{1}\"", eventMarkerDto.ToString(), this.userManagerService.Username);

                string message = "Delete  " + eventMarkerDto.EventDefinition.Name + " " + eventMarkerDto.Begin.ToString() + " in " + multiExamUnitOfWork.VisitContext.ExamIds;
                AuditLogInfoEventArgs AuditEvent = new AuditLogInfoEventArgs(23, message, "Delete Event");
                AuditLogService.Instance.SendEvent(23, message, "Delete Event");
            }
            multiExamUnitOfWork.Commit();
        }

        /// <summary>
        /// Saves whatever is pending in the unit of work, such as removals staged by
        /// DeleteEventOnCache.
        /// </summary>
        public void CommitCache()
        {
            log.InfoFormat("Cache committed by user \"{0}\"", this.userManagerService.Username);
            multiExamUnitOfWork.Commit();
        }

        /// <summary>
        /// Reads all definitions from the setup service and writes the saved quick-insertion button
        /// number onto each one whose ID appears in the settings associations. Associations for
        /// unknown IDs are ignored, and if an ID appears twice the later number wins.
        /// </summary>
        public List<EventMarkerDefinition> GetSetupEventDefinitions()
        {
            var eventDefinitions = EventDefinitionSetupService.Instance.GetAllEventDefinitions();
            foreach (Tuple<Guid, int> association in settingsService.GetQuickInsertionEventToButtonAssociation())
            {
                EventMarkerDefinition definition = eventDefinitions.Find(d => d.ID == association.Item1);
                if (definition != null)
                {
                    definition.QuickInsertionButtonNumber = association.Item2;
                }
            }
            return eventDefinitions;
        }

        /// <summary>
        /// Does the reverse of GetSetupEventDefinitions: only definitions with a button number
        /// above zero become (ID, number) associations, so those with zero or a negative number are
        /// left out. The associations are saved before the definitions themselves.
        /// </summary>
        public void SetSetupEventDefinitions(List<EventMarkerDefinition> eventDefinitions)
        {
            var definitions = new List<Tuple<Guid, int>>();
            foreach (var eventDef in eventDefinitions)
            {
                if (eventDef.QuickInsertionButtonNumber > 0)
                    definitions.Add(new Tuple<Guid, int>(eventDef.ID, eventDef.QuickInsertionButtonNumber));
            }
            settingsService.SetQuickInsertionEventToButtonAssociation(definitions);
            EventDefinitionSetupService.Instance.SetAllEventDefinitions(eventDefinitions);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Fetches the Connect record once and applies it to every marker in the list; an empty
        /// list still performs the fetch.
        /// </summary>
        private void ConnectEvents(List<EventMarker> events)
        {
            Connect connect = multiExamUnitOfWork.ConnectRepository.Get();

            foreach (EventMarker eventMarker in events)
            {
                eventMarker.Connect(connect);
            }
        }

        #region GetAllEventMarkers private methods
        /// <summary>
        /// Resolves the string in a fixed order, first as an event definition, then as a
        /// sub-category, then as a category, and returns the markers EventsManager gives for the
        /// first kind that matches. For example, a sub-category GUID skips the definition branch
        /// and returns that sub-category's markers. A string matching none of the three returns an
        /// empty list rather than null.
        /// </summary>
        private List<EventMarker> GetAllEventMarkers(string definitionGuidString)
        {
            EventMarkerDefinition eventDefinition = EventsManager.TryGetEventMarkerDefinition(multiExamUnitOfWork, definitionGuidString);
            if (eventDefinition != null)
            {
                return EventsManager.GetAllEventMarkers(multiExamUnitOfWork, eventDefinition);
            }

            EventSubCategoryDefinition eventSubDefinition = EventsManager.TryGetSubCategoryDefinitionType(multiExamUnitOfWork, definitionGuidString);
            if (eventSubDefinition != null)
            {
                return EventsManager.GetAllEventMarkers(multiExamUnitOfWork, eventSubDefinition);
            }

            EventCategoryDefinition eventCategory = EventsManager.TryGetCategoryDefinitionType(multiExamUnitOfWork, definitionGuidString);
            if (eventCategory != null)
            {
                return EventsManager.GetAllEventMarkers(multiExamUnitOfWork, eventCategory);
            }

            return new List<EventMarker>();
        }
        #endregion

        #endregion
    }
}
