/*
 * One line of a source matrix: the electrode it belongs to, and a list of weights, one per
 * electrode. Lines start with sentinel values ("DefaultMatrixLine" and ID -1) until they are
 * assigned. Clone returns a copy with its own weight list.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zendeza.Domain.Entities
{
    public class SrcMatrixLine : Entity<long>, ICloneable
    {
        public string ElectrodeName { get; set; }
        public long ElectrodeID { get; set; }
        public List<WeighedElectrode> MatrixWeights { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SrcMatrixLine"/> class.
        /// </summary>
        public SrcMatrixLine(int matrixLineId, int nbOfElectrodes = 0)
        {
            // These sentinels mark a line that is not yet tied to an electrode, and Clone checks
            // for the same values.
            ElectrodeName = "DefaultMatrixLine";
            ID = matrixLineId;
            ElectrodeID = -1;
            MatrixWeights = new List<WeighedElectrode>();
            // Builds nbOfElectrodes weights, each created as WeighedElectrode(-1, 0). With the
            // default of 0 the list is empty.
            for (int index = 0; index < nbOfElectrodes; index++) {
                MatrixWeights.Add(new WeighedElectrode(-1, 0));
            }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>A copy of this instance</returns>
        public object Clone()
        {
            // MemberwiseClone already copies ElectrodeName, ElectrodeID and ID. The steps below
            // reassign those same values, and only the weight list is rebuilt.
            var clone = base.MemberwiseClone() as SrcMatrixLine;
            
            if (ElectrodeName != "DefaultMatrixLine") {
                clone.ElectrodeName = (string)this.ElectrodeName.Clone();
            }

            if (ElectrodeID != -1) {
                clone.ElectrodeID = this.ElectrodeID;
            }

            clone.ID = this.ID;
            // A new list is filled with entries made by WeighedElectrode's constructor from each
            // original, so adding or removing weights on the clone does not change this line.
            clone.MatrixWeights = new List<WeighedElectrode>(MatrixWeights.Count);
            for (int count = 0; count < MatrixWeights.Count; count++) {
                clone.MatrixWeights.Add(new WeighedElectrode(MatrixWeights[count]));
            }

            return clone;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("ElectrodeID = {0} [{1}]", this.ElectrodeID, this.ElectrodeName);
        }
    }
}
