using System;
using DevExpress.Mvvm;

namespace Zendeza.EegReviewX.DialogModel
{
    /// <summary>
    /// The page start chosen in the Go To Time dialog, inside the recording.
    /// </summary>
    public sealed class GoToTimeDialogModel : ViewModelBase
    {
        /// <summary>
        /// How the time is entered, as given by the command that opens the dialog.
        /// </summary>
        public int Mode
        {
            get { return GetProperty(() => Mode); }
            set { SetProperty(() => Mode, value); }
        }

        public DateTime RecordingBegin
        {
            get { return GetProperty(() => RecordingBegin); }
            set { SetProperty(() => RecordingBegin, value); }
        }

        public DateTime RecordingEnd
        {
            get { return GetProperty(() => RecordingEnd); }
            set { SetProperty(() => RecordingEnd, value); }
        }

        public TimeSpan PageLength
        {
            get { return GetProperty(() => PageLength); }
            set { SetProperty(() => PageLength, value); }
        }

        /// <summary>
        /// The new page start.
        /// </summary>
        public DateTime Position
        {
            get { return GetProperty(() => Position); }
            set { SetProperty(() => Position, value); }
        }
    }
}
