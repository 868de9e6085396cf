/*
 * Provides an overlay that ignores input and shows whatever callers draw into a single
 * DrawingVisual. WPF cannot host a bare DrawingVisual as content, so FxDrawingVisual wraps it in a
 * UIElement and exposes it as its only visual child. RenderOpen hands callers the drawing context
 * of that visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Logica di interazione per LightWeightDrawer.xaml
    /// </summary>
    public sealed partial class LightWeightDrawer : UserControl
    {
        #region FxDrawingVisual

        private sealed class FxDrawingVisual : UIElement
        {
            private readonly VisualCollection children;
            private readonly DrawingVisual drawingVisual;

            public DrawingVisual DrawingVisual => drawingVisual;

            public FxDrawingVisual() : base()
            {
                // Passing this makes the wrapper the visual parent of every visual added to the
                // collection.
                children = new VisualCollection(this);
                drawingVisual = new DrawingVisual();
                children.Add(drawingVisual);
            }

            /// <summary>
            /// These overrides are how WPF finds the wrapped DrawingVisual so that it gets
            /// rendered.
            /// </summary>
            protected override int VisualChildrenCount => children.Count;

            protected override Visual GetVisualChild(int index)
            {
                return children[index];
            }
        }

        #endregion

        #region Fields

        private readonly FxDrawingVisual fxDrawingVisual;

        #endregion

        #region Constructors/Destructor

        public LightWeightDrawer()
        {
            InitializeComponent();

            IsHitTestVisible = false;
            fxDrawingVisual = new FxDrawingVisual();
            AddChild(fxDrawingVisual);
        }

        #endregion

        /// <summary>
        /// Each open replaces the visual's previous drawing, and the new content appears only after
        /// the caller closes the returned context.
        /// </summary>
        public DrawingContext RenderOpen()
        {
            return fxDrawingVisual.DrawingVisual.RenderOpen();
        }
    }
}
