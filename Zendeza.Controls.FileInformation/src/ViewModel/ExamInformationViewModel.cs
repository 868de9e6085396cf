/*
 * Supplies the settings for a fixed-size dialog through IDialogOption: it opens unmaximized at 650
 * by 700 and cannot be resized.
 */
namespace Zendeza.Controls.FileInformation.ViewModel {
    using DevExpress.Mvvm;
    #region usings


    #endregion usings

    public class ExamInformationViewModel : ViewModelBase, IDialogOption {
        #region Public Properties

        public bool IsMaximized => false;

        public bool CanResize => false;

        public double Width => 650;

        public double Height => 700;

        public UICommand CommandOk { get; private set; }

        public UICommand CommandCancel { get; private set; }

        /// <summary>
        /// Settable from outside, unlike the two commands, so whoever shows the dialog can record
        /// whether it was cancelled.
        /// </summary>
        public bool Canceled { get; set; }
        #endregion
        #region Constructors

        public ExamInformationViewModel() { }
        #endregion
    }
}
