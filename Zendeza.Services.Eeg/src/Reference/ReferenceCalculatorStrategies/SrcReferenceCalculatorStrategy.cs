/*
 * Re-references channels through a weight matrix. Each matrix line names a target electrode, and
 * its new signal is the weighted sum of the listed source channels, clamped to that electrode's
 * PhysicMin..PhysicMax range. Work starts from a full copy of the input, so channels without a
 * matching line keep their original samples and the input arrays are never written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies
{
    internal class SrcReferenceCalculatorStrategy : IReferenceCalculatorStrategy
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

                // Copying the samples, not just allocating the array, is what lets unmatched
                // channels pass through unchanged.
                Array.Copy(electrodeData.Data, electrodeDataCopy.Data, electrodeData.Data.Length);

                electrodeDatasCopy.Add(electrodeDataCopy);
            }
            
            foreach (var line in srcMatrix.Lines)
            {
                // A line whose electrode matches no channel is skipped. The index found here is
                // reused to write the result into the copy at the same position.
                var eegElectrodeData = eegElectrodeDataList.FindIndex(x => x.Electrode.ID == line.ElectrodeID);

                if (eegElectrodeData == -1)
                    continue;

                var electrodeData = eegElectrodeDataList[eegElectrodeData];

                var valueddata = new double[electrodeData.Data.Length];

                // Zero weights add nothing and are filtered out. A weight whose electrode is
                // absent is skipped, so its term is dropped.
                foreach (var elec in line.MatrixWeights.FindAll(x => x.Weight != 0).ToList())
                {
                    var datasToAdd = eegElectrodeDataList.Find(x => x.Electrode.ID == elec.ElectrodeID)?.Data;

                    if (datasToAdd == null)
                        continue;

                    // Example: weights 1 and -0.5 on samples 40 and 20 give 30.
                    for (var i = 0; i < datasToAdd.Length; i++)
                    {
                        valueddata[i] += datasToAdd[i] * elec.Weight;
                    }
                }

                // Samples above PhysicMax are set to it, for example 120 becomes 100 when the
                // maximum is 100. Samples below PhysicMin are set to PhysicMin.
                var overFlowElectrodes = FindIndexesBigger(valueddata, (double)electrodeData.Electrode.PhysicMax);
                var underFlowElectrodes = FindIndexesSmaller(valueddata, (double)electrodeData.Electrode.PhysicMin);

                foreach (var overFlowElectrode in overFlowElectrodes)
                {
                    valueddata[overFlowElectrode] = (double)electrodeData.Electrode.PhysicMax;
                }

                foreach (var underFlowElectrode in underFlowElectrodes)
                {
                    valueddata[underFlowElectrode] = (double)electrodeData.Electrode.PhysicMin;
                }

                // Sources are always read from the input list, so one line's result never feeds a
                // later line.
                Array.Copy(valueddata, electrodeDatasCopy[eegElectrodeData].Data, valueddata.Length);
            }

            return electrodeDatasCopy;
        }

        private List<int> FindIndexesBigger(IEnumerable<double> data, double valueToCompare)
        {
            return data.Select((value, index) => new {index = index, value = value})
                .Where(t => t.value > valueToCompare)
                .Select(t => t.index)
                .ToList();
        }

        private List<int> FindIndexesSmaller(IEnumerable<double> data, double valueToCompare)
        {
            return data.Select((value, index) => new {index = index, value = value})
                .Where(t => t.value < valueToCompare)
                .Select(t => t.index)
                .ToList();
        }
    }
}
