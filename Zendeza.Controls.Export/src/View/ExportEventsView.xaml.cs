/*
 * Code-behind for the events export control. It fills the sort and file-type combo boxes from
 * their enums and copies the list's selection into the view model whenever that selection changes.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Zendeza.Controls.Export.ViewModel;
using Zendeza.Services.Dto.Types;

namespace Zendeza.Controls.Export.View
{
    public partial class ExportEventsView : UserControl
    {
        public ExportEventsView()
        {
            InitializeComponent();
            comboSort.ItemsSource = Enum.GetValues(typeof(ExportSortModes));
            comboFileType.ItemsSource = Enum.GetValues(typeof(ExportFileTypes));
        }

        private void ListDefinitions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is ExportEventsViewModel vm)
            {
                // Items that are not Guid/string tuples are dropped. A fresh list replaces the
                // property on each change, and nothing happens when DataContext is some other
                // type.
                vm.SelectedMarkerDefinitions = listDefinitions.SelectedItems.OfType<Tuple<Guid, string>>().ToList();
            }
        }
    }
}
