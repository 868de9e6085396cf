/*
 * Unknown is -1, so default(EegFileType) is Header0, not Unknown; the header kinds run from 0 to
 * 5.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum EegFileType
    {
        Unknown = -1,
        Header0 = 0,
        Header1 = 1,
        Header2 = 2,
        Header3 = 3,
        Header4 = 4,
        Header5 = 5,
        Edf = 6,
        EdfPlus = 7
    }
}
