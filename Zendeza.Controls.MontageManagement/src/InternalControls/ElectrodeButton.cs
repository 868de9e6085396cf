/*
 * Draws each button as a circle whose fill follows Background and whose outline follows
 * BorderBrush and the left BorderThickness. The constructor puts one shared template and default
 * colours on every instance. The IsHilited and IsSelected setters change Background and
 * BorderThickness, and the template's bindings turn those changes into the new look. IDs holds the
 * electrodes that share the position.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zendeza.Controls.MontageManagement.InternalControls
{
    /// <summary>
    /// Round button of one map position of the brain picture (one or more electrodes at the same place).
    /// It is filled with HiliteBrush while hilited and drawn with a thick border while selected.
    /// </summary>
    public class ElectrodeButton : Button
    {
        /// <summary>
        /// Built once and shared by every button; CreateTemplate seals it so one instance can serve
        /// them all.
        /// </summary>
        private static readonly ControlTemplate RoundTemplate = CreateTemplate();

        private bool isHilited;
        private bool isSelected;

        public ElectrodeButton()
        {
            // Set as a local value, which takes precedence over a Template setter in a style.
            Template = RoundTemplate;
            Background = Brushes.White;
            Foreground = Brushes.Black;
            BorderBrush = Brushes.Black;
            BorderThickness = new Thickness(1);
            FontSize = 9;
        }

        public List<long> IDs { get; set; } = new List<long>();

        internal Polar MapPosition { get; set; }

        public Brush HiliteBrush { get; set; }

        public bool IsHilited
        {
            get => isHilited;
            set
            {
                isHilited = value;
                // Background is set only in this setter. A HiliteBrush assigned while the button
                // is already hilited shows only on the next set of IsHilited. A null HiliteBrush
                // falls back to white.
                Background = value && HiliteBrush != null ? HiliteBrush : Brushes.White;
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                // The template reads only the Left part of BorderThickness, so this uniform
                // Thickness gives a stroke of 3 when selected and 1 otherwise.
                BorderThickness = new Thickness(value ? 3 : 1);
            }
        }

        private static ControlTemplate CreateTemplate()
        {
            var ellipse = new FrameworkElementFactory(typeof(Ellipse));
            ellipse.SetValue(Shape.FillProperty, new TemplateBindingExtension(BackgroundProperty));
            ellipse.SetValue(Shape.StrokeProperty, new TemplateBindingExtension(BorderBrushProperty));
            // TemplateBinding cannot reach a sub-property, and StrokeThickness is a double while
            // BorderThickness is a Thickness, so a TemplatedParent binding on the Left path is
            // used.
            ellipse.SetBinding(Shape.StrokeThicknessProperty, new System.Windows.Data.Binding("BorderThickness.Left") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            // The Grid stacks its children in one cell, so the content appended second is drawn
            // over the ellipse and centred in it.
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(ellipse);
            grid.AppendChild(content);

            var template = new ControlTemplate(typeof(ElectrodeButton)) { VisualTree = grid };
            template.Seal();
            return template;
        }
    }
}
