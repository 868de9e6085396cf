/*
 * Converts analyser alarm definitions to and from fixed-size AnalyserAlarm4 records laid out back
 * to back in the settings area that a Descriptor4 locates through its Offset and LengthOfArea.
 * Deserialize reads one record after another until the area is used up or a record's ID is null or
 * Guid.Empty, and maps each record to a domain definition. Serialize writes the definitions in
 * list order and then pads the area with default records. Each method builds a new
 * SerializationHelper on the stream it receives and keeps it in a field. The record and list
 * fields are shared scratch state, so one instance should not run both methods at once.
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
    internal class AnalyserAlarmSerializer : IDisposable
    {
        #region Fields
        private AnalyserAlarm4 analyserAlarm4;
        List<AnalyserAlarmDefinition> analyserAlarmDefinitions;

        AnalyserAlarmDefinition analyserAlarmDefinition;
        Descriptor4 Descriptor4;

        SerializationHelper<AnalyserAlarm4> serializationHelper;
        #endregion
        /// <summary>
        /// Only drops the helper reference; nothing is called on the stream.
        /// </summary>
        public void Dispose()
        {
            serializationHelper = null;
        }
        public AnalyserAlarmSerializer(Descriptor4 descriptor4)
        {
            Descriptor4 = descriptor4;
        }
        public List<AnalyserAlarmDefinition> Deserialize(SafeStream stream)
        {
            analyserAlarmDefinitions = new List<AnalyserAlarmDefinition>();

            serializationHelper = new SerializationHelper<AnalyserAlarm4>(stream);

            // Number of whole records that fit in the area, rounded down: a 1000-byte area of
            // 96-byte records gives 10, and the remaining 40 bytes are never read.
            UInt32 numTotChannels = Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;

            for (int i = 0; i < numTotChannels; i++)
            {
                // Record i starts at Offset plus i record sizes: index 3, a 96-byte record and
                // Offset 200 give byte 488.
                analyserAlarm4 = serializationHelper.SafeRead((int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserAlarm4)) * i);
                // A record with no ID ends the list, and the records after it are not read even if
                // they hold data.
                if (analyserAlarm4.AlarmID == null || new Guid(analyserAlarm4.AlarmID) == Guid.Empty) break;
                analyserAlarmDefinition = new AnalyserAlarmDefinition();
                // Any type code other than 0 to 3 falls back to Visible instead of failing.
                switch (analyserAlarm4.AlarmType)
                {
                    case 0:
                        analyserAlarmDefinition.AlarmType = Domain.Types.AnalyserAlarmType.Acoustic;
                        break;
                    case 1:
                        analyserAlarmDefinition.AlarmType = Domain.Types.AnalyserAlarmType.Visible;
                        break;
                    case 2:
                        analyserAlarmDefinition.AlarmType = Domain.Types.AnalyserAlarmType.Mail;
                        break;
                    case 3:
                        analyserAlarmDefinition.AlarmType = Domain.Types.AnalyserAlarmType.Tcp;
                        break;
                    default:
                        analyserAlarmDefinition.AlarmType = Domain.Types.AnalyserAlarmType.Visible;
                        break;
                }
                analyserAlarmDefinition.Description = analyserAlarm4.AnalyserAlarmDescription;
                analyserAlarmDefinition.ID = new Guid(analyserAlarm4.AlarmID);
                analyserAlarmDefinition.Name = analyserAlarm4.AnalyserAlarmName;
                analyserAlarmDefinitions.Add(analyserAlarmDefinition);
            }
            return analyserAlarmDefinitions;
        }
        public void Serialize(List<AnalyserAlarmDefinition> analyserAlarmDefinitions, SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserAlarm4>(stream);

            int i = 0;
            for (; i < analyserAlarmDefinitions.Count; i++)
            {
                var item = analyserAlarmDefinitions[i];

                analyserAlarm4 = new AnalyserAlarm4();

                // A null entry still takes its slot and is written as a default record with none
                // of these fields set.
                if (item != null)
                {
                    analyserAlarm4.AlarmID = item.ID.ToByteArray();
                    // Stores the enum's numeric value as a byte; Deserialize maps codes 0 to 3
                    // back through its switch.
                    analyserAlarm4.AlarmType = (byte)item.AlarmType;
                    analyserAlarm4.AnalyserAlarmDescription = item.Description;
                    analyserAlarm4.AnalyserAlarmName = item.Name;
                }

                serializationHelper.SafeWrite(analyserAlarm4, (int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserAlarm4)) * i);
            }

            // Fills the slots after the last definition, up to 10, with default records so data
            // from an earlier, longer list is overwritten; with 10 or more definitions this loop
            // writes nothing.
            for (int g = i; g < 10; g++)
            {
                analyserAlarm4 = new AnalyserAlarm4();
                serializationHelper.SafeWrite(analyserAlarm4, (int)Descriptor4.Offset + Marshal.SizeOf(typeof(AnalyserAlarm4)) * g);
            }
        }
    }
}
