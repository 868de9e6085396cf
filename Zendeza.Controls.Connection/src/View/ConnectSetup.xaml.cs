/*
 * Code-behind that fills the jackbox grid with the fixed jackbox catalogue once the control has
 * loaded.
 */
using System.Windows;

namespace Zendeza.Controls.Connection.View;

public partial class ConnectSetup
{
    public ConnectSetup()
    {
        InitializeComponent();

        Loaded += new RoutedEventHandler(ConnectSetup_Loaded);
    }

    private void ConnectSetup_Loaded(object sender, RoutedEventArgs e)
    {
        gridJackBox.ItemsSource = Helpers.JackboxFactory.CreateJackboxList();
    }
}
