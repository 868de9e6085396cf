using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Logica di interazione per BackstageOptionsView.xaml
    /// </summary>
    public partial class BackstageOptionsView : System.Windows.Controls.UserControl
    {
        public BackstageOptionsView()
        {
            InitializeComponent();
        }
    }
}
