/*
 * Review setup control: when the public Setting dependency property changes, its callback builds a
 * new LanrelorSettingViewModel around the new LanrelorSetting and stores it in a private
 * dependency property.
 */
using Zendeza.Lanrelor.Common;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Lanrelor
{
    /// <summary>
    /// Logica di interazione per LanrelorReviewSetup.xaml
    /// </summary>
    public partial class LanrelorReviewSetup : UserControl
    {
        public LanrelorSetting Setting
        {
            get { return (LanrelorSetting)GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }
        /// <summary>
        /// The callback fires only when the value differs from the previous one, starting from a
        /// null default; setting Setting back to null still builds a view model, passing null to
        /// its constructor.
        /// </summary>
        public static readonly DependencyProperty SettingProperty = DependencyProperty.Register(nameof(Setting), typeof(LanrelorSetting), typeof(LanrelorReviewSetup), new FrameworkPropertyMetadata(null, (d, e) =>
        {
            (d as LanrelorReviewSetup).LanrelorSettingViewModel = new LanrelorSettingViewModel(e.NewValue as LanrelorSetting);
        }));

        private LanrelorSettingViewModel LanrelorSettingViewModel
        {
            get { return (LanrelorSettingViewModel)GetValue(PrinterSettingViewModelProperty); }
            set { SetValue(PrinterSettingViewModelProperty, value); }
        }
        /// <summary>
        /// No default metadata is given, so this holds null until Setting is first assigned.
        /// </summary>
        private static readonly DependencyProperty PrinterSettingViewModelProperty = DependencyProperty.Register(nameof(LanrelorSettingViewModel), typeof(LanrelorSettingViewModel), typeof(LanrelorReviewSetup));


        public LanrelorReviewSetup()
        {
            InitializeComponent();            
        }
    }
}
