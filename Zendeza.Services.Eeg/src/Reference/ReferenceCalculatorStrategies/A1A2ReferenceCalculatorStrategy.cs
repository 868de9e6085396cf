/*
 * Computes a linked-ear reference: the sample-by-sample mean of the channels flagged A1 and A2,
 * written into new arrays for every monopolar channel. The input arrays are only read. The result
 * lists the channels in input order, and non-monopolar channels come back as all-zero arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies
{
    internal class A1A2ReferenceCalculatorStrategy : IReferenceCalculatorStrategy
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

            // The length comes from the first channel, so an empty list throws here. If A1 or A2
            // is missing, this buffer stays all zeros, and monopolar channels receive zeros.
            var valueddata = new double[eegElectrodeDataList[0].Data.Length];

            var eegElectrodeDataA1 = eegElectrodeDataList.Find(e => e.Electrode.IsA1);
            var eegElectrodeDataA2 = eegElectrodeDataList.Find(e => e.Electrode.IsA2);

            if (eegElectrodeDataA1 != null && eegElectrodeDataA2 != null)
            {
                for (var i = 0; i < valueddata.Length; i++)
                {
                    // Example: A1 = 10 and A2 = 20 at sample i gives 15.
                    valueddata[i] = (eegElectrodeDataA1.Data[i] + eegElectrodeDataA2.Data[i]) / 2;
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
