/*
 * Size and window-state values a dialog view model reports; internal, since no access modifier is
 * given.
 */
namespace Zendeza.Controls.FileInformation.ViewModel {
	interface IDialogOption {

        #region Public Properties

        bool IsMaximized { get; }

        bool CanResize { get; }

        double Width { get; }

        double Height { get; }

        #endregion

    }
}
