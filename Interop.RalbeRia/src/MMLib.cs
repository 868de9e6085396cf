/*
 * Declares the managed side of a COM type library: creatable coclasses, the dispatch interfaces
 * they implement, enums passed as integers, and delegates for the _DMMBedsideEvents callbacks.
 * Each coclass has [ComImport] and a Guid, so constructing one, for example new MMBedsideClass(),
 * makes COM create the object with that class id. The runtime supplies every extern method body
 * and forwards the call to the COM object through IDispatch by its DispId. Calls run outward from
 * managed code through these methods, and callbacks come back through _DMMBedsideEvents as the
 * delegate types at the end. No managed state is kept here.
 */
namespace RalbeRia
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values are implicit, from barTop = 0 to barFloating = 4, and COM sees only these integers,
    /// so inserting or reordering a member changes what is sent.
    /// </summary>
    [Guid("38006E8D-7006-4885-B2F3-7E328A17FB57")]
    public enum BarPosition
    {
        barTop,
        barBottom,
        barLeft,
        barRight,
        barFloating
    }

    /// <summary>
    /// Implicit values: MagicMarkerPage = 0, EEGPage = 1, SplitViewPage = 2.
    /// </summary>
    [Guid("22BE2986-4AEA-483B-9777-B7E579683590")]
    public enum ClientPages
    {
        MagicMarkerPage,
        EEGPage,
        SplitViewPage
    }

    /// <summary>
    /// Numbering starts at 1, so a subtype of 0 converts to this enum but matches no member. It
    /// arrives together with a CustomMessageType in the CustomMessage callback.
    /// </summary>
    [Guid("E43C0AEA-FF0B-40B4-8B71-18B067E13D2E")]
    public enum CustomMessageSubtype
    {
        DurationChanged = 1,
        SettingsChanged = 2
    }

    /// <summary>
    /// Every value is explicit, so the declaration order does not matter: TypePrefChange is listed
    /// first but is 4, after TitleUpdated = 1, OpenFileCancelled = 2 and ClientPageChanged = 3.
    /// </summary>
    [Guid("B5321D1B-7578-44B9-BD6A-ADDC5F5FFD76")]
    public enum CustomMessageType
    {
        TypePrefChange = 4,
        TitleUpdated = 1,
        OpenFileCancelled = 2,
        ClientPageChanged = 3
    }

    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so callers reach the methods
    /// through the interfaces the class implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("97CBF9C9-68AE-413F-AA59-4BE54DAF7509"), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public class DDataReaderClass : _DDataReader, DDataReader
    {
        /// <summary>
        /// The DispId equals the one on _DDataReader for the same method. IDispatch calls are
        /// matched by this number, not by the method name, so both must stay equal to what the
        /// server expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern double RecordedTimeToElapsedTime(double fRecordedTime);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern double ElapsedTimeToRecordedTime(double fElapsedTime);
        /// <summary>
        /// Takes no arguments and returns nothing. Any result is visible only through the COM
        /// object itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void Update();
    }

    [Guid("8392FA89-376B-4379-AE27-8CE9C1F0C43D"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public partial class DLicenseClass : _DLicense, DLicense
    {
        /// <summary>
        /// DispId 3 matches _DLicense.ShowDialog. The bool result comes straight back from the COM
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern bool ShowDialog();
    }

    [Guid("89FB7A26-E150-4150-8094-CE117DC078CC"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public class DPatientClass : _DPatient, DPatient
    {
        /// <summary>
        /// DispId 1 here. DDataReaderClass.Update uses DispId 3, because each dispatch interface
        /// numbers its own members.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern void Update();
    }

    [ClassInterface(ClassInterfaceType.None), Guid("EC843462-6297-43D1-813A-14C2C60E16A4"), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class DSettingsClass : _DSettings, DSettings
    {
        /// <summary>
        /// Both strings are marshalled as BSTRs, and a null string is passed as a null BSTR.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetOEMClient([MarshalAs(UnmanagedType.BStr)] string sName, [MarshalAs(UnmanagedType.BStr)] string sVersion);
    }

    [ClassInterface(ClassInterfaceType.None), Guid("BF009292-4998-45BD-B2EE-4D762D308C97"), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public class DWidgetSettingsClass : _DWidgetSettings, DWidgetSettings
    {
        /// <summary>
        /// LoadLayout and SaveLayout share the same signature: a layout name as a BSTR and a 16-bit
        /// integer that is passed through unchanged.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadLayout([MarshalAs(UnmanagedType.BStr)] string sName, short bRegistry);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SaveLayout([MarshalAs(UnmanagedType.BStr)] string sName, short bRegistry);
    }

    /// <summary>
    /// Values are implicit and run from NoData = 0 to ResampleData = 71, one per member. A new
    /// member added at the end keeps existing values, but any inserted earlier shifts every later
    /// value and breaks agreement with the server.
    /// </summary>
    [Guid("801B5327-51F2-466F-B5B9-55819D00000F")]
    public enum DataFileType
    {
        NoData,
        InterleavedData,
        NicoletBEAMData,
        CEEGraphData,
        Spectrum32Data,
        Oxford9200Data,
        EDF90Data,
        PLEEGData,
        EasyEEGData,
        CEEGraphDataV5,
        BrainAtlasData,
        TuffData,
        UniquantData,
        LanrelorLayout,
        VoyageurData,
        BMSIData,
        DG32Data,
        CEEGraphDataV5_64,
        StellateData,
        NK2100Data,
        DigiTraceData,
        BrainLabData,
        CTE64Data,
        SatelliteData,
        BravoData,
        EasyWinData,
        AllianceData,
        ProfileData,
        ZendezaData,
        EmblaData,
        XltData,
        NDFData,
        NECData,
        QSIData,
        FocusData,
        GaIntData,
        MayoVaxData,
        CrystalData,
        AlphaTraceData,
        SnapshotData,
        LexicorData,
        LifelinesData,
        VangardData,
        PushableData,
        CompumedicsData,
        LanrelorLayoutXML,
        NeuroscanData,
        TelefactorEDFData,
        BDFData,
        EndeavorData,
        NicOneData,
        TwinData,
        NervusData,
        DeymedData,
        CyberkineticsData,
        PolymateData,
        BrainRTData,
        RembrandtData,
        BPFData,
        Easy3Data,
        ProFusionEEG4Data,
        RMSIndiaData,
        DeltamedData,
        CardinalNicOneData,
        CNSMonitorData,
        MEFData,
        HarmonieData,
        NeurovirtualData,
        NLXMEFData,
        NicoletAllData,
        CadwellAllData,
        ResampleData
    }

    /// <summary>
    /// Implicit values from AnyOrigin = 0 to DetectorText = 4. These arrive as iOrigin in the event
    /// callbacks.
    /// </summary>
    [Guid("727964B8-9F16-4C09-8777-5B82DD87C30C")]
    public enum EventOrigin
    {
        AnyOrigin,
        InsightText,
        RecSysText,
        RecSysChng,
        DetectorText
    }

    /// <summary>
    /// The first six members are implicit and run from 0 to 5. VPlotType = 4 and Video = 5 then
    /// reuse the values of SDProtocol and SDTimeVsClock. A received 4 therefore equals both
    /// SDProtocol and VPlotType, and comparisons or switch cases cannot tell them apart.
    /// </summary>
    [Guid("E4394061-D67B-42ED-8022-7D249E6BE093")]
    public enum EventType
    {
        AnyType,
        SDSpike,
        SDSpikeBurst,
        SDRhythmBurst,
        SDProtocol,
        SDTimeVsClock,
        VPlotType = 4,
        Video = 5,
        /// <summary>
        /// The hex values are NotificationWarning = 101, NotificationCrisis = 102,
        /// NotificationDetection = 103, NotificationConditionsChanged = 121, EmailSnapshot = 141
        /// and EmailConfirmation = 142. Each sits just after its decimal neighbor of 100, 120 or
        /// 140.
        /// </summary>
        NotificationAdvisory = 100,
        NotificationWarning = 0x65,
        NotificationCrisis = 0x66,
        NotificationConditionsInitial = 120,
        NotificationConditionsChanged = 0x79,
        EmailAlarm = 140,
        EmailSnapshot = 0x8d,
        EmailConfirmation = 0x8e,
        NotificationDetection = 0x67
    }

    /// <summary>
    /// Only the value 1 has a name. Any other code delivered to ExecError still converts to this
    /// enum and shows up as a bare number.
    /// </summary>
    [Guid("2DAF27D2-AA9A-4DD6-BE17-92D0FD72C196")]
    public enum ExecErrorCode
    {
        OutOfMemory = 1
    }

    /// <summary>
    /// Implicit values from Purchased = 0 to Unauthorized = 3.
    /// </summary>
    [Guid("CBB8F96F-D20B-4CDE-AD23-2562B04BEF27")]
    public enum LicenseStatus
    {
        Purchased,
        Demo,
        Expired,
        Unauthorized
    }

    [Guid("F55B7CEE-BE69-4862-A72F-39A40BD3AA9A"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ComSourceInterfaces("RalbeRia._DMMBedsideEvents\0\0"), ClassInterface(ClassInterfaceType.None), ComImport]
    public partial class MMBedsideClass : _DMMBedside, MMBedside, _DMMBedsideEvents_Event
    {
        /// <summary>
        /// MMBedsideClass also implements _DMMBedsideEvents_Event, and its ComSourceInterfaces
        /// entry names _DMMBedsideEvents as the source interface. Adding a handler therefore lets
        /// the runtime connect a sink, so the server can call the _DMMBedsideEvents methods.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FileOpen([MarshalAs(UnmanagedType.BStr)] string FileName);
        /// <summary>
        /// Takes a time and returns a double, both passed through IDispatch unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern double ScrollTo(double Time);
        /// <summary>
        /// The Widget argument goes out as its integer value, for example VideoPlayer = 4. Visible
        /// is a 16-bit integer passed as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        public virtual extern void ShowWidget(Widgets Widget, short Visible);
        /// <summary>
        /// 0x13 is DispId 19. The ids on this class (11, 12, 13, 19, 20) are not contiguous, and
        /// that is allowed because each is looked up individually. Both the argument and the result
        /// are BSTR strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string CustomMethod([MarshalAs(UnmanagedType.BStr)] string infoSting);
        [DispId(20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FileClose();
    }

    [ClassInterface(ClassInterfaceType.None), Guid("88130306-8D6F-42C0-8C10-2D26F20B3F22"), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class ProcessorClass : _DProcessor, Processor
    {
        /// <summary>
        /// DispIds 1 to 6 run in declaration order for Run, Pause, Stop, Clear, RunTimed and
        /// Monitor. These match _DProcessor numbering on the server side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern void Run();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Pause();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void Stop();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void Clear();
        /// <summary>
        /// The only processor call that takes an argument and returns a value, both doubles.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern double RunTimed(double fDuration);
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Monitor();
    }

    /// <summary>
    /// Implicit values from Stopped = 0 to Cleared = 3. This type is the parameter of the
    /// ProcessingChanged callback.
    /// </summary>
    [Guid("AD1429A2-CB94-44B8-BA10-806D6EC99A50")]
    public enum ProcessorStatus
    {
        Stopped,
        Processing,
        Monitoring,
        Cleared
    }

    /// <summary>
    /// Members are single bits except flagAlignAny, meant to be OR-ed together. There is no [Flags]
    /// attribute, so ToString of a combination such as 3 prints the number rather than the names.
    /// </summary>
    [Guid("0A7633F9-93D0-469E-B1B6-EC7727FD13E8")]
    public enum ToolBarDockFlags
    {
        flagAlignTop = 1,
        flagAlignBottom = 2,
        fFlagAlignLeft = 4,
        flagAlignRight = 8,
        /// <summary>
        /// 15 is 1 | 2 | 4 | 8, the four align bits combined.
        /// </summary>
        flagAlignAny = 15,
        flagFloating = 0x10,
        flagHideWrap = 0x20,
        flagStretched = 0x40,
        /// <summary>
        /// 0x100000 is 1048576 and 0x200000 is 2097152, far above the low bits. Combining them with
        /// flagAlignAny gives 0x30000F.
        /// </summary>
        flagStretchedShared = 0x100000,
        flagSmartLayout = 0x200000
    }

    [Guid("20A6317D-A060-40D6-ACB5-7739B9355F4F"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ToolbarButtonClass : _DToolbarButton, ToolbarButton
    {
        /// <summary>
        /// DispId 6 with no arguments. The press happens entirely inside the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void Press();
    }

    [Guid("BC0B982A-DF0F-4E11-B114-7D8CCF096305"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ToolbarClass : _DToolbar, Toolbar
    {
        /// <summary>
        /// SpecialName and the get_ prefix make this the getter of an indexed property. The button
        /// arrives as a plain IDispatch object, and casting it to an interface queries the COM
        /// object for that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(6)][return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_ButtonByID(int nID);
        /// <summary>
        /// Takes a plain int, so ToolBarDockFlags values must be cast:
        /// (int)(ToolBarDockFlags.flagAlignTop | ToolBarDockFlags.flagAlignBottom) passes 3.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void EnableDocking(int flags);
    }

    /// <summary>
    /// Implicit values from NumericValues = 0 to VideoPlayer = 4. These are the integers ShowWidget
    /// sends.
    /// </summary>
    [Guid("D123C592-3215-4D9C-9BC9-4E73ADF0D24A")]
    public enum Widgets
    {
        NumericValues,
        ElectrodeQuality,
        NotificationBar,
        CommentList,
        VideoPlayer
    }

    /// <summary>
    /// InterfaceIsIDispatch makes every call go through IDispatch::Invoke with the DispId. Member
    /// order in this declaration does not matter, but the ids do.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("B311D529-40CB-408F-AD3A-5341905DC949"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface _DDataReader
    {
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double RecordedTimeToElapsedTime(double fRecordedTime);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        double ElapsedTimeToRecordedTime(double fElapsedTime);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void Update();
    }

    [Guid("B6C80171-2990-4BC8-BB15-4A8A317BC1DA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), ComImport]
    public partial interface _DLicense
    {
        /// <summary>
        /// This dispatch interface's only member here uses DispId 3, and DLicenseClass.ShowDialog
        /// carries the same id.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ShowDialog();
    }

    [Guid("2753A41B-2549-4BCC-881B-B6DD32B3804A"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), ComImport]
    public partial interface _DMMBedside
    {
        /// <summary>
        /// DispIds 11, 12, 13, 19 and 20 mirror the MMBedsideClass members one for one. A change on
        /// one side must be made on the other.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FileOpen([MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double ScrollTo(double Time);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        void ShowWidget(Widgets Widget, short Visible);
        [DispId(0x13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)]
        string CustomMethod([MarshalAs(UnmanagedType.BStr)] string infoSting);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)]
        void FileClose();
    }

    /// <summary>
    /// Here the server is the caller: it invokes these methods on the sink with DispIds 1 to 16. A
    /// handler attached through the matching delegate receives the same arguments.
    /// </summary>
    [Guid("926DE931-AFBE-49DA-A0F4-80600EFC8A12"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface _DMMBedsideEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void EEGPositionChanged(double fPositionInSeconds);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MagicMarkerPositionChanged(double fPositionInSeconds);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EEGCaretChanged(double fPositionInSeconds);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void MagicMarkerCaretChanged(double fPositionInSeconds);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void ProcessingChanged(ProcessorStatus nStatus);
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FileOpened([MarshalAs(UnmanagedType.BStr)] string sFileName);
        /// <summary>
        /// iReason is a 16-bit integer passed through without interpretation.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void WantToExit(short iReason);
        /// <summary>
        /// EventAdded, EventRemoved, EventLoaded and EventUnloaded share one signature: text as a
        /// BSTR, position and duration in seconds as doubles, and the origin and type as enum
        /// integers.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EventAdded([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EventRemoved([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        void MagicMarkerDblClick(int nKeys, double fTime);
        /// <summary>
        /// pInfo comes in as an IDispatch object with no declared interface. Reading it requires
        /// casting or late binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        void ExecError(ExecErrorCode nCode, [MarshalAs(UnmanagedType.IDispatch)] object pInfo);
        /// <summary>
        /// pnRet is passed by reference, so a value the handler writes is returned to the COM
        /// caller.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UserMessage([MarshalAs(UnmanagedType.BStr)] string sText, int nType, ref int pnRet);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseActivate();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        void CustomMessage(CustomMessageType iType, CustomMessageSubtype iSubType, [MarshalAs(UnmanagedType.BStr)] string sText);
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EventLoaded([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);
        /// <summary>
        /// 0x10 is DispId 16, the highest callback id.
        /// </summary>
        [DispId(0x10), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EventUnloaded([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);
    }

    /// <summary>
    /// Each delegate repeats the parameter list of the _DMMBedsideEvents method with the same name,
    /// so a handler fits that callback exactly. ComVisible(false) keeps the delegates out of what
    /// is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_CustomMessageEventHandler(CustomMessageType iType, CustomMessageSubtype iSubType, [MarshalAs(UnmanagedType.BStr)] string sText);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EEGCaretChangedEventHandler(double fPositionInSeconds);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EEGPositionChangedEventHandler(double fPositionInSeconds);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EventAddedEventHandler([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EventLoadedEventHandler([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EventRemovedEventHandler([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_EventUnloadedEventHandler([MarshalAs(UnmanagedType.BStr)] string sText, double fPositionInSeconds, double fDurationInSeconds, EventOrigin iOrigin, EventType iType);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_ExecErrorEventHandler(ExecErrorCode nCode, [MarshalAs(UnmanagedType.IDispatch)] object pInfo);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_FileOpenedEventHandler([MarshalAs(UnmanagedType.BStr)] string sFileName);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler(double fPositionInSeconds);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerDblClickEventHandler(int nKeys, double fTime);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler(double fPositionInSeconds);

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_MouseActivateEventHandler();

    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_ProcessingChangedEventHandler(ProcessorStatus nStatus);

    /// <summary>
    /// The ref parameter carries the handler's write to pnRet back through the UserMessage
    /// callback.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_UserMessageEventHandler([MarshalAs(UnmanagedType.BStr)] string sText, int nType, ref int pnRet);

    /// <summary>
    /// Matches WantToExit and receives its 16-bit reason code unchanged.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DMMBedsideEvents_WantToExitEventHandler(short iReason);
}
