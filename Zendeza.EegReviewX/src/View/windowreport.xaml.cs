/*
 * Shows a ribbon window that closes itself when a MessageHaveToClose is broadcast through the
 * default DevExpress messenger and disposes its Editor while closing. A WindowState placed in Tag
 * is applied on load.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Ribbon;
using Zendeza.Controls.Reporting.Messages;
using Zendeza.EegReviewX.ViewModelContracts;
using System.ComponentModel;
using System.Windows;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Interaction logic for WindowReport.xaml
    /// </summary>
    /// <remarks>
    /// History:
    /// 27/07/2018 Creata
    /// 
    /// </remarks>
    public partial class WindowReport : DXRibbonWindow, IReport
    {
        #region Constructors and Destructors

        public WindowReport()
        {
            InitializeComponent();
            // The registration is made against this window, so any MessageHaveToClose sent through
            // the default messenger closes every open instance.
            Messenger.Default.Register<MessageHaveToClose>(this, OnClosedWindow);
        }
        #endregion

        public bool IsClosedFromMainProgram { set; get; }

        #region Private Methods

        void OnClosedWindow(MessageHaveToClose message)
        {
            this.Close();
        }

        private void DXRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (Tag != null)
                WindowState = ((System.Windows.WindowState)Tag);
        }


        private void DXRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // Disposing here ties the Editor's lifetime to this window, whatever path triggered
            // the close.
            Editor.Dispose();
        }
        #endregion
    }
}
