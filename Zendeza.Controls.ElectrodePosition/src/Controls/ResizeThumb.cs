/*
 * Resizes a canvas item from the edge or corner where the thumb sits, and corrects the item's top
 * and left for its rotation. The thumb's own VerticalAlignment and HorizontalAlignment choose
 * which edges move. Drag start takes the minimum size from the enclosing ContentControl or
 * UserControl and finds the item's ContentPresenter. Only when Canvas is set and CanMove allows it
 * does drag start also cache the RenderTransformOrigin and the rotation angle in radians. Each
 * delta computes a new size and top-left corner and passes them to UpdateContentDimensions instead
 * of applying them itself.
 */
#region using

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zendeza.Controls.ElectrodePosition.Common;

#endregion

namespace Zendeza.Controls.ElectrodePosition.Controls
{
    /// <summary>
    /// Allows to resize content in design surface
    /// </summary>
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// rotation transform
        /// </summary>
        private RotateTransform rotateTransform;

        /// <summary>
        /// current angle
        /// </summary>
        private double angle;

        /// <summary>
        /// split of transformation
        /// </summary>
        private Point transformOrigin;

        /// <summary>
        /// designer item
        /// </summary>
        private FrameworkElement designerItem;

        /// <summary>
        /// Initializes a new instance of the ResizeThumb class.
        /// Adds drag event handler.
        /// </summary>
        public ResizeThumb()
        {
            this.DragStarted += ResizeThumb_DragStarted;
            this.DragDelta += ResizeThumb_DragDelta;
            this.DragCompleted += ResizeThumb_DragCompleted;
        }

        /// <summary>
        /// Gets or sets visual outer canvas
        /// resizing is prepared only when it is set
        /// </summary>
        public Canvas Canvas { get; set; }

        /// <summary>
        /// Gets or sets minimum width for designer items
        /// </summary>
        public double ElementMinWidth { get; set; }

        /// <summary>
        /// Gets or sets minimum height for designer items
        /// </summary>
        public double ElementMinHeight { get; set; }

        /// <summary>
        /// Gets or sets callback from grids if element can be resized
        /// Can be resizes max to right/bottom border
        /// </summary>
        public Func<bool> CanMove { get; set; }

        /// <summary>
        /// Gets or sets callback from grid to update element size
        /// </summary>
        public Action<FrameworkElement, (double height, double width), (double top, double left)> UpdateContentDimensions { get; set; }

        /// <summary>
        /// Drag started event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            ContentControl contentCtrl = this.GetVisualParent<ContentControl>();
            if (contentCtrl == null)
            {
                contentCtrl = this.GetVisualParent<UserControl>();
            }

