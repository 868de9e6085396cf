using Zendeza.Domain.Entities;

namespace Zendeza.Domain.SpecialCases
{
    /// <summary>
    /// The protocol handed out in place of the archived one when the analyser data file has an invalid format.
    /// </summary>
    public class ArchivedAnalyserProtocolInvalid : AnalyserProtocol
    {
        public ArchivedAnalyserProtocolInvalid()
        {
            this.IsValidFormat = false;
        }
    }
}
