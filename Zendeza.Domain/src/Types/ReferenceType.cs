/*
 * Reference kinds, ten members; G2 is zero and Unknown, the last member, is 9.
 */
namespace Zendeza.Domain.Types
{
    public enum ReferenceType
    {
        G2,
        AVG,
        A1A2,
        SRC,
        Bipolar,
        Monopolar,
        Ecg,
        Ipsilaterale,
        Controlaterale,
        Unknown
    }
}
