/*
 * Holds an event marker's data as plain settable properties and keeps its colours as packed 32-bit
 * ARGB values, shown again as WPF Color through two converting properties. Clone makes a
 * memberwise copy. Every property is a value type or a string, so assigning a property on the copy
 * leaves the original unchanged.
 */
using System;
using System.Windows.Media;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// One event marker as the trace view draws and edits it: the event's times and text with the display settings
    /// of its definition.
    /// </summary>
    public class Marker : ICloneable
    {
        public Guid ID { get; set; }
        public Guid EventDefinitionGuid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Text { get; set; }
        public long Value { get; set; }
        public double ExtraValue { get; set; }
        public string ExtraText { get; set; }
        public bool IsExternal { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// Defaults to -1 rather than 0, so a marker that is never assigned a line can be told
        /// apart from one on index 0.
        /// </summary>
        public int LineIndex { get; set; } = -1;
        public EventMarkerReferenceType ReferenceType { get; set; }
        public EventMarkerDurationType DurationType { get; set; }
        public EventMarkerVisualizationType VisualizationType { get; set; }
        public EventMarkerTextType TextType { get; set; }
        public EventMarkerInsertionType InsertionType { get; set; }
        public EventMarkerGraphicType GraphicType { get; set; }
        public uint TextArgbColor { get; set; }
        public uint GraphicArgbColor { get; set; }
        public VerticalAlignmentType TextVerticalAlignment { get; set; }
        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public bool FontItalic { get; set; }
        public bool FontBold { get; set; }
        public TimeSpan FixedInsertionDuration { get; set; }
        public bool IsPredefined { get; set; }
        public bool IsDefinitionAdjustable { get; set; }
        public bool CanInsert { get; set; }
        public bool CanDelete { get; set; }
        public bool CanUpdateText { get; set; }
        public bool CanUpdatePosition { get; set; }
        public bool CanReassign { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Reads and writes through TextArgbColor, so the two stay in step; setting opaque red
        /// stores 0xFFFF0000.
        /// </summary>
        public Color TextColor
        {
            get => ToColor(TextArgbColor);
            set => TextArgbColor = ToArgb(value);
        }

        public Color GraphicColor
        {
            get => ToColor(GraphicArgbColor);
            set => GraphicArgbColor = ToArgb(value);
        }

        public object Clone() => MemberwiseClone();

        /// <summary>
        /// Unpacks bits 31-24 as alpha, 23-16 as red, 15-8 as green and 7-0 as blue, with the byte
        /// casts dropping the higher bits. For example, 0x80FF0000 gives alpha 128 and red 255.
        /// </summary>
        private static Color ToColor(uint argb) =>
            Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);

        /// <summary>
        /// Inverse of ToColor: it shifts each channel into its own byte, so ToArgb(ToColor(x))
        /// equals x for every value.
        /// </summary>
        private static uint ToArgb(Color c) => ((uint)c.A << 24) | ((uint)c.R << 16) | ((uint)c.G << 8) | c.B;
    }
}
