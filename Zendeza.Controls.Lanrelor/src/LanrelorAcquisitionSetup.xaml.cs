/*
 * Acquisition setup control: a new LanrelorSetting assigned to the public Setting dependency
 * property is wrapped in a new LanrelorSettingViewModel, stored in a private dependency property,
 * so each change replaces the view model instead of updating it.
 */
using Zendeza.Lanrelor.Common;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Lanrelor
{
    /// <summary>
    /// Logica di interazione per LanrelorAcquisitionSetup.xaml
    /// </summary>
    public partial class LanrelorAcquisitionSetup : UserControl
    {
        public LanrelorSetting Setting
        {
            get { return (LanrelorSetting)GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }

        /// <summary>
        /// The default is null and the callback runs only on a change, so the view model stays
        /// unset until Setting is first assigned; clearing Setting passes null to the view-model
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty SettingProperty = DependencyProperty.Register(nameof(Setting), typeof(LanrelorSetting), typeof(LanrelorAcquisitionSetup), new FrameworkPropertyMetadata(null, (d, e) =>
        {
            (d as LanrelorAcquisitionSetup).LanrelorSettingViewModel = new LanrelorSettingViewModel(e.NewValue as LanrelorSetting);
        }));

        private LanrelorSettingViewModel LanrelorSettingViewModel
        {
            get { return (LanrelorSettingViewModel)GetValue(PrinterSettingViewModelProperty); }
            set { SetValue(PrinterSettingViewModelProperty, value); }
        }

        /// <summary>
        /// Registered under the name LanrelorSettingViewModel with no metadata, so its value is
        /// null until the Setting callback sets it.
        /// </summary>
        private static readonly DependencyProperty PrinterSettingViewModelProperty = DependencyProperty.Register(nameof(LanrelorSettingViewModel), typeof(LanrelorSettingViewModel), typeof(LanrelorAcquisitionSetup));

        public LanrelorAcquisitionSetup()
        {
            InitializeComponent();            
        }
    }
}
