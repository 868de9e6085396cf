/*
 * Holds one electrode with its full sample buffer and cuts that buffer into fixed-size epochs on
 * request.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Services.Eeg.ComplexType
{
    public class ElectrodeData
    {
        public Electrode Electrode { get; set; }

        public double[] Data { get; set; }

        public ElectrodeData()
        {
        }

        public ElectrodeData(Electrode electrode, double[] data)
        {
            this.Electrode = electrode;
            this.Data = data;
        }

        /// <summary>
        /// Reads Electrode directly, so it throws when no electrode has been set.
        /// </summary>
        public override string ToString()
        {
            return $"ID={Electrode.ID} {Electrode.ToString()}";
        }

        /// <summary>
        /// Returns a copy of epoch epochIndex, or null when the epoch would run past the buffer;
        /// with 256 samples per epoch, index 2 copies samples 512 to 767 and needs at least 768
        /// samples.
        /// </summary>
        internal double[] GetEpochData(int epochIndex, int numberOfSample)
        {
            if ((epochIndex * numberOfSample + numberOfSample) > Data.Length)
            {
                return null;
            }

            double[] epoch = new double[numberOfSample];
            System.Array.Copy(Data, epochIndex * numberOfSample, epoch, 0, numberOfSample);
            return epoch;
        }
    }
}
