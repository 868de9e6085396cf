/*
 * Loads the stored HFO statistics setting when the view model is created, exposes it for binding,
 * and offers OK and Cancel commands for a fixed-size, non-resizable dialog. The settings service
 * is resolved in a field initializer, so it is ready before the constructor body reads from it. OK
 * writes the bound setting object back to the same service and is enabled only while its
 * ProcessingList has entries. Cancel performs no action, so nothing is written back.
 */
namespace Zendeza.Controls.Hfo.ViewModel
{
    using System.Windows;

    using global::DevExpress.Mvvm;

    using global::Zendeza.Controls.Core.ViewModelContracts;
    using global::Zendeza.EegReviewX.Services;
    using global::Zendeza.Framework.Utility;
    using global::Zendeza.Services.Settings;
    using global::Zendeza.Services.Settings.Objects;

    /// <summary>
    /// The ViewModel to setup the Hfo statistics.
    /// </summary>
    public sealed class HfoStatisticsSetupViewModel : ViewModelBase, IDialogOption
    {
        /// <summary>
        /// Gets the value to request a Window State when showing the dialog.
        /// </summary>
        public WindowState WindowState => WindowState.Normal;

        /// <summary>
        /// Gets the value to request a <see cref="ResizeMode"/> when showing a window.
        /// </summary>
        public ResizeMode ResizeMode => ResizeMode.NoResize;

        /// <summary>
        /// Gets the value to request a <see cref="WindowStyle"/> when showing a window.
        /// </summary>
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

        /// <summary>
        /// Gets the value to request a <see cref="SizeToContent"/> when showing a window.
        /// </summary>
        public SizeToContent SizeToContent => SizeToContent.WidthAndHeight;

        /// <summary>
        /// Gets the value to request the width of the window when showing the window.
        /// </summary>
        public double Width => 0;

        /// <summary>
        /// Gets the value to request the height of the window when showing a window.
        /// </summary>
        public double Height => 0;

        /// <summary>
        /// Gets or sets the <see cref="EegHfoStatisticsSetting"/> object with the Hfo statistics information.
        /// </summary>
        public EegHfoStatisticsSetting HfoStatisticsSetting
        {
            // DevExpress ViewModelBase keeps the value in its own property store, so there is no
            // backing field.
            get => GetProperty(() => HfoStatisticsSetting);
            // SetProperty raises PropertyChanged only when the new value differs, and the bindings
            // to the setting object rely on that notification.
            set => SetProperty(() => HfoStatisticsSetting, value);
        }

        /// <summary>
        /// Gets the value with the Command Ok.
        /// </summary>
        public UICommand CommandOk { get; private set; }

        /// <summary>
        /// Gets the value with the Command Cancel.
        /// </summary>
        public UICommand CommandCancel { get; private set; }

        /// <summary>
        /// The <see cref="ISettingsService"/>.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HfoStatisticsSetupViewModel"/> class.
        /// </summary>
        /// <param name="serviceId">The Id of the EegService</param>
        public HfoStatisticsSetupViewModel(int serviceId)
        {
            IocServiceContainer.GetService<EegService>(serviceId);

            // This object is the one the dialog edits and the one the OK command later passes back
            // to the service.
            HfoStatisticsSetting = this.settingsService.GetEegHfoStatisticsSetting();

            // DelegateCommand asks the second lambda whether OK can run, so with 0 processing
            // entries OK stays disabled, and with 1 or more it becomes enabled.
            this.CommandOk = new UICommand()
            {
                Caption = "OK",
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand(() =>
                {
                    // Saving happens only here, which makes OK the only path that writes the
                    // dialog's edits back to the settings service.
                    this.settingsService.SetEegHfoStatisticsSetting(this.HfoStatisticsSetting);
                }, () => HfoStatisticsSetting.ProcessingList.Count > 0),
            };

            // The command's action is empty, so choosing Cancel never calls
            // SetEegHfoStatisticsSetting.
            this.CommandCancel = new UICommand()
            {
                Caption = "Cancel",
                IsCancel = true,
                IsDefault = false,
                Command = new DelegateCommand(() =>
                {
                }),
            };
        }
    }
}
