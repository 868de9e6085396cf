/*
 * Picks AnnotationEditorTemplate for items that are AnnotationEditorViewModel instances and
 * returns null for every other item, so no template is chosen for them.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.Core.ViewModel;

namespace Zendeza.Controls.Core
{
    public class DialogTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AnnotationEditorTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AnnotationEditorViewModel)
            {
                return AnnotationEditorTemplate;
            }

            return null;
        }
    }
}
