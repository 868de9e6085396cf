/*
 * Converts frequency bands to and from fixed-size AnalyserFrequencyBand4 records in the settings
 * area that a Descriptor4 describes. Deserialize reads records until it reaches the area's
 * capacity or a record whose ID is null or Guid.Empty, and turns the stored thousandths back into
 * decimal limits. Serialize writes each band in list order and then pads the area to 20 records.
 * The SerializationHelper is created anew in each call and held in a field.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserFrequencyBandsSerializer : IDisposable
    {
        #region Fields
        Descriptor4 Descriptor4;
        SerializationHelper<AnalyserFrequencyBand4> serializationHelper;

        List<FrequencyBand> analyserFrequencyBands;

        AnalyserFrequencyBand4 analyserFrequencyBand4;
        FrequencyBand analyserFrequencyBand;

        #endregion

        #region Constructors
        public void Dispose()
        {
            serializationHelper = null;
        }
        public AnalyserFrequencyBandsSerializer(Descriptor4 descriptor4)
        {
            Descriptor4 = descriptor4;
        }


        #endregion

        /// <summary>
        /// Deserializza le informazioni tipo FrequencyBand da file settings.
        /// </summary>
        public List<FrequencyBand> Deserialize(SafeStream stream)
        {
            analyserFrequencyBands = new List<FrequencyBand>();

            serializationHelper = new SerializationHelper<AnalyserFrequencyBand4>(stream);

            // Number of whole records that fit in LengthOfArea.
            UInt32 numTotChannels = Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;

            for (int i = 0; i < numTotChannels; i++)
            {
                analyserFrequencyBand4 = serializationHelper.SafeRead((int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserFrequencyBand4)) * i);
                // A record without an ID ends the list.
                if (analyserFrequencyBand4.ID == null || new Guid(analyserFrequencyBand4.ID) == Guid.Empty) break;
                // Limits are stored as thousandths, so a stored Inf of 8000 and Sup of 12500
                // become 8 and 12.5.
                analyserFrequencyBand = new FrequencyBand(analyserFrequencyBand4.Name, (decimal)analyserFrequencyBand4.Inf / 1000, (decimal)analyserFrequencyBand4.Sup / 1000, analyserFrequencyBand4.IsPredefined);
                analyserFrequencyBand.ID = new Guid(analyserFrequencyBand4.ID);
                analyserFrequencyBands.Add(analyserFrequencyBand);
            }
            return analyserFrequencyBands;
        }
        /// <summary>
        /// Serializza le analyserFrequencyBands su file settings.
        /// </summary>
        public void Serialize(List<FrequencyBand> analyserFrequencyBands, SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserFrequencyBand4>(stream);

            int i = 0;
            for (; i < analyserFrequencyBands.Count; i++)
            {
                var item = analyserFrequencyBands[i];
                analyserFrequencyBand4 = new AnalyserFrequencyBand4();

                analyserFrequencyBand4.ID = item.ID.ToByteArray();
                analyserFrequencyBand4.Name = item.Name;
                // Scaling by 1000 and then casting truncates toward zero, so 12.5004 becomes
                // 12500; a negative or out-of-range result makes the decimal-to-uint cast throw
                // OverflowException.
                analyserFrequencyBand4.Inf = (uint)(item.Inf * 1000);
                analyserFrequencyBand4.Sup = (uint)(item.Sup * 1000);
                analyserFrequencyBand4.IsPredefined = item.IsPredefined;
                serializationHelper.SafeWrite(analyserFrequencyBand4, (int)Descriptor4.Offset + i * Marshal.SizeOf(typeof(AnalyserFrequencyBand4)));

            }
            // Overwrites slots i to 19 with default records so that no earlier band remains after
            // a shorter list.
            for (int g = i; g < 20; g++)
            {
                analyserFrequencyBand4 = new AnalyserFrequencyBand4();
                serializationHelper.SafeWrite(analyserFrequencyBand4, (int)Descriptor4.Offset + g * Marshal.SizeOf(typeof(AnalyserFrequencyBand4)));
            }
        }
    }
}
