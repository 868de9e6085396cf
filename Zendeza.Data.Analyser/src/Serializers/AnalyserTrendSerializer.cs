/*
 * Translates trend definitions to and from fixed-size AnalyserTrend4 records stored in an area of
 * a SafeStream, whose offset and length come from the Descriptor4 given at construction.
 * Deserialize reads slots one after another from the start of the area and turns stored ticks,
 * scaled integers, flag bytes and Guid byte arrays into AnalyserTrendDefinition objects. It stops
 * at the first slot without an ID. Serialize does the reverse for each definition in list order,
 * then resets the remaining slots up to 1024. Each call builds a new SerializationHelper around
 * the stream it is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// LOG
using Common.Logging;
namespace Zendeza.Data.Analyser.Serializers
{
    using Zendeza.Data.Analyser.Structures;

    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Types;
    using Zendeza.Framework.Utility;
    using Zendeza.Data.Common4;
    using Zendeza.Data.Common4.Structures;

    class AnalyserTrendSerializer : IDisposable
    {
        private  static readonly ILog log = LogManager.GetLogger("filelogger");
        
        /// <summary>
        /// Working fields that are overwritten for every entry and by each Deserialize or Serialize
        /// call.
        /// </summary>
        private AnalyserTrend4 analyserTrend4;
        private AnalyserTrendDefinition analyserTrend;
        private List<AnalyserTrendDefinition> analyserTrends;
        private SafeStream Stream;
        private Descriptor4 Descriptor4;

        SerializationHelper<AnalyserTrend4> serializationHelper;

        /// <summary>
        /// Only drops the helper. The SafeStream passed to Deserialize or Serialize is not disposed
        /// here and stays with the caller.
        /// </summary>
        public void Dispose()
        {
            serializationHelper = null;
        }

        public AnalyserTrendSerializer(Descriptor4 descriptor4)
        {
            Descriptor4 = descriptor4;
        }

        #region Reading

        public List<AnalyserTrendDefinition> Deserialize(SafeStream stream)
        {
            analyserTrends = new List<AnalyserTrendDefinition>();

            serializationHelper = new SerializationHelper<AnalyserTrend4>(stream);

            // Integer division, so a partial slot at the end of the area is not read.
            var numberOfEntries = Descriptor4.LengthOfArea / serializationHelper.ObjectSize; // This area has reserved space for 1024 entries. But we need only the entries whose ID is not 0.

            for (int i = 0; i < numberOfEntries; i++)
            {
                analyserTrend4 = serializationHelper.SafeRead(Descriptor4.Offset + Marshal.SizeOf(typeof (AnalyserTrend4))* i);

                // The first slot with a null or empty ID ends the list, and slots after it are not
                // read even if they hold data. This is why Serialize resets the remaining slots.
                if (analyserTrend4.ID == null || new Guid(analyserTrend4.ID) == Guid.Empty)
                {
                    break;
                }

                analyserTrend = new AnalyserTrendDefinition();
                analyserTrend.CalculationParameters = new Domain.ComplexTypes.AnalyserCalculationParameters();

                // Durations are stored as TimeSpan ticks and restored with FromTicks, as
                // BsrDuration is below.
                analyserTrend.CalculationParameters.EpochFft = TimeSpan.FromTicks(analyserTrend4.EpochFft);

                analyserTrend.CalculationParameters.Detrending = Convert.ToBoolean(analyserTrend4.Detrending);

                // Filters are stored as scaled integers, the high-pass value in thousandths and
                // the low-pass value in hundredths. So a stored 500 reads as 0.5 and a stored 7000
                // as 70.
                analyserTrend.CalculationParameters.HighPassFilter = (decimal)analyserTrend4.HighPassFilter / 1000;
                analyserTrend.CalculationParameters.LowPassFilter = (decimal)analyserTrend4.LowPassFilter / 100;
                analyserTrend.CalculationParameters.NotchFilter = Convert.ToBoolean(analyserTrend4.Notch);

                analyserTrend.CalculationParameters.Overlapping = Convert.ToBoolean(analyserTrend4.Overlapping);

                analyserTrend.CalculationParameters.Tapering = Convert.ToBoolean(analyserTrend4.Tapering);

                // Any byte outside the four cases leaves ReferenceType as the new
                // CalculationParameters set it. Serialize writes the domain enum's numeric value,
                // so a round trip keeps the value only where it matches one of these cases.
                switch (analyserTrend4.ReferenceType)
                {
                    case (byte)ReferenceType.G2:
                        analyserTrend.CalculationParameters.ReferenceType = Domain.Types.ReferenceType.G2;
                        break;
                    case (byte)ReferenceType.AVG:
                        analyserTrend.CalculationParameters.ReferenceType = Domain.Types.ReferenceType.AVG;
                        break;
                    case (byte)ReferenceType.A1A2:
                        analyserTrend.CalculationParameters.ReferenceType = Domain.Types.ReferenceType.A1A2;
                        break;
                    case (byte)ReferenceType.SRC:
                        analyserTrend.CalculationParameters.ReferenceType = Domain.Types.ReferenceType.SRC;
                        break;
                    default:
                        break;
                }

                // Only the ID is set on this FrequencyBand and on the channel below; their other
                // members keep the defaults of the new objects.
                analyserTrend.CalculationParameters.FrequencyBand = new FrequencyBand();
                analyserTrend.CalculationParameters.FrequencyBand.ID = new Guid(analyserTrend4.IdFrequencyBand);

                analyserTrend.CalculationParameters.BsrDuration = TimeSpan.FromTicks(analyserTrend4.BsrDuration);
                analyserTrend.CalculationParameters.BsrThreshold = analyserTrend4.BsrThreshold;
                analyserTrend.CalculationParameters.CfmThreshold = analyserTrend4.CfmThreshold;

                analyserTrend.CalculationParameters.NumericalValue = analyserTrend4.NumericalValue;

                analyserTrend.Channel = new AnalyserChannel(new Electrode());
                analyserTrend.Channel.ID = new Guid(analyserTrend4.IdChannel);

                analyserTrend.Description = analyserTrend4.TrendDescriptor;
                analyserTrend.ID = new Guid(analyserTrend4.ID);
                analyserTrend.Name = analyserTrend4.TrendName;
                // TrendType is stored as a byte and cast back to AnalyserTrendType with no range
                // check.
                analyserTrend.TrendType = (AnalyserTrendType)analyserTrend4.TrendType;

                analyserTrend.IsExternal = analyserTrend4.IsExternal;

                analyserTrend.UnitOfMeasure = analyserTrend4.UnitOfMeasure;

                analyserTrends.Add(analyserTrend);
            }

            return analyserTrends;
        }

        #endregion

        #region Write

        public void Serialize(List<AnalyserTrendDefinition> analyserTrends, SafeStream stream)
        {
            // A null list returns before anything is written, leaving the area as it was.
            if (analyserTrends == null)
            {
                return;
            }

            serializationHelper = new SerializationHelper<AnalyserTrend4>(stream);

            int i = 0;

            for (; i < analyserTrends.Count; i++)
            {
                var analyserTrend = analyserTrends[i];

                analyserTrend4 = new AnalyserTrend4();
                analyserTrend4.EpochFft = analyserTrend.CalculationParameters.EpochFft.Ticks;
                analyserTrend4.Detrending = Convert.ToByte(analyserTrend.CalculationParameters.Detrending);

                // The decimal-to-uint casts truncate, so a high-pass value of 0.1234 is stored as
                // 123 and reads back as 0.123. A negative value throws OverflowException.
                analyserTrend4.HighPassFilter = (uint)(analyserTrend.CalculationParameters.HighPassFilter * 1000);
                analyserTrend4.LowPassFilter = (uint)(analyserTrend.CalculationParameters.LowPassFilter * 100);
                analyserTrend4.Notch = Convert.ToUInt32(analyserTrend.CalculationParameters.NotchFilter);
                analyserTrend4.Overlapping = Convert.ToByte(analyserTrend.CalculationParameters.Overlapping);
                analyserTrend4.Tapering = Convert.ToByte(analyserTrend.CalculationParameters.Tapering);
                analyserTrend4.ReferenceType = (byte)analyserTrend.CalculationParameters.ReferenceType;
                analyserTrend4.IdFrequencyBand = analyserTrend.CalculationParameters.FrequencyBand.ID.ToByteArray();
                analyserTrend4.BsrDuration = analyserTrend.CalculationParameters.BsrDuration.Ticks;
                analyserTrend4.BsrThreshold = analyserTrend.CalculationParameters.BsrThreshold;
                analyserTrend4.CfmThreshold = analyserTrend.CalculationParameters.CfmThreshold;
                analyserTrend4.NumericalValue = analyserTrend.CalculationParameters.NumericalValue;

                // Guids are stored as their ToByteArray bytes, the form the reader turns back into
                // a Guid with new Guid(byte[]).
                analyserTrend4.IdChannel = analyserTrend.Channel.ID.ToByteArray();

                analyserTrend4.TrendDescriptor = analyserTrend.Description;
                analyserTrend4.TrendName = analyserTrend.Name;
                analyserTrend4.ID = analyserTrend.ID.ToByteArray();
                analyserTrend4.TrendType = (byte)analyserTrend.TrendType;

                analyserTrend4.IsExternal = analyserTrend.IsExternal;

                analyserTrend4.UnitOfMeasure = analyserTrend.UnitOfMeasure;

                // Entry i goes to slot i, using the same stride Deserialize reads with.
                serializationHelper.SafeWrite(analyserTrend4, Descriptor4.Offset + i * Marshal.SizeOf(typeof(AnalyserTrend4)));
            }
 
            // Fills every slot from the first unused one up to 1024 with a new, unset
            // AnalyserTrend4, so entries left by an earlier, longer list are overwritten.
            for (int j = i; j < 1024; j++)
            {
                analyserTrend4 = new AnalyserTrend4();

                serializationHelper.SafeWrite(analyserTrend4, Descriptor4.Offset + j * Marshal.SizeOf(typeof(AnalyserTrend4)));
            }
        }

        #endregion
    }
}
