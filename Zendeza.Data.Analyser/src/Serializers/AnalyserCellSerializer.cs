/*
 * Converts grid cell layout definitions to and from fixed-size AnalyserCell4 records in the
 * settings area that a Descriptor4 describes. Deserialize reads records in order until it reaches
 * the area's capacity or a cell whose ID is null or Guid.Empty. It turns byte codes into enums,
 * integer thousandths into decimals, and packed 16-byte GUID blocks into trend and index
 * references that carry only their IDs. Serialize does the reverse: it clamps scaled values to the
 * record's integer ranges, logs a warning when a value exceeds the upper bound, and then pads the
 * area to 20 records. A new SerializationHelper is built for each call and kept in a field
 * alongside the other scratch fields.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Types;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserCellSerializer:IDisposable
    {
        #region Fields
        /// <summary>
        /// Shared by every instance; used only to warn when a scaled value exceeds its stored
        /// range.
        /// </summary>
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");
        private AnalyserCell4 analyserCell4;
        List<AnalyserCellDefinition> analyserCellDefinitions;
        AnalyserCellDefinition analyserCellDefinition;
        Descriptor4 Descriptor4;
        SerializationHelper<AnalyserCell4> serializationHelper;
        #endregion

        #region Constructors
        public AnalyserCellSerializer(Descriptor4 descriptor4)
        {
            Descriptor4 = descriptor4;
        }
        #endregion
        public void Dispose()
        {
            serializationHelper = null;
        }
        /// <summary>
        /// Deserializza le informazioni tipo AnalyserCellDefinition da file settings.
        /// </summary>
        public List<AnalyserCellDefinition> Deserialize(SafeStream stream)
        {
            analyserCellDefinitions = new List<AnalyserCellDefinition>();

            serializationHelper = new SerializationHelper<AnalyserCell4>(stream);

            // Number of whole records that fit in LengthOfArea; any remainder is ignored.
            UInt32 numTotChannels = Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;

            for (int i = 0; i < numTotChannels; i++)
            {
                // Each record starts at Offset plus i times the marshalled AnalyserCell4 size.
                analyserCell4 = serializationHelper.SafeRead((int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserCell4)) * i);
                // A cell with no ID marks the end of the stored cells.
                if (analyserCell4.CellID == null || new Guid(analyserCell4.CellID) == Guid.Empty) break;
                analyserCellDefinition = new AnalyserCellDefinition();
                analyserCellDefinition.Row = analyserCell4.Row;
                analyserCellDefinition.Column = analyserCell4.Column;
                analyserCellDefinition.Description = analyserCell4.CellDescriptor;
                // Codes 0 to 5 select a scale; any other code falls back to GrayScale.
                switch (analyserCell4.DsaColorScaleType)
                {
                    case 0:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.BCGYRM;
                        break;
                    case 1:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.BGR;
                        break;
                    case 2:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.KBGRW;
                        break;
                    case 3:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.KCMYW;
                        break;
                    case 4:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.CMY;
                        break;
                    case 5:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.GrayScale;
                        break;
                    default:
                        analyserCellDefinition.DsaColorScaleType = ColorScaleType.GrayScale;
                        break;
                }
                // Values are stored as integer thousandths, so a stored 2500 becomes 2.5m; decimal
                // division keeps the result exact.
                analyserCellDefinition.DsaGain = ((decimal)analyserCell4.DsaGain / 1000);
                analyserCellDefinition.VisualRangeValueMin = ((decimal)analyserCell4.VisualMin / 1000);
                analyserCellDefinition.VisualRangeValueMax = ((decimal)analyserCell4.VisualMax / 1000);
                analyserCellDefinition.TrendDefinitions = new List<AnalyserTrendDefinition>();
                analyserCellDefinition.TrendDefinitionIDs = new List<Guid>();
                // TrendGuid holds up to 16 IDs of 16 bytes each, with slot j covering bytes j*16
                // to j*16+15; the first Guid.Empty slot ends the list, and any later slots are
                // ignored.
                for (int j = 0; j < 16; j++)
                {
                    Guid currentTrend = new Guid(analyserCell4.TrendGuid.Skip(j * 16).Take(16).ToArray());
                    if (currentTrend == Guid.Empty) break;
                    // Only the ID is set on the rebuilt trend definition.
                    AnalyserTrendDefinition analyserTrendDefinitions = new AnalyserTrendDefinition();
                    analyserTrendDefinitions.ID = currentTrend;
                    analyserCellDefinition.TrendDefinitions.Add(analyserTrendDefinitions);
                    analyserCellDefinition.TrendDefinitionIDs.Add(currentTrend);
                }
                analyserCellDefinition.IndexDefinitions = new List<AnalyserIndexDefinition>();
                analyserCellDefinition.IndexDefinitionIDs = new List<Guid>();
                // Uses the same 16-slot layout and stop rule as the trends, applied to IndexGuid.
                for (int j = 0; j < 16; j++)
                {
                    Guid currentIndex = new Guid(analyserCell4.IndexGuid.Skip(j * 16).Take(16).ToArray());
                    if (currentIndex == Guid.Empty) break;
                    AnalyserIndexDefinition analyserIndexDefinition = new AnalyserIndexDefinition();
                    analyserIndexDefinition.ID = currentIndex;
                    analyserCellDefinition.IndexDefinitions.Add(analyserIndexDefinition);
                    analyserCellDefinition.IndexDefinitionIDs.Add(currentIndex);
                }
                analyserCellDefinition.ID = new Guid(analyserCell4.CellID);
                analyserCellDefinition.AutoFit = analyserCell4.AutoFit;
                analyserCellDefinition.IsVisibleGridX = analyserCell4.IsVisibleGridX;
                analyserCellDefinition.IsVisibleGridY = analyserCell4.IsVisibleGridY;
                // Codes 1 and 2 pick a limit mode; 0 and any unknown code give Off.
                switch (analyserCell4.AlarmThresholdType)
                {
                    case 0:
                        analyserCellDefinition.AlarmThresholdType = AnalyserAlarmThresholdType.Off;
                        break;
                    case 1:
                        analyserCellDefinition.AlarmThresholdType = AnalyserAlarmThresholdType.InsideLimit;
                        break;
                    case 2:
                        analyserCellDefinition.AlarmThresholdType = AnalyserAlarmThresholdType.OutsideLimit;
                        break;
                    default:
                        analyserCellDefinition.AlarmThresholdType = AnalyserAlarmThresholdType.Off;
                        break;
                }
                analyserCellDefinition.AlarmInfThreshold = ((decimal)analyserCell4.AlarmThresholdInf / 1000);
                analyserCellDefinition.AlarmSupThreshold = ((decimal)analyserCell4.AlarmThresholdSup / 1000);

                // The alarm is rebuilt as a reference that carries only its ID; new Guid needs
                // AlarmID to be a 16-byte array.
                analyserCellDefinition.Alarm = new AnalyserAlarmDefinition { ID = new Guid(analyserCell4.AlarmID) };
                analyserCellDefinitions.Add(analyserCellDefinition);
            }
            return analyserCellDefinitions;
        }
        /// <summary>
        /// Serializza le analyserCellDefinition su file settings.
        /// </summary>
        public void Serialize(List<AnalyserCellDefinition> analyserCellDefinitions, SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserCell4>(stream);

            int i = 0;
            for (; i < analyserCellDefinitions.Count; i++)
            {
                var item = analyserCellDefinitions[i];
                // Fields that are not assigned below keep their default values in the written
                // record.
                analyserCell4 = new AnalyserCell4();

                analyserCell4.Row = (byte)item.Row;
                analyserCell4.Column = (byte)item.Column;
                analyserCell4.CellID = item.ID.ToByteArray();
                analyserCell4.CellDescriptor = item.Description;
                // Writes the enum's numeric code; Deserialize maps codes 0 to 5 back.
                analyserCell4.DsaColorScaleType = (byte)item.DsaColorScaleType;
                // Scales to thousandths, so 1.2345 becomes 1234.5; the cast to uint below
                // truncates toward zero and stores 1234.
                decimal dec = item.DsaGain * 1000;
                if (dec > uint.MaxValue)
                {
                    log.Warn("DsaGain overflow: value>UInt32/1000: " + dec);
                }
                // Clamps into the uint range: negative values become 0 without a warning, and
                // values above uint.MaxValue are logged and stored as uint.MaxValue.
                analyserCell4.DsaGain = (uint)Math.Max(0m, Math.Min(dec, uint.MaxValue));
                dec = item.VisualRangeValueMin * 1000;
                if (dec > Int64.MaxValue)
                {
                    log.Warn("VisualRangeValueMin overflow: value>Int64/1000: " + dec);
                }
                // Only the upper bound is clamped here; negative values are kept because the field
                // is signed.
                analyserCell4.VisualMin = (long)Math.Min(dec, Int64.MaxValue);
                dec = item.VisualRangeValueMax * 1000;
                if (dec > Int64.MaxValue)
                {
                    log.Warn("VisualRangeValueMax overflow: value>Int64/1000: " + dec);
                }
                analyserCell4.VisualMax = (long)Math.Min(dec, Int64.MaxValue);
                // Uses a fresh zero-filled 256-byte buffer, so slots after the last ID read back
                // as Guid.Empty and end the list in Deserialize.
                analyserCell4.TrendGuid = new byte[16 * 16];
                if (item.TrendDefinitions != null)
                {
                    // Concatenates each ID's 16 bytes in list order, starting at offset 0; more
                    // than 16 IDs exceed 256 bytes, and CopyTo then throws ArgumentException.
                    item.TrendDefinitions.Select(ii => ii.ID)
                                         .ToArray()
                                         .SelectMany(x => x.ToByteArray())
                                         .ToArray()
                                         .CopyTo(analyserCell4.TrendGuid, 0);
                }
                // Same layout as TrendGuid, holding the index IDs instead.
                analyserCell4.IndexGuid = new byte[16 * 16];
                if (item.IndexDefinitions != null)
                {
                    item.IndexDefinitions.Select(ii => ii.ID)
                                         .ToArray()
                                         .SelectMany(x => x.ToByteArray())
                                         .ToArray()
                                         .CopyTo(analyserCell4.IndexGuid, 0);
                }
                analyserCell4.AutoFit = item.AutoFit;
                analyserCell4.IsVisibleGridX = item.IsVisibleGridX;
                analyserCell4.IsVisibleGridY = item.IsVisibleGridY;
                analyserCell4.AlarmThresholdType = (byte)item.AlarmThresholdType;
                dec = item.AlarmInfThreshold * 1000;
                if (dec > uint.MaxValue)
                {
                    log.Warn("AlarmInfThreshold overflow: value>UInt32/1000: " + dec);
                }
                // Same clamping as DsaGain: the value is kept between 0 and uint.MaxValue, with a
                // warning only when the upper bound is hit.
                analyserCell4.AlarmThresholdInf = (uint)Math.Max(0m, Math.Min(dec, uint.MaxValue));
                dec = item.AlarmSupThreshold * 1000;
                if (dec > uint.MaxValue)
                {
                    log.Warn("AlarmSupThreshold overflow: value>UInt32/1000: " + dec);
                }
                analyserCell4.AlarmThresholdSup = (uint)Math.Max(0m, Math.Min(dec, uint.MaxValue));

                // When there is no alarm, AlarmID keeps the default value of a new record.
                if (item.Alarm != null) analyserCell4.AlarmID = item.Alarm.ID.ToByteArray();

                serializationHelper.SafeWrite(analyserCell4, (int)Descriptor4.Offset + i * Marshal.SizeOf(typeof(AnalyserCell4)));
            }
            // Writes default records into slots i to 19 so that a shorter list leaves no earlier
            // cells behind; a list of 20 or more cells skips this loop.
            for (int g = i; g < 20; g++)
            {
                analyserCell4 = new AnalyserCell4();

                serializationHelper.SafeWrite(analyserCell4, (int)Descriptor4.Offset + g * Marshal.SizeOf(typeof(AnalyserCell4)));
            }
        }
    }
}
