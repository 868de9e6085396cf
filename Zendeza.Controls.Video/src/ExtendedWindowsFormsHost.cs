/*
 * Forwards the hosted Windows Forms control's MouseEnter and MouseLeave to WPF by raising the
 * matching routed mouse events from this host. The handlers follow the child: ChildChanged
 * detaches them from the old control and attaches them to the new one.
 */
using System;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace Zendeza.Controls.Video
{
    /// <summary>
    ///     A subclass capable of propogating MouseEnter/MouseLeave events
    /// </summary>
    internal class ExtendedWindowsFormsHost : WindowsFormsHost
    {
        public ExtendedWindowsFormsHost()
        {
            ChildChanged += OnChildChanged;
        }

        private void OnChildChanged(object sender, ChildChangedEventArgs childChangedEventArgs)
        {
            // unsubscribe to the previous child's events
            if (childChangedEventArgs.PreviousChild is System.Windows.Forms.Control previous)
            {
                // Detaching first stops a replaced control from still raising events through this
                // host.
                previous.MouseEnter -= OnMouseEnter;
                previous.MouseLeave -= OnMouseLeave;
            }

            if (Child != null)
            {
                Child.MouseEnter += OnMouseEnter;
                Child.MouseLeave += OnMouseLeave;
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            // The timestamp is 0, and Source is set to this host, so WPF listeners see the host as
            // the event's origin.
            RaiseEvent(new MouseEventArgs(Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = Mouse.MouseLeaveEvent,
                Source = this
            });
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            RaiseEvent(new MouseEventArgs(Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = Mouse.MouseEnterEvent,
                Source = this
            });
        }
    }
}
