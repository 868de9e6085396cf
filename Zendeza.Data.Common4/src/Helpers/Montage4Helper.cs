/*
 * Converts a montage between its fixed-size stored record and the domain Montage, in both
 * directions. DecodeMontage4 builds the entity and its lines from the record's parallel per-line
 * arrays. EncodeMontage fills full-size arrays from at most MAX_LINES lines. Both directions share
 * the same scalings: high-pass ×1000, low-pass ×100, and a signed base time (negative is page
 * speed ×1000, otherwise milliseconds). In each line's pair of derivation slots, the even slot
 * holds Item2 and the odd slot holds Item1.
 */
using System;
using System.Linq;
using Common.Logging;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Common4.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Common4.Helpers
{
    /// <summary>
    /// Converts a montage between its stored form (<see cref="Montage4"/>) and the domain entity.
    /// </summary>
    public static class Montage4Helper
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>The montage of a record, or null for a blank record (no name, no lines) or one that cannot be read.</summary>
        public static Montage DecodeMontage4(this Montage4 montage4)
        {
            // A record with no text and zero lines counts as an unused slot and yields null
            // instead of an empty montage.
            if (string.IsNullOrWhiteSpace(montage4.Description) && montage4.Lines == 0)
                return null;
            try
            {
                // BaseTime example: a stored value of -30000 becomes a page speed of 30, and a
                // stored value of 10000 becomes a 10-second interval.
                var montage = new Montage
                {
                    Name = (montage4.Description ?? string.Empty).Trim(),
                    BaseTime = montage4.BaseTime < 0
                        ? new BaseTime(-montage4.BaseTime / 1000.0m)
                        : new BaseTime(TimeSpan.FromMilliseconds(montage4.BaseTime)),
                    ReferenceType = TypeConverter4.ToReferenceType(montage4.ReferenceType),
                    IsNotchEnabled = montage4.NotchEnabled != 0,
                    MasterGain = (decimal)montage4.MasterGain,
                    MasterHighPass = montage4.MasterHighPass / 1000m,
                    MasterLowPass = montage4.MasterLowPass / 100m
                };

                // The line count is capped at MAX_LINES, so a corrupt Lines value cannot index
                // past the stored arrays.
                for (int i = 0; i < Math.Min((int)montage4.Lines, Montage4.MAX_LINES); i++)
                {
                    // A line's ID is its position in the record. Derivations[2i+1] becomes Item1
                    // and Derivations[2i] becomes Item2, the inverse of EncodeMontage.
                    var line = new MontageLine
                    {
                        ID = i,
                        InvNotInvElectrodeIDs = Tuple.Create((long)montage4.Derivations[i * 2 + 1], (long)montage4.Derivations[i * 2]),
                        Gain = (decimal)montage4.Gain[i],
                        HighPassCutoffFrequency = montage4.HighPassCutoffFrequency[i] / 1000m,
                        LowPassCutoffFrequency = montage4.LowPassCutoffFrequency[i] / 100m,
                        ArgbColor = TypeConverter4.ToMontageColor((Montage4ColorType)montage4.Color[i]),
                        GraphicLineType = TypeConverter4.ToGraphicLineType(montage4.Compound[i]),
                        FilterType = TypeConverter4.ToFilterType(montage4.Compound[i]),
                        Visible = true
                    };
                    // The linked flags are not stored. They are inferred by equality, so any line
                    // whose value equals the master value is marked as linked, and notch is always
                    // marked as linked.
                    line.IsLinkedToMasterGain = line.Gain == montage.MasterGain;
                    line.IsLinkedToMasterHighPass = line.HighPassCutoffFrequency == montage.MasterHighPass;
                    line.IsLinkedToMasterLowPass = line.LowPassCutoffFrequency == montage.MasterLowPass;
                    line.IsLinkedToMasterNotch = true;
                    montage.MontageLines.Add(line);
                }

                return montage;
            }
            catch (Exception ex)
            {
                // Any failure while reading is logged and returns null, the same result as a blank
                // record.
                log.ErrorFormat("Montage4Helper->DecodeMontage4 failed: {0}", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Lines beyond MAX_LINES are dropped. A null BaseTime is written as 10000, which decodes
        /// back as a 10-second interval. Unused array slots keep their default values.
        /// </summary>
        public static Montage4 EncodeMontage(Montage montage)
        {
            var lines = montage.MontageLines.Take(Montage4.MAX_LINES).ToList();
            var montage4 = new Montage4
            {
                Description = montage.Name,
                BaseTime = montage.BaseTime == null ? 10000
                    : montage.BaseTime.IsPageSpeed ? -(int)(montage.BaseTime.PageSpeedCmSec * 1000)
                    : (int)montage.BaseTime.TimeInterval.TotalMilliseconds,
                ReferenceType = TypeConverter4.ToReferenceType(montage.ReferenceType),
                NotchEnabled = (byte)(montage.IsNotchEnabled ? 1 : 0),
                Lines = (ushort)lines.Count,
                MasterGain = (float)montage.MasterGain,
                MasterHighPass = (uint)(montage.MasterHighPass * 1000),
                MasterLowPass = (uint)(montage.MasterLowPass * 100),
                Derivations = new ushort[Montage4.MAX_LINES * 2],
                Gain = new float[Montage4.MAX_LINES],
                HighPassCutoffFrequency = new uint[Montage4.MAX_LINES],
                LowPassCutoffFrequency = new uint[Montage4.MAX_LINES],
                Color = new byte[Montage4.MAX_LINES],
                Compound = new byte[Montage4.MAX_LINES]
            };

            for (int i = 0; i < lines.Count; i++)
            {
                // Item2 is written to the even slot and Item1 to the odd slot, matching how
                // DecodeMontage4 reads them.
                montage4.Derivations[i * 2] = (ushort)lines[i].InvNotInvElectrodeIDs.Item2;
                montage4.Derivations[i * 2 + 1] = (ushort)lines[i].InvNotInvElectrodeIDs.Item1;
                montage4.Gain[i] = (float)lines[i].Gain;
                // Casting decimal to uint truncates: 0.5305 Hz gives 530.5, which is stored as 530
                // and reads back as 0.53. Negative values do not fit uint.
                montage4.HighPassCutoffFrequency[i] = (uint)(lines[i].HighPassCutoffFrequency * 1000);
                montage4.LowPassCutoffFrequency[i] = (uint)(lines[i].LowPassCutoffFrequency * 100);
                montage4.Color[i] = (byte)TypeConverter4.ToMontageColor(lines[i].ArgbColor);
                montage4.Compound[i] = TypeConverter4.ToCompoundField(lines[i].GraphicLineType, lines[i].FilterType);
            }

            return montage4;
        }
    }
}
