using DevExpress.Mvvm;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Controls.ReactionAnalyser.ViewModel
{
    /// <summary>
    /// Dialog model of the reaction analyser setup: the view edits a copy of the stored settings,
    /// CommitChanges stores it and the restore command puts the default settings in its place.
    /// </summary>
    public class ReactionAnalyserSetupDialogModel : ViewModelBase
    {
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        private readonly int serviceId;

        public ReactionAnalyserSetupDialogModel(int serviceId)
        {
            this.serviceId = serviceId;
            Settings = settingsService.GetSetting<ReactionAnalyserSettings>();
            CommandRestoreDefaultValues = new DelegateCommand(() => Settings = settingsService.GetDefaultSetting<ReactionAnalyserSettings>());
        }

        public ReactionAnalyserSettings Settings
        {
            get { return GetProperty(() => Settings); }
            set { SetProperty(() => Settings, value); }
        }

        public DelegateCommand CommandRestoreDefaultValues { get; private set; }

        public void CommitChanges()
        {
            settingsService.SetSetting(Settings);
        }
    }
}
