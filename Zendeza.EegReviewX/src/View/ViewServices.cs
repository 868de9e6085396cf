/*
 * The view services the window and document view models resolve with GetService: each is attached
 * to an element in XAML and registers itself with that element's view model.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.EegReviewX.ServiceContracts;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Shows a message over the element it is attached to (a TextBlock), fading it in and out.
    /// </summary>
    public sealed class InWindowMessageService : ServiceBase, IInWindowMessageService
    {
        public void Show(string message, Color color, TimeSpan delay, TimeSpan duration, TimeSpan fade, SystemSoundType systemSoundType)
        {
            if (!(AssociatedObject is TextBlock text))
                return;
            text.Text = message;
            text.Foreground = new SolidColorBrush(color);
            var animation = new DoubleAnimationUsingKeyFrames();
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.Zero)));
            animation.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(delay + fade)));
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(1, KeyTime.FromTimeSpan(delay + fade + duration)));
            animation.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromTimeSpan(delay + fade + duration + fade)));
            text.BeginAnimation(UIElement.OpacityProperty, animation);
            SystemSoundService.Play(systemSoundType);
        }
    }

    /// <summary>
    /// Plays the system sounds.
    /// </summary>
    public sealed class SystemSoundService : ServiceBase, ISystemSoundService
    {
        public void PlayBeep()
        {
            Play(SystemSoundType.Beep);
        }

        internal static void Play(SystemSoundType soundType)
        {
            switch (soundType)
            {
                case SystemSoundType.Beep:
                case SystemSoundType.SimpleBeep:
                    SystemSounds.Beep.Play();
                    break;
                case SystemSoundType.Asterisk:
                    SystemSounds.Asterisk.Play();
                    break;
                case SystemSoundType.Warning:
                case SystemSoundType.Exclamation:
                    SystemSounds.Exclamation.Play();
                    break;
            }
        }
    }

    /// <summary>
    /// Puts a picture of the element, with the title and statistics lines, on the clipboard for the report.
    /// </summary>
    public sealed class CopyToReportService : ServiceBase, ICopyToReportService
    {
        public void CopyEEGPageToReport(FrameworkElement target, string title, string stats)
        {
            target = target ?? AssociatedElement;
            if (target == null || target.ActualWidth <= 0 || target.ActualHeight <= 0)
                return;
            var bitmap = new RenderTargetBitmap((int)target.ActualWidth, (int)target.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(target);
            var data = new DataObject();
            data.SetImage(bitmap);
            data.SetText(title + Environment.NewLine + stats);
            Clipboard.SetDataObject(data, true);
        }
    }

    /// <summary>
    /// The dock layout of the stand-in docking: which panels of the window model are open.
    /// </summary>
    public sealed class DockLayoutService : ServiceBase, IDockLayoutService
    {
        private IEnumerable Panels => (AssociatedElement?.DataContext as ViewModel.WindowEegModel)?.ChildViews;

        public void Load(MemoryStream layout)
        {
            if (layout == null || Panels == null)
                return;
            layout.Position = 0;
            var root = XElement.Load(layout);
            foreach (var panel in Panels.OfType<IDockedPanel>().Where(p => p is IMVVMDockingProperties))
            {
                var name = BindableName(panel);
                var stored = root.Elements("Panel").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                if (stored != null)
                    panel.IsClosed = (bool)stored.Attribute("IsClosed");
            }
        }

        /// <summary>
        /// Each panel view model names itself for the layout with its own BindableName property.
        /// </summary>
        private static string BindableName(object panel)
        {
            return panel.GetType().GetProperty("BindableName")?.GetValue(panel) as string;
        }

        public MemoryStream Save()
        {
            var root = new XElement("DockLayout");
            if (Panels != null)
            {
                foreach (var panel in Panels.OfType<IDockedPanel>().Where(p => p is IMVVMDockingProperties))
                    root.Add(new XElement("Panel", new XAttribute("Name", BindableName(panel) ?? ""), new XAttribute("IsClosed", panel.IsClosed)));
            }
            var stream = new MemoryStream();
            root.Save(stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Brings the floating panel of the named view model back from full screen.
        /// </summary>
        public void ExitFullScreen(string bindableName)
        {
            var panel = FindPanel(AssociatedElement, bindableName);
            if (panel != null)
                panel.FloatState = FloatState.Normal;
        }

        private static LayoutPanel FindPanel(DependencyObject element, string bindableName)
        {
            if (element is LayoutPanel panel && BindableName(panel.DataContext ?? new object()) == bindableName)
                return panel;
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                var found = FindPanel(child, bindableName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>
    /// The ribbon layout. The stand-in ribbon has no customisable layout: it saves an empty layout and
    /// accepts any.
    /// </summary>
    public sealed class RibbonLayoutService : ServiceBase, IRibbonLayoutService
    {
        public void Load(MemoryStream layout)
        {
        }

        public MemoryStream Save()
        {
            return new MemoryStream();
        }
    }
}
