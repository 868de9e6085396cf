/*
 * Single-item repository for the recording's brain image; Update marks the image for the next
 * MultiEegContext.SaveChanges and stores it in the context.
 */
using System;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Core.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public class BrainImageRepository : ISingleRepository<BrainImage>
    {
        private MultiEegContext eegDataContext;

        public BrainImageRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        public BrainImage Get()
        {
            return eegDataContext.BrainImage;
        }

        public bool IsReadOnly => eegDataContext.IsReadOnly;

        public void Update(BrainImage t)
        {
            // A null image is ignored before the read-only check, so passing null never throws.
            if (t == null)
            {
                return;
            }

            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot modify brain image (file is read-only)");
            }

            // An image whose first three bytes are all zero is flagged Deleted, and any other
            // image is flagged Modified. ImageData must hold at least three bytes: one starting 0,
            // 0, 0 is deleted, and one starting 0, 0, 5 is modified.
            if (t.ImageData[0] == 0
                && t.ImageData[1] == 0
                && t.ImageData[2] == 0)
            {
                t.EntityStatus = EntityStatus.Deleted;
            }
            else
            {
                t.EntityStatus = EntityStatus.Modified;
            }

            eegDataContext.BrainImage = t;
        }
    }
}
