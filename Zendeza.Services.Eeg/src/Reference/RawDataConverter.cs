/*
 * Converts decoded channel arrays into ElectrodeData, and converts line data back to raw ADC
 * values.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Converters;
using Zendeza.Services.Eeg.ComplexType;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Reference
{
    public static class RawDataConverter
    {
        /// <summary>
        /// Pairs electrodes and decoded arrays by position, referencing the arrays rather than
        /// copying them. Electrodes beyond the decoded count get zero arrays sized like
        /// decodedData[0]: with 5 electrodes and 3 arrays, electrodes 3 and 4 stay at zero.
        /// </summary>
        public static List<ElectrodeData> MakeElectrodeData(List<Electrode> activeElectrodes, List<double[]> decodedData)
        {
            var eegData = new List<ElectrodeData>(activeElectrodes.Count);

            for (int index = 0; index < activeElectrodes.Count; index++)
            {
                ElectrodeData eegElectrode = new ElectrodeData
                {
                    Electrode = activeElectrodes[index],
                    Data = index < decodedData.Count ? decodedData[index] : new double[decodedData[0].Length]
                };

                eegData.Add(eegElectrode);
            }

            return eegData;
        }
        public static List<RawLineData> ConvertBack(List<LineData> lineData)
        {
            var rawLines = new List<RawLineData>();
            foreach (LineData line in lineData)
            {
                // The conversion range comes only from the line's Inv electrode.
                Electrode el = line.MontageLine.ElectrodeInv;
                SignalAdcConverter converter = new SignalAdcConverter(el.LogicMin, el.LogicMax, el.LogicGnd, el.PhysicMin, el.PhysicMax);
                RawLineData rawLine = new RawLineData(line.MontageLine, converter.ConvertBack(line.Data));                
                rawLines.Add(rawLine);
            }
            return rawLines;
        }
    }
}
