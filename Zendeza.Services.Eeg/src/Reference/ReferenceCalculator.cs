/*
 * Computes referenced electrode data through one strategy per ReferenceType, kept in a static
 * table. The SRC matrix list is static state shared by all callers and is set by
 * InitializeMatrixes. GetReferenceElectrodeData searches that list only for SRC, so it must be
 * initialised before SRC use. ProcessReference subtracts the strategy's reference from each
 * electrode, except under SRC, where the strategy output is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.Reference.ReferenceCalculatorStrategies;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Reference
{
    public static class ReferenceCalculator
    {
        #region Fields
        static List<SrcMatrix> srcMatrixes;
        #endregion

        #region Public methods

        public static void InitializeMatrixes(List<SrcMatrix> srcMatrixList)
        {
            srcMatrixes = srcMatrixList;
        } 
        #endregion

        #region Public methods
        /// <summary>
        /// A ReferenceType missing from this table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<ReferenceType, IReferenceCalculatorStrategy> referenceCalculatorStrategy = new Dictionary<ReferenceType, IReferenceCalculatorStrategy>()
        {
            {ReferenceType.G2 , new G2ReferenceCalculatorStrategy()},
            {ReferenceType.AVG, new AvgReferenceCalculatorStrategy()},
            {ReferenceType.A1A2, new A1A2ReferenceCalculatorStrategy()},
            {ReferenceType.SRC, new SrcReferenceCalculatorStrategy()}
        };

        public static List<ElectrodeData> GetReferenceElectrodeData(ReferenceType referenceType, List<ElectrodeData> electrodeDataList, Guid matrixID)
        {
            SrcMatrix srcMatrix = null;

            if (referenceType == ReferenceType.SRC)
                srcMatrix = srcMatrixes.FirstOrDefault(m => m.ID == matrixID);

            return referenceCalculatorStrategy[referenceType].Process(electrodeDataList, srcMatrix);
        }

        public static List<ElectrodeData> ProcessReference(ReferenceType referenceType, List<ElectrodeData> electrodeDataList, Guid matrixID)
        {
            List<ElectrodeData> referenceElectrodeData = GetReferenceElectrodeData(referenceType, electrodeDataList, matrixID);

            // The SRC strategy result is already the derived signal, so no subtraction follows.
            if (referenceType == ReferenceType.SRC)
                return referenceElectrodeData;

            var referencedElectrodeDataList = new List<ElectrodeData>(electrodeDataList.Count);
            foreach (var item in electrodeDataList)
            {
                // Entries are matched with ==, so the strategy result must contain an entry for
                // every input electrode. Zip stops at the shorter array; a sample of 10.0 with a
                // reference of 3.0 gives 7.0.
                ElectrodeData refElectrodeData = referenceElectrodeData.Find(e => e.Electrode == item.Electrode);
                referencedElectrodeDataList.Add(new ElectrodeData(item.Electrode, item.Data.Zip(refElectrodeData.Data, (a, b) => a - b).ToArray()));
            }
            return referencedElectrodeDataList;
        } 
        #endregion
    }
}
