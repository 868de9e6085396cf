using Zendeza.Controls.Core.DataAverage;
using System.Windows.Controls;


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
}
