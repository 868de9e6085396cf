// Stand-in for DevExpress.Xpf.Bars (not served): bar items as plain WPF buttons, a toolbar and context-menu helpers; they draw nothing of their own.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    /// <summary>
    /// Bar items in this stub are WPF buttons that raise ItemClick from their own click and are
    /// shown wherever they are placed, unlike DevExpress, where a bar item is not a control of its
    /// own but is shown through its links in a bar or menu.
    /// </summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    /// <summary>A command item: a WPF button that also raises ItemClick when pressed.</summary>
    public abstract class BarItem : Button
    {
        public event ItemClickEventHandler ItemClick;

        /// <summary>Shows or hides the item.</summary>
        public new bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarSubItem : BarItem
    {
    }

    public class BarButtonGroup : BarItem
    {
    }

    /// <summary>An item that toggles IsChecked when pressed.</summary>
    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool?), typeof(BarCheckItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class BarItemLink
    {
    }

    /// <summary>Where a bar edit item is shown; the stand-in shows no editor, so Editor stays null.</summary>
    public class BarEditItemLink : BarItemLink
    {
        public BaseEdit Editor { get; internal set; }
    }

    /// <summary>An item holding an edit value; setting EditValue raises EditValueChanged.</summary>
    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            "EditValue", typeof(object), typeof(BarEditItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BarEditItem)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs(e.OldValue, e.NewValue))));
        public static readonly DependencyProperty EditWidthProperty = DependencyProperty.Register(
            "EditWidth", typeof(double), typeof(BarEditItem), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register(
            "EditSettings", typeof(BaseEditSettings), typeof(BarEditItem), new PropertyMetadata(null));
        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register(
            "EditTemplate", typeof(DataTemplate), typeof(BarEditItem), new PropertyMetadata(null));

        private readonly List<BarItemLink> links = new List<BarItemLink> { new BarEditItemLink() };

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public double EditWidth
        {
            get { return (double)GetValue(EditWidthProperty); }
            set { SetValue(EditWidthProperty, value); }
        }

        public BaseEditSettings EditSettings
        {
            get { return (BaseEditSettings)GetValue(EditSettingsProperty); }
            set { SetValue(EditSettingsProperty, value); }
        }

        public DataTemplate EditTemplate
        {
            get { return (DataTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }

        public IList<BarItemLink> Links { get { return links; } }

        public event EditValueChangedEventHandler EditValueChanged;
    }

    public class BarManager : Control
    {
    }

    public class ToolBarControl : ToolBar
    {
        /// <summary>
        /// In this stub the flag is only stored and nothing reads it, whereas DevExpress uses it to
        /// decide whether the toolbar offers its customization menu.
        /// </summary>
        public bool AllowCustomizationMenu { get; set; } = true;
    }

    /// <summary>A popup listing bar items, opened next to a target element.</summary>
    [ContentProperty("Items")]
    public class PopupMenu : Popup
    {
        private readonly ItemsControl list = new ItemsControl();

        public PopupMenu()
        {
            StaysOpen = false;
            Child = new Border { Background = SystemColors.MenuBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = list };
        }

        public ItemCollection Items { get { return list.Items; } }

        public void ShowPopup(UIElement placementTarget)
        {
            PlacementTarget = placementTarget;
            IsOpen = true;
        }

        public void ClosePopup()
        {
            IsOpen = false;
        }
    }

    public enum ContextMenuOpenReason { OnClick, OnMouseRightButtonUp }

    public static class ContextMenuManager
    {
        /// <summary>Opens the element's WPF context menu, if it has one, next to the element.</summary>
        public static void ShowElementContextMenu(object element, ContextMenuOpenReason reason = ContextMenuOpenReason.OnMouseRightButtonUp)
        {
            if (element is FrameworkElement fe && fe.ContextMenu != null)
            {
                fe.ContextMenu.PlacementTarget = fe;
                fe.ContextMenu.Placement = reason == ContextMenuOpenReason.OnClick ? PlacementMode.Bottom : PlacementMode.MousePoint;
                fe.ContextMenu.IsOpen = true;
            }
        }
    }
}
