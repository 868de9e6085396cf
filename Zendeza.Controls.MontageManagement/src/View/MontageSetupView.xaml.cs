using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.MontageManagement.ViewModel;

namespace Zendeza.Controls.MontageManagement.View
{
    /// <summary>
    /// Montage editor: hands the rows selected in the lines grid to the view model as indexes.
    /// </summary>
    public partial class MontageSetupView : UserControl
    {
        public MontageSetupView()
        {
            InitializeComponent();
        }

        private void GridMontageLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is MontageSetupViewModel vm)
            {
                vm.SelectedLineIndexes = gridMontageLines.SelectedItems.Cast<object>().Select(item => gridMontageLines.Items.IndexOf(item)).ToList();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
