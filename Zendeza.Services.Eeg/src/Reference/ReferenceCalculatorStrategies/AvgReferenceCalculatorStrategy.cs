/*
 * Computes an average reference: for each sample index, the mean over every channel whose
 * electrode is flagged IsInAvg. That mean is copied into new arrays for all monopolar channels.
 * The input is not modified, and the output keeps the input order. Non-monopolar channels come
 * back as all-zero arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies
{
    internal class AvgReferenceCalculatorStrategy : IReferenceCalculatorStrategy
    {
        public List<ElectrodeData> Process(List<ElectrodeData> eegElectrodeDataList, SrcMatrix srcMatrix)
        {
            var electrodeDatasCopy = new List<ElectrodeData>(eegElectrodeDataList.Count);

            foreach (var electrodeData in eegElectrodeDataList)
            {
                var electrodeDataCopy = new ElectrodeData()
                {
                    Electrode = electrodeData.Electrode,
                    Data = new double[electrodeData.Data.Length]
                };
                electrodeDatasCopy.Add(electrodeDataCopy);
            }

            // The length comes from the first channel, so an empty list throws here. With no
            // IsInAvg channels, the reference stays zero and the averaging loop is skipped.
            var valueddata = new double[eegElectrodeDataList[0].Data.Length];

            var eegElectrodeDataForAvg = eegElectrodeDataList.FindAll(e => e.Electrode.IsInAvg);

            if (eegElectrodeDataForAvg.Count > 0)
            {
                for (var i = 0; i < valueddata.Length; i++)
                {
                    // Each averaged channel needs at least as many samples as the first channel.
                    foreach (var electrodeData in eegElectrodeDataForAvg)
                    {
                        valueddata[i] += electrodeData.Data[i];
                    }

                    // Example: values 3, 5 and 10 from three averaged channels sum to 18, giving
                    // 6.
                    valueddata[i] /= eegElectrodeDataForAvg.Count;
                }
            }

            foreach (var electrodeData in electrodeDatasCopy)
            {
                if (electrodeData.Electrode.Type != ElectrodeType.Monopolar) continue;

                Array.Copy(valueddata, 0, electrodeData.Data, 0, electrodeData.Data.Length);
            }

            return electrodeDatasCopy;
        }
    }
}
