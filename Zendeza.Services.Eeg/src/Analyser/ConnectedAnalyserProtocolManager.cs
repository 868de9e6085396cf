/*
 * Loads analyser protocols and their parts (index and trend definitions, frequency bands, alarms
 * and channels) from two stores, and writes edited lists back. The archived store belongs to the
 * multi-exam unit of work and the external store to the analyser settings unit of work. Readers
 * tag each entity with ArchivedStatusType so that the writers can route it back to the store it
 * came from. Archived parts are not read from repositories of their own but gathered from each
 * archived protocol. Writers reconcile a repository with a full list: they add new items, update
 * known ones and remove the ones that are missing.
 */
using Zendeza.Data.Exam;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Analyser
{
    /// <summary>
    /// Holds no state of its own; every method works only on the units of work and lists passed in.
    /// </summary>
    public static class ConnectedAnalyserProtocolManager
    {
        #region Public Methods

        /// <summary>
        /// Looks up the ID in the archived repository first and falls back to the external one, so
        /// an archived protocol wins when both stores hold the same ID. Returns null when neither
        /// store has the ID. Unlike the list readers, this method leaves ArchivedStatusType as it
        /// was loaded.
        /// </summary>
        public static AnalyserProtocol GetConnectedAnalyserProtocolByID(Guid analyserProtocolID, MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            // Without the multi-exam unit there is no archived store to check first, so the method
            // returns null rather than trying the external store alone.
            if (multiExamUnitOfWork == null) return null;

            AnalyserProtocol analyserProtocol = null;

            analyserProtocol = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetByID(analyserProtocolID);
            if (analyserProtocol == null)
                analyserProtocol = analyserSettingsUnitOfWork.AnalyserProtocolRepository.GetByID(analyserProtocolID);

            if (analyserProtocol == null) return null;
            // A protocol that is already connected is returned as is, so this method never calls
            // Connect on it a second time.
            if (analyserProtocol.IsConnected) return analyserProtocol;

            // The connect object is read only after the lookup has found a protocol.
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            analyserProtocol.Connect(connect);

            return analyserProtocol;
        }

        /// <summary>
        /// Each archived protocol is connected and tagged Archived; SetAllAnalyserProtocols uses
        /// that tag to send it back to the archived repository.
        /// </summary>
        public static List<AnalyserProtocol> GetAllArchivedConnectedAnalyserProtocol(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null)
                return null;

            var analyserProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            // One connect object is fetched once and shared by every item in the loop.
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var ap in analyserProtocols)
            {
                ap.Connect(connect);
                ap.ArchivedStatusType = ArchivedStatusType.Archived;
            }

            return analyserProtocols;
        }

        /// <summary>
        /// A null multi-exam unit yields null, but a null settings unit yields an empty list, which
        /// a caller can join with the archived list without a null check.
        /// </summary>
        public static List<AnalyserProtocol> GetAllExternalConnectedAnalyserProtocol(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;
            if (analyserSettingsUnitOfWork == null) return new List<AnalyserProtocol>();
            var analyserProtocols = analyserSettingsUnitOfWork.AnalyserProtocolRepository.GetAll();
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var ap in analyserProtocols)
            {
                ap.Connect(connect);
                // The External tag routes the protocol to the settings repository on write-back,
                // where it is added or updated.
                ap.ArchivedStatusType = ArchivedStatusType.External;
            }

            return analyserProtocols;
        }

        /// <summary>
        /// Index definitions come from the archived protocols themselves, not from a repository.
        /// The AllIndexDefinitions of each protocol are appended in order, so two protocols with 3
        /// and 2 definitions give a list of 5.
        /// </summary>
        public static List<AnalyserIndexDefinition> GetAllArchivedConnectedIndexDefinition(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var allProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            var indexDefinitions = new List<AnalyserIndexDefinition>();
            foreach (var ap in allProtocols)
            {
                indexDefinitions.AddRange(ap.AllIndexDefinitions); ;
            }

            // Connecting runs after the whole list is built, so a single connect fetch covers the
            // definitions of every protocol.
            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var id in indexDefinitions)
            {
                id.Connect(connect);
                id.ArchivedStatusType = ArchivedStatusType.Archived;
            }

            return indexDefinitions;
        }

        /// <summary>
        /// Reads the settings repository directly and tests only the multi-exam unit for null
        /// before use.
        /// </summary>
        public static List<AnalyserIndexDefinition> GetAllExternalConnectedIndexDefinition(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var indexDefinitions = analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository.GetAll();

            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var id in indexDefinitions)
            {
                id.Connect(connect);
                id.ArchivedStatusType = ArchivedStatusType.External;
            }
            return indexDefinitions;
        }

        /// <summary>
        /// Gathers trend definitions the same way as the index definitions, from
        /// AllTrendDefinitions of each archived protocol.
        /// </summary>
        public static List<AnalyserTrendDefinition> GetAllArchivedConnectedTrendDefinition(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var allProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            var trendDefinitions = new List<AnalyserTrendDefinition>();
            foreach (var ap in allProtocols)
            {
                trendDefinitions.AddRange(ap.AllTrendDefinitions); ;
            }

            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var td in trendDefinitions)
            {
                td.Connect(connect);
                td.ArchivedStatusType = ArchivedStatusType.Archived;
            }

            return trendDefinitions;
        }

        /// <summary>
        /// Works like the external index reader, over the trend repository.
        /// </summary>
        public static List<AnalyserTrendDefinition> GetAllExternalConnectedTrendDefinition(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var trendDefinitions = analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository.GetAll();

            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var td in trendDefinitions)
            {
                td.Connect(connect);
                td.ArchivedStatusType = ArchivedStatusType.External;
            }
            return trendDefinitions;
        }

        /// <summary>
        /// Frequency bands are only tagged Archived; no Connect call is made and no connect object
        /// is read.
        /// </summary>
        public static List<FrequencyBand> GetAllArchivedConnectedFrequencyBands(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if(multiExamUnitOfWork== null) return null;

            var allProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            List<FrequencyBand> frequencyBands = new List<FrequencyBand>();
            foreach (var ap in allProtocols)
            {
                frequencyBands.AddRange(ap.AllFrequencyBands);
            }
            frequencyBands.ForEach(f => f.ArchivedStatusType = ArchivedStatusType.Archived);
            return frequencyBands;
        }

        /// <summary>
        /// Tags the bands from the settings repository External without connecting them; the
        /// multi-exam unit is checked for null but not otherwise used.
        /// </summary>
        public static List<FrequencyBand> GetAllExternalConnectedFrequencyBands(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var frequencyBands = analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository.GetAll();
            frequencyBands.ForEach(f => f.ArchivedStatusType = ArchivedStatusType.External);
            return frequencyBands;
        }

        /// <summary>
        /// Gathers alarms from AllAlarmDefinitions of each archived protocol and tags them
        /// Archived, without Connect.
        /// </summary>
        public static List<AnalyserAlarmDefinition> GetAllArchivedConnectedAlarms(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var allProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            var analyserAlarmDefinitions = new List<AnalyserAlarmDefinition>();
            foreach (var ap in allProtocols)
            {
                analyserAlarmDefinitions.AddRange(ap.AllAlarmDefinitions);
            }
            analyserAlarmDefinitions.ForEach(f => f.ArchivedStatusType = ArchivedStatusType.Archived);
            return analyserAlarmDefinitions;
        }

        /// <summary>
        /// External alarms are tagged but not connected.
        /// </summary>
        public static List<AnalyserAlarmDefinition> GetAllExternalConnectedAlarms(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var alarms = analyserSettingsUnitOfWork.AnalyserAlarmRepository.GetAll();
            alarms.ForEach(a => a.ArchivedStatusType = ArchivedStatusType.External);
            return alarms;
        }

        /// <summary>
        /// Archived channels are tagged but not connected, while the external channel reader below
        /// connects each one.
        /// </summary>
        public static List<AnalyserChannel> GetAllArchivedConnectedChannels(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var allProtocols = multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll();
            var analyserChannels = new List<AnalyserChannel>();
            foreach (var ap in allProtocols)
            {
                analyserChannels.AddRange(ap.AllChannels);
            }
            analyserChannels.ForEach(f => f.ArchivedStatusType = ArchivedStatusType.Archived);
            return analyserChannels;
        }

        /// <summary>
        /// Connects each channel from the settings repository with the one shared connect object
        /// and tags it External.
        /// </summary>
        public static List<AnalyserChannel> GetAllExternalConnectedChannel(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork)
        {
            if (multiExamUnitOfWork == null) return null;

            var analyserChannels = analyserSettingsUnitOfWork.AnalyserChannelRepository.GetAll();

            var connect = multiExamUnitOfWork.ConnectRepository.Get();
            foreach (var ac in analyserChannels)
            {
                ac.Connect(connect);
                ac.ArchivedStatusType = ArchivedStatusType.External;
            }
            return analyserChannels;
        }

        /// <summary>
        /// Replaces a stored protocol with the given instance. It finds the stored one by ID,
        /// writes the new one into that slot of the GetAll list, then calls Update. When the ID is
        /// not stored, nothing happens, so this helper never adds.
        /// </summary>
        private static void UpdateAnalyserProtocol(IRepository<AnalyserProtocol, Guid> repository, AnalyserProtocol analyserProtocol)
        {
            var ap = repository.GetByID(analyserProtocol.ID);

            if (ap != null)
            {
                var apList = repository.GetAll();
                // IndexOf searches for the stored instance returned by GetByID, not for the
                // incoming one, whose reference may differ.
                apList[apList.IndexOf(ap)] = analyserProtocol;
                repository.Update(analyserProtocol);
            }
        }

        /// <summary>
        /// Performs the same replace-then-Update step as UpdateAnalyserProtocol, for index
        /// definitions.
        /// </summary>
        private static void UpdateIndexDefinition(IRepository<AnalyserIndexDefinition, Guid> repository, AnalyserIndexDefinition indexDefinition)
        {
            var ap = repository.GetByID(indexDefinition.ID);

            if (ap != null)
            {
                var allIndexDefinition = repository.GetAll();
                allIndexDefinition[allIndexDefinition.IndexOf(ap)] = indexDefinition;
                repository.Update(indexDefinition);
            }
        }

        /// <summary>
        /// Performs the same replace-then-Update step, for trend definitions.
        /// </summary>
        private static void UpdateTrendDefinition(IRepository<AnalyserTrendDefinition, Guid> repository, AnalyserTrendDefinition trendDefinition)
        {
            var ap = repository.GetByID(trendDefinition.ID);

            if (ap != null)
            {
                var allTrendDefinition = repository.GetAll();
                allTrendDefinition[allTrendDefinition.IndexOf(ap)] = trendDefinition;
                repository.Update(trendDefinition);
            }
        }

        /// <summary>
        /// Performs the same replace-then-Update step, for channels.
        /// </summary>
        private static void UpdateChannel(IRepository<AnalyserChannel, Guid> repository, AnalyserChannel channel)
        {
            var ap = repository.GetByID(channel.ID);

            if (ap != null)
            {
                var allchannels = repository.GetAll();
                allchannels[allchannels.IndexOf(ap)] = channel;
                repository.Update(channel);
            }
        }

        /// <summary>
        /// Performs the same replace-then-Update step, for frequency bands.
        /// </summary>
        private static void UpdateFrequencyBand(IRepository<FrequencyBand, Guid> repository, FrequencyBand frequencyband)
        {
            var fb = repository.GetByID(frequencyband.ID);

            if (fb != null)
            {
                var allfrequencyBands = repository.GetAll();
                allfrequencyBands[allfrequencyBands.IndexOf(fb)] = frequencyband;
                repository.Update(frequencyband);
            }
        }

        /// <summary>
        /// Writes back a mixed list built from the two protocol readers, routing each item by its
        /// tag; any status other than Archived or External is skipped. Example: the external store
        /// holds A and B, and the list holds A (External), C (External) and D (Archived). A is
        /// updated, C is added, D is updated in the archive if it is there, and B is removed.
        /// </summary>
        public static void SetAllAnalyserProtocols(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, MultiExamEegUnitOfWork multiExamUnitOfWork, List<AnalyserProtocol> analyserProtocols)
        {
            foreach (var item in analyserProtocols)
            {
                switch (item.ArchivedStatusType)
                {
                    case ArchivedStatusType.Archived:
                        // Archived items go through UpdateAnalyserProtocol, which ignores IDs
                        // absent from the archive, so a new archived protocol is never added here.
                        UpdateAnalyserProtocol(multiExamUnitOfWork.ArchivedAnalyserProtocolRepository, item);
                        break;
                    case ArchivedStatusType.External:
                        // IsTransient is checked first, so the repository lookup is skipped for
                        // items that report themselves as transient.
                        if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserProtocolRepository.GetByID(item.ID) == null)
                        {
                            analyserSettingsUnitOfWork.AnalyserProtocolRepository.Add(item);
                        }
                        else
                        {
                            UpdateAnalyserProtocol(analyserSettingsUnitOfWork.AnalyserProtocolRepository, item);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The removal pass covers only the settings repository. It matches by ID against the
            // whole list, whatever each item's status. ToList takes a snapshot, so Remove does not
            // alter the sequence being enumerated.
            foreach (var item in analyserSettingsUnitOfWork.AnalyserProtocolRepository.GetAll().ToList())
            {
                if (analyserProtocols.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Makes the settings trend repository match the list. It adds transient or unknown items,
        /// updates known ones, then removes stored items whose ID is absent. An empty list removes
        /// every stored trend definition.
        /// </summary>
        public static void SetAllExternalTrendDefinitions(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, List<AnalyserTrendDefinition> trendDefinitions)
        {
            foreach (var item in trendDefinitions)
            {
                if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository.GetByID(item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository.Add(item);
                }
                else
                {
                    UpdateTrendDefinition(analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository, item);
                }
            }

            // Runs after the add pass, so newly added items appear in the snapshot but are also in
            // the list, and are kept.
            foreach (var item in analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository.GetAll().ToList())
            {
                if (trendDefinitions.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserTrendDefinitionRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Applies the same add, update and remove reconciliation to index definitions.
        /// </summary>
        public static void SetAllExternalUserIndexDefinitions(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, List<AnalyserIndexDefinition> indexDefinitions)
        {
            foreach (var item in indexDefinitions)
            {
                if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository.GetByID(item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository.Add(item);
                }
                else
                {
                    UpdateIndexDefinition(analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository, item);
                }
            }

            foreach (var item in analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository.GetAll().ToList())
            {
                if (indexDefinitions.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserIndexDefinitionRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Applies the same add, update and remove reconciliation to channels.
        /// </summary>
        public static void SetAllExternalChannels(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, List<AnalyserChannel> channels)
        {
            foreach (var item in channels)
            {
                if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserChannelRepository.GetByID(item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserChannelRepository.Add(item);
                }
                else
                {
                    UpdateChannel(analyserSettingsUnitOfWork.AnalyserChannelRepository, item);
                }
            }

            foreach (var item in analyserSettingsUnitOfWork.AnalyserChannelRepository.GetAll().ToList())
            {
                if (channels.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserChannelRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Applies the same add, update and remove reconciliation to frequency bands.
        /// </summary>
        public static void SetAllExternalFrequencyBands(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, List<FrequencyBand> frequencybands)
        {
            foreach (var item in frequencybands)
            {
                if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository.GetByID(item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository.Add(item);
                }
                else
                {
                    UpdateFrequencyBand(analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository, item);
                }
            }

            foreach (var item in analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository.GetAll().ToList())
            {
                if (frequencybands.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserFrequencyBandRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Reconciles alarms in the same way, with the replace-then-Update step written inline
        /// instead of through a helper.
        /// </summary>
        public static void SetAllExternalAlarms(IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, List<AnalyserAlarmDefinition> alarms)
        {
            foreach (var item in alarms)
            {
                if (item.IsTransient() || analyserSettingsUnitOfWork.AnalyserAlarmRepository.GetByID(item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserAlarmRepository.Add(item);
                }
                else
                {
                    var allAlarms = analyserSettingsUnitOfWork.AnalyserAlarmRepository.GetAll();
                    // The stored alarm is fetched by ID again and located with IndexOf, and its
                    // slot in the GetAll list is overwritten with the incoming instance before
                    // Update.
                    allAlarms[allAlarms.IndexOf(analyserSettingsUnitOfWork.AnalyserAlarmRepository.GetByID(item.ID))] = item;
                    analyserSettingsUnitOfWork.AnalyserAlarmRepository.Update(item);
                }
            }

            foreach (var item in analyserSettingsUnitOfWork.AnalyserAlarmRepository.GetAll().ToList())
            {
                if (alarms.FirstOrDefault(m => m.ID == item.ID) == null)
                {
                    analyserSettingsUnitOfWork.AnalyserAlarmRepository.Remove(item);
                }
            }
        }

        /// <summary>
        /// Removes every archived protocol, working from a ToList snapshot, then adds the given one
        /// in their place.
        /// </summary>
        public static void SetArchivedAnalyserProtocol(MultiExamEegUnitOfWork multiExamUnitOfWork, AnalyserProtocol analyserProtocol)
        {
            foreach (var analyser in multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.GetAll().ToList())
            {
                multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Remove(analyser);
            }

            multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Add(analyserProtocol);
        }

        #endregion Public Methods
    }
}
