/*
 * Repository over the video records held by a MultiEegContext. Add appends to the context's Videos
 * list and marks the entry New. Update and Remove change only its EntityStatus to Modified or
 * Deleted, so a removed video stays in the list. IsReadOnly is fixed at false, so the guards do
 * not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Eeg.Repositories
{
    public sealed class VideoRepository : IRepository<VideoInfo, Int64>
    {
        private MultiEegContext eegDataContext;

        public VideoRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public VideoInfo Add(VideoInfo t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Video (file is read-only)");

            eegDataContext.Videos.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;            
        }

        public List<VideoInfo> GetAll()
        {
            return eegDataContext.Videos;
        }

        public VideoInfo GetByID(Int64 ID)
        {
            // Returns null when no video has the given ID.
            return eegDataContext.Videos.Find(t => t.ID == ID);
        }

        public void Update(VideoInfo t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Video (file is read-only)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(VideoInfo t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Video (file is read-only)");

            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<VideoInfo> Find(Expression<Func<VideoInfo, bool>> filter)
        {
            // Compiles the expression on every call and filters in memory. The Where is deferred,
            // so results follow the list as it stands when they are enumerated.
            return eegDataContext.Videos.Where(filter.Compile());
        }
    }
}
