/*
 * Skews a canvas item along one axis, and the thumb's cursor decides which axis. SizeNS changes
 * AngleY, SizeWE changes AngleX, and any other cursor changes nothing. Drag start finds the item's
 * ContentPresenter, makes sure its RenderTransform is a TransformGroup that holds a SkewTransform,
 * centres the skew on the item and caches the group. Each delta maps the drag offset through that
 * group, turns every 3 pixels into 1 degree, clamps the result to ±40, writes it to the
 * SkewTransform and reports it through SkewComplete.
 */
#region using

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zendeza.Controls.ElectrodePosition.Common;

#endregion

namespace Zendeza.Controls.ElectrodePosition.Controls
{

    /// <summary>
    /// allows to skew electrode content in design surface
    /// </summary>
    public class SkewThumb : Thumb
    {

        /// <summary>
        /// Gets or sets callback if skew is completed
        /// </summary>
        public Action<FrameworkElement, object, SkewTransform> SkewComplete { get; set; }

        /// <summary>
        /// Gets or sets callback if element can be skewed
        /// Limits are 40 on AngleY(-40 up limit) and AngleX(-40 right limit) axis
        /// </summary>
        public Func<bool> CanMove { get; set; }

        /// <summary>
        /// skew transform
        /// </summary>
        private SkewTransform skew;

        /// <summary>
        /// element transform
        /// </summary>
        private Transform transform;

        /// <summary>
        /// designer item
        /// </summary>
        private FrameworkElement designerItem;

        /// <summary>
        /// Initializes a new instance of the SkewThumb class.
        /// Adds skew and cursor event handlers.
        /// </summary>
        public SkewThumb()
        {
            this.DragStarted += this.MoveThumb_DragStarted;
            this.DragDelta += this.MoveThumb_DragDelta;
        }

        /// <summary>
        /// Drag started event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            ContentControl contentControl = this.GetVisualParent<ContentControl>() ?? this.GetVisualParent<UserControl>();
            this.designerItem = contentControl.GetVisualParent<ContentPresenter>();
            if (this.designerItem != null && this.CanMove())
            {
                if (this.designerItem.RenderTransform is TransformGroup t)
                {
                    // An existing SkewTransform is reused, so successive drags keep adding to the
                    // same angles.
                    this.skew = (SkewTransform)t.Children.FirstOrDefault(rt => rt is SkewTransform);
                }
                else
                {
                    // A RenderTransform that is not a TransformGroup is replaced, and the previous
                    // transform no longer applies to the item.
                    this.designerItem.RenderTransform = new TransformGroup();
                    this.skew = null;
                }

                if (this.skew == null)
                {
                    this.skew = new SkewTransform();
                    (this.designerItem.RenderTransform as TransformGroup).Children.Add(this.skew);
                }

                // The centre is taken from the current size at each drag start, so the skew pivots
                // around the item's middle.
                this.skew.CenterX = this.designerItem.ActualWidth / 2;
                this.skew.CenterY = this.designerItem.ActualHeight / 2;
                this.transform = this.designerItem.RenderTransform;
            }
        }

        /// <summary>
        /// Drag delta event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Argument.</param>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.designerItem != null && this.CanMove())
            {
                Point dragDeltaVector = new Point(e.HorizontalChange, e.VerticalChange);
                if (this.transform != null)
                {
                    // The cached group is the live transform and includes the skew being edited,
                    // so the mapping changes as the skew grows.
                    dragDeltaVector = this.transform.Transform(dragDeltaVector);
                }

                // skew limits
                int positiveSkew = 40;
                int negativeSkew = -40;

                if (this.Cursor == Cursors.SizeNS)
                {
                    // Dragging down lowers the angle: with AngleY 10 and a mapped Y of 15, the
                    // angle becomes 10 - 5 = 5.
                    double skewAngle = this.skew.AngleY - (dragDeltaVector.Y / 3);
                    // The clamp keeps the angle within ±40: with AngleY 38 and a mapped Y of -9,
                    // the result 41 is cut to 40.
                    if (skewAngle > positiveSkew)
                    {
                        skewAngle = positiveSkew;
                    }

                    if (skewAngle < negativeSkew)
                    {
                        skewAngle = negativeSkew;
                    }

                    this.skew.AngleY = skewAngle;
                }
                else if (this.Cursor == Cursors.SizeWE)
                {
                    // Horizontal drags work the same way on AngleX, with the same 1:3 ratio and
                    // the same clamp.
                    double skewAngle = this.skew.AngleX - (dragDeltaVector.X / 3);
                    if (skewAngle > positiveSkew)
                    {
                        skewAngle = positiveSkew;
                    }

                    if (skewAngle < negativeSkew)
                    {
                        skewAngle = negativeSkew;
                    }

                    this.skew.AngleX = skewAngle;
                }

                // This fires on every delta, even when the angle did not change, and it passes the
                // live SkewTransform object rather than a copy.
                this.SkewComplete?.Invoke(designerItem, designerItem.DataContext, skew);
            }
        }
    }
}
