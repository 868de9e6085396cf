/*
 * Pairs a montage line with its processed samples as doubles. The line's display settings (gain,
 * sampling frequency, colour and graphic type) are read straight from that montage line on each
 * access.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;
using System;
using System.Windows.Media;

namespace Zendeza.Services.Eeg.ComplexType
{
    public sealed class LineData
    {
        public MontageLine MontageLine { get; set; }

        public double[] Data { get; set; }

        public bool IsClipped
        {
            get
            {
                // The only accessor that tolerates a null MontageLine, which the public setter
                // still allows after construction; the other accessors dereference it directly.
                var ml = MontageLine;
                if (ml == null) return false;
                return ml.ClippingType == ClippingType.Auto;
            }
        }

        public decimal Gain
        {
            get { return MontageLine.Gain; }
        }

        public int SamplingFrequency
        {
            get { return MontageLine.SamplingFrequency; }
        }

        public Color Color
        {
            // Converts the stored ARGB value to a WPF Color on each read.
            get { return MontageLine.ArgbColor.ToWpfColor(); }
        }

        public GraphicLineType GraphicType
        {
            get { return MontageLine.GraphicLineType; }
        }

        public LineData(MontageLine montageLine, double[] data)
        {
            MontageLine = montageLine ?? throw new ArgumentNullException("montageLine");
            Data = data ?? throw new ArgumentNullException("data");
        }
    }
}
