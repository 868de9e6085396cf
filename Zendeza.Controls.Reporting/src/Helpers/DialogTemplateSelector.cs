/*
 * WPF template selector that picks a dialog's DataTemplate from the runtime type of its content
 * view model. The templates are set as properties before WPF calls SelectTemplate.
 */
using Zendeza.Controls.FileInformation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Reporting.Helpers
{
    internal class DialogTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ReportSetupTemplate { get; set; }
        public DataTemplate FileInformationTemplate { get; set; }
        public DataTemplate ExamInformationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any item that matches neither view model type, including a null item, falls through
            // and gets null; the container argument is not consulted.
            DataTemplate returnValue = null;

            if (item is FileInformationViewModel)
            {
                returnValue = FileInformationTemplate;
            }
            else if (item is ExamInformationViewModel)
            {
                returnValue = ExamInformationTemplate;
            }
            return returnValue;
        }
    }
}
