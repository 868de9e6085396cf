/*
 * Backs a fixed-size dialog for editing MapFrequencySettings. The constructor loads the stored
 * settings into Settings and builds localized Cancel and OK commands. The view edits Settings
 * through bindings, and only OK writes it back through the settings service. OK is enabled only
 * while enableCommit is true, which the view switches through CommandEnableCommit. Restore
 * defaults swaps in a default settings object without saving it, so Cancel after a restore leaves
 * the stored settings untouched.
 */
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Map.ViewModel
{
    public sealed class MapFrequencyBandSetupViewModel : ViewModelBase, IDialogOption
    {
        #region private field

        private DelegateCommand<bool> commandEnableCommit;
        private DelegateCommand commandRestoreDefaultValues;

        #endregion

        #region private frequency band setup
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        #endregion

        #region private field

        /// <summary>
        /// Whether OK may run. It starts true, and only CommandEnableCommit changes it later.
        /// </summary>
        private bool enableCommit = true;

        #endregion

        #region IDialogOption

        public UICommand CommandCancel { get; private set; }

        public UICommand CommandOk { get; private set; }

        public WindowState WindowState
        {
            get { return WindowState.Normal; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }

        public SizeToContent SizeToContent
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public double Width
        {
            get
            {
                return default(double);
            }
        }

        public double Height
        {
            get
            {
                return default(double);
            }
        }

        #endregion

        #region map frequency band		20150807
        public DelegateCommand<bool> CommandEnableCommit
        {
            get
            {
                if (commandEnableCommit == null)
                    commandEnableCommit = new DelegateCommand<bool>(value =>
                    {
                        // The OK command is built with command-manager requery enabled, so its
                        // enabled state follows this flag without an explicit refresh.
                        this.enableCommit = value;
                    });
                return commandEnableCommit;
            }
        }

        public MapFrequencySettings Settings
        {
            get { return GetProperty(() => Settings); }
            set { SetProperty(() => Settings, value); }
        }
        public DelegateCommand CommandRestoreDefaultValues
        {
            get
            {
                if (commandRestoreDefaultValues == null)
                    commandRestoreDefaultValues = new DelegateCommand(() =>
                    {
                        // Replaces the whole Settings object, so bindings pick up every default
                        // value at once. Nothing is stored until OK runs.
                        Settings = settingsService.GetDefaultSetting<MapFrequencySettings>();
                    });
                return commandRestoreDefaultValues;
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MapFrequencyBandSetupViewModel"/> class.
        /// </summary>
        public MapFrequencyBandSetupViewModel()
        {
            this.Settings = settingsService.GetSetting<MapFrequencySettings>();
            this.enableCommit = true;

            var resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

            // No command is attached, so Cancel runs nothing and any edits to Settings are
            // dropped.
            this.CommandCancel = new UICommand(MessageResult.Cancel, resMgr.GetString("StrCancel"), (ICommand<CancelEventArgs>)null, false, false, null, true, Dock.Right );

            this.CommandOk = new UICommand(MessageResult.OK, resMgr.GetString("StrOk"), new DelegateCommand(ExecuteCommandOk, CanExecuteCommandOk, true), false, false, null, true, Dock.Right);
        }
        #endregion

        /// <summary>
        /// Saves the Settings object as the bindings have edited it, whether it came from the
        /// stored settings or from restored defaults.
        /// </summary>
        private void ExecuteCommandOk()
        {
            // map frequency band
            this.settingsService.SetSetting(Settings);
        }

        private bool CanExecuteCommandOk()
        {
            return this.enableCommit;
        }
    }
}
