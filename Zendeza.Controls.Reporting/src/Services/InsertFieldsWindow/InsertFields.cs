/*
 * Dialog window whose constructor creates its own InsertFieldsViewModel as DataContext and closes
 * itself when that view model raises RequestClose.
 */
using System.Windows;
using Zendeza.Controls.Reporting.Services.InsertFieldsWindow.ViewModel;
using DevExpress.Xpf.Core;

namespace Zendeza.Controls.Reporting.Services.InsertFieldsWindow
{
    /// <summary>
    /// Logica di interazione per InsertFields.xaml
    /// </summary>
    public partial class InsertFields : DXWindow
    {
        public InsertFields()
        {
            InitializeComponent();
            DataContext = new InsertFieldsViewModel();

            var viewModel = (InsertFieldsViewModel)DataContext;
            // Subscribing here means either view model command, Exit or Insert, ends the dialog.
            viewModel.RequestClose += Close;
        }

        /// <summary>
        /// Close the Window
        /// </summary>
        private void Close(object s, System.EventArgs e)
        {
            // Calls the parameterless Window.Close overload, not this handler, so there is no
            // recursion.
            Close();
        }
    }
}
