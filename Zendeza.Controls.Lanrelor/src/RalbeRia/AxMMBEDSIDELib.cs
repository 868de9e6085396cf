/*
 * Declares the integer constants for data file formats, event origins, event types and processor
 * states as interop enums, so managed code can pass them to a COM component and compare them by
 * name. Each enum has a Guid attribute and a TypeIdentifier attribute giving a shared scope and
 * its own full name. Together these mark it as an embedded interop type that the runtime treats as
 * equivalent to any other declaration with the same scope and name.
 */
namespace RalbeRia {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Constants for enum DataFileType
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("801B5327-51F2-466F-B5B9-55819D00000F")]
    [TypeIdentifierAttribute("8249466c-2bf9-402f-9721-011abd57128c", "RalbeRia.DataFileType")]
    public enum DataFileType {

        /// <summary>
        /// Zero is the default for an uninitialized DataFileType, so a field that is never assigned
        /// reads as NoData.
        /// </summary>
        NoData = 0,

        InterleavedData = 1,

        NicoletBEAMData = 2,

        CEEGraphData = 3,

        Spectrum32Data = 4,

        Oxford9200Data = 5,

        EDF90Data = 6,

        PLEEGData = 7,

        EasyEEGData = 8,

        CEEGraphDataV5 = 9,

        BrainAtlasData = 10,

        TuffData = 11,

        UniquantData = 12,

        LanrelorLayout = 13,

        VoyageurData = 14,

        BMSIData = 15,

        DG32Data = 16,

        CEEGraphDataV5_64 = 17,

        StellateData = 18,

        NK2100Data = 19,

        DigiTraceData = 20,

        BrainLabData = 21,

        CTE64Data = 22,

        SatelliteData = 23,

        BravoData = 24,

        EasyWinData = 25,

        AllianceData = 26,

        ProfileData = 27,

        ZendezaData = 28,

        EmblaData = 29,

        XltData = 30,

        NDFData = 31,

        NECData = 32,

        QSIData = 33,

        FocusData = 34,

        GaIntData = 35,

        MayoVaxData = 36,

        CrystalData = 37,

        AlphaTraceData = 38,

        SnapshotData = 39,

        LexicorData = 40,

        LifelinesData = 41,

        VangardData = 42,

        PushableData = 43,

        CompumedicsData = 44,

        LanrelorLayoutXML = 45,

        NeuroscanData = 46,

        TelefactorEDFData = 47,

        BDFData = 48,

        EndeavorData = 49,

        NicOneData = 50,

        TwinData = 51,

        NervusData = 52,

        DeymedData = 53,

        CyberkineticsData = 54,

        PolymateData = 55,

        BrainRTData = 56,

        RembrandtData = 57,

        BPFData = 58,

        Easy3Data = 59,

        ProFusionEEG4Data = 60,

        RMSIndiaData = 61,

        DeltamedData = 62,

        CardinalNicOneData = 63,

        CNSMonitorData = 64,

        MEFData = 65,

        HarmonieData = 66,

        NeurovirtualData = 67,

        NLXMEFData = 68,

        NicoletAllData = 69,

        CadwellAllData = 70,

        /// <summary>
        /// The DataFileType values run from 0 to 71 with no gaps and no repeats, so each value maps
        /// back to exactly one name.
        /// </summary>
        ResampleData = 71,
    }
    
    
    /// <summary>
    /// Constants for enum EventOrigin
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("727964B8-9F16-4C09-8777-5B82DD87C30C")]
    [TypeIdentifierAttribute("8249466c-2bf9-402f-9721-011abd57128c", "RalbeRia.EventOrigin")]
    public enum EventOrigin {

        AnyOrigin = 0,

        InsightText = 1,

        RecSysText = 2,

        RecSysChng = 3,

        DetectorText = 4,
    }
    
    /// <summary>
    /// Constants for enum EventType
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("E4394061-D67B-42ED-8022-7D249E6BE093")]
    [TypeIdentifierAttribute("8249466c-2bf9-402f-9721-011abd57128c", "RalbeRia.EventType")]
    public enum EventType {

        /// <summary>
        /// AnyType is also the default value of an uninitialized EventType.
        /// </summary>
        AnyType = 0,

        SDSpike = 1,

        SDSpikeBurst = 2,

        SDRhythmBurst = 3,

        SDProtocol = 4,

        SDTimeVsClock = 5,

        /// <summary>
        /// VPlotType has the same value 4 as SDProtocol, and Video below has the same value 5 as
        /// SDTimeVsClock. A value read back as 4 or 5 therefore cannot tell which name was meant,
        /// and a switch cannot hold a separate case for each name of a pair.
        /// </summary>
        VPlotType = 4,

        Video = 5,

        /// <summary>
        /// The notification and email constants sit at 100 and above, in groups starting at 100,
        /// 120 and 140, while the other constants use 0 to 5.
        /// </summary>
        NotificationAdvisory = 100,

        NotificationWarning = 101,

        NotificationCrisis = 102,

        NotificationConditionsInitial = 120,

        NotificationConditionsChanged = 121,

        EmailAlarm = 140,

        EmailSnapshot = 141,

        EmailConfirmation = 142,
    }

    /// <summary>
    /// Constants for enum ProcessorStatus
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("AD1429A2-CB94-44B8-BA10-806D6EC99A50")]
    [TypeIdentifierAttribute("8249466c-2bf9-402f-9721-011abd57128c", "RalbeRia.ProcessorStatus")]
    public enum ProcessorStatus {

        /// <summary>
        /// Stopped is 0, so it is also the default of an uninitialized ProcessorStatus.
        /// </summary>
        Stopped = 0,

        Processing = 1,

        Monitoring = 2,

        Cleared = 3,
    }
}
