/*
 * Reads and writes the table of index definitions held in the file area described by the
 * Descriptor4 given at construction. Records lie back to back from the descriptor's Offset, each
 * taking the marshalled size of AnalyserIndex4. Deserialize walks the area until it meets a record
 * with no usable ID and maps each earlier record to an AnalyserIndexDefinition. Serialize writes
 * the definitions in list order, then pads with default records up to slot 19. Each call creates a
 * SerializationHelper on the stream passed in, so the serializer keeps no stream of its own.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserIndexSerializer : IDisposable
    {
        private AnalyserIndex4 analyserIndex4;
        private List<AnalyserIndexDefinition> analyserIndexDefinitions;
        private AnalyserIndexDefinition analyserIndexDefinition;
        private Descriptor4 Descriptor4;
        private SerializationHelper<AnalyserIndex4> serializationHelper;

        /// <summary>
        /// Only drops the helper; the stream belongs to the caller.
        /// </summary>
        public void Dispose()
        {
            this.serializationHelper = null;
        }

        public AnalyserIndexSerializer(Descriptor4 descriptor4)
        {
            this.Descriptor4 = descriptor4;
        }

        /// <summary>
        /// Builds a new list on each call. If the first record has no ID, the list comes back
        /// empty.
        /// </summary>
        public List<AnalyserIndexDefinition> Deserialize(SafeStream stream)
        {
            //we will return a list of AnalyserIndexDefinition objects
            this.analyserIndexDefinitions = new List<AnalyserIndexDefinition>();

            this.serializationHelper = new SerializationHelper<AnalyserIndex4>(stream);
            // Slot count comes from the area length by integer division, e.g. a 2000-byte area
            // with 100-byte records gives 20. A partial record at the end is ignored.
            uint itemCount = this.Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;
            for (int i = 0; i < itemCount; i++)
            {
                // Record i sits at Offset plus i times the marshalled record size.
                this.analyserIndex4 = this.serializationHelper.SafeRead(this.Descriptor4.Offset + System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserIndex4)) * i);

                // A null or all-zero ID ends the table, and later slots are not read.
                if (this.analyserIndex4.IndexID == null || new Guid(this.analyserIndex4.IndexID) == Guid.Empty)
                {
                    break;
                }

                this.analyserIndexDefinition = new AnalyserIndexDefinition();

                this.analyserIndexDefinition.ID = new Guid(this.analyserIndex4.IndexID);
                this.analyserIndexDefinition.Description = this.analyserIndex4.AnalyserIndexDescription;
                // K is stored in thousandths, so a stored 1500 becomes 1.5.
                this.analyserIndexDefinition.K = (decimal)this.analyserIndex4.K / 1000;
                this.analyserIndexDefinition.Name = this.analyserIndex4.AnalyserIndexName;
                // An operator byte that matches none of the four types leaves OperatorDenum at its
                // default value; the same holds for OperatorNum below.
                switch (this.analyserIndex4.OperatorDenom)
                {
                    case (int)AnalyserIndexOperatorType.Addition:
                        this.analyserIndexDefinition.OperatorDenum = AnalyserIndexOperatorType.Addition;
                        break;
                    case (int)AnalyserIndexOperatorType.Subtraction:
                        this.analyserIndexDefinition.OperatorDenum = AnalyserIndexOperatorType.Subtraction;
                        break;
                    case (int)AnalyserIndexOperatorType.Multiplication:
                        this.analyserIndexDefinition.OperatorDenum = AnalyserIndexOperatorType.Multiplication;
                        break;
                    case (int)AnalyserIndexOperatorType.AbsoluteValueSubtraction:
                        this.analyserIndexDefinition.OperatorDenum = AnalyserIndexOperatorType.AbsoluteValueSubtraction;
                        break;
                }
                switch (this.analyserIndex4.OperatorNum)
                {
                    case (int)AnalyserIndexOperatorType.Addition:
                        this.analyserIndexDefinition.OperatorNum = AnalyserIndexOperatorType.Addition;
                        break;
                    case (int)AnalyserIndexOperatorType.Subtraction:
                        this.analyserIndexDefinition.OperatorNum = AnalyserIndexOperatorType.Subtraction;
                        break;
                    case (int)AnalyserIndexOperatorType.Multiplication:
                        this.analyserIndexDefinition.OperatorNum = AnalyserIndexOperatorType.Multiplication;
                        break;
                    case (int)AnalyserIndexOperatorType.AbsoluteValueSubtraction:
                        this.analyserIndexDefinition.OperatorNum = AnalyserIndexOperatorType.AbsoluteValueSubtraction;
                        break;
                }
                // Each trend ID must be exactly 16 bytes, or the Guid constructor throws.
                this.analyserIndexDefinition.TrendAId = new Guid(this.analyserIndex4.TrendA);
                this.analyserIndexDefinition.TrendBId = new Guid(this.analyserIndex4.TrendB);
                this.analyserIndexDefinition.TrendCId = new Guid(this.analyserIndex4.TrendC);
                this.analyserIndexDefinition.TrendDId = new Guid(this.analyserIndex4.TrendD);
                this.analyserIndexDefinitions.Add(this.analyserIndexDefinition);
            }
            return this.analyserIndexDefinitions;
        }

        /// <summary>
        /// A null list writes only padding records, filling slots 0 through 19.
        /// </summary>
        public void Serialize(List<AnalyserIndexDefinition> analyserIndexDefinitions, SafeStream stream)
        {
            this.serializationHelper = new SerializationHelper<AnalyserIndex4>(stream);

            int index = 0;
            if (analyserIndexDefinitions != null)
            {
                for (index = 0; index < analyserIndexDefinitions.Count; index++)
                {
                    AnalyserIndexDefinition analyserIndexDefinition = analyserIndexDefinitions[index];
                    this.analyserIndex4 = new AnalyserIndex4();
                    this.analyserIndex4.AnalyserIndexDescription = analyserIndexDefinition.Description;
                    this.analyserIndex4.AnalyserIndexName = analyserIndexDefinition.Name;
                    this.analyserIndex4.IndexID = analyserIndexDefinition.ID.ToByteArray();
                    // Multiplies by 1000 and truncates toward zero, so 1.2345 is stored as 1234
                    // and reads back as 1.234.
                    this.analyserIndex4.K = (uint)(analyserIndexDefinition.K * 1000);
                    // The enum is stored as its byte value, the same value the switch in
                    // Deserialize matches.
                    this.analyserIndex4.OperatorDenom = (byte)analyserIndexDefinition.OperatorDenum;
                    this.analyserIndex4.OperatorNum = (byte)analyserIndexDefinition.OperatorNum;
                    this.analyserIndex4.TrendA = analyserIndexDefinition.TrendAId.ToByteArray();
                    this.analyserIndex4.TrendB = analyserIndexDefinition.TrendBId.ToByteArray();
                    this.analyserIndex4.TrendC = analyserIndexDefinition.TrendCId.ToByteArray();
                    this.analyserIndex4.TrendD = analyserIndexDefinition.TrendDId.ToByteArray();
                    // The same offset formula Deserialize uses, cast to int for the helper.
                    serializationHelper.SafeWrite(this.analyserIndex4, (int)(this.Descriptor4.Offset + index * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserIndex4))));
                }
            }
            //serialize empty items after the last real one
            for (int j = index; j < long.Parse(20.ToString()); j++)
            {
                // Padding records stay at their defaults and carry no ID, which is the condition
                // Deserialize stops on. With 3 definitions, slots 3 through 19 are padded; with 20
                // or more, none are.
                this.analyserIndex4 = new AnalyserIndex4();
                serializationHelper.SafeWrite(this.analyserIndex4, (int)(this.Descriptor4.Offset + j * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserIndex4))));
            }
        }
    }
}
