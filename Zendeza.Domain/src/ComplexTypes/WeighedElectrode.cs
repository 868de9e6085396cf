/*
 * Pairs an electrode ID with a float weight. One constructor copies another instance field by
 * field, and the other takes both values directly.
 */
namespace Zendeza.Domain.ComplexTypes
{
    public class WeighedElectrode
    {
        public long ElectrodeID { get; set; }
        public float Weight { get; set; }

        /// <summary>
        /// Reads toCopy without a null check, so a null argument throws NullReferenceException.
        /// </summary>
        public WeighedElectrode(WeighedElectrode toCopy)
        {
            this.ElectrodeID = toCopy.ElectrodeID;
            this.Weight = toCopy.Weight;
        }

        public WeighedElectrode(long elecId, float weight)
        {
            this.ElectrodeID = elecId;
            this.Weight = weight;
        }

        public override string ToString()
        {
            return $"ElectrodeID={this.ElectrodeID}. Weight={this.Weight}";
        }
    }
}
