/*
 * Creates a list parallel to the input that pairs each input electrode with a new zero-filled
 * array of the same length. Callers get output buffers of matching shape, and no input samples are
 * copied.
 */
using Zendeza.Services.Eeg.ComplexType;
using System.Collections.Generic;

namespace Zendeza.Services.Eeg.Reference
{
    public static class ElectrodeDataListHelper
    {
        #region Public methods
        public static List<ElectrodeData> CreateFlatElectrodeDataList(List<ElectrodeData> eegElectrodeDataList)
        {
            List<ElectrodeData> flatElectrodeDataList = new List<ElectrodeData>();

            foreach (ElectrodeData eegElectrode in eegElectrodeDataList)
            {
                ElectrodeData newElectrodeData = new ElectrodeData()
                {
                    Electrode = eegElectrode.Electrode,
                    Data = new double[eegElectrode.Data.Length]
                };

                flatElectrodeDataList.Add(newElectrodeData);
            }
            return flatElectrodeDataList;
        } 
        #endregion
    }
}
