/*
 * Strategy contract for re-referencing electrode data, optionally using an SRC matrix, that
 * returns the processed list.
 */
using Zendeza.Domain.Entities;
using Zendeza.Services.Eeg.ComplexType;
using System.Collections.Generic;

namespace Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies
{
    internal interface IReferenceCalculatorStrategy
    {
        List<ElectrodeData> Process(List<ElectrodeData> electrodeDataList, SrcMatrix srcMatrix);
    }
}
