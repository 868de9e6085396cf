/*
 * EEG file formats; Header0 is zero, while MultiExamInfoTrace starts at Header4.
 */
namespace Zendeza.Domain.Types
{
    public enum EegFileType
    {
        Header0,
        Header1,
        Header2,
        Header3,
        Header4,
        Header5,
        Edf,
        EdfPlus,
        Moberg,
        ErdEegFile,
        EegErp,
    }
}
