/*
 * Holds a password prompt's state: the password to match is fixed at construction and never
 * changes, and each change to Password re-raises CanExecuteChanged on the OK command so the dialog
 * re-checks whether OK is enabled. The two UICommands carry the MessageResult ids that a
 * DevExpress dialog returns.
 */
using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// Password prompt: OK can be chosen only while the typed password equals the one to compare with.
    /// </summary>
    public class GenericPasswordViewModel : ViewModelBase
    {
        private readonly string passwordCompare;

        public GenericPasswordViewModel(object parentViewModel, string passwordCompare)
        {
            this.passwordCompare = passwordCompare;
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
            CommandOk = new UICommand
            {
                Id = MessageResult.OK,
                Caption = "OK",
                IsDefault = true,
                Command = new DelegateCommand(() => { }, () => Password == this.passwordCompare)
            };
            CommandCancel = new UICommand
            {
                Id = MessageResult.Cancel,
                Caption = "Cancel",
                IsCancel = true,
            };
        }

        public string Password
        {
            get => GetProperty(() => Password);
            set => SetProperty(() => Password, value, () => (CommandOk.Command as DelegateCommand)?.RaiseCanExecuteChanged());
        }

        public UICommand CommandOk { get; }
        public UICommand CommandCancel { get; }
    }
}
