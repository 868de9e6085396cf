/*
 * Reads and updates the brain image through the repository of a shared multi-exam EEG unit of
 * work, and reports whether it is read-only or settable. ModifyBrainImage only hands the image to
 * the repository's Update and never commits, so saving it relies on a Commit made elsewhere on the
 * same unit of work.
 */
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;

namespace Zendeza.EegReviewX.Services.Services
{
    public class BrainImageService
    {
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;

        public BrainImageService(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
        }

#region Get Brain Image
        public BrainImage GetImage()
        {
            return multiExamUnitOfWork.BrainImageRepository.Get();
        }
        #endregion

        #region Modify Brain Image
        public void ModifyBrainImage(BrainImage brainImage)
        {
            multiExamUnitOfWork.BrainImageRepository.Update(brainImage);
        }
        #endregion

        #region Check if Brain Image is Read Only
        public bool IsReadOnly()
        {
            return multiExamUnitOfWork.BrainImageRepository.IsReadOnly;
        }
        #endregion

        #region Check if Brain Image Is Settable
        /// <summary>
        /// Settability comes from the unit of work's IsHeader4File check, not from the repository's
        /// IsReadOnly flag.
        /// </summary>
        public bool IsBrainImageSettable()
        {
            return multiExamUnitOfWork.IsHeader4File();
        }
        #endregion
    }
}
