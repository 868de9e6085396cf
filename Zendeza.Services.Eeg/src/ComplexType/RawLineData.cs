/*
 * Pairs a montage line with raw integer samples; unlike LineData, the public constructor accepts
 * null for either argument.
 */
using Zendeza.Domain.Entities;

namespace Zendeza.Services.Eeg.ComplexType
{
    public sealed class RawLineData
    {
        public MontageLine MontageLine { get; set; }

        public int[] Data { get; set; }

        /// <summary>
        /// Private, so outside code can only create an instance through the two-argument
        /// constructor.
        /// </summary>
        private RawLineData()
        {
        }

        public RawLineData(MontageLine montageLine, int[] data)
        {
            MontageLine = montageLine;
            this.Data = data;
        }
    }
}
