/*
 * Hands the whole list to ElectrodeDataListHelper.CreateFlatElectrodeDataList and returns that
 * result; this class computes no reference itself.
 */
using System.Collections.Generic;
using Zendeza.Domain.Entities;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies
{
    public class G2ReferenceCalculatorStrategy : IReferenceCalculatorStrategy
    {
        public List<ElectrodeData> Process(List<ElectrodeData> eegElectrodeDataList, SrcMatrix srcMatrix)
        {
            return ElectrodeDataListHelper.CreateFlatElectrodeDataList(eegElectrodeDataList);
        }
    }
}
