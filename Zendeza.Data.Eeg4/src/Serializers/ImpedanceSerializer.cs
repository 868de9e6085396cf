/*
 * Maps per-electrode impedances to a table of one-byte positive/negative records in the area of an
 * IMPED_B or IMPED_E descriptor. Record i belongs to activeElectrodes[i], so the electrode list
 * order must match the table order. Values are kept in memory in units of 100, with 0xFF in the
 * file meaning not available; From4 and To4 convert between the two. With an invalid descriptor,
 * Deserialize still returns not-available entries, while Serialize and SerializeEmptyValue write
 * nothing.
 */
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Zendeza.Data.Eeg4.Serializers
{
    class ImpedanceSerializer : StreamSerializerBase, IDataArraySerializer<LineImpedance>
    {
        const int MAX_IMPEDANCES = 256;
        const byte NA_VALUE_IMPEDANCE_4 = 0xFF;
        const byte MAX_VALUE_IMPEDANCE_4 = 254;
        /// <summary>
        /// In-memory marker for a missing value, mapped to and from the 0xFF byte.
        /// </summary>
        const int NA_VALUE_IMPEDANCE = -1;
        /// <summary>
        /// Largest value To4 keeps; larger inputs are stored as 254.
        /// </summary>
        const int MAX_VALUE_IMPEDANCE = 25400;

        static readonly ILog log = LogManager.GetLogger("filelogger"); static readonly string className = "ImpedanceSerializer";

        readonly Descriptor4 descriptor4;
        private readonly SerializationHelper<Impedance4> serializationHelper;
        private readonly int maxImpedances;
        private readonly List<Electrode> activeElectrodes;
        private readonly bool isValidDescriptor;
        private readonly int numberOfImpedances;
        /// <summary>
        /// A record with both poles not available, written for null entries and unused slots.
        /// </summary>
        private readonly Impedance4 emptyImpedance4 = new Impedance4
        {
            positive = 0xFF,
            negative = 0xFF
        };

        public ImpedanceSerializer(SafeStream stream, Descriptor4 descriptor4, int maxImpedances, List<Electrode> activeElectrodes) : base(stream)
        {
            this.descriptor4 = descriptor4;
            // The table never exceeds 256 records; for example a request for 300 becomes 256.
            this.maxImpedances = maxImpedances <= MAX_IMPEDANCES ? maxImpedances : MAX_IMPEDANCES;
            this.activeElectrodes = activeElectrodes ?? throw new ArgumentNullException(nameof(activeElectrodes));
            // Only this many records are read or written per electrode list; for example 19
            // electrodes with a limit of 64 gives 19.
            numberOfImpedances = Math.Min(activeElectrodes.Count, this.maxImpedances);
            isValidDescriptor = DescriptorHelper.Validate(descriptor4, "IMPED_B") || DescriptorHelper.Validate(descriptor4, "IMPED_E");

            if (isValidDescriptor)
            {
                serializationHelper = new SerializationHelper<Impedance4>(stream);
            }
            else
            {
                log.Error(className + "->" + className + ": invalid impedance descriptor");
            }
        }

        public List<LineImpedance> Deserialize()
        {
            var result = new List<LineImpedance>();

            try
            {
                if (isValidDescriptor)
                {
                    for (int i = 0; i < numberOfImpedances; i++)
                    {
                        // An exception here ends the loop, and the entries read so far are
                        // returned.
                        var structure = serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf<Impedance4>() * i);
                        var line = new LineImpedance
                        {
                            Positive = From4(structure.positive),
                            Negative = From4(structure.negative),
                            Electrode = activeElectrodes[i]
                        };
                        result.Add(line);
                    }
                }
                else
                {
                    // The caller still gets one not-available entry per counted electrode, so the
                    // list length does not depend on the descriptor.
                    for (int i = 0; i < numberOfImpedances; i++)
                    {
                        var line = new LineImpedance
                        {
                            Positive = NA_VALUE_IMPEDANCE,
                            Negative = NA_VALUE_IMPEDANCE,
                            Electrode = activeElectrodes[i]
                        };
                        result.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->Deserialize failed: " + ex.Message);
            }

            return result;
        }

        public void Serialize(List<LineImpedance> impedances, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            if (isValidDescriptor)
            {
                try
                {
                    var structure = new Impedance4();
                    for (int i = 0; i < numberOfImpedances; i++)
                    {
                        // impedances must hold at least numberOfImpedances entries; a shorter list
                        // throws on indexing, which is logged after the earlier records were
                        // written.
                        if (impedances[i] == null)
                        {
                            serializationHelper.SafeWrite(emptyImpedance4, descriptor4.Offset + i * Marshal.SizeOf<Impedance4>());
                            continue;
                        }

                        structure.positive = To4(impedances[i].Positive);
                        structure.negative = To4(impedances[i].Negative);

                        serializationHelper.SafeWrite(structure, descriptor4.Offset + i * Marshal.SizeOf<Impedance4>());
                    }

                    // Slots past the active electrodes up to maxImpedances are reset on every
                    // call, so records from a longer electrode list do not survive.
                    for (int i = numberOfImpedances; i < maxImpedances; i++)
                    {
                        serializationHelper.SafeWrite(emptyImpedance4, descriptor4.Offset + i * Marshal.SizeOf<Impedance4>());
                    }
                }
                catch (Exception ex)
                {
                    log.Error(className + "->Serialize failed: " + ex.Message);
                }
            }
        }

        public void SerializeEmptyValue()
        {
            try
            {
                if (isValidDescriptor)
                {
                    // Clears all maxImpedances slots, not only those of the active electrodes.
                    for (int i = 0; i < maxImpedances; i++)
                    {
                        serializationHelper.SafeWrite(emptyImpedance4, descriptor4.Offset + i * Marshal.SizeOf<Impedance4>());
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + ex.Message);
            }
        }

        static int From4(byte value)
        {
            // For example byte 37 gives 3700 and 0xFF gives -1.
            return value == NA_VALUE_IMPEDANCE_4 ? NA_VALUE_IMPEDANCE : value * 100;
        }

        static byte To4(int value)
        {
            // Integer division truncates, so 3750 becomes 37 and reads back as 3700; -1 becomes
            // 0xFF, and anything above 25400 becomes 254.
            return value == NA_VALUE_IMPEDANCE ? NA_VALUE_IMPEDANCE_4 : (byte)(Math.Min(value, MAX_VALUE_IMPEDANCE) / 100);
        }

    }
}
