/*
 * Code-behind for the EEG preferences view, which only loads its XAML-defined content in the
 * constructor.
 */
using System.Windows.Controls;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Interaction logic for OptionsEegPreferencesView.xaml
    /// </summary>
    public partial class OptionsEegPreferencesView : UserControl
    {
        public OptionsEegPreferencesView()
        {
            InitializeComponent();
        }
    }
}
