/*
 * Keeps the passed exam view model as DataContext, which the confirm handler casts back to set
 * Canceled false before closing the enclosing window; cancel just closes.
 */
using Zendeza.Controls.FileInformation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.FileInformation
{
    /// <summary>
    /// Interaction logic for ExamInformationContainer.xaml
    /// </summary>
    public partial class ExamInformationContainer : UserControl
    {

        public ExamInformationContainer(ExamInformationViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;

        }

        private void SimpleButton_Click(object sender, RoutedEventArgs e)
        {
            ((ExamInformationViewModel)DataContext).Canceled = false;
            // Needs an enclosing Window; GetWindow returns null when there is none.
            Window.GetWindow(this).Close();
        }

        private void SimpleButton_Click_1(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }


}
