/*
 * Shows a window bound to the given WindowInsertFieldsModel and closes it whenever the model
 * raises RequestClose.
 */
using System.Windows;
using Zendeza.EegReviewX.ViewModel;
using System;
using DevExpress.Xpf.Core;
using System.Windows.Controls;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Interaction logic for WindowInsertFields.xaml
    /// </summary>
    public partial class WindowInsertFields : DXWindow
    {
        public WindowInsertFields(WindowInsertFieldsModel vm)
        {
            InitializeComponent();

            // The DataContext must be set before subscribing, because the subscription reads the
            // model back from it.
            this.DataContext = vm;
            ((WindowInsertFieldsModel)DataContext).RequestClose += Close;
        }

        private void Close(Object s, EventArgs e)
        {
            this.Close();
        }
    }
}
