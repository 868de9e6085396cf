/*
 * Rotates a canvas item about its centre while dragged: the angle follows the pointer around the
 * item's centre on the canvas. The item's ContentPresenter gets a TransformGroup holding one
 * RotateTransform (the one ResizeThumb reads). RotationComplete gets the angle when the drag ends.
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
    /// allows to rotate electrode content in design surface
    /// </summary>
    public class RotateThumb : Thumb
    {
        private FrameworkElement designerItem;
        private RotateTransform rotateTransform;
        private Point centerPoint;
        private Vector startVector;
        private double initialAngle;

        public RotateThumb()
        {
            this.DragStarted += this.RotateThumb_DragStarted;
            this.DragDelta += this.RotateThumb_DragDelta;
            this.DragCompleted += this.RotateThumb_DragCompleted;
        }

        /// <summary>Gets or sets the canvas the item lies on.</summary>
        public Canvas Canvas { get; set; }

        /// <summary>Gets or sets callback if element can be rotated.</summary>
        public Func<bool> CanMove { get; set; }

        /// <summary>Gets or sets callback when a rotation ends (angle in degrees).</summary>
        public Action<double> RotationComplete { get; set; }

        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            ContentControl contentControl = this.GetVisualParent<ContentControl>() ?? this.GetVisualParent<UserControl>();
            this.designerItem = contentControl?.GetVisualParent<ContentPresenter>();
            if (this.designerItem == null || this.Canvas == null || (this.CanMove != null && !this.CanMove()))
            {
                this.designerItem = null;
                return;
            }

            if (!(this.designerItem.RenderTransform is TransformGroup group))
            {
                group = new TransformGroup();
                this.designerItem.RenderTransform = group;
            }

            this.rotateTransform = (RotateTransform)group.Children.FirstOrDefault(t => t is RotateTransform);
            if (this.rotateTransform == null)
            {
                this.rotateTransform = new RotateTransform();
                group.Children.Add(this.rotateTransform);
            }

            this.designerItem.RenderTransformOrigin = new Point(0.5, 0.5);
            this.centerPoint = this.designerItem.TranslatePoint(
                new Point(this.designerItem.ActualWidth * this.designerItem.RenderTransformOrigin.X, this.designerItem.ActualHeight * this.designerItem.RenderTransformOrigin.Y),
                this.Canvas);
            this.startVector = Point.Subtract(System.Windows.Input.Mouse.GetPosition(this.Canvas), this.centerPoint);
            this.initialAngle = this.rotateTransform.Angle;
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.designerItem == null)
            {
                return;
            }

            Vector deltaVector = Point.Subtract(System.Windows.Input.Mouse.GetPosition(this.Canvas), this.centerPoint);
            this.rotateTransform.Angle = this.initialAngle + Vector.AngleBetween(this.startVector, deltaVector);
            this.designerItem.InvalidateMeasure();
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.designerItem != null)
            {
                this.RotationComplete?.Invoke(this.rotateTransform.Angle);
            }
            this.designerItem = null;
        }
    }
}
