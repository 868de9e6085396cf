/*
 * Code-behind for the system preferences view; it exposes a bindable IsBrainQuickLight flag and
 * copies each change of it into the OptionsSystemPreferencesViewModel held as the data context.
 */
using Zendeza.Controls.Settings.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Interaction logic for OptionsSystemPreferencesView.xaml
    /// </summary>
    public partial class OptionsSystemPreferencesView : UserControl
    {

        /// <summary>
        /// Defaults to false; each change of the value triggers the callback below.
        /// </summary>
        public static readonly DependencyProperty IsBrainQuickLightProperty =
            DependencyProperty.Register("IsBrainQuickLight", typeof(bool), typeof(OptionsSystemPreferencesView), new PropertyMetadata(false, IsBrainQuickLightPropertyChangedCallback));

        public OptionsSystemPreferencesView()
        {
            InitializeComponent();
        }

        public bool IsBrainQuickLight
        {
            get => (bool)GetValue(IsBrainQuickLightProperty);
            set => SetValue(IsBrainQuickLightProperty, value);
        }

        /// <summary>
        /// The view model is looked up from DataContext at the time of each change, not cached.
        /// </summary>
        private static void IsBrainQuickLightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (((OptionsSystemPreferencesView)d).DataContext as OptionsSystemPreferencesViewModel).IsBrainQuickLight = (bool)e.NewValue;
        }
    }
}
