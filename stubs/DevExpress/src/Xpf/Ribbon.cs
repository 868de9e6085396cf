// Stand-in for DevExpress.Xpf.Ribbon (not served): ribbon window, control, categories, pages and groups as plain WPF items controls; they draw nothing of their own.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Ribbon
{
    public class DXRibbonWindow : Window
    {
    }

    /// <summary>Holds the page categories; ApplicationMenu holds the backstage, which the stand-in does not show.</summary>
    public class RibbonControl : ItemsControl
    {
        public static readonly DependencyProperty ApplicationMenuProperty = DependencyProperty.Register(
            "ApplicationMenu", typeof(object), typeof(RibbonControl), new PropertyMetadata(null));

        public object ApplicationMenu
        {
            get { return GetValue(ApplicationMenuProperty); }
            set { SetValue(ApplicationMenuProperty, value); }
        }

        public event EventHandler BackstageOpened;

        public event EventHandler BackstageClosed;

        public void CloseApplicationMenu()
        {
        }
    }

    public class RibbonPageCategory : ItemsControl
    {
    }

    public class RibbonDefaultPageCategory : RibbonPageCategory
    {
    }

    public class RibbonPage : ItemsControl
    {
        /// <summary>Shows or hides the page; bindable.</summary>
        public static readonly new DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            "IsVisible", typeof(bool), typeof(RibbonPage), new PropertyMetadata(true,
                (d, e) => ((RibbonPage)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public new bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
    }

    public class RibbonPageGroup : ItemsControl
    {
    }

    public class BackstageViewControl : ItemsControl
    {
    }

    public class BackstageTabItem : ContentControl
    {
    }

    public class BackstageButtonItem : Button
    {
    }
}
