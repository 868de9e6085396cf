using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;

namespace Zendeza.Controls.Core.Drawing
{

    /// <summary>
    /// DerivationsDrawer_2: gestisce tutte le operazioni di disegno di tutto ciò che riguarda: Derivazioni, Labels, Warning, Clipping
    /// </summary>
    public sealed class DerivationsDrawer2
    {
        const double opacityLabelCollapsed = 0.75;

        /// <summary>
        /// Disegna la lista delle derivazioni nella porzione di finestra analizzata
        /// </summary>
        /// <param name="drawingContext">Contesto su cui disegnare</param>
        /// <param name="controlRect">Bounds della finestra da disegnare</param>
        /// <param name="pageData">Lista delle derivazioni da disegnare</param>
        public void DrawLabels(DrawingContext drawingContext, Rect controlRect, PageData<MontageLine> pageData, Color labelColor, double fontSize, FontFamily fontFamily)
        {

            // Prepare
            Brush brushLabel = new SolidColorBrush(labelColor);
            brushLabel.Freeze();

            Brush brushLabelCollapsed = brushLabel.CloneCurrentValue();
            brushLabelCollapsed.Opacity = opacityLabelCollapsed;
            brushLabelCollapsed.Freeze();

            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceComment = GetTypeFaceLabelComment(fontFamily);
            Typeface typefaceCollapsed = GetTypeFaceCollapsed(fontFamily);


            // Collapsed Groups
            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => g.IsCollapsed))
            {

                // Calcolo
                FormattedText formattedText = GetFormattedGroup(lineGroup, pageData, typefaceCollapsed, fontSize * opacityLabelCollapsed, brushLabelCollapsed);
                Point pointLabel = new Point(controlRect.X, controlRect.Y + controlRect.Height * lineGroup.LineProperties.First().Offset - formattedText.Height / 2);

                // Disegno
                drawingContext.DrawText(formattedText, pointLabel);

            }

