using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zendeza.Controls.EventManagement.ViewModel;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.EventManagement.View
{
    /// <summary>
    /// Events panel of the EEG window, bound to EventViewModel: a double click goes to the event, Delete removes
    /// the selected events the definitions allow to delete.
    /// </summary>
    public partial class EventView : UserControl
    {
        public EventView()
        {
            InitializeComponent();
        }

        private void GridEvents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is EventViewModel vm && gridEvents.SelectedItem is EventMarker marker)
            {
                vm.CommandSelectedEvent.Execute(marker.ID);
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is EventViewModel vm)
            {
                var ids = gridEvents.SelectedItems.OfType<EventMarker>().Where(m => m.EventDefinition == null || m.EventDefinition.CanDelete).Select(m => m.ID).ToList();
                if (ids.Count > 0)
                {
                    vm.CommandMarkerDelete.Execute(ids);
                }
            }
        }
    }
}
