/*
 * Keeps the passed file view model as DataContext, which the confirm handler casts back to set
 * Canceled false before closing the enclosing window; cancel just closes.
 */
using Zendeza.Controls.FileInformation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.FileInformation
{
    /// <summary>
    /// Interaction logic for FileInformationContainer.xaml
    /// </summary>
    public partial class FileInformationContainer : UserControl
    {
        public FileInformationContainer(FileInformationViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;

        }

        private void SimpleButton_Click(object sender, RoutedEventArgs e)
        {

            ((FileInformationViewModel)DataContext).Canceled = false;
            Window.GetWindow(this).Close();
        }

        private void SimpleButton_Click_1(object sender, RoutedEventArgs e)
        {
            // Needs an enclosing Window; GetWindow returns null when there is none.
            Window.GetWindow(this).Close();
        }
    }
}
