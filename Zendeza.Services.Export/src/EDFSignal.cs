/*
 * Carries one signal's header values as string, range and sample-count properties, with the same
 * field widths and trimming as BDFSignal. The width constants give how many bytes each value takes
 * in a fixed-width header block. ToString gives a short label for display.
 */
using System;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// Represents the header information around each signal.
    /// Useful for exporting data from a non Zendeza source.
    /// </summary>
    public class EDFSignal
    {
        /// <summary>
        /// Widths in bytes: 16+80+8+8+8+8+8+80+8+32 = 256 per signal, so the per-signal fields of n
        /// signals take 256 * n bytes.
        /// </summary>
        internal const int lengthLABEL        = 16;
        internal const int lengthTYPE         = 80;
        internal const int lengthUNIT         = 8;
        internal const int lengthP_MIN        = 8;
        internal const int lengthP_MAX        = 8;
        internal const int lengthD_MIN        = 8;
        internal const int lengthD_MAX        = 8;
        internal const int lengthPREFILTER    = 80;
        internal const int lengthSAMPLES      = 8;
        internal const int lengthRESERVED     = 32;

        private string _label = "";
        private string _type = "";
        private string _unit = "";
        private string _prefilter = "";
        private string _reserved = "";
        /// <summary>
        /// Defaults cover the full double and int ranges and zero samples until real values are
        /// assigned. Nothing here checks that a minimum stays below its maximum.
        /// </summary>
        private double _physicalMinimum = Double.MinValue;
        private double _physicalMaximum = Double.MaxValue;
        private int _digitalMinimum = Int32.MinValue;
        private int _digitalMaximum = Int32.MaxValue;
        private uint _samples = 0;

        public string Label
        {
            get => _label;
            set
            {
                // Trim removes the space padding a fixed-width field carries. A null value throws
                // here, as it does in each string setter.
                value = value.Trim();
                _label = value;
            }
        }

        public string Type
        {
            get => _type;
            set
            {
                value = value.Trim();
                _type = value;
            }
        }

        public string Unit
        {
            get => _unit;
            set
            {
                value = value.Trim();
                _unit = value;
            }
        }

        public string Prefilter
        {
            get => _prefilter;
            set
            {
                value = value.Trim();
                _prefilter = value;
            }
        }

        public string Reserved
        {
            get => _reserved;
            set
            {
                value = value.Trim();
                _reserved = value;
            }
        }

        public double PhysicalMinimum
        {
            get => _physicalMinimum;
            set => _physicalMinimum = value;
        }

        public double PhysicalMaximum
        {
            get => _physicalMaximum;
            set => _physicalMaximum = value;
        }

        public int DigitalMinimum
        {
            get => _digitalMinimum;
            set => _digitalMinimum = value;
        }

        public int DigitalMaximum
        {
            get => _digitalMaximum;
            set => _digitalMaximum = value;
        }

        /// <summary>
        /// The type is unsigned, so a negative count cannot be stored.
        /// </summary>
        public uint Samples
        {
            get => _samples;
            set => _samples = value;
        }

        public override string ToString()
        {
            // An empty unit gives, for example, "Fz, EEG []".
            return Label + ", " + Type + " [" + Unit + "]";
        }
    }
}