            // Visible Lines
            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => !g.IsCollapsed))
            {

                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {

                    MontageLine montageLine = pageData.DataObjects[lineProperty.Index];

                    // Calcolo
                    FormattedText formattedText = GetFormattedDerivation(montageLine, typefaceNormal, typefaceComment, fontSize, brushLabel);
                    Point pointLabel = new Point(controlRect.X, controlRect.Y + controlRect.Height * lineProperty.Offset - formattedText.Height / 2);

                    // Disegno
                    drawingContext.DrawText(formattedText, pointLabel);

                }
            }
        }

        public void DrawLabels(DrawingContext drawingContext, Rect controlRect, List<MontageLine> montageLines, Color labelColor, double fontSize, FontFamily fontFamily)
        {

            // Prepare
            Brush brushLabel = new SolidColorBrush(labelColor);
            brushLabel.Freeze();
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceComment = GetTypeFaceLabelComment(fontFamily);

            for (int index = 0; index < montageLines.Count; index++)
            {

                // Dati
                MontageLine derivation = montageLines[index];

                // Calcolo
                FormattedText formattedText = GetFormattedDerivation(derivation, typefaceNormal, typefaceComment, fontSize, brushLabel);
                Point pointWarning = new Point(controlRect.X, controlRect.Y + controlRect.Height * BaselineHelper.CalculateOffsetRelative(index, montageLines.Count, true) - formattedText.Height / 2);

                // Disegno
                drawingContext.DrawText(formattedText, pointWarning);

            }

        }

        /// <summary>
        /// Disegna la lista delle derivazioni nella porzione di finestra analizzata
        /// </summary>
        /// <param name="drawingContext">Contesto su cui disegnare</param>
        /// <param name="controlRect">Bounds della finestra da disegnare</param>
        /// <param name="montageLines">Lista delle derivazioni da disegnare</param>
        public void DrawLabelsAndProperties(DrawingContext drawingContext, Rect controlRect, List<MontageLine> montageLines, Color labelColor, double fontSize, FontFamily fontFamily)
        {

            // Prepare
            Brush brushLabel = new SolidColorBrush(labelColor);
            brushLabel.Freeze();
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceComment = GetTypeFaceLabelComment(fontFamily);

            for (int index = 0; index < montageLines.Count; index++)
            {

                // Dati
                MontageLine derivation = montageLines[index];

                // Calcolo
                FormattedText formattedText = GetFormattedDerivationLargeHeading(derivation, typefaceNormal, typefaceComment, fontSize, brushLabel);
                Point pointWarning = new Point(controlRect.X, controlRect.Y + controlRect.Height * BaselineHelper.CalculateOffsetRelative(index, montageLines.Count, true) - formattedText.Height / 2);

                // Disegno
                drawingContext.DrawText(formattedText, pointWarning);

            }

        }

        /// <summary>
        /// Disegna la lista dei warning nella porzione della finestra analizzata
        /// </summary>
        /// <param name="drawingContext">Contesto su cui disegnare</param>
        /// <param name="controlRect">Bounds della finestra da disegnare</param>
        /// <param name="montageLines">Lista delle derivazioni da disegnare</param>
        /// <param name="imageWarning">Immagine del warning da disegnare</param>
        public void DrawWarnings(DrawingContext drawingContext, Rect controlRect, PageData<MontageLine> montageLines, BitmapImage imageWarning, decimal masterGain, decimal masterHighPass, decimal masterLowPass, bool masterNotch)
        {

            // Collapsed Groups
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => g.IsCollapsed))
            {

                // Controllo se esiste almeno una derivazione presente nel gruppo
                bool hasWarning = false;
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (!lineProperty.IsPresent)
                        continue;

                    MontageLine montageLine = montageLines.DataObjects[lineProperty.Index];
                    if (HasWarning(montageLine, masterGain, masterHighPass, masterLowPass, masterNotch))
                    {
                        hasWarning = true;
                        break;
                    }
                }


                // Se ha almeno un warning sul gruppo, mostro l'immagine per indicare la presenza del warning
                if (hasWarning)
                {
                    Rect rectImage = new Rect(controlRect.X, controlRect.Height * lineGroup.LineProperties.First().Offset + controlRect.Y, (double)imageWarning.PixelWidth, (double)imageWarning.PixelHeight);
                    drawingContext.DrawImage(imageWarning, rectImage);

                }

            }

            // Visible Lines
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => !g.IsCollapsed))
            {

                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (!lineProperty.IsPresent)
                        continue;

                    if (HasWarning(montageLines.DataObjects[lineProperty.Index], masterGain, masterHighPass, masterLowPass, masterNotch))
                    {

                        // Dati
                        Rect rectImage = new Rect(controlRect.X, controlRect.Height * lineProperty.Offset + controlRect.Y, (double)imageWarning.PixelWidth, (double)imageWarning.PixelHeight);

                        // Disegno
                        drawingContext.DrawImage(imageWarning, rectImage);

                    }
                }
            }

        }

        /// <summary>
        /// Disegna la lista dei clipping nella porzione della finestra analizzata
        /// </summary>
        /// <param name="drawingContext">Contesto su cui disegnare</param>
        /// <param name="controlRect">Bounds della finestra da disegnare</param>
        /// <param name="montageLines">Lista delle derivazioni da disegnare</param>
        /// <param name="imageClipping">Immagine del clipping da disegnare</param>
        public void DrawClippings(DrawingContext drawingContext, Rect controlRect, PageData<MontageLine> montageLines, BitmapImage imageClipping)
        {

            // Collapsed Groups
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => g.IsCollapsed))
            {

                // Controllo se esiste almeno una derivazione presente nel gruppo
                bool hasClipping = false;
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (!lineProperty.IsPresent)
                        continue;

                    MontageLine montageLine = montageLines.DataObjects[lineProperty.Index];
                    if (HasClipping(montageLine))
                    {
                        hasClipping = true;
                        break;
                    }
                }


                // Se ha almeno un clipping sul gruppo, mostro l'immagine per indicare la presenza del clipping
                if (hasClipping)
                {
                    Rect rectImage = new Rect(controlRect.X, controlRect.Height * lineGroup.LineProperties.First().Offset - imageClipping.PixelHeight + controlRect.Y, (double)imageClipping.PixelWidth, (double)imageClipping.PixelHeight);
                    drawingContext.DrawImage(imageClipping, rectImage);

                }

            }

            // Visible Lines
            foreach (LineGroup lineGroup in montageLines.Groups.FindAll(g => !g.IsCollapsed))
            {

                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {
                    if (!lineProperty.IsPresent)
                        continue;

                    if (HasClipping(montageLines.DataObjects[lineProperty.Index]))
                    {

                        // Dati
                        Rect rectImage = new Rect(controlRect.X, controlRect.Height * lineProperty.Offset - imageClipping.PixelHeight + controlRect.Y, (double)imageClipping.PixelWidth, (double)imageClipping.PixelHeight);

                        // Disegno
                        drawingContext.DrawImage(imageClipping, rectImage);

                    }
                }
            }

        }

        /// <summary>
        /// Calcola le dimensioni della zona necessaria per la visualizzazione delle labels
        /// </summary>
        /// <param name="montageLines">Lista delle derivazioni da disegnare</param>
        /// <returns></returns>
        public Size CalculateLabelSize(List<MontageLine> montageLines, double fontSize, FontFamily fontFamily, bool largeHeading = false)
        {

            // Check arguments
            if (montageLines == null || montageLines.Count == 0)
                return new Size();


            // Prepare
            double resultWidth = 0;
            double resultHeight = 0;
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceComment = GetTypeFaceLabelComment(fontFamily);


            // Calculate
            foreach (MontageLine derivation in montageLines)
            {

                // Preparo il testo formattato
                FormattedText formattedText = null;
                if (largeHeading)
                {
                    formattedText = GetFormattedDerivationLargeHeading(derivation, typefaceNormal, typefaceComment, fontSize, null);
                }
                else
                {
                    formattedText = GetFormattedDerivation(derivation, typefaceNormal, typefaceComment, fontSize, null);
                }

                // Calcolo spessore label
                if (resultWidth < formattedText.Width)
                    resultWidth = formattedText.Width;

                // Calcolo altezza label
                if (resultHeight < formattedText.Height)
                    resultHeight = formattedText.Height;

            }
            return new Size(resultWidth, resultHeight);

        }

        public Size CalculateLabelSize(PageData<MontageLine> pageData, double fontSize, FontFamily fontFamily)
        {

            // Check arguments
            if (pageData == null || pageData.DataObjects == null || pageData.DataObjects.Count == 0)
                return new Size();


            // Prepare
            double resultWidth = 0;
            double resultHeight = 0;
            Typeface typefaceNormal = GetTypeFaceNormal(fontFamily);
            Typeface typefaceComment = GetTypeFaceLabelComment(fontFamily);
            Typeface typefaceCollapsed = GetTypeFaceCollapsed(fontFamily);

            // Sottogruppi collassati
            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => g.IsCollapsed))
            {

                // Preparo il testo formattato
                FormattedText formattedText = GetFormattedGroup(lineGroup, pageData, typefaceCollapsed, fontSize * opacityLabelCollapsed, null);

                // Calcolo spessore label
                if (resultWidth < formattedText.Width)
                    resultWidth = formattedText.Width;

                // Calcolo altezza label
                if (resultHeight < formattedText.Height)
                    resultHeight = formattedText.Height;

            }


            // Sottogruppi non collassati
            foreach (LineGroup lineGroup in pageData.Groups.FindAll(g => !g.IsCollapsed))
            {
                foreach (LineProperty lineProperty in lineGroup.LineProperties)
                {

                    MontageLine montageLine = pageData.DataObjects[lineProperty.Index];

                    // Preparo il testo formattato
                    FormattedText formattedText = GetFormattedDerivation(montageLine, typefaceNormal, typefaceComment, fontSize, null);

                    // Calcolo spessore label
                    if (resultWidth < formattedText.Width)
                        resultWidth = formattedText.Width;

                    // Calcolo altezza label
                    if (resultHeight < formattedText.Height)
                        resultHeight = formattedText.Height;
                }
            }
            return new Size(resultWidth, resultHeight);

        }


        private FormattedText GetFormattedGroup(LineGroup lineGroup, PageData<MontageLine> pageData, Typeface typeface, double fontSize, Brush brush)
        {
            return new FormattedText(GetGroupLabel(lineGroup, pageData.DataObjects[lineGroup.LineProperties.First().Index], pageData.DataObjects[lineGroup.LineProperties.Last().Index]), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, fontSize, brush);
        }

        private FormattedText GetFormattedDerivation(MontageLine line, Typeface typefaceNormal, Typeface typefaceComment, double fontSize, Brush brush)
        {
            bool hasComment = !string.IsNullOrEmpty(line.DerivationComment);
            string labelText = hasComment ? line.DerivationComment : line.LabelDerivation;
            return new FormattedText(labelText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, hasComment ? typefaceComment : typefaceNormal, fontSize, brush);
        }

        private FormattedText GetFormattedDerivationLargeHeading(MontageLine line, Typeface typefaceNormal, Typeface typefaceComment, double fontSize, Brush brush)
        {
            bool hasComment = !string.IsNullOrEmpty(line.DerivationComment);
            string labelText = hasComment ? line.DerivationComment : line.LabelDerivation;
            string strHighLowPassCombi = (line.HighPassCutoffFrequency < 10 ? line.HighPassCutoffFrequency.ToString("0.0#") : line.HighPassCutoffFrequency.ToString("0.#")) + "÷" + (line.LowPassCutoffFrequency == 0 ? "off" : line.LowPassCutoffFrequency.ToString("0"));
            string labelCombi = string.Format("{0,-11}  {1,-10}  {2,-9}", labelText, strHighLowPassCombi + " Hz", line.Gain);
            return new FormattedText(labelCombi, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, hasComment ? typefaceComment : typefaceNormal, fontSize, brush);
        }

        private Typeface GetTypeFaceNormal(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Medium);
        }

        private Typeface GetTypeFaceLabelComment(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Italic, FontWeights.Normal, FontStretches.Medium);
        }

        private Typeface GetTypeFaceCollapsed(FontFamily fontFamily)
        {
            return new Typeface(fontFamily, FontStyles.Italic, FontWeights.Normal, FontStretches.Medium);
        }

        private bool HasWarning(MontageLine montageLine, decimal masterGain, decimal masterHighPass, decimal masterLowPass, bool masterNotch)
        {

            // Se la derivazione non è di segnale e non è un montaggio visualizzato ignoro altri potenziali warning
            if (montageLine.ChannelType.In(ChannelType.Marker, ChannelType.Oxymeter))
                return false;


            // Controllo il Gain: notifico se diverso dal master
            if (montageLine.Gain != masterGain)
                return true;


            // Se la derivazione è di tipo DC non devo controllare altro
            if (montageLine.ChannelType == ChannelType.Polygraphic)
                return false;


            // Controllo il filtro: notifico se diverso dal master
            if (montageLine.HighPassCutoffFrequency != masterHighPass)
                return true;
            if (montageLine.LowPassCutoffFrequency != masterLowPass)
                return true;


            // Controllo il filtro notch: notifico se il master è attivo, la derivazione non è master ed usa il master
            if (!montageLine.IsLinkedToMasterNotch)
                if (masterNotch)
                    return true;


            // Sono valorizzate allo stesso modo
            return false;

        }

        private bool HasClipping(MontageLine montageLine)
        {
            if (montageLine.ClippingType == ClippingType.Auto)
                return true;

            return false;
        }

        private string GetGroupLabel(LineGroup lineGroup, MontageLine firstLine, MontageLine lastLine)
        {

            string labelText;
            if (string.IsNullOrEmpty(lineGroup.Name))
            {

                // Se il gruppo contiene una sola derivazione
                if (lineGroup.LineProperties.Count == 1)
                {
                    labelText = firstLine.LabelDerivation;
                }
                else
                {

                    // Scelgo la label da usare
                    string firstLabel = string.IsNullOrEmpty(firstLine.DerivationComment) ? firstLine.LabelDerivation : firstLine.DerivationComment;
                    string lastLabel = string.IsNullOrEmpty(lastLine.DerivationComment) ? lastLine.LabelDerivation : lastLine.DerivationComment;
                    labelText = $"{firstLabel}{Environment.NewLine}...{Environment.NewLine}{lastLabel}";
                }
            }
            else
            {

                // Utilizzo la label del gruppo
                labelText = lineGroup.Name;

            }
            return labelText;

        }

    }

}
