/*
 * Pushes the selections of two multi-select lists into the DataAverageViewModel set as DataContext
 * each time either selection changes.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Zendeza.Controls.ErpManager.ViewModel;


namespace Zendeza.Controls.ErpManager.View;

/// <summary>
/// Logica di interazione per DataAverageSetup.xaml
/// </summary>
public partial class DataAverageSetup : UserControl
{
    #region Construction

    public DataAverageSetup()
    {
        InitializeComponent();
    }


    #endregion Construction

    private void ListDigitalTriggers_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is DataAverageViewModel vm)
        {
            // Replaces the whole list with a new snapshot on every change, and items that are not
            // Tuple<string, int> are skipped.
            vm.SelectedDigitalTriggers = listDigitalTriggers.SelectedItems.OfType<Tuple<string, int>>().ToList();
        }
    }

    private void ListRejectionChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is DataAverageViewModel vm)
        {
            // Same snapshot approach; with any other DataContext the selection is not forwarded.
            vm.SelectedRejectionChannels = listRejectionChannels.SelectedItems.OfType<string>().ToList();
        }
    }
}
