/*
 * Code-behind for the preferences view; it adds a bindable IsBrainQuick flag on top of the XAML
 * content loaded in the constructor.
 */
using Zendeza.Controls.Settings.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Interaction logic for OptionsPreferencesView.xaml
    /// </summary>
    public partial class OptionsPreferencesView : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so IsBrainQuick can be bound or styled from XAML; it
        /// defaults to false, and the change callback runs whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty IsBrainQuickProperty =
           DependencyProperty.Register("IsBrainQuick", typeof(bool), typeof(OptionsPreferencesView), new PropertyMetadata(false, IsBrainQuickPropertyChangedCallback));

        public OptionsPreferencesView()
        {
            InitializeComponent();
        }

        public bool IsBrainQuick
        {
            get => (bool)GetValue(IsBrainQuickProperty);
            set => SetValue(IsBrainQuickProperty, value);
        }

        private static void IsBrainQuickPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
