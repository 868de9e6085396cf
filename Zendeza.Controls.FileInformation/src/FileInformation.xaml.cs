/*
 * Code-behind that only builds the empty grid panel declared in XAML; it sets no DataContext of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.FileInformation.ViewModel;

namespace Zendeza.Controls.FileInformation
{
    /// <summary>
    /// Interaction logic for FileInformation.xaml
    /// </summary>
    public partial class FileInformation : UserControl
    {
        public FileInformation()
        {
            InitializeComponent();
        }
    }
}
