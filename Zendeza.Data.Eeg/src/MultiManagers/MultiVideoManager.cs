/*
 * Presents the videos of every EEG data context in a MultiEegContext as one list and tracks which
 * contexts a video change touches. GetAll gathers, renumbers, sorts and trims the videos. The
 * private helpers find a video's context by ID or by its Begin time through the extension methods.
 * They add each touched context to the caller's list only if it is not already there, so that list
 * ends up holding each context to save once.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Eeg.ExtensionMethods;
using Zendeza.Domain;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Eeg.MultiManagers;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiVideoManager : IMultiEntityArrayManager<VideoInfo, IEegDataContext>
    {
        MultiEegContext eegFileContextList;
        /// <summary>
        /// This counter backs GetNewID and persists for the manager's life. IDs therefore start at
        /// 1, and each later GetAll call hands out new, higher IDs instead of reusing earlier ones.
        /// </summary>
        int lastSessionID;

        public MultiVideoManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public List<VideoInfo> GetAll()
        {
            List<VideoInfo> videos = new List<VideoInfo>();

            foreach (var eegFileContext in eegFileContextList.EegDataContexts)
            {
                videos.AddRange(eegFileContext.Videos);
            }

            foreach (var v in videos)
            {
                v.ID = GetNewID();
            }

            // Ordina la lista presupponendo che l'ordine nelle X4 sia per data crescente
            videos = videos.OrderBy(v => v.Begin).ToList();
            
            // Accorcia i video se si sovrappongono.
            for (int i = 0; i < videos.Count - 1; i++)
            {
                // Only neighbours in Begin order are compared. For example, with A from 10:00 to
                // 10:30 and B starting at 10:20, A's Duration becomes 20 minutes, so A ends where
                // B begins.
                if (videos[i].End > videos[i + 1].Begin)
                {
                    videos[i].Duration = videos[i + 1].Begin - videos[i].Begin;
                }
            }
            return videos;
        }

        public bool SetAll(List<VideoInfo> videos, List<IEegDataContext> changedEegFileContext4s)
        {
            return false;
        }
        void DeleteVideo(VideoInfo video, List<IEegDataContext> changedEegFileContext4s)
        {
            var eegFileContext4 = eegFileContextList.GetEegFileContextByVideoID(video.ID);
            if (!changedEegFileContext4s.Contains(eegFileContext4))
            {
                changedEegFileContext4s.Add(eegFileContext4);
            }
        }

        void AddVideo(VideoInfo video, List<IEegDataContext> changedEegFileContext4s)
        {
            var eegFileContext4 = eegFileContextList.GetEegFileContextByDateTime(video.Begin);
            eegFileContext4.Videos.Add(video);
            if (!changedEegFileContext4s.Contains(eegFileContext4))
            {
                changedEegFileContext4s.Add(eegFileContext4);
            }
        }

        void ModifyVideo(VideoInfo video, List<IEegDataContext> changedEegFileContext4s)
        {
            var originalEegFileContext4 = eegFileContextList.GetEegFileContextByVideoID(video.ID);
            if (!changedEegFileContext4s.Contains(originalEegFileContext4))
            {
                changedEegFileContext4s.Add(originalEegFileContext4);
            }

            var destinationEegFileContext4 = eegFileContextList.GetEegFileContextByDateTime(video.Begin);
            // se non devo spostare la videoInfo, esco
            if (originalEegFileContext4 == destinationEegFileContext4)
            {
                return;
            }

            // aggiungo la nuova a destinationEegFileContext4
            // tolgo la vecchia a originalEegFileContext4
            video.EntityStatus = EntityStatus.Deleted;
            var newVideoInfo = new VideoInfo(video) { ID = video.ID, EntityStatus = EntityStatus.New };
            destinationEegFileContext4.Videos.Add(newVideoInfo);
            if (!changedEegFileContext4s.Contains(destinationEegFileContext4))
            {
                changedEegFileContext4s.Add(destinationEegFileContext4);
            }

        }

        private long GetNewID()
        {
            return ++lastSessionID;
        }
    }
}
