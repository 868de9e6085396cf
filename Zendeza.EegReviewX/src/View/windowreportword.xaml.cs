using System.Windows;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Interaction logic for WindowReportWord.xaml
    /// </summary>
    public partial class WindowReportWord
    {
        public WindowReportWord()
        {
            InitializeComponent();
        }
    }
}
