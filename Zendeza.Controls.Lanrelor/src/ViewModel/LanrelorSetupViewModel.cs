/*
 * Backs a settings dialog for LanrelorSetting. The constructor reads the current setting from the
 * settings service so the dialog can bind to it, and the OK command stores it back and then
 * broadcasts LanrelorSettingChangedMessage. The user cannot resize the window, and with
 * SizeToContent set to WidthAndHeight it takes its size from its content.
 */
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Framework.Utility;
using Zendeza.Lanrelor.Common;
using Zendeza.Services.Settings;
using System.Windows;

namespace Zendeza.Controls.Lanrelor.ViewModel
{
    public class LanrelorSetupViewModel : ViewModelBase, IDialogOption
    {
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();


        public WindowState WindowState { get => WindowState.Normal; }
        public ResizeMode ResizeMode { get => ResizeMode.NoResize; }
        public WindowStyle WindowStyle { get => WindowStyle.SingleBorderWindow; }
        public SizeToContent SizeToContent { get => SizeToContent.WidthAndHeight; }
        public double Width { get => 0.0d; }
        public double Height { get => 0.0d; }

        public LanrelorSetting LanrelorSetting 
        {
            get => GetProperty(() => LanrelorSetting);
            set => SetProperty(() => LanrelorSetting, value);
        }

        public UICommand CommandOk { get; private set; }

        public LanrelorSetupViewModel()
        {
            LanrelorSetting = settingsService.GetSetting<LanrelorSetting>();

            CommandOk = new DevExpress.Mvvm.UICommand()
            {
                Caption = "OK",
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand(() =>
                    { 
                        // The setting is stored before the message goes out, so a listener that
                        // reloads it on the message, as LanrelorViewModel does, reads the new
                        // values.
                        settingsService.SetSetting<LanrelorSetting>(LanrelorSetting);
                        Messenger.Default.Send(new LanrelorSettingChangedMessage());
                    })
            };
        }
    }
}
