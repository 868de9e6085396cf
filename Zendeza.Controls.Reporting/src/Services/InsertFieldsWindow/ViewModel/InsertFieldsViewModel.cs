/*
 * View model for the field-picker dialog. It exposes the field list, records the chosen field in
 * Result and asks the view to close through the RequestClose event. Exit closes with Result left
 * null, while Insert sets Result first; that difference is how callers tell a pick from a cancel.
 */
using Zendeza.Controls.Reporting.ComplexTypes;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zendeza.Controls.Reporting.Services.InsertFieldsWindow.ViewModel
{
    public class InsertFieldsViewModel : ViewModelBase
    {
        public event EventHandler RequestClose;

        protected void OnRequestClose()
        {
            // Copying the delegate to a local before the null test avoids a race if the last
            // handler unsubscribes in between.
            EventHandler handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #region Commands
        public ICommand ExitCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new DelegateCommand(() =>
                {
                    OnRequestClose();
                });
            }
        }

        public ICommand InsertCommand
        {
            get
            {
                return new DelegateCommand<object>(parameter =>
                {
                    // The command parameter must be a ReportField or null; any other type makes
                    // the cast throw.
                    ReportField data = (ReportField)parameter;
                    Result = data;
                    OnRequestClose();
                });
            }
        }
        #endregion

        #region Constructors, fields and properties

        public InsertFieldsViewModel() : base()
        {
            Result = null;
        }

        public List<ReportField> ListaFields
        {
            get { return GetProperty(() => ListaFields); }
            set { SetProperty(() => ListaFields, value); }
        }

        public ReportField Result
        {
            get { return GetProperty(() => Result); }
            set { SetProperty(() => Result, value); }
        }

        #endregion
    }
}
