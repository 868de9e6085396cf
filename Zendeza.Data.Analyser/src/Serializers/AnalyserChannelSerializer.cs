/*
 * Converts analyser channel definitions to and from fixed-size AnalyserChannel4 records in the
 * settings area that a Descriptor4 describes. Deserialize reads records until it reaches the
 * area's record capacity or a record whose ChannelID is null or Guid.Empty. For each record it
 * chooses an AnalyserChannel constructor from the stored channel type and the electrode ID array.
 * Serialize writes each channel's alias, ID, type and electrode IDs, then pads the area with
 * default records up to the caller-supplied MAX_CHANNELS. Each call builds a new
 * SerializationHelper over its stream and keeps it in a field.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Zendeza.Data.Common4;
using Zendeza.Data.Common4.Structures;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserChannelSerializer : IDisposable
    {
        #region Fields
        private AnalyserChannel4 analyserChannel4;
        List<AnalyserChannel> analyserChannels;

        AnalyserChannel analyserChannel;
        SafeStream Stream;
        private Descriptor4 Descriptor4;

        SerializationHelper<AnalyserChannel4> serializationHelper;

        #endregion

        #region Constructors
        public void Dispose()
        {
            serializationHelper = null;
        }
        public AnalyserChannelSerializer(Descriptor4 descriptor4)
        {
            Descriptor4 = descriptor4;
        }
        #endregion

        /// <summary>
        /// Deserializza le informazioni tipo AnalyserChannel da file settings.
        /// </summary>
        public List<AnalyserChannel> Deserialize(SafeStream stream)
        {
            analyserChannels = new List<AnalyserChannel>();

            serializationHelper = new SerializationHelper<AnalyserChannel4>(stream);

            // Number of whole records in the area; leftover bytes are not read.
            UInt32 numTotChannels = Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;

            for (int i = 0; i < numTotChannels; i++)
            {
                analyserChannel4 = serializationHelper.SafeRead((int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserChannel4)) * i);
                // The first record without a channel ID ends the list.
                if (analyserChannel4.ChannelID == null || new Guid(analyserChannel4.ChannelID) == Guid.Empty) break;

                // Type 0 uses one electrode, type 1 uses two, and type 2 uses a list plus the
                // alias; unknown types fall back to the one-electrode form.
                switch (analyserChannel4.ChannelType)
                {
                    case 0:
                        analyserChannel = new AnalyserChannel(analyserChannel4.ElectrodeIds[0]);
                        break;
                    case 1:
                        analyserChannel = new AnalyserChannel(analyserChannel4.ElectrodeIds[0], analyserChannel4.ElectrodeIds[1]);
                        break;
                    case 2:
                        List<long> electrodeIDs = new List<long>();
                        // Zero marks an empty slot in the fixed array, so stored IDs 5, 9, 0, 0
                        // become the list 5, 9.
                        foreach (long l in analyserChannel4.ElectrodeIds)
                        {
                            if (l != 0)
                                electrodeIDs.Add(l);
                        }
                        analyserChannel = new AnalyserChannel(electrodeIDs, analyserChannel4.ChannelAlias);
                        break;
                    default:
                        analyserChannel = new AnalyserChannel(analyserChannel4.ElectrodeIds[0]);
                        break;
                }
                // The alias is assigned after construction for every type, including type 2, whose
                // constructor already received it.
                analyserChannel.Alias = analyserChannel4.ChannelAlias;
                analyserChannel.ID = new Guid(analyserChannel4.ChannelID);
                analyserChannels.Add(analyserChannel);
            }
            return analyserChannels;
        }

        /// <summary>
        /// Serializza gli analyserChannels su file settings.
        /// </summary>
        public void Serialize(List<AnalyserChannel> analyserChannels, SafeStream stream, uint MAX_CHANNELS)
        {
            serializationHelper = new SerializationHelper<AnalyserChannel4>(stream);

            int i = 0;
            for (; i < analyserChannels.Count; i++)
            {
                var item = analyserChannels[i];
                analyserChannel4 = new AnalyserChannel4();

                analyserChannel4.ChannelAlias = item.Alias;
                analyserChannel4.ChannelID = item.ID.ToByteArray();
                // Writes the enum's numeric value; Deserialize recognises codes 0 to 2.
                analyserChannel4.ChannelType = (byte)item.ChannelType;
                // A fresh array is zero-filled, so unused slots hold 0, which Deserialize drops
                // for type 2.
                analyserChannel4.ElectrodeIds = new long[128];//il valore massimo è il numero max di elettrodi per speciale
                int ec = 0;
                // Copies the IDs in order from slot 0; more than 128 IDs raise
                // IndexOutOfRangeException.
                foreach (var c in item.IDs.ToArray())
                {
                    analyserChannel4.ElectrodeIds[ec] = c;
                    ec++;
                }
                serializationHelper.SafeWrite(analyserChannel4, (int)Descriptor4.Offset + i * Marshal.SizeOf(typeof(AnalyserChannel4)));
            }
            // Pads slots i through MAX_CHANNELS - 1 with default records; if the list already has
            // MAX_CHANNELS or more entries, nothing is padded.
            for (int g = i; g < MAX_CHANNELS; g++)
            {
                analyserChannel4 = new AnalyserChannel4();

                serializationHelper.SafeWrite(analyserChannel4, (int)Descriptor4.Offset + g * Marshal.SizeOf(typeof(AnalyserChannel4)));
            }
        }



    }
}
