/*
 * DevExpress MVVM service that opens the InsertFields dialog modally and passes it the report
 * fields bound to FieldsList. One overload only shows the dialog. The other also invokes a
 * callback with the field the user picked, and skips the callback when the dialog closed without a
 * choice. The service reaches the view model through the window's DataContext, so it relies on
 * InsertFields having set it in its constructor.
 */
using Zendeza.Controls.Reporting.ComplexTypes;
using Zendeza.Controls.Reporting.Services.InsertFieldsWindow.ViewModel;
using DevExpress.Mvvm.UI;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zendeza.Controls.Reporting.Services.InsertFieldsWindow
{
    /// <summary>
    /// Implementation of IInsertFieldsWindowService.
    /// </summary>
    public class InsertFieldsWindowService : ServiceBase, IInsertFieldsWindowService
    {
        #region IInsertFieldsWindowService members
        public List<ReportField> FieldsList
        {
            get { return (List<ReportField>)GetValue(FieldsListProperty); }
            set { SetValue(FieldsListProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property so the list can be bound from XAML. Its default is
        /// null, and in that case the dialog receives a null list.
        /// </summary>
        public static readonly DependencyProperty FieldsListProperty =
                        DependencyProperty.Register("FieldsList", typeof(List<ReportField>), typeof(InsertFieldsWindowService), null);

        /// <summary>
        /// Open dialog
        /// </summary>
        void IInsertFieldsWindowService.ShowDialog(object owner)
        {
            InsertFields win = new InsertFields();
            var viewModel = (InsertFieldsViewModel)win.DataContext;
            viewModel.ListaFields = FieldsList;

            // An owner that is not a Window, including null, leaves the dialog without an owner.
            if (owner is Window)
            {
                win.Owner = owner as Window;
            }

            // Open dialog
            win.ShowDialog();
        }

        /// <summary>
        /// Open dialog
        /// </summary>
        void IInsertFieldsWindowService.ShowDialog(object owner, Action<ReportField> OnClosedCallBack)
        {
            InsertFields win = new InsertFields();
            var viewModel = (InsertFieldsViewModel)win.DataContext;
            viewModel.ListaFields = FieldsList;

            // Handle the occurrence when  dialog ends
            win.Closed += (s, e) =>
            {
                var baseViewModel = (InsertFieldsViewModel)win.DataContext;
                if (baseViewModel.Result != null)
                {
                    OnClosedCallBack(baseViewModel.Result);
                }
            };

            if (owner is Window)
            {
                win.Owner = owner as Window;
            }

            // Open dialog
            win.ShowDialog();
        }
        #endregion
    }
}
