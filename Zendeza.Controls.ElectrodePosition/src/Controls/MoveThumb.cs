/*
 * Moves a canvas item while the thumb is dragged. On drag start it climbs from the thumb to an
 * enclosing ContentControl or UserControl, then to the ContentPresenter that sits on the canvas,
 * and caches that presenter and its render transform. Each drag delta passes the mouse offset
 * through the cached transform, asks CanMove whether that offset is allowed, and then writes
 * Canvas.Left and Canvas.Top and reports the new top and left through PositionChanging. Drag
 * completion reports the item's data context through PositionChanged. Deltas rely on the fields
 * that drag start fills in.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zendeza.Controls.ElectrodePosition.Common;

#endregion

namespace Zendeza.Controls.ElectrodePosition.Controls
{
    /// <summary>
    /// allows to move electrode content in design surface 
    /// </summary>
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// element transform
        /// </summary>
        private System.Windows.Media.Transform transform;

        /// <summary>
        /// designer item
        /// </summary>
        private FrameworkElement designerItem;

        /// <summary>
        /// Gets or sets position changing
        /// parametres are - content object, new top and left position
        /// </summary>
        public Action<object, (double, double)> PositionChanging { get; set; }

        /// <summary>
        /// Gets or sets position changed
        /// </summary>
        public Action<object> PositionChanged { get; set; }

        /// <summary>
        /// Gets or sets callback from grid if element can be moved
        /// Can be resizes max to right/bottom border
        /// </summary>
        public Func<object, (double vertical, double horizontal), bool> CanMove { get; set; }

        /// <summary>
        /// Initializes a new instance of the MoveThumb class.
        /// Adds move and cursor event handlers.
        /// </summary>
        public MoveThumb()
        {
            this.DragStarted += MoveThumb_DragStarted;
            this.DragDelta += MoveThumb_DragDelta;
            this.DragCompleted += MoveThumb_DragCompleted;
        }

        /// <summary>
        /// Drag started event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            ContentControl contentCtrl = this.GetVisualParent<ContentControl>();
            if (contentCtrl == null)
            {
                contentCtrl = this.GetVisualParent<UserControl>();
            }

            designerItem = contentCtrl.GetVisualParent<ContentPresenter>();
            if (designerItem != null)
            {
                transform = designerItem.RenderTransform;
            }
        }

        /// <summary>
        /// Drag delta event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (designerItem != null)
            {
                // The offset is taken relative to the drag start, as the Thumb supplies it.
                Point dragDeltaVector = new Point(e.HorizontalChange, e.VerticalChange);
                if (transform != null)
                {
                    // The offset is passed through the item's own render transform. For a pure
                    // RotateTransform of 90° about (0,0), a drag of (10, 0) becomes (0, 10).
                    dragDeltaVector = transform.Transform(dragDeltaVector);
                }

                // Canvas.GetLeft yields NaN when Left was never set, and NaN plus any offset stays
                // NaN, so the item needs explicit Left and Top values.
                var left = Canvas.GetLeft(designerItem);
                left += dragDeltaVector.X;

                var top = Canvas.GetTop(designerItem);
                top += dragDeltaVector.Y;

                // CanMove is called without a null check, so it must be assigned. When it refuses,
                // the position stays as it is and no change is reported for this delta.
                if (this.CanMove(designerItem.DataContext, (dragDeltaVector.X, dragDeltaVector.Y)))
                {
                    Canvas.SetLeft(designerItem, left);
                    Canvas.SetTop(designerItem, top);

                    // The tuple is ordered (top, left), the reverse of the order in which the two
                    // attached properties are set.
                    this.PositionChanging?.Invoke(designerItem.DataContext, (top, left));
                }
            }
        }

        /// <summary>
        /// Drag completed event handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Argument</param>
        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // This fires whenever drag start found an item, even if every delta was refused.
            if (this.designerItem != null)
            {
                this.PositionChanged?.Invoke(this.designerItem.DataContext);
            }
        }
    }
}
