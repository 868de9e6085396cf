using System;
using System.Collections.Generic;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Measure.Objects
{
    /// <summary>Samples between the two measure cursors, one entry per selected derivation.</summary>
    public class MeasureDirectData
    {
        public DateTime LeftCursor { get; set; }
        public DateTime RightCursor { get; set; }
        public List<SingleMeasure> Measures { get; set; } = new List<SingleMeasure>();
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }

    public class SingleMeasure
    {
        public double[] Data { get; set; }
        public string Derivation { get; set; }
    }

    /// <summary>Power spectra (0 .. fs/2) of the samples between the measure cursors.</summary>
    public class MeasureFftData
    {
        public List<SingleFft> Ffts { get; set; } = new List<SingleFft>();
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }

    public class SingleFft
    {
        public double[] Data { get; set; }
        public int SamplingFrequency { get; set; }
        public string Derivation { get; set; }
    }

    /// <summary>Frequency range shown by the measure tool's spectrum, kept between sessions.</summary>
    public class MeasureToolSettings
    {
        public double FftFrequencyMin { get; set; } = 0.0;
        public double FftFrequencyMax { get; set; } = 32.0;
    }
}
