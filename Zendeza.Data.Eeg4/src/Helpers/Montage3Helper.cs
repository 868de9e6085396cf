/*
 * Converts a Montage3 record into a Montage. It trims the description into the name, maps the base
 * time and reference type, and caps the line count at 128. It then builds one line per index by
 * reading the record's per-line colour, gain, derivation and filter arrays at that index. Finally
 * it picks master gain, high-pass and low-pass as the values most common among the lines, and
 * flags which lines match them. A record with a blank description and no lines yields null, and
 * any exception during conversion is logged and also yields null.
 */
using System;
using Common.Logging;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Infrastructure.EegCommon.General;
using System.Linq;

namespace Zendeza.Data.Eeg4.Helpers
{

    internal static class Montage3Helper
    {
        private const int maxDescriptionLength = 64;

        private static readonly ILog log = LogManager.GetLogger("filelogger");

        public static Montage DecodeMontage3(Montage3 montage3)
        {
            // Null is returned here only when both tests hold. A record that has lines but a null
            // description throws at Trim below, and the catch then returns null.
            if (string.IsNullOrWhiteSpace(montage3.Description) && montage3.Lines <= 0)
            {
                return null;
            }

            try
            {
                Montage montage = new Montage();

                montage.Name = montage3.Description.Trim();

                // A negative value is negated, divided by 1000 and passed to the decimal
                // constructor, so -500 gives 0.5m. A non-negative value is read as milliseconds,
                // so 10000 gives 10 s.
                if (montage3.BaseTime < 0)
                {
                    montage.BaseTime = new BaseTime(-montage3.BaseTime / 1000.0m);
                }
                else
                {
                    montage.BaseTime = new BaseTime(TimeSpan.FromMilliseconds(montage3.BaseTime));
                }

                montage.ReferenceType = TypeConverter3.ToReferenceType(montage3.ReferenceType);

                montage.IsLocked = false;
                montage.IsNotchEnabled = montage3.NotchEnabled != 0;

                //view channel limited to 128
                const int MAX_VIEW_CHANNELS = 128;
                // Lines past index 127 are dropped and a warning names the montage.
                if (montage3.Lines > MAX_VIEW_CHANNELS)
                {
                    log.WarnFormat("montage '{0}' has {1} lines, more than max view channel {2}. Keep first {3} lines", montage.Name, montage3.Lines, MAX_VIEW_CHANNELS, MAX_VIEW_CHANNELS);
                    montage3.Lines = MAX_VIEW_CHANNELS;
                }

                for (int lineNumber = 0; lineNumber < montage3.Lines; lineNumber++)
                {
                    MontageLine montageLine = new MontageLine();
                    montageLine.ID = lineNumber;

                    montageLine.ClippingType = Domain.Types.ClippingType.None;

                    montageLine.ArgbColor = TypeConverter3.ToMontageColor(montage3.Colore[lineNumber]);
                    montageLine.Gain = (decimal)montage3.Gain[lineNumber];

                    montageLine.InvNotInvElectrodeIDs = new Tuple<long, long>(montage3.Derivations[lineNumber * 2 + 1], montage3.Derivations[lineNumber * 2]);

                    montageLine.GraphicLineType = Domain.Types.GraphicLineType.Lines;

                    // Raw high-pass is divided by 1000 and low-pass by 100, so 160 gives 0.16 and
                    // 7000 gives 70. Both are then snapped to the nearest values Globals supports.
                    var hp = (((decimal)montage3.HighPassCutoffFrequency[lineNumber]) / 1000);
                    var lp = (((decimal)montage3.LowPassCutoffFrequency[lineNumber]) / 100);

                    montageLine.FilterType = FilterType.External;
                    montageLine.HighPassCutoffFrequency = Globals.FindNearestHighPassFilter(hp);
                    montageLine.LowPassCutoffFrequency = Globals.FindNearestLowPassFilter(lp);
                    montageLine.NotchType = NotchType.None;

                    montageLine.Visible = true;
                    montage.MontageLines.Add(montageLine);
                }

                // This must run after every line has been added, because the master values are
                // derived from the lines.
                AnalyzeLinkToMaster(montage);

                return montage;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Montage4Helper->DecodeMontage4 failed: {0}", ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// For gain, high-pass and low-pass in turn, the master is the key of the largest group. On
        /// a tie the value seen first wins, because GroupBy keeps first-appearance order and
        /// OrderByDescending is stable. For example, gains 100, 50, 100 give master 100, and the
        /// second line is left unlinked. The defaults 100, 0.16 and 70 apply only when there are no
        /// lines. Notch is always linked.
        /// </summary>
        private static void AnalyzeLinkToMaster(Montage montage)
        {
            // Calcolo i master come i più frequenti.
            decimal masterGain = new decimal(100);
            var grp = montage.MontageLines.GroupBy(i => i.Gain).OrderByDescending(g => g.Count()).Take(1);
            if (grp.Any()) masterGain = grp.Select(c => c.Key).First();

            // Calcolo i master come i più frequenti.
            decimal masterHighPass = new decimal(0.16);
            grp = montage.MontageLines.GroupBy(i => i.HighPassCutoffFrequency).OrderByDescending(g => g.Count()).Take(1);
            if (grp.Any()) masterHighPass = grp.Select(c => c.Key).First();

            // Calcolo i master come i più frequenti.
            decimal masterLowPass = new decimal(70);
            grp = montage.MontageLines.GroupBy(i => i.LowPassCutoffFrequency).OrderByDescending(g => g.Count()).Take(1);
            if (grp.Any()) masterLowPass = grp.Select(c => c.Key).First();

            montage.MasterGain = masterGain;
            montage.MasterHighPass = masterHighPass;
            montage.MasterLowPass = masterLowPass;

            foreach (var ml in montage.MontageLines)
            {
                ml.IsLinkedToMasterGain = (ml.Gain == masterGain);
                ml.IsLinkedToMasterHighPass = (ml.HighPassCutoffFrequency == masterHighPass);
                ml.IsLinkedToMasterLowPass = (ml.LowPassCutoffFrequency == masterLowPass);
                ml.IsLinkedToMasterNotch = true;
            }
        }
    }
}
