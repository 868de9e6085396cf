namespace Zendeza.Controls.ElectrodePosition.Common
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Visual tree look-ups used by the thumbs and the editor views.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>Nearest ancestor of type T, or null.</summary>
        public static T GetVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>First descendant of type T (depth first), or null.</summary>
        public static T GetVisualChild<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var found = child as T ?? child.GetVisualChild<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The panel that holds the item containers of an ItemsControl.</summary>
        public static Panel GetItemsPanel(this ItemsControl itemsControl)
        {
            var presenter = itemsControl.GetVisualChild<ItemsPresenter>();
            return presenter == null ? null : presenter.GetVisualChild<Panel>();
        }

        /// <summary>Position of the element's top-left corner relative to another visual.</summary>
        public static Point RelativePosition(this FrameworkElement element, Visual to)
        {
            return element.TransformToVisual(to).Transform(new Point(0, 0));
        }
    }
}
