namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// The base times, gains and filter frequencies offered in the lists (neutral values); empty when all are
    /// offered.
    /// </summary>
    public class EegValuesSettings
    {
        public double[] BaseTimes { get; set; } = new double[0];
        public double[] Gains { get; set; } = new double[0];
        public double[] HighPassFrequencies { get; set; } = new double[0];
        public double[] LowPassFrequencies { get; set; } = new double[0];
    }
}
