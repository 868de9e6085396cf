using System;
using System.Collections.Generic;
using System.Linq;

using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Types;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Dto;
using Zendeza.Services.Eeg.Reference;

using Common.Logging;

namespace Zendeza.EegReviewX.Services.Services
{
    public class MontageService
    {
        /// <summary>
        /// Used only to warn when a montage fails to clone or connect while the cache is loaded.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;
        private readonly IExternalMontageUnitOfWork externalMontageUnitOfWork;
        /// <summary>
        /// Ordered list of live montages. After construction the order is as-recorded, archived,
        /// external, raw; after SetMontages it is as-recorded, the passed montages, raw. Not
        /// readonly because SetMontages swaps in a new list, so a list obtained earlier from
        /// GetAllMontages no longer reflects the cache after that call.
        /// </summary>
        private List<Montage> montageCache;
        /// <summary>
        /// IDs of persisted System montages that could not be cloned at load time. SaveAllMontages
        /// skips them during cleanup, so a montage that merely failed to load is not deleted from
        /// the external repository.
        /// </summary>
        private readonly HashSet<Guid> unloadedMontageIds = new HashSet<Guid>();
        /// <summary>
        /// Read once in the constructor; every Connect call in this class binds montages to this
        /// same instance.
        /// </summary>
        private readonly Connect connect;
        /// <summary>
        /// Used only by GetOriginal, which opens a fresh external unit of work on this path to
        /// reload a System montage.
        /// </summary>
        private readonly string montagePath;
        
        public MontageService(MultiExamEegUnitOfWork multiExamUnitOfWork, IExternalMontageUnitOfWork externalMontageUnitOfWork,
            string montagePath, BrainQuickType brainQuickType)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
            this.externalMontageUnitOfWork = externalMontageUnitOfWork;
            // Must be read before the switch below, because GetClonedMontages connects each clone
            // to this.connect.
            this.connect = this.multiExamUnitOfWork.ConnectRepository.Get();
            this.montagePath = montagePath;

            // The flags are, in order, as-recorded, archived, local, central and raw. MontageView
            // passes false for local, so external montages are never loaded and the cache holds
            // only as-recorded, archived and raw montages.
            switch (brainQuickType)
            {
                // Any value not listed falls through to the BrainQuick case and loads every
                // source.
                default:
                case BrainQuickType.BrainQuick:
                    this.montageCache = this.GetClonedMontages(true, true, true, true, true);
                    break;

                case BrainQuickType.BrainQuickNoMohi:
                    this.montageCache = this.GetClonedMontages(true, true, true, false, true);
                    break;
                case BrainQuickType.BrainQuickMontageView:
                    this.montageCache = this.GetClonedMontages(true, true, false, false, true);
                    break;
            }
        }

        #region public methods

        /// <summary>
        /// Reads the montage form the montage cache, then it searches for it's entity status in order to determine whether the montage has been modified or not
        /// </summary>
        /// <param name="montageId">The unique id (ID property) of the Montage</param>
        /// <returns></returns>
        public bool IsMontageChanged(Guid montageId)
        {
            // A null or empty cache counts as "nothing changed" instead of throwing.
            if (this.montageCache == null || this.montageCache.Count == 0)
                return false;

            // Reads the montage from the montage cache
            Montage currentMontage = this.montageCache.Find(m => m.ID == montageId);

            // An ID that is not in the cache also yields false rather than an exception.
            if (currentMontage == null)
                return false;

            return currentMontage.EntityStatus == EntityStatus.Modified;
        }

        /// <summary>
        /// Only editable montages count as unsaved changes. Raw, AsRecorded and locked montages are
        /// ignored, so if the only Modified montage is Raw the result is false.
        /// </summary>
        public bool IsMontageChangedAll()
        {
            if (this.montageCache == null || this.montageCache.Count == 0)
                return false;

            return this.montageCache.FindAll(m => m.EntityStatus == EntityStatus.Modified &&
                                                     m.MontageType != MontageType.Raw &&
                                                     m.MontageType != MontageType.AsRecorded &&
                                                     !m.IsLocked).Count > 0;
        }

        /// <summary>
        /// Gets the montages from the montage cache
        /// </summary>
        /// <returns></returns>
        public List<Montage> GetAllMontages()
        {
            // Returns the live list itself, not a copy, so edits to its elements change the cache
            // directly.
            return this.montageCache;
        }

        public List<Montage> GetAsRecordedMontages()
        {
            // Bypasses the cache and asks ConnectedMontageManager for the as-recorded montages on
            // each call.
            return ConnectedMontageManager.GetAsRecordedConnectedMontage(this.multiExamUnitOfWork);
        }

        /// <summary>
        /// Disconnects every cached montage. GetMontage reconnects a montage lazily the next time
        /// it is looked up, because it checks IsConnected.
        /// </summary>
        public void InvalidateAllConnects(bool getAsRecordedToo = false)
        {
            foreach (Montage montage in this.montageCache)
            {
                montage.Disconnect();
            }
        }

