/*
 * Renders the text labels, warning icons and clipping icons beside the traces of a montage onto a
 * WPF DrawingContext, and measures the space those labels need. The callers work with either a
 * PageData, whose groups may be collapsed into one label, or a plain list of lines laid out by
 * BaselineHelper. Vertical positions are a line's Offset multiplied by the control height. The
 * measuring methods build their text with the same private formatting helpers as the drawing
 * methods, so that measured and drawn sizes match. The class keeps no state between calls: brushes
 * and typefaces are built anew in each public method.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;

namespace Zendeza.Controls.Core.Drawing
{
    /// <summary>
    /// Holds no instance state, so one instance can serve any number of controls.
    /// </summary>
    public sealed class DerivationsDrawer
    {
        /// <summary>
        /// Used twice for collapsed groups: as the brush opacity and as a font-size factor, so a 12
        /// pt label is drawn at 9 pt and 75% opacity.
        /// </summary>
        private const double opacityLabelCollapsed = 0.75;

        /// <summary>
        /// Collapsed groups get one smaller, faded label at their first line; lines of expanded
        /// groups each get their own label. A collapsed group with no LineProperties makes First()
        /// throw.
        /// </summary>
        public void DrawLabels(DrawingContext drawingContext, double controlHeight, PageData<MontageLine> pageData,
            Color labelColor, double fontSize, FontFamily fontFamily, double margin)
        {
            // The brush is frozen because it is shared by every DrawText call in this pass and is
            // never changed afterwards.
            Brush brushNormal = new SolidColorBrush(labelColor);
            brushNormal.Freeze();
            // Cloning a frozen brush yields a modifiable copy, which is what allows Opacity to be
            // set before that copy is frozen in turn.
            Brush brushLabelCollapsed = brushNormal.CloneCurrentValue();
            brushLabelCollapsed.Opacity = opacityLabelCollapsed;
            brushLabelCollapsed.Freeze();
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceLabelComment = GetTypeFaceLabelComment(fontFamily);
            Typeface typefaceLabelCollapsed = GetTypeFaceCollapsed(fontFamily);

            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => g.IsCollapsed))
            {
                FormattedText formattedText = GetFormattedGroup(lineGroup, pageData, typefaceLabelCollapsed, fontSize * opacityLabelCollapsed, brushLabelCollapsed);
                // Subtracting half the text height centres the label on the line; with a height of
                // 400, an offset of 0.25 and text 16 high, the label's top sits at 100 - 8 = 92.
                Point point = new Point(margin, controlHeight * lineGroup.LineProperties.First().Offset - formattedText.Height / 2);
                drawingContext.DrawText(formattedText, point);
            }

            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => !g.IsCollapsed))
            {
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    // Line properties point into DataObjects by Index, so each Index must lie
                    // within that list.
                    FormattedText formattedText = GetFormattedDerivation(pageData.DataObjects[lineProperty.Index], typefaceNormal, typefaceLabelComment, fontSize, brushNormal);
                    Point point = new Point(margin, controlHeight * lineProperty.Offset - formattedText.Height / 2);
                    drawingContext.DrawText(formattedText, point);
                }
            }
        }

        /// <summary>
        /// Positions come from the list index alone: line i of Count is placed by BaselineHelper
        /// and centred vertically the same way as in the paged overload.
        /// </summary>
        public void DrawLabels(DrawingContext drawingContext, double controlHeight, System.Collections.Generic.List<MontageLine> montageLines,
            Color labelColor, double fontSize, FontFamily fontFamily, double margin)
        {
            Brush brushNormal = new SolidColorBrush(labelColor);
            brushNormal.Freeze();
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceLabelComment = GetTypeFaceLabelComment(fontFamily);

            for (int i = 0; i < montageLines.Count; i++)
            {
                FormattedText formattedText = GetFormattedDerivation(montageLines[i], typefaceNormal, typefaceLabelComment, fontSize, brushNormal);
                Point point = new Point(margin, controlHeight * BaselineHelper.CalculateOffsetRelative(i, montageLines.Count, true) - formattedText.Height / 2);
                drawingContext.DrawText(formattedText, point);
            }
        }

        /// <summary>
        /// Same layout as the list overload of DrawLabels, but every label also carries the filter
        /// range and gain columns from GetFormattedDerivationLargeHeading.
        /// </summary>
        public void DrawLabelsAndProperties(DrawingContext drawingContext, double controlHeight,
            System.Collections.Generic.List<MontageLine> montageLines, Color labelColor, double fontSize,
            FontFamily fontFamily, double margin)
        {
            Brush brushNormal = new SolidColorBrush(labelColor);
            brushNormal.Freeze();
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceLabelComment = GetTypeFaceLabelComment(fontFamily);

            for (int i = 0; i < montageLines.Count; i++)
            {
                FormattedText formattedText = GetFormattedDerivationLargeHeading(montageLines[i], typefaceNormal, typefaceLabelComment, fontSize, brushNormal);
                Point point = new Point(margin, controlHeight * BaselineHelper.CalculateOffsetRelative(i, montageLines.Count, true) - formattedText.Height / 2);
                drawingContext.DrawText(formattedText, point);
            }
        }

        /// <summary>
        /// Warning icons are drawn at the image's pixel size with their top edge on the line's
        /// offset, so each one hangs below its line. A collapsed group shows one icon if any of its
        /// present lines has a warning; lines that are not present never show one.
        /// </summary>
        public void DrawWarnings(DrawingContext drawingContext, double controlHeight, PageData<MontageLine> montageLines,
            BitmapImage imageWarning, Gain masterGain, decimal masterHighPass, decimal masterLowPass, bool masterNotch)
        {
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => g.IsCollapsed))
            {
                if (lineGroup.LineProperties.Any(l => l.IsPresent && HasWarning(montageLines.DataObjects[l.Index], masterGain, masterHighPass, masterLowPass, masterNotch)))
                {
                    Rect pos = new Rect(0, controlHeight * lineGroup.LineProperties.First().Offset,
                        imageWarning.PixelWidth, imageWarning.PixelHeight);
                    drawingContext.DrawImage(imageWarning, pos);
                }
            }

            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => !g.IsCollapsed))
            {
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (lineProperty.IsPresent && lineProperty.IsPresent && HasWarning(montageLines.DataObjects[lineProperty.Index], masterGain, masterHighPass, masterLowPass, masterNotch))
                    {
                        Rect pos = new Rect(0, controlHeight * lineProperty.Offset, imageWarning.PixelWidth, imageWarning.PixelHeight);
                        drawingContext.DrawImage(imageWarning, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DrawWarnings, but the icon's bottom edge sits on the offset (the top is the
        /// offset minus PixelHeight), so a clipping icon appears above its line and does not
        /// overlap a warning icon on the same line.
        /// </summary>
        public void DrawClippings(DrawingContext drawingContext, double controlHeight, PageData<MontageLine> montageLines, BitmapImage imageClipping)
        {
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => g.IsCollapsed))
            {
                if (lineGroup.LineProperties.Any(l => l.IsPresent && HasClipping(montageLines.DataObjects[l.Index])))
                {
                    Rect pos = new Rect(0, controlHeight * lineGroup.LineProperties.First().Offset - imageClipping.PixelHeight,
                        imageClipping.PixelWidth, imageClipping.PixelHeight);
                    drawingContext.DrawImage(imageClipping, pos);
                }
            }

            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => !g.IsCollapsed))
            {
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (lineProperty.IsPresent && lineProperty.IsPresent && HasClipping(montageLines.DataObjects[lineProperty.Index]))
                    {
                        Rect pos = new Rect(0, controlHeight * lineProperty.Offset - imageClipping.PixelHeight, imageClipping.PixelWidth, imageClipping.PixelHeight);
                        drawingContext.DrawImage(imageClipping, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest width and the largest height found among all labels, each taken
        /// separately, so both may come from different lines. A null or empty list gives a 0 by 0
        /// size.
        /// </summary>
        public Size CalculateLabelSize(System.Collections.Generic.List<MontageLine> montageLines, double fontSize, FontFamily fontFamily, bool largeHeading = false)
        {
            if (montageLines == null || montageLines.Count == 0)
            {
                return new Size();
            }

            double maxWidth = 0.0;
            double maxHeight = 0.0;
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceLabelComment = GetTypeFaceLabelComment(fontFamily);

            foreach (MontageLine montageLine in montageLines)
            {
                FormattedText formattedText = null;
                if (largeHeading)
                {
                    // The brush is null because the text is only measured here, never drawn.
                    formattedText = GetFormattedDerivationLargeHeading(montageLine, typefaceNormal, typefaceLabelComment, fontSize, null);
                }
                else
                {
                    formattedText = GetFormattedDerivation(montageLine, typefaceNormal, typefaceLabelComment, fontSize, null);
                }

                if (maxWidth < formattedText.Width)
                {
                    maxWidth = formattedText.Width;
                }

                if (maxHeight < formattedText.Height)
                {
                    maxHeight = formattedText.Height;
                }
            }

            return new Size(maxWidth, maxHeight);
        }

        /// <summary>
        /// Measures exactly what the paged DrawLabels draws, including the reduced font size for
        /// collapsed groups. An unnamed multi-line group's label spans three lines, so it can
        /// supply the largest height. Groups itself is not checked for null.
        /// </summary>
        public Size CalculateLabelSize(PageData<MontageLine> pageData, double fontSize, FontFamily fontFamily)
        {
            if (pageData == null || pageData.DataObjects == null || pageData.DataObjects.Count == 0)
            {
                return new Size();
            }

            double maxWidth = 0.0;
            double maxHeight = 0.0;
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceLabelComment = GetTypeFaceLabelComment(fontFamily);
            Typeface typefaceLabelCollapsed = GetTypeFaceCollapsed(fontFamily);

            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => g.IsCollapsed))
            {
                FormattedText formattedText = GetFormattedGroup(lineGroup, pageData, typefaceLabelCollapsed, fontSize * opacityLabelCollapsed, null);
                if (maxWidth < formattedText.Width)
                {
                    maxWidth = formattedText.Width;
                }

                if (maxHeight < formattedText.Height)
                {
                    maxHeight = formattedText.Height;
                }
            }

            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => !g.IsCollapsed))
            {
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    FormattedText formattedText = GetFormattedDerivation(pageData.DataObjects[lineProperty.Index], typefaceNormal, typefaceLabelComment, fontSize, null);
                    if (maxWidth < formattedText.Width)
                    {
                        maxWidth = formattedText.Width;
                    }

                    if (maxHeight < formattedText.Height)
                    {
                        maxHeight = formattedText.Height;
                    }
                }
            }

            return new Size(maxWidth, maxHeight);
        }

        /// <summary>
        /// The label text comes from the group's first and last lines as resolved by GetGroupLabel.
        /// </summary>
        private static FormattedText GetFormattedGroup(LineGroup lineGroup, PageData<MontageLine> pageData, Typeface typeface, double fontSize, Brush brush)
        {
            return new FormattedText( //note: groupName overrides labelDerivation
                GetGroupLabel(lineGroup, pageData.DataObjects[lineGroup.LineProperties.First().Index], pageData.DataObjects[lineGroup.LineProperties.Last().Index]),
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                brush);
        }

        /// <summary>
        /// A non-empty DerivationComment replaces LabelDerivation and switches the text to the
        /// comment typeface.
        /// </summary>
        private static FormattedText GetFormattedDerivation(MontageLine line, Typeface typefaceNormal, Typeface typefaceComment, double fontSize, Brush brush)
        {
            bool hasDerivationComment = string.IsNullOrEmpty(line.DerivationComment) == false;
            return new FormattedText( //note: derivationComment overrides labelDerivation
                hasDerivationComment ? line.DerivationComment : line.LabelDerivation,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                hasDerivationComment ? typefaceComment : typefaceNormal,
                fontSize,
                brush);
        }

        /// <summary>
        /// Builds one padded line of text: label, filter range and gain.
        /// </summary>
        private static FormattedText GetFormattedDerivationLargeHeading(MontageLine line, Typeface typefaceNormal, Typeface typefaceComment, double fontSize, Brush brush)
        {
            bool hasDerivationComment = string.IsNullOrEmpty(line.DerivationComment) == false;

            // Cutoffs below 10 keep one to two decimals, and 10 or more keep up to one. A
            // high-pass of 0.3 and a low-pass of 70 give "0.3÷70 Hz", a high-pass of 5 gives
            // "5.0", and a low-pass of 0 reads "off". ToString uses the current culture, so the
            // decimal separator can be a comma.
            string lppLabel = (line.HighPassCutoffFrequency < 10
                ? line.HighPassCutoffFrequency.ToString("0.0#")
                : line.HighPassCutoffFrequency.ToString("0.#")) +
                              @"÷" +
                              (line.LowPassCutoffFrequency == 0 ? "off" : line.LowPassCutoffFrequency.ToString("0")) +
                              " Hz";

            string gainLabel = line.Gain.ToString();

            // The fields are left-aligned in widths of 11, 10 and 9 with two spaces between. The
            // columns only line up in a fixed-width font, and a longer label is not cut but pushes
            // the later columns right.
            return new FormattedText(//note: derivationComment overrides labelDerivation
                string.Format("{0,-11}  {1,-10}  {2,-9}",
                    hasDerivationComment ? line.DerivationComment : line.LabelDerivation, lppLabel, gainLabel),
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                hasDerivationComment ? typefaceComment : typefaceNormal,
                fontSize,
                brush);
        }

        private static Typeface GetTypeFaceNormal(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Medium);
        }

        /// <summary>
        /// Comment labels are told apart from plain derivation labels only by italic style.
        /// </summary>
        private static Typeface GetTypeFaceLabelComment(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Italic, FontWeights.Normal, FontStretches.Medium);
        }

        /// <summary>
        /// Currently the same face as the comment typeface; collapsed labels differ from comments
        /// through their smaller size and faded brush.
        /// </summary>
        private static Typeface GetTypeFaceCollapsed(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Italic, FontWeights.Normal, FontStretches.Medium);
        }

        /// <summary>
        /// Reports the first setting in which a line departs from the master settings, checked in
        /// this order: gain, high-pass, low-pass, then notch. Channel types listed in the first In
        /// call exit early with no warning. A null masterGain skips the gain check entirely.
        /// </summary>
        private static bool HasWarning(MontageLine montageLine, Gain masterGain, decimal masterHighPass, decimal masterLowPass, bool masterNotch)
        {
            if (montageLine.ChannelType.In(ChannelType.Marker, ChannelType.Oxymeter))
            {
                return false;
            }

            if (masterGain != null && montageLine.Gain != masterGain.Value)
            {
                return true;
            }

            if (montageLine.ChannelType == ChannelType.Oxymeter)
            {
                return false;
            }

            if (montageLine.HighPassCutoffFrequency != masterHighPass)
            {
                return true;
            }

            if (montageLine.LowPassCutoffFrequency != masterLowPass)
            {
                return true;
            }

            // A notch differs only when the master notch is on and the line is not linked to it;
            // with the master notch off, no notch warning is raised.
            if (!montageLine.IsLinkedToMasterNotch && masterNotch)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the Auto clipping type counts; every other ClippingType value draws no icon.
        /// </summary>
        private static bool HasClipping(MontageLine montageLine)
        {
            return montageLine.ClippingType == ClippingType.Auto;
        }

        /// <summary>
        /// A group Name, when set, always wins. Without a name, a single-line group shows its
        /// LabelDerivation even if that line has a comment, while a larger group shows its first
        /// and last labels with "..." between them on three lines. For those two labels a comment
        /// is preferred over the derivation label.
        /// </summary>
        private static string GetGroupLabel(LineGroup lineGroup, MontageLine firstLine, MontageLine lastLine)
        {
            if (string.IsNullOrEmpty(lineGroup.Name))
            {
                if (lineGroup.LineProperties.Count == 1)
                {
                    return firstLine.LabelDerivation;
                }
                string firstLabel = string.IsNullOrEmpty(firstLine.DerivationComment)
                    ? firstLine.LabelDerivation : firstLine.DerivationComment;
                string lastLabel = string.IsNullOrEmpty(lastLine.DerivationComment)
                    ? lastLine.LabelDerivation : lastLine.DerivationComment;
                return firstLabel + System.Environment.NewLine + "..." +
                       System.Environment.NewLine + lastLabel;
            }

            return lineGroup.Name; //note: groupName overrides labelDerivation
        }
    }
}
