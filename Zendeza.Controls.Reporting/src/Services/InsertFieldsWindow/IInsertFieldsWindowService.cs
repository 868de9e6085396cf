using System;
using Zendeza.Controls.Reporting.ComplexTypes;

namespace Zendeza.Controls.Reporting.Services.InsertFieldsWindow
{
    /// <summary>
    /// Shows the list of merge fields; the callback receives the field the user picked.
    /// </summary>
    public interface IInsertFieldsWindowService
    {
        void ShowDialog(object owner);

        void ShowDialog(object owner, Action<ReportField> onClosedCallBack);
    }
}