        /// <summary>
        /// Updates the montage cache with the passed montages
        /// </summary>
        /// <param name="changedMontages">The montages to change in the cache</param>
        public void SetMontages(List<Montage> changedMontages)
        {
            // The passed list replaces every cache entry that is not AsRecorded or Raw. An
            // archived or System montage left out of it drops from the cache, and SaveAllMontages
            // later deletes such an external montage from its repository.
            foreach (Montage montage in changedMontages)
            {
                // the editor's copies keep the connected flag of their originals: their lines are bound anew
                montage.Disconnect();
                // Connect runs only after Disconnect, so each montage is bound to the shared
                // Connect object regardless of the state it arrived in.
                montage.Connect(this.connect);
            }

            // AsRecorded and Raw entries are carried over from the old cache, which gives the new
            // list the order as-recorded, changed, raw.
            List<Montage> asRecordedMontages = this.montageCache
                .FindAll(m => m.MontageType == MontageType.AsRecorded);

            List<Montage> allRecordedMontages = this.montageCache
                .FindAll(m => m.MontageType == MontageType.Raw);

            this.montageCache = new List<Montage>();
            this.montageCache.AddRange(asRecordedMontages);
            this.montageCache.AddRange(changedMontages);
            this.montageCache.AddRange(allRecordedMontages);
        }

        /// <summary>
        /// Save all montages in the montage repositories
        /// </summary>
        public void SaveAllMontages()
        {
            // The repositories receive clones, so the cached instances stay connected and editable
            // after the save.
            List<Montage> clonedMontages = new List<Montage>();

            foreach (Montage montage in this.montageCache)
            {
                Montage clonedMontage = (Montage)montage.Clone();
                clonedMontages.Add(clonedMontage);
            }

            foreach (Montage montage in clonedMontages)
            {
                // Only Archived and System montages are persisted; every other type passes through
                // the switch untouched.
                switch (montage.MontageType)
                {
                    case MontageType.Archived:
                        // Archived montages are not written while the exam is read-only, yet their
                        // status is still reset to Unchanged at the end.
                        if (!this.multiExamUnitOfWork.MultiExamInfoTrace.IsReadOnly)
                        {
                            // IsTransient short-circuits, so the Guid cast of ID runs only for
                            // persisted montages. A montage that is transient or missing from the
                            // repository is added; otherwise the stored entry is replaced through
                            // UpdateMontage.
                            if (montage.IsTransient() || this.multiExamUnitOfWork.ArchivedMontageRepository
                                .GetByID((Guid)montage.ID) == null)
                                this.multiExamUnitOfWork.ArchivedMontageRepository.Add(montage);
                            else
                                this.UpdateMontage(this.multiExamUnitOfWork.ArchivedMontageRepository, montage);
                        }
                        break;
                    case MontageType.System:
                        // System montages go to the external repository whether or not the exam is
                        // read-only.
                        if (montage.IsTransient() || this.externalMontageUnitOfWork.ExternalMontageRepository.GetByID((Guid)montage.ID) == null)
                            this.externalMontageUnitOfWork.ExternalMontageRepository.Add(montage);
                        else
                            this.UpdateMontage(this.externalMontageUnitOfWork.ExternalMontageRepository, montage);
                        break;
                }
            }

            // cleanup of unwanted montages
            foreach (Montage montage in this.externalMontageUnitOfWork.ExternalMontageRepository.GetAll())
            {
                // Deletes external montages that are neither in the cache nor failed to load. For
                // example, with stored A, B and C, where B failed to clone and C was dropped
                // through SetMontages, only C is removed.
                if (!this.unloadedMontageIds.Contains((Guid)montage.ID) && this.montageCache.FirstOrDefault(m => m.ID == montage.ID) == null)
                {
                    this.externalMontageUnitOfWork.ExternalMontageRepository.Remove(montage);
                }
            }

            // The exam unit of work is committed only when writable; the external one is always
            // committed.
            if (!this.multiExamUnitOfWork.MultiExamInfoTrace.IsReadOnly)
                this.multiExamUnitOfWork.Commit();

            this.externalMontageUnitOfWork.Commit();

            // mark modified montages as unmodified
            foreach (Montage montage in this.montageCache)
            {
                // Every non-Raw montage is reset, AsRecorded included, even though AsRecorded
                // montages were not written above.
                if (montage.MontageType != MontageType.Raw)
                    montage.EntityStatus = EntityStatus.Unchanged;
            }
        }

