/*
 * Shares one brain image across all EEG data contexts. Get reads the first context's image, and
 * Set pushes a Modified or Deleted image to every context through ModifyContext, then lists all
 * contexts as changed.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Entities;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiBrainImageManager : IMultiEntityManager<BrainImage, IEegDataContext>
    {
        private MultiEegContext eegFileContextList;
        public MultiBrainImageManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public BrainImage Get()
        {
            return eegFileContextList.EegDataContexts.First().BrainImage;
        }

        /// <summary>
        /// Returns true only for Modified or Deleted. Null, New, Unchanged and any other status
        /// leave the contexts untouched and return false.
        /// </summary>
        public bool Set(BrainImage brainImage, List<IEegDataContext> changedDataContexts)
        {
            if (brainImage == null) return false;

            bool modified = false;
            switch (brainImage.EntityStatus)
            {
                case EntityStatus.Modified:
                    ModifyContext(brainImage, changedDataContexts);
                    modified = true;
                    break;

                case EntityStatus.Deleted:
                    ModifyContext(null, changedDataContexts);
                    modified = true;
                    break;
            }

            return modified;
        }

        private void ModifyContext(BrainImage image, List<IEegDataContext> changedDataContexts)
        {
            foreach (var eff in eegFileContextList.EegDataContexts)
            {
                // A deletion keeps the existing image object and only sets the first three entries
                // of its ImageData to zero. Each context therefore needs a non-null BrainImage
                // whose ImageData has at least three entries.
                if (image == null)
                {
                    eff.BrainImage.ImageData[0] = 0;
                    eff.BrainImage.ImageData[1] = 0;
                    eff.BrainImage.ImageData[2] = 0;
                }
                else
                {
                    eff.BrainImage = image;
                }
            }
            changedDataContexts.AddRange(eegFileContextList.EegDataContexts);
        }
    }
}