            // Any minimum sizes assigned from outside are replaced here at every drag start by the
            // content control's MinHeight and MinWidth.
            this.ElementMinHeight = contentCtrl.MinHeight;
            this.ElementMinWidth = contentCtrl.MinWidth;
            this.designerItem = contentCtrl.GetVisualParent<ContentPresenter>();
            if (this.designerItem != null && this.Canvas != null && this.CanMove())
            {
                this.transformOrigin = this.designerItem.RenderTransformOrigin;
                if (this.designerItem.RenderTransform is TransformGroup transformGroup)
                {
                    // Only the first RotateTransform in the group is used; any other transforms in
                    // the group play no part in the angle.
                    this.rotateTransform = (RotateTransform)transformGroup.Children.FirstOrDefault(t => t is RotateTransform);
                }
                else
                {
                    this.rotateTransform = null;
                }

                if (this.rotateTransform != null)
                {
                    // Degrees are turned into radians for Math.Sin and Math.Cos; for example, 90°
                    // becomes π/2 ≈ 1.571.
                    this.angle = this.rotateTransform.Angle * Math.PI / 180.0;
                }
                else
                {
                    this.angle = 0.0d;
                }
            }
        }

        /// <summary>
        /// Drag delta event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.designerItem != null && this.CanMove())
            {
                double height, width;
                var top = Canvas.GetTop(this.designerItem);
                var left = Canvas.GetLeft(this.designerItem);

                // These start as the current values, so an axis whose alignment is neither of the
                // two handled cases keeps its position and size.
                var borderTop = top;
                var borderLeft = left;
                var borderHeight = this.designerItem.ActualHeight;
                var borderWidth = this.designerItem.ActualWidth;

                // vertical move
                switch (this.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        {
                            // Dragging the top edge down by a positive amount shrinks the item.
                            // The Math.Min stops it at the minimum: with ActualHeight 100, min 20
                            // and a drag of 90, height becomes 80 and the new height is 20.
                            // Dragging up gives a negative value, which grows the item.
                            height = Math.Min(e.VerticalChange, this.designerItem.ActualHeight - this.ElementMinHeight);

                            // At angle 0, cos is 1 and sin is 0, so top moves by exactly height
                            // (50 + 10 = 60) and left is unchanged. At other angles the shift
                            // follows the rotated axis, and the transformOrigin.Y terms weight it
                            // by where the rotation centre lies.
                            borderTop = top + (height * Math.Cos(-this.angle)) + (this.transformOrigin.Y * height * (1 - Math.Cos(-this.angle)));
                            borderLeft = left + (height * Math.Sin(-this.angle)) - (this.transformOrigin.Y * height * Math.Sin(-this.angle));
                            borderHeight = this.designerItem.ActualHeight - height;
                        }

                        break;
                    case VerticalAlignment.Bottom:
                        {
                            // The sign is flipped because dragging the bottom edge down grows the
                            // item: a change of 15 gives height -15 and a new height of
                            // ActualHeight + 15.
                            height = Math.Min(-e.VerticalChange, this.designerItem.ActualHeight - this.ElementMinHeight);

                            // At angle 0 both corrections are zero, so top and left stay put and
                            // only the height changes.
                            borderTop = top + (this.transformOrigin.Y * height * (1 - Math.Cos(-this.angle)));
                            borderLeft = left - (height * this.transformOrigin.Y * Math.Sin(-this.angle));
                            borderHeight = this.designerItem.ActualHeight - height;
                        }

                        break;
                }

                // horizontal move
                switch (this.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        {
                            // Horizontal uses +angle where vertical uses -angle, matching the sine
                            // and cosine pairing for the item's other axis.
                            width = Math.Min(e.HorizontalChange, this.designerItem.ActualWidth - this.ElementMinWidth);

                            // These add to the borderTop and borderLeft from the vertical pass, so
                            // a corner thumb combines both offsets.
                            borderTop = borderTop + (width * Math.Sin(this.angle)) - (this.transformOrigin.X * width * Math.Sin(this.angle));
                            borderLeft = borderLeft + (width * Math.Cos(this.angle)) + (this.transformOrigin.X * width * (1 - Math.Cos(this.angle)));
                            borderWidth = this.designerItem.ActualWidth - width;
                        }

                        break;
                    case HorizontalAlignment.Right:
                        {
                            // As with the bottom edge, dragging right gives a negative width,
                            // which widens the item.
                            width = Math.Min(-e.HorizontalChange, this.designerItem.ActualWidth - this.ElementMinWidth);

                            borderTop = borderTop - (this.transformOrigin.X * width * Math.Sin(this.angle));
                            borderLeft = borderLeft + (width * this.transformOrigin.X * (1 - Math.Cos(this.angle)));
                            borderWidth = this.designerItem.ActualWidth - width;
                        }

                        break;
                }

                // This is called on every delta, even when neither alignment matched, and it must
                // be assigned because it is invoked without a null check.
                this.UpdateContentDimensions(this.designerItem, (borderHeight, borderWidth), (borderTop, borderLeft));
            }

            // The routed DragDelta is marked handled even when no resize took place, so ancestor
            // handlers do not see it.
            e.Handled = true;
        }

        /// <summary>
        /// drag completed handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event Args</param>
        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
        }
    }
}