        /// <summary>
        /// Save a montage to the montage repository
        /// </summary>
        /// <param name="montageId">The unique id (ID property) of the Montage</param>
        public void SaveMontage(Guid montageId)
        {
            // montageId must be in the cache; otherwise currentMontage is null and the Clone call
            // throws.
            Montage currentMontage = this.montageCache.Find(m => m.ID == montageId);

            Montage clonedCurrentMontage = (Montage) currentMontage.Clone();

            // Uses the same add-or-update rules as SaveAllMontages for a single montage, without
            // the cleanup pass.
            switch (currentMontage.MontageType)
            {
                case MontageType.Archived:
                    if (!this.multiExamUnitOfWork.MultiExamInfoTrace.IsReadOnly)
                    {
                        if (clonedCurrentMontage.IsTransient() || this.multiExamUnitOfWork.ArchivedMontageRepository
                            .GetByID((Guid)clonedCurrentMontage.ID) == null)
                            this.multiExamUnitOfWork.ArchivedMontageRepository.Add(clonedCurrentMontage);
                        else
                            this.UpdateMontage(this.multiExamUnitOfWork.ArchivedMontageRepository, clonedCurrentMontage);
                    }
                    break;
                case MontageType.System:
                    if (clonedCurrentMontage.IsTransient() || this.externalMontageUnitOfWork.ExternalMontageRepository.GetByID((Guid)clonedCurrentMontage.ID) == null)
                        this.externalMontageUnitOfWork.ExternalMontageRepository.Add(clonedCurrentMontage);
                    else
                        this.UpdateMontage(this.externalMontageUnitOfWork.ExternalMontageRepository, clonedCurrentMontage);
                    break;
            }

            if (!this.multiExamUnitOfWork.MultiExamInfoTrace.IsReadOnly)
                this.multiExamUnitOfWork.Commit();

            this.externalMontageUnitOfWork.Commit();

            // Resets the cached instance, not the clone that was handed to the repository.
            currentMontage.EntityStatus = EntityStatus.Unchanged;
        }

        public bool CanArchiveMontages()
        {
            int numArchivedMontages = this.montageCache.FindAll(m => m.MontageType == MontageType.Archived).Count;

            // Both branches yield 30, so the limit is 30 archived montages whatever the file type.
            int maxArchivedMontages = this.multiExamUnitOfWork.MultiExamInfoTrace.EegFileType == EegFileType.ErdEegFile
                ? 30
                : 30;

            // For example, 29 archived montages gives true and 30 gives false.
            return numArchivedMontages < maxArchivedMontages;
        }

        /// <summary>
        /// archive the montage
        /// </summary>
        /// <param name="montageId">The id of the montage to archive</param>
        /// <returns></returns>
        public Montage ArchiveMontage(Guid montageId)
        {
            // Works on a clone, so the source montage stays in the cache unchanged. The archive's
            // order number is the count of archived montages before it is added: with three
            // archived montages numbered 0..2, the new one gets 3.
            Montage montageToArchive = (Montage)this.montageCache.Find(m => m.ID == montageId)
                .Clone();

            // assign a new id
            montageToArchive.ID = Guid.NewGuid();

            // change the montage type
            montageToArchive.MontageType = MontageType.Archived;

            // update the order
            montageToArchive.OrderNumber = this.montageCache.FindAll(m => m.MontageType == MontageType.Archived).Count;

            // Connected before it enters the cache, so callers can use the returned montage at
            // once.
            montageToArchive.Connect(this.connect);

            // add the montage to the cache
            this.montageCache.Add(montageToArchive);

            // add the montage to the repository
            Montage clonedMontage = (Montage) montageToArchive.Clone();
            // The repository gets a further clone, keeping the connected cache instance separate
            // from the stored one. The commit happens immediately.
            this.multiExamUnitOfWork.ArchivedMontageRepository.Add(clonedMontage);
            this.multiExamUnitOfWork.Commit();

            return montageToArchive;
        }

        /// <summary>
        /// Reloads a montage from the montages repository
        /// </summary>
        /// <param name="montageId">The id of the montage to reload</param>
        /// <returns></returns>
        public Montage ReloadMontage(Guid montageId)
        {
            // montageId must be in the cache, because GetOriginal reads the MontageType of the
            // montage it is given.
            Montage originalMontage = this.montageCache.Find(m => m.ID == montageId);

            // Yields a fresh clone of the stored copy, or null. The clone is not connected here;
            // GetMontage connects it on its next lookup.
            Montage reloadedMontage = this.GetOriginal(originalMontage);

            Montage montageInCache = this.montageCache.Find(m => m.ID == montageId);

            // When the repository has no stored copy, for example a System montage never saved,
            // the cache is left as it was and null is returned.
            if (reloadedMontage != null)
                this.montageCache[this.montageCache.IndexOf(montageInCache)] = reloadedMontage;

            return reloadedMontage;
        }

        /// <summary>
        /// Gets a montage from the montage cache
        /// </summary>
        /// <param name="montageId">The id of the montage to get</param>
        /// <returns></returns>
        public Montage GetMontage(Guid montageId)
        {
            // An unknown ID returns null. A known montage is connected on demand, which covers
            // montages disconnected by InvalidateAllConnects or replaced by ReloadMontage.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            if (montage == null)
                return null;

            if (!montage.IsConnected)
                montage.Connect(this.connect);

            return montage;
        }

