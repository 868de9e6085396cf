/*
 * Draws the labels of the current montage page in a column and reports which baseline the mouse is
 * over. Derivations supplies both the label objects and the group layout. MeasureOverride asks
 * DerivationsDrawer for the label size to set the column width. OnRender draws the labels over the
 * full render height. The mouse handlers map the pointer's Y through the groups to a line index,
 * which they write to CurrentBaselineIndex.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zendeza.Controls.Core.Drawing;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.Eeg
{
    /// <summary>
    /// The column of derivation labels beside the trace view: one label per baseline (a collapsed group shows its
    /// name), at the same offsets as the traces. The baseline under the mouse is published in CurrentBaselineIndex,
    /// which the trace view highlights.
    /// </summary>
    public partial class DerivationPanel : UserControl
    {
        /// <summary>
        /// Padding on each side of the labels, in device-independent units; it is added twice to
        /// the measured width and passed to the drawer.
        /// </summary>
        private const double LabelMargin = 4;
        private readonly DerivationsDrawer derivationsDrawer = new DerivationsDrawer();

        /// <summary>
        /// AffectsMeasure makes a new derivation set re-run MeasureOverride, so the column width
        /// follows the new labels.
        /// </summary>
        public static readonly DependencyProperty DerivationsProperty =
            DependencyProperty.Register("Derivations", typeof(PageData<MontageLine>), typeof(DerivationPanel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty LabelColorProperty =
            DependencyProperty.Register("LabelColor", typeof(Color), typeof(DerivationPanel),
                new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// -1 means no baseline. The property binds two-way by default, so a binding writes the
        /// hovered index back with no extra setup.
        /// </summary>
        public static readonly DependencyProperty CurrentBaselineIndexProperty =
            DependencyProperty.Register("CurrentBaselineIndex", typeof(int), typeof(DerivationPanel),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DerivationPanel()
        {
            InitializeComponent();
        }

        [Category("Custom")]
        public PageData<MontageLine> Derivations
        {
            get { return (PageData<MontageLine>)GetValue(DerivationsProperty); }
            set { SetValue(DerivationsProperty, value); }
        }

        [Category("Custom")]
        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set { SetValue(LabelColorProperty, value); }
        }

        [Category("Custom")]
        public int CurrentBaselineIndex
        {
            get { return (int)GetValue(CurrentBaselineIndexProperty); }
            set { SetValue(CurrentBaselineIndexProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (Derivations?.DataObjects == null || Derivations.Groups == null)
                return new Size(0, 0);
            Size labels = derivationsDrawer.CalculateLabelSize(Derivations, FontSize, FontFamily);
            // Only a width is requested; the height of 0 leaves the vertical size to the parent's
            // layout.
            return new Size(labels.Width + 2 * LabelMargin, 0);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // An empty group list is also skipped here, since there are no line positions to draw
            // labels at.
            if (Derivations?.DataObjects == null || Derivations.Groups == null || Derivations.Groups.Count == 0)
                return;
            derivationsDrawer.DrawLabels(drawingContext, RenderSize.Height, Derivations, LabelColor, FontSize, FontFamily, LabelMargin);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Derivations?.Groups == null || Derivations.Groups.Count == 0)
                return;
            // The Y position is converted against the current render height, because line offsets
            // are fractions of it. A point over no line yields null and so -1.
            var line = Derivations.Groups.LinePropertyFromMousePosition(e.GetPosition(this).Y, RenderSize.Height);
            CurrentBaselineIndex = line?.Index ?? -1;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control clears the index so no baseline stays highlighted.
            CurrentBaselineIndex = -1;
        }
    }
}
