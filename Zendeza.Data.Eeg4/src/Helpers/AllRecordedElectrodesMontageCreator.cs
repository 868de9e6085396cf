/*
 * Builds a raw montage that shows every active electrode as its own line, each plotted against
 * electrode ID 0. Every line gets the same fixed settings: external filter, gain 100, high-pass
 * 1.6, low-pass 70 and no notch, with all four settings linked to the master. The montage's master
 * values are set to those same numbers, so the links agree with the masters from the start.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Infrastructure.EegCommon.Montages;

namespace Zendeza.Data.Eeg4.Helpers
{
    internal static class AllRecordedElectrodesMontageCreator
    {
        internal static Montage Create(List<Electrode> activeElectrodes)
        {
            BaseTime baseTime = new BaseTime(TimeSpan.FromSeconds(10));
            var montageLines = new List<MontageLine>();
            foreach (var electrode in activeElectrodes)
            {
                // The line ID is the electrode's position found by IndexOf, which returns the
                // first match. If the same entry appears twice, both lines get the earlier index.
                MontageLine montageLine = new MontageLine
                {
                    ID = activeElectrodes.IndexOf(electrode),
                    FilterType = FilterType.External,
                    HighPassCutoffFrequency = new decimal(1.6),

                    LowPassCutoffFrequency = new decimal(70),

                    NotchType = NotchType.None,

                    Gain = new decimal(100),

                    IsLinkedToMasterGain = true,
                    IsLinkedToMasterHighPass = true,
                    IsLinkedToMasterLowPass = true,
                    IsLinkedToMasterNotch = true,

                    InvNotInvElectrodeIDs = Tuple.Create(electrode.ID, (long)0),
                    GraphicLineType = GraphicLineType.Lines,
                    SoundType = SoundType.None,
                    ClippingType = ClippingType.None,

                    ArgbColor = 0XFF000000,

                    Visible = true
                };
                montageLines.Add(montageLine);
            }

            // The montage has a fixed ID, order 0, a 10-second base time and reference G2. An
            // empty electrode list yields a montage with no lines.
            Montage montage = new Montage
            {
                ID = MontageDefinitionGuids.AllRecordedElectrodesGuid,
                OrderNumber = 0,
                MontageType = MontageType.Raw,
                Name = "All recorded electrodes",

                BaseTime = baseTime,
                ReferenceType = ReferenceType.G2,

                MontageLines = montageLines,
                MasterGain = new decimal(100),

                MasterHighPass = new decimal(1.6),

                MasterLowPass = new decimal(70),

                IsNotchEnabled = false
            };
            return montage;
        }
    }
}
