/*
 * Code-behind that only builds the XAML panel holding the comboDoctors box; it sets no DataContext
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.FileInformation.ViewModel;

namespace Zendeza.Controls.FileInformation
{
    /// <summary>
    /// Interaction logic for ExamInformation.xaml
    /// </summary>
    public partial class ExamInformation : UserControl
    {
        public ExamInformation()
        {
            InitializeComponent();
        }
    }
}
