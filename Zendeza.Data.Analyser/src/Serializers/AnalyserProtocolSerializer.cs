/*
 * Reads and writes the protocol table in the area described by a Descriptor4, one marshalled
 * AnalyserProtocol4 record per slot starting at its Offset. Each record packs a name, a
 * description, two durations as tick counts, a timebar flag stored as a byte, an order number and
 * up to 20 cell IDs in a 320-byte block. Deserialize stops at the first record without a protocol
 * ID and returns cell definitions that carry only their IDs. Serialize writes the list in order
 * and pads the remaining slots up to MAX_PROTOCOLS with default records. Each call creates its own
 * SerializationHelper on the stream passed in.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserProtocolSerializer : IDisposable
    {
        private AnalyserProtocol4 analyserProtocol4;
        private AnalyserProtocol analyserProtocol;
        private List<AnalyserProtocol> analyserProtocols;
        private Descriptor4 Descriptor4;
        private SerializationHelper<AnalyserProtocol4> serializationHelper;

        public AnalyserProtocolSerializer(Descriptor4 descriptor4)
        {
            this.Descriptor4 = descriptor4;
        }

        public List<AnalyserProtocol> Deserialize(SafeStream stream)
        {
            this.analyserProtocols = new List<AnalyserProtocol>();

            this.serializationHelper = new SerializationHelper<AnalyserProtocol4>(stream);

            // Slot count comes from the area length; a partial record at the end is ignored.
            uint itemCount = this.Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;

            for (int i = 0; i < itemCount; i++)
            {
                this.analyserProtocol4 = serializationHelper.SafeRead(Descriptor4.Offset +
                                                          System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserProtocol4)) * i);
                // A null or all-zero protocol ID marks the end of the table.
                if (this.analyserProtocol4.ProtocolID == null || new Guid(this.analyserProtocol4.ProtocolID) == Guid.Empty)
                {
                    break;
                }

                this.analyserProtocol = new AnalyserProtocol();

                this.analyserProtocol.Description = this.analyserProtocol4.AnalyserProtocolDescription;
                this.analyserProtocol.Name = this.analyserProtocol4.AnalyserProtocolName;
                // Durations are stored as ticks of 100 ns, so a stored 300000000 becomes 30
                // seconds.
                this.analyserProtocol.GrandEpochPeriod = TimeSpan.FromTicks(this.analyserProtocol4.GrandEpoch);
                this.analyserProtocol.PageLength = TimeSpan.FromTicks(this.analyserProtocol4.PageLength);
                // Any nonzero byte reads as true.
                this.analyserProtocol.LinkedToTimebar = Convert.ToBoolean(this.analyserProtocol4.LinkedToTimebarOverviewinterval);
                this.analyserProtocol.CellDefinitions = new List<AnalyserCellDefinition>();
                // The cell block holds 20 GUIDs of 16 bytes each, and cell j occupies bytes j*16
                // through j*16+15. The first all-zero slot ends the list, so any IDs after it are
                // not read.
                for (int j = 0; j < 20; j++)
                {
                    Guid cellId = new Guid(this.analyserProtocol4.Cells.Skip(j * 16).Take(16).ToArray());
                    if (cellId == Guid.Empty)
                    {
                        break;
                    }

                    // Only the ID is restored; all other cell properties keep their defaults.
                    AnalyserCellDefinition analyserCellDefinition = new AnalyserCellDefinition();
                    analyserCellDefinition.ID = cellId;
                    this.analyserProtocol.CellDefinitions.Add(analyserCellDefinition);
                }

                this.analyserProtocol.ID = new Guid(this.analyserProtocol4.ProtocolID);
                this.analyserProtocol.OrderNumber = this.analyserProtocol4.OrderNumber;
                this.analyserProtocols.Add(this.analyserProtocol);
            }
            return this.analyserProtocols;
        }

        public void Dispose()
        {
            this.serializationHelper = null;
        }

        /// <summary>
        /// If the list holds MAX_PROTOCOLS entries or more, every entry is written and no padding
        /// follows.
        /// </summary>
        public void Serialize(List<AnalyserProtocol> analyserProtocols, SafeStream stream, uint MAX_PROTOCOLS)
        {
            this.serializationHelper = new SerializationHelper<AnalyserProtocol4>(stream);

            int index = 0;
            for (index = 0; index < analyserProtocols.Count; index++)
            {
                AnalyserProtocol analyserProtocol = analyserProtocols[index];
                this.analyserProtocol4 = new AnalyserProtocol4();
                this.analyserProtocol4.AnalyserProtocolDescription = analyserProtocol.Description;
                this.analyserProtocol4.AnalyserProtocolName = analyserProtocol.Name;
                this.analyserProtocol4.GrandEpoch = analyserProtocol.GrandEpochPeriod.Ticks;
                this.analyserProtocol4.PageLength = analyserProtocol.PageLength.Ticks;
                // true is stored as 1 and false as 0.
                this.analyserProtocol4.LinkedToTimebarOverviewinterval = Convert.ToByte(analyserProtocol.LinkedToTimebar);
                this.analyserProtocol4.ProtocolID = analyserProtocol.ID.ToByteArray();
                // 320 bytes is 20 IDs of 16 bytes. The IDs are concatenated in list order from
                // byte 0, and bytes past the last ID stay zero, which the reader takes as the end
                // of the cells.
                this.analyserProtocol4.Cells = new byte[320];
                analyserProtocol.
                    CellDefinitions.
                        Select(ii => ii.ID).
                        ToArray().
                        SelectMany(x => x.ToByteArray()).ToArray().
                        CopyTo(this.analyserProtocol4.Cells, 0);
                this.analyserProtocol4.OrderNumber = analyserProtocol.OrderNumber;
                serializationHelper.SafeWrite(this.analyserProtocol4, (int)(this.Descriptor4.Offset + index * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserProtocol4))));
            }

            //serialize empty items after the last real one
            for (int j = index; j < MAX_PROTOCOLS; j++)
            {
                // Default records carry no protocol ID, so Deserialize stops at the first of them.
                this.analyserProtocol4 = new AnalyserProtocol4();
                serializationHelper.SafeWrite(this.analyserProtocol4, (int)(this.Descriptor4.Offset + j * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserProtocol4))));
            }
        }
    }
}