        /// <summary>
        /// Marks the montage as modified and updates the montage master lowpass and all the montage lines linked to the master lowpass
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="cutOffFrequency">The new cut off frequency</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyMasterLowPassFilter(Guid montageId, decimal cutOffFrequency)
        {
            // Only EEG lines that follow the master low pass take the new cutoff; every other line
            // keeps its own value.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> montageLines = montage.MontageLines.Where(line => line.ChannelType == ChannelType.Eeg && line.IsLinkedToMasterLowPass)
                .ToList();

            montage.MasterLowPass = cutOffFrequency;

            foreach (var montageLine in montageLines)
            {
                montageLine.LowPassCutoffFrequency = cutOffFrequency;
            }

            montage.EntityStatus = EntityStatus.Modified;

            // Called after the line values change, so whatever Reconnect rebuilds sees the new
            // cutoffs.
            montage.Reconnect();

            return montage;
        }


        /// <summary>
        /// Marks the montage as modified and updates the montage master highpass and all the montage lines linked to the master highpass
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="cutOffFrequency">The new cut off frequency</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyMasterHighPassFilter(Guid montageId, decimal cutOffFrequency)
        {
            // Mirrors ModifyMasterLowPassFilter for the high pass: only linked EEG lines are
            // updated, then the montage is reconnected.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> montageLines = montage.MontageLines.Where(line => line.ChannelType == ChannelType.Eeg && line.IsLinkedToMasterHighPass)
                .ToList();

            montage.MasterHighPass = cutOffFrequency;

            foreach (var montageLine in montageLines)
            {
                montageLine.HighPassCutoffFrequency = cutOffFrequency;
            }

            montage.EntityStatus = EntityStatus.Modified;

            montage.Reconnect();

            return montage;
        }


        /// <summary>
        /// Marks the montage as modified and updates the montage master notch flag
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="notchEnabled">The notch flag state</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyMasterNotch(Guid montageId, bool notchEnabled)
        {
            // Only the montage-level flag changes. No line values are touched and no Reconnect is
            // called.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            montage.IsNotchEnabled = notchEnabled;

            montage.EntityStatus = EntityStatus.Modified;

            return montage;
        }

        /// <summary>
        /// Marks the montage as modified and updates the montage reference type
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="referenceType">The new ReferenceType</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyReferenceType(Guid montageId, ReferenceType referenceType)
        {
            // Reconnect follows because the reference type is part of what the montage is
            // connected with.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            montage.ReferenceType = referenceType;

            montage.EntityStatus = EntityStatus.Modified;

            montage.Reconnect();

            return montage;
        }

        /// <summary>
        /// Marks the montage as modified and updates the montage time type
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="baseTime">The new BaseTime</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyBaseTime(Guid montageId, BaseTime baseTime)
        {
            // Like the notch change, this sets a montage-level value with no Reconnect.
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            montage.BaseTime = baseTime;

            montage.EntityStatus = EntityStatus.Modified;

            return montage;
        }

        /// <summary>
        /// Marks the montage as modified and updates the montage master gain and all montage lines under the master gain.
        /// </summary>
        /// <param name="montageId">The id of the montage</param>
        /// <param name="gain">The new gain</param>
        /// <returns>The modified montage</returns>
        public Montage ModifyMasterGain(Guid montageId, decimal gain)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Unlike the filter masters, this is not limited to EEG lines: every line linked to
            // the master gain is updated.
            List<MontageLine> montageLines = montage.MontageLines.Where(line => line.IsLinkedToMasterGain).ToList();

            montage.MasterGain = gain;

            foreach (MontageLine montageLine in montageLines)
            {
                montageLine.Gain = gain;
            }

            montage.EntityStatus = EntityStatus.Modified;

            montage.Reconnect();

