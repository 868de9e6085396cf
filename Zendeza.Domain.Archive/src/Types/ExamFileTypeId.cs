/*
 * Names the integer type IDs of exam files in blocks, each headed by a comment giving its source.
 * Every value is explicit, starting at -1 and skipping some integers. Converting to and from
 * stored numbers therefore depends on these exact values, not on declaration order.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum ExamFileTypeId
    {
        /// <summary>
        /// default(ExamFileTypeId) is 0, which has no name here, so an uninitialized value is not
        /// Undefined.
        /// </summary>
        Undefined           = -1,
        //CONSTANTES TYPES TRACES
        EegTrace            = 1,
        EpTrace             = 2,
        /// <summary>
        /// Trace IDs run from 1 to 3, and the later blocks continue from 4 without reusing any of
        /// them.
        /// </summary>
        EmgTrace            = 3,
        //CONSTANTES TYPES RAPPORT
        ReportDocument      = 4,
        EegVideo            = 5,
        //CONSTANTES TYPES EXTENSION EEG
        Paroxism            = 6,
        Sleep               = 7,
        Apnea               = 8,
        Maps                = 9,
        Slowp               = 10,
        ReportWord          = 11,
        /// <summary>
        /// No names exist for 13 to 17, 19, 31 or 85 to 88; casting those integers still gives a
        /// value, but Enum.IsDefined returns false and ToString returns the number.
        /// </summary>
        PatientMarker       = 12,
        //From ITF_EXT
        ReportEmg           = 18,
        //From WaveManager
        HEditReport         = 20,   //High end report file
        EventsFile          = 21,   //Paroxisme/sleep/events...
        //From SmartReen
        SmartEegResult      = 22,
        //From InTellegence Over MEDA
        IomTrace            = 23,
        //From Comden
        Anamnesis           = 24,
        //From 10.5i -> from MFF
        ExtInfo             = 25,   //eeg derivation / dev data / EyeCatcher(MFF, EEG)
        //From 11.3
        Hypnogram           = 26,
        //From 11.4
        AbnormalActivity    = 27,
        /// <summary>
        /// Separate from EventsFile (21), so the two similar names must not be swapped.
        /// </summary>
        Events              = 28,   //patient events file
        ApneaExt            = 29,
        //From MS 11.6i
        Weeg                = 30,
        //From 12.0i
        Evoked              = 32,

        //From 15.0i
        SepSl               = 33,
        SepIl               = 34,
        Aep                 = 35,
        Vep                 = 36,
        Baep                = 37,
        Mep                 = 38,
        P300                = 39,
        Cnv                 = 40,
        Mmn                 = 41,
        /// <summary>
        /// Ep11 (42) and Ep11Iom (77) are different members; the members from 67 to 84 all carry
        /// the Iom suffix.
        /// </summary>
        Ep11                = 42,
        Ep12                = 43,
        Ep13                = 44,
        Ep14                = 45,
        Ep15                = 46,
        Ep16                = 47,
        Spo                 = 48,
        Vol                 = 49,
        Vcm                 = 50,
        Vcs                 = 51,
        Rep                 = 52,
        Hrefl               = 53,
        Fwave               = 54,
        Blink               = 55,
        Sfemg               = 56,
        Ssr                 = 57,
        Rr                  = 58,
        Pem                 = 59,
        Muap                = 60,
        Emg14               = 61,
        Emg15               = 62,
        Emg16               = 63,
        MacroEmg            = 64,
        Cnv2                = 65,
        CognitiveEp         = 66,
        EvokedIom           = 67,
        SepSlIom            = 68,
        SepIlIom            = 69,
        AepIom              = 70,
        VepIom              = 71,
        BaepIom             = 72,
        MepIom              = 73,
        P300Iom             = 74,
        Ep9Iom              = 75,
        Ep10Iom             = 76,
        Ep11Iom             = 77,
        Ep12Iom             = 78,
        Ep13Iom             = 79,
        Ep14Iom             = 80,
        Ep15Iom             = 81,
        Ep16Iom             = 82,
        CnvIom              = 83,
        CognitiveIom        = 84,

        //From 15.x
        EmgMultiMep         = 89,
        Ambulatory          = 90,
        DataAverage         = 91,
        DataAverageWideBand = 92,
        Fft                 = 93, // Fast Fourier Transform
        Mri                 = 94, // Moving Range Chart
        Join                = 95,
        ReportWav           = 96,
        Mune                = 97, // Motor Unit Number Estimate
        Inching             = 98,
        Collision           = 99,
        //From 16.x
        FileBmp          = 101,
        /// <summary>
        /// Declared after FileBmp (101) but numbered 100, right after Collision (99); the number,
        /// not this order, decides what a stored ID means.
        /// </summary>
        FileJpg          = 100,
        FilePowerPoint   = 102,
        FileWord         = 103,
        FileExcel        = 104,
        FileAccess       = 105,
        FileEdf          = 106,
        FilePdf          = 107,
        FileOdt          = 108,
        //From Comden Version 16.0
        AmbPsg           = 109,
        /// <summary>
        /// EegPsg (110) and AmbPsg (109) are separate IDs, as are the AmZip and Osg pairs below.
        /// </summary>
        EegPsg           = 110,
        PsgSetup         = 111,
        PsgNotes         = 112,
        PsgSupport       = 113,
        PsgSupportWeb    = 114,
        PsgReport        = 115,
        AmbAmZip         = 116,
        EegAmZip         = 117,
        AmbOsg           = 118,
        EegOsg           = 119,
        //From Nihon Kohden Version 16.0
        EegMoberg        = 120,
        //From Lanrelor Version 16.0
        LanrelorLay       = 121,
        LanrelorAr        = 122,        
        LanrelorRaw       = 123,
        LanrelorAf1       = 124,
        LanrelorAf2       = 125,
        LanrelorMmx       = 126,
        LanrelorIndx      = 127,
        LanrelorMg2NtfXml = 128,
        LanrelorMg2Xml    = 129,
        LanrelorMg2       = 130,
        LanrelorSd4       = 131,
        /// <summary>
        /// Highest named value, so any larger stored ID has no name in this enum.
        /// </summary>
        LanrelorPreset    = 132,
    }
}
