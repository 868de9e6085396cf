using Zendeza.Domain.Core.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zendeza.Domain.Entities
{
    public class SrcMatrix : AuditableEntity<Guid>, ICloneable
    {
        private Connect m_connect;

        public string Name { get; set; }
        public bool IsPredefined { get; set; }
        public List<SrcMatrixLine> Lines { get; set; }

        /// <summary>
        /// Indicates whether the matrix is connected or not (matrix lines VS electrodes)
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SrcMatrix"/> class.
        /// </summary>
        public SrcMatrix()
        {
            Name = "User Defined Matrix";
            Lines = new List<SrcMatrixLine>();

            this.ID = Guid.NewGuid();
            IsConnected = false;
        }

        /// <summary>
        /// Sets the dimension of the matrix, (number of matrix lines)
        /// </summary>
        /// <param name="value">The number of matrix lines of the matrix.</param>
        public void SetDimension(int value)
        {
            if (Lines.Count == 0) {
                for (int count = 0; count < value; count++) {
                    Lines.Add(new SrcMatrixLine(count, value));
                }
            }
        }

        /// <summary>
        /// Establish the connection using a given connection.
        /// </summary>
        /// <param name="connect">The connection.</param>
        public void Connect(Connect connect)
        {
            if (IsConnected) {
                return;
            }

            IsConnected = true;
            m_connect = connect;
            //create a default matrix line for each electrode
            if (Lines.Count == 0) {
                Lines = new List<SrcMatrixLine>();

                var monopolarEnabled = m_connect.Electrodes.FindAll(x => (x.Active == true) && (x.Type == Types.ElectrodeType.Monopolar));
                foreach (var electrode in monopolarEnabled) {
                    Lines.Add(new SrcMatrixLine(electrode.AcquirePosition, monopolarEnabled.Count)); //create a new matrix line having number of electrode = number of matrix lines
                    Lines[Lines.Count - 1].ElectrodeName = electrode.NotInvertingInputLabel;
                    Lines[Lines.Count - 1].MatrixWeights[Lines.Count - 1].Weight = 1;
                }
            } else {
                foreach (var matrixLine in Lines) {
                    var electrode = m_connect.Electrodes.Find(e => e.ID == matrixLine.ElectrodeID);

                    if (electrode == null) {
                        IsConnected = false;
                        return;
                    } else {
                        matrixLine.ElectrodeName = electrode.NotInvertingInputLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>A clone of the current instance</returns>
        public object Clone()
        {
            var clone = base.MemberwiseClone() as SrcMatrix;

            if (Name != "DefaultMatrix") {
              clone.Name = (string)this.Name.Clone();
            }

            clone.Lines = new List<SrcMatrixLine>(Lines.Count);           
            for (int count = 0; count < Lines.Count; count++) {
                clone.Lines.Add((SrcMatrixLine)Lines[count].Clone());
            }  

            if (this.ID != Guid.Empty) {
                clone.ID = this.ID;
            }

            return clone;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("{0} [{1} lines] IsConnected = {2}", Name, Lines.Count, IsConnected);
        }
    }
}