            return montage;
        }

        /// <summary>
        /// Finds the montage lines of the given montage that have the specified IDs
        /// </summary>
        /// <param name="montage"></param>
        /// <param name="montageLineIDs"></param>
        /// <returns></returns>
        private List<MontageLine> FindLines(Montage montage, List<int> montageLineIDs)
        {
            // IDs with no matching line are skipped silently. The result follows the order of
            // montageLineIDs, and a repeated ID yields the same line twice.
            List<MontageLine> lines = new List<MontageLine>();

            foreach (int id in montageLineIDs)
            {
                MontageLine montageLine = montage.MontageLines.Find(ml => ml.ID == id);

                if (montageLine != null)
                {
                    lines.Add(montageLine);
                }
            }

            return lines;
        }

        /// <summary>
        /// Sets the gain on every found line, whether or not it can link to the master.
        /// </summary>
        public List<MontageLine> ModifyMontageLinesGain(Guid montageId, List<int> montageLineIDs, decimal gain)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> lines = this.FindLines(montage, montageLineIDs);
            foreach (MontageLine line in lines)
            {
                line.Gain = gain;

                // A linkable line whose new gain differs from the master is unlinked. With master
                // 10, setting 7 unlinks it, while setting 10 leaves the link flag as it was. Lines
                // that cannot link keep their flag.
                if (line.CanLinkToMasterGain)
                {
                    if (line.Gain != montage.MasterGain)
                    {
                        line.IsLinkedToMasterGain = false;
                    }
                }
            }

            // No Reconnect here, unlike ModifyMasterGain.
            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesLinkedToMasterGain(Guid montageId, List<int> montageLineIDs, bool isLinkedToMasterGain)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Only lines allowed to link are changed. Linking copies the master gain into the
            // line; unlinking leaves the line's current gain.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanLinkToMasterGain);
            foreach (MontageLine line in lines)
            {
                line.IsLinkedToMasterGain = isLinkedToMasterGain;

                if (isLinkedToMasterGain)
                {
                    if (line.Gain != montage.MasterGain)
                    {
                        line.Gain = montage.MasterGain;
                    }
                }
            }

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinerFilterType(Guid montageId, List<int> montageLineIDs, FilterType filterType)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Lines that cannot have their filter edited are filtered out and left as they are.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.FilterType = filterType;
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesHighPassFilter(Guid montageId, List<int> montageLineIDs, decimal cutOffFrequency)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Only filter-editable lines are changed.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.HighPassCutoffFrequency = cutOffFrequency;

                // Setting a cutoff different from the master breaks the link. With master 0.5,
                // setting 1.0 unlinks the line; setting 0.5 leaves the flag as it was.
                if (cutOffFrequency != montage.MasterHighPass)
                {
                    line.IsLinkedToMasterHighPass = false;
                }
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesLinkedToMasterHighPass(Guid montageId, List<int> montageLineIDs, bool isLinkedToMasterHighPass)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Linking snaps each line's high pass to the master value; unlinking keeps the line's
            // current cutoff.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.IsLinkedToMasterHighPass = isLinkedToMasterHighPass;

                if (isLinkedToMasterHighPass)
                {
                    if (line.HighPassCutoffFrequency != montage.MasterHighPass)
                    {
                        line.HighPassCutoffFrequency = montage.MasterHighPass;
                    }
                }
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesLowPassFilter(Guid montageId, List<int> montageLineIDs, decimal cutOffFrequency)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Same rule as the high pass: a cutoff different from MasterLowPass unlinks the line
            // from the master.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.LowPassCutoffFrequency = cutOffFrequency;

                if (cutOffFrequency != montage.MasterLowPass)
                {
                    line.IsLinkedToMasterLowPass = false;
                }
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesLinkedToMasterLowPass(Guid montageId, List<int> montageLineIDs, bool isLinkedToMasterLowPass)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Linking copies MasterLowPass into the line; unlinking keeps the line's own cutoff.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.IsLinkedToMasterLowPass = isLinkedToMasterLowPass;

                if (isLinkedToMasterLowPass)
                {
                    if (line.LowPassCutoffFrequency != montage.MasterLowPass)
                    {
                        line.LowPassCutoffFrequency = montage.MasterLowPass;
                    }
                }
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesLinkedToMasterNotch(Guid montageId, List<int> montageLineIDs, bool isLinkedToMasterNotch)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Only the link flag is stored. No cutoff is copied and no Reconnect is called.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs).FindAll(l => l.CanEditFilter);
            foreach (MontageLine line in lines)
            {
                line.IsLinkedToMasterNotch = isLinkedToMasterNotch;
            }

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesColor(Guid montageId, List<int> montageLineIDs, uint argbColor)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            // Applies to every found line; CanEditFilter is not checked for display properties
            // such as color, graphic type and clipping.
            List<MontageLine> lines = this.FindLines(montage, montageLineIDs);
            foreach (MontageLine line in lines)
            {
                line.ArgbColor = argbColor;
            }

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesGraphicType(Guid montageId, List<int> montageLineIDs,
            GraphicLineType graphicLineType)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> lines = this.FindLines(montage, montageLineIDs);
            foreach (MontageLine line in lines)
            {
                line.GraphicLineType = graphicLineType;
            }

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        public List<MontageLine> ModifyMontageLinesClippingType(Guid montageId, List<int> montageLineIDs,
            ClippingType clippingTypeType)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> lines = this.FindLines(montage, montageLineIDs);
            foreach (MontageLine line in lines)
            {
                line.ClippingType = clippingTypeType;
            }

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        /// <summary>
        /// Swaps the two electrode IDs of each found line, so (a, b) becomes (b, a) and calling it
        /// twice restores the original. Reconnect then rebinds the montage with the swapped pair.
        /// </summary>
        public List<MontageLine> InvertMontageLines(Guid montageId, List<int> montageLineIDs)
        {
            Montage montage = this.montageCache.Find(m => m.ID == montageId);

            List<MontageLine> lines = this.FindLines(montage, montageLineIDs);
            foreach (MontageLine line in lines)
            {
                line.InvNotInvElectrodeIDs = new Tuple<long, long>(
                    line.InvNotInvElectrodeIDs.Item2,
                    line.InvNotInvElectrodeIDs.Item1);
            }

            montage.Reconnect();

            montage.EntityStatus = EntityStatus.Modified;

            return lines;
        }

        /// <summary>
        /// lineIndexes are line IDs, which equal list positions after renumbering. Null or empty
        /// input throws, as does a list whose count equals the line count, so a montage always
        /// keeps at least one line. An unknown montageId makes montage null.
        /// </summary>
        public Montage DeleteLines(Guid montageId, List<int> lineIndexes)
        {
            if (lineIndexes == null)
                throw new ArgumentNullException("lineIndexes");

            if (lineIndexes.Count == 0)
                throw new InvalidOperationException("can't remove 0 montage lines");

            Montage montage = this.montageCache.Find(m => m.ID == montageId);
            if (montage.MontageLines.Count == lineIndexes.Count)
                throw new InvalidOperationException("can't remove all montage lines");

            this.DeleteLines(montage, lineIndexes);

            // Closes the gaps left by the removed lines so the IDs are again 0..n-1.
            this.ReassignMontageLineIDs(montage);

            montage.EntityStatus = EntityStatus.Modified;

            return montage;
        }

        public Montage MoveLines(Guid montageId, List<int> lineIndexes, int targetIndex)
        {
            if (lineIndexes == null)
                throw new ArgumentNullException("lineIndexes");

            if (lineIndexes.Count == 0)
                throw new InvalidOperationException("can't move 0 montage lines");

            // Sorting keeps the moved lines in their original relative order, because each one's
            // temporary ID is assigned by its position in this list.
            lineIndexes.Sort();

            Montage montage = this.montageCache.Find(m => m.ID == montageId);
            if (montage.MontageLines.Count == lineIndexes.Count)
                return montage;

            int targetGroupIndex = 0;
            if (targetIndex > 0)
            {
                targetGroupIndex = montage.MontageLines.Find(l => l.ID == targetIndex - 1).GroupIndex;
            }

            // The lines at or after the target that are not moving get IDs from 100000 up, keeping
            // their order and placing them after everything else.
            MontageLine[] montageLinesToMove = montage.MontageLines
                .Where(l => l.ID >= targetIndex && !lineIndexes.Contains((int)l.ID))
                .OrderBy(l => l.ID)
                .ToArray();
            
            for (int i = 0; i < montageLinesToMove.Length; i++)
            {
                montageLinesToMove[i].ID = 100000 + i;
            }

            // The moved lines get IDs Count+i, above every line left before the target and below
            // the 100000 range, so they land between the two sets after sorting.
            for(int i = 0; i < lineIndexes.Count; ++i)
            {
                MontageLine line = montage.MontageLines.Find(l => l.ID == lineIndexes[i]);
                line.ID = montage.MontageLines.Count + i;
                line.GroupIndex = targetGroupIndex;
            }

            montage.MontageLines.Sort((l1, l2) => l1.ID.CompareTo(l2.ID));

            this.ReassignMontageLineIDs(montage);

            // A move can empty a group. Empty groups are collected by name first, so removing one
            // does not disturb the loop over indices.
            List<String> groupsToRemove = new List<String>();
            for (int i = 0; i < montage.GroupNames.Count; ++i)
            {
                if (montage.MontageLines.FindAll(l => l.GroupIndex == i).Count == 0)
                {
                    groupsToRemove.Add(montage.GroupNames[i]);
                }
            }

            foreach (String name in groupsToRemove)
            {
                // The index is looked up again for each name because earlier removals shift later
                // positions; the lines above it are shifted down to match.
                int index = montage.GroupNames.IndexOf(name);
                foreach (MontageLine montageLine in montage.MontageLines.FindAll(l => l.GroupIndex > index))
                {
                    montageLine.GroupIndex--;
                }
                montage.GroupNames.Remove(name);
            }

            montage.EntityStatus = EntityStatus.Modified;

            return montage;
        }

        /// <summary>
        /// Pastes clones of the given lines into a montage, capped at 128 lines for an archived
        /// montage of an ERD file and at 1024 otherwise. With no selection the lines are appended
        /// to the last group. With a selection they are inserted at the first selected line's
        /// position, in its group, and the selected lines are then deleted, so the paste replaces
        /// them.
        /// </summary>
        public Montage PasteLines(Guid montageId, List<MontageLine> linesToPaste, List<int> currentSelectedLineIndexes)
        {
            if (linesToPaste == null)
                throw new ArgumentNullException("selectedLinesIndexes");

            if (linesToPaste.Count == 0)
                throw new InvalidOperationException("can't paste 0 montage lines");

            // Pasted lines keep their original relative order by ID.
            linesToPaste = linesToPaste.OrderBy(l => l.ID).ToList();

            Montage montage = this.montageCache.Find(m => m.ID == montageId);
            
            int maxMontageLinesCount;
            if (montage.MontageType == MontageType.Archived)
            {
                maxMontageLinesCount = this.multiExamUnitOfWork.MultiExamInfoTrace.EegFileType == EegFileType.ErdEegFile
                    ? 128
                    : 1024;
            }
            else
            {
                maxMontageLinesCount = 1024;
            }

            if (currentSelectedLineIndexes == null || currentSelectedLineIndexes.Count == 0)
            {
                int groupIndex = montage.GroupNames.Count - 1; // last group
                foreach (var selectedMontageLine in linesToPaste)
                {
                    // The cap is checked before each line is added. With 1022 lines and 5 to
                    // paste, only 2 are added.
                    if (montage.MontageLines.Count == maxMontageLinesCount)
                        break;

                    if (selectedMontageLine != null)
                    {
                        // Cloning leaves the source lines untouched, so the same set can be pasted
                        // again. Lines linked to a master take this montage's master values rather
                        // than the ones they were copied with.
                        MontageLine newMontageLine = (MontageLine)selectedMontageLine.Clone();

                        if (newMontageLine.IsLinkedToMasterGain)
                            newMontageLine.Gain = montage.MasterGain;

                        if (newMontageLine.IsLinkedToMasterHighPass)
                            newMontageLine.HighPassCutoffFrequency = montage.MasterHighPass;

                        if (newMontageLine.IsLinkedToMasterLowPass)
                            newMontageLine.LowPassCutoffFrequency = montage.MasterLowPass;

                        newMontageLine.GroupIndex = groupIndex;
                        montage.MontageLines.Add(newMontageLine);
                    }
                }
            }
            else
            {
                // The first element of the selection, not necessarily its lowest ID, sets both the
                // insertion point and the group.
                MontageLine firstSelectedLine = montage.MontageLines.Find(l => l.ID == currentSelectedLineIndexes.First());
                int groupIndex = firstSelectedLine.GroupIndex;
                int indexToPaste = (int)firstSelectedLine.ID;

                // The selected lines and the caller's list are shifted by 10000, so the newly
                // inserted lines, whose IDs start at indexToPaste, cannot be mistaken for them
                // when DeleteLines looks lines up by ID.
                for (int i = 0; i < currentSelectedLineIndexes.Count; i++)
                {
                    var line = montage.MontageLines.Find(l => l.ID == currentSelectedLineIndexes[i]);
                    line.ID += 10000;
                    currentSelectedLineIndexes[i] += 10000;
                }

                foreach (var selectedMontageLine in linesToPaste)
                {
                    if (montage.MontageLines.Count == maxMontageLinesCount)
                        break;

                    if (selectedMontageLine != null)
                    {
                        MontageLine newMontageLine = (MontageLine)selectedMontageLine.Clone();

                        if (newMontageLine.IsLinkedToMasterGain)
                            newMontageLine.Gain = montage.MasterGain;

                        if (newMontageLine.IsLinkedToMasterHighPass)
                            newMontageLine.HighPassCutoffFrequency = montage.MasterHighPass;

                        if (newMontageLine.IsLinkedToMasterLowPass)
                            newMontageLine.LowPassCutoffFrequency = montage.MasterLowPass;

                        newMontageLine.GroupIndex = groupIndex;
                        newMontageLine.ID = indexToPaste;

                        montage.MontageLines.Insert(indexToPaste, newMontageLine);
                        indexToPaste++;
                    }
                }

                // Removes the replaced lines; a group they leave empty is removed as well.
                this.DeleteLines(montage, currentSelectedLineIndexes);
            }

            this.ReassignMontageLineIDs(montage);

            montage.EntityStatus = EntityStatus.Modified;

            // Reconnect runs only after the IDs are renumbered, so the montage is rebound in its
            // final line order.
            montage.Reconnect();

            return montage;
        }

        /// <summary>
        /// Unknown IDs are skipped. A group whose lines are all being deleted loses its name, and
        /// the lines in higher groups move down one index. For example, if all three lines of group
        /// 2 are deleted, group 2 is removed and group 3 becomes 2.
        /// </summary>
        private void DeleteLines(Montage montage, List<int> lineIndexes)
        {
            List<MontageLine> linesToDelete = new List<MontageLine>();

            foreach (int index in lineIndexes)
            {
                MontageLine line = montage.MontageLines.Find(l => l.ID == index);
                if (line != null)
                    linesToDelete.Add(line);
            }

            // Ordering by descending ID makes GroupBy yield groups in the order of their highest
            // lines. When groups run in ascending ID order, the higher group indices are therefore
            // removed first, and the keys still to be processed are not shifted by the decrements.
            var linesGroupedByGroupIndex = linesToDelete
                .OrderByDescending(l => l.ID)
                .GroupBy(l => l.GroupIndex);

            foreach (var item in linesGroupedByGroupIndex)
            {
                // This compares against the lines still present, which is why the lines are
                // removed only after this loop.
                if (montage.MontageLines.FindAll(l => l.GroupIndex == item.Key).Count == item.Count())
                {
                    montage.GroupNames.RemoveAt(item.Key);
                    foreach (MontageLine line in montage.MontageLines.FindAll(l => l.GroupIndex > item.Key))
                    {
                        line.GroupIndex--;
                    }
                }
            }

            foreach (var line in linesToDelete)
            {
                montage.MontageLines.Remove(line);
            }
        }

        /// <summary>
        /// Makes each ID equal to its list position. FindLines, MoveLines, PasteLines and
        /// DeleteLines all depend on this when they treat IDs as indexes.
        /// </summary>
        private void ReassignMontageLineIDs(Montage montage)
        {
            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                montage.MontageLines[i].ID = i;
            }
        }

        /// <summary>
        /// OrderNumber is set on the repository instances, counting from 0 within each source,
        /// before they are cloned. Raw contributes the single montage from the
        /// all-recorded-electrodes repository.
        /// </summary>
        private List<Montage> GetClonedMontages(bool getAsRecorded, bool getArchived, bool getLocal, bool getCentral, bool getRaw)
        {
            List<Montage> montages = new List<Montage>();

            if (getAsRecorded)
            {
                List<Montage> asRecordedMontages = this.multiExamUnitOfWork.AsRecordedMontageRepository.GetAll();

                int counter = 0;
                foreach (Montage montage in asRecordedMontages)
                {
                    montage.OrderNumber = counter++;
                }

                montages.AddRange(asRecordedMontages);
            }

            if (getArchived)
            {
                List<Montage> archivedMontages = this.multiExamUnitOfWork.ArchivedMontageRepository.GetAll();

                int counter = 0;
                foreach (Montage montage in archivedMontages)
                {
                    montage.OrderNumber = counter++;
                }

                montages.AddRange(archivedMontages);
            }

            if (getLocal)
            {
                List<Montage> localMontages = this.externalMontageUnitOfWork.ExternalMontageRepository.GetAll();

                int counter = 0;
                foreach (Montage montage in localMontages)
                {
                    montage.OrderNumber = counter++;
                }

                montages.AddRange(localMontages);
            }

            if (getRaw)
            {
                montages.Add(this.multiExamUnitOfWork.AllRecordedElectrodesMontageRepository.Get());
            }

            List<Montage> montagesClone = new List<Montage>();
            foreach (Montage montage in montages)
            {
                // Each montage is cloned and connected separately, so one failure is logged and
                // skipped without stopping the rest from loading.
                try 
                {
                    Montage montageClone = (Montage) montage.Clone();

                    montageClone.Connect(this.connect);

                    montagesClone.Add(montageClone);
                }
                catch (Exception exception)
                {
                    log.WarnFormat("Error cloning Montage {0}, error {1}", montage.Name, exception.Message);

                    // Only persisted System montages are remembered, because only they are subject
                    // to the external-repository cleanup in SaveAllMontages.
                    if (montage.MontageType == MontageType.System && !montage.IsTransient())
                        this.unloadedMontageIds.Add((Guid)montage.ID);
                }
            }

            return montagesClone;
        }

        /// <summary>
        /// Gets the original montage from the montage repository
        /// </summary>
        /// <param name="montage"></param>
        /// <returns></returns>
        private Montage GetOriginal(Montage montage)
        {
            // Types not listed in the switch leave original null. Raw ignores the ID and returns
            // the single all-recorded-electrodes montage.
            Montage original = null;

            switch (montage.MontageType)
            {
                case MontageType.Archived:
                    original = this.multiExamUnitOfWork.ArchivedMontageRepository.GetByID((Guid)montage.ID);
                    break;
                case MontageType.System:

                    // System montages are read through a new unit of work on montagePath rather
                    // than through externalMontageUnitOfWork.
                    IExternalMontageUnitOfWork templatesUnitOfWork = new ExternalMontageUnitOfWork(this.montagePath);
                    original = templatesUnitOfWork.ExternalMontageRepository.GetByID((Guid)montage.ID);
                    break;
                case MontageType.Raw:
                    original = this.multiExamUnitOfWork.AllRecordedElectrodesMontageRepository.Get();
                    break;
                case MontageType.AsRecorded:
                    original = this.multiExamUnitOfWork.AsRecordedMontageRepository.GetByID((Guid)montage.ID);
                    break;
            }

            // Returns a clone, so the caller never holds the repository's own instance.
            if (original != null)
                return (Montage)original.Clone();
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when no stored montage has this ID. Otherwise the entry in the GetAll list
        /// is replaced and Update is called. IndexOf must find the same entry that GetByID
        /// returned; if it returns -1, the indexer throws.
        /// </summary>
        private void UpdateMontage(IRepository<Montage, Guid> repository, Montage montage)
        {
            Montage oldMontage = repository.GetByID((Guid)montage.ID);
            if (oldMontage != null)
            {
                List<Montage> montages = repository.GetAll();

                montages[montages.IndexOf(oldMontage)] = montage;
                repository.Update(montage);
            }
        }

        #endregion
    }
}
