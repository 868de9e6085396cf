// Declarations of the MMBedside type library that the interop files use and do not hold: the coclass
// interfaces, the control's properties, the event source interface and the provider's release of its connection point.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RalbeRia
{
    /// <summary>
    /// Because of ComImport and CoClass, `new DDataReader()` in C# creates a DDataReaderClass and
    /// returns it typed as this interface. The Guid is the interface id that the runtime passes to
    /// QueryInterface when it casts a COM object to this type, so it has to match the type
    /// library's id. The eight declarations after this one use the same pattern for their own
    /// coclasses.
    /// </summary>
    [ComImport, Guid("B311D529-40CB-408F-AD3A-5341905DC949"), CoClass(typeof(DDataReaderClass))]
    public interface DDataReader : _DDataReader
    {
    }

    [ComImport, Guid("B6C80171-2990-4BC8-BB15-4A8A317BC1DA"), CoClass(typeof(DLicenseClass))]
    public interface DLicense : _DLicense
    {
    }

    /// <summary>
    /// This is the control's own interface. Its properties are declared on the partial _DMMBedside
    /// below and repeated with matching ids on MMBedsideClass.
    /// </summary>
    [ComImport, Guid("2753A41B-2549-4BCC-881B-B6DD32B3804A"), CoClass(typeof(MMBedsideClass))]
    public interface MMBedside : _DMMBedside
    {
    }

    [ComImport, Guid("E6F9ACEA-6D78-4CA3-A651-80B1B0C5617C"), CoClass(typeof(DPatientClass))]
    public interface DPatient : _DPatient
    {
    }

    [ComImport, Guid("FC169DE5-A42B-496B-B579-756DA45E9688"), CoClass(typeof(ProcessorClass))]
    public interface Processor : _DProcessor
    {
    }

    [ComImport, Guid("43254353-330D-4361-A6A1-CDAFADAEC637"), CoClass(typeof(DSettingsClass))]
    public interface DSettings : _DSettings
    {
    }

    [ComImport, Guid("8AB3ADCA-13D8-4493-B8A1-13BE1D2EA7C4"), CoClass(typeof(ToolbarClass))]
    public interface Toolbar : _DToolbar
    {
    }

    [ComImport, Guid("84ABE505-EB41-46E0-968C-FFB07BB3C078"), CoClass(typeof(ToolbarButtonClass))]
    public interface ToolbarButton : _DToolbarButton
    {
    }

    [ComImport, Guid("EBDFD8FC-A440-45A6-93F0-6BC5255672E7"), CoClass(typeof(DWidgetSettingsClass))]
    public interface DWidgetSettings : _DWidgetSettings
    {
    }

    public partial interface _DMMBedside
    {
        /// <summary>
        /// Calls through IDispatch are made by dispatch id, not by name. Each DispId must equal the
        /// id the control assigns to that member: a wrong id calls a different member or makes the
        /// call fail. The string comes back as a BSTR that the marshaller turns into a .NET string.
        /// </summary>
        [DispId(1)] string ControlVersion { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(2)] bool CanClose { get; }
        [DispId(3)] DataFileType FileType { get; set; }
        [DispId(4)] ClientPages ClientPage { get; set; }
        [DispId(5)] bool ReviewMode { get; set; }
        [DispId(6)] bool ArtifactRejection { get; set; }
        [DispId(7)] double ReturnToDefaultModeSec { get; set; }
        /// <summary>
        /// Toolbar, Processor and License come back as plain objects that wrap an IDispatch
        /// pointer. Casting one to the Toolbar, Processor or DLicense interface above makes the
        /// runtime call QueryInterface with that interface's Guid.
        /// </summary>
        [DispId(8)] object Toolbar { [return: MarshalAs(UnmanagedType.IDispatch)] get; set; }
        [DispId(9)] int SecPerPage { get; set; }
        [DispId(10)] object Processor { [return: MarshalAs(UnmanagedType.IDispatch)] get; set; }
        [DispId(14)] object License { [return: MarshalAs(UnmanagedType.IDispatch)] get; set; }
        [DispId(15)] double CaretTime { get; set; }
        /// <summary>
        /// Settings, DataReader and Patient have getters only, so the control can hand these
        /// objects out but they cannot be replaced from .NET.
        /// </summary>
        [DispId(16)] object Settings { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(17)] object DataReader { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(18)] object Patient { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    // Properties of the processor, settings and licence objects that Zendeza.Controls.Lanrelor reads (their dispatch ids are not
    // known here: the next free ids of each interface are used).
    public partial interface _DProcessor
    {
        /// <summary>
        /// These ids must appear again, unchanged, on the ProcessorClass members below; if one side
        /// changes without the other, the interface and the class call different members.
        /// </summary>
        [DispId(7)] double ProcessDuration { get; }
        [DispId(8)] string ResultsFile { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    public partial class ProcessorClass
    {
        /// <summary>
        /// Extern members with InternalCall and MethodCodeType.Runtime have no C# body. The runtime
        /// supplies the call into the wrapped COM object, which is how members of an imported
        /// coclass are declared.
        /// </summary>
        [DispId(7)] public virtual extern double ProcessDuration { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(8)] public virtual extern string ResultsFile { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }

    public partial interface _DSettings
    {
        /// <summary>
        /// UserControl has both a getter and a setter, so the settings object's value can be
        /// written as well as read.
        /// </summary>
        [DispId(4)] bool UserControl { get; set; }
    }

    public partial class DSettingsClass
    {
        /// <summary>
        /// The class repeats dispatch id 4 and the get/set pair of the _DSettings declaration
        /// above.
        /// </summary>
        [DispId(4)] public virtual extern bool UserControl { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }

    public partial interface _DLicense
    {
        /// <summary>
        /// ReviewOnly has no setter: the licence object's value can only be read.
        /// </summary>
        [DispId(4)] bool ReviewOnly { get; }
    }

    public partial class DLicenseClass
    {
        /// <summary>
        /// This member must keep dispatch id 4 so that it stays the same member as
        /// _DLicense.ReviewOnly.
        /// </summary>
        [DispId(4)] public virtual extern bool ReviewOnly { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }

    public partial class MMBedsideClass
    {
        /// <summary>
        /// These members repeat the _DMMBedside ids one for one, including the jump from 10 to 14.
        /// A call through either the class or the interface therefore reaches the same dispatch
        /// member.
        /// </summary>
        [DispId(1)] public virtual extern string ControlVersion { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(2)] public virtual extern bool CanClose { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(3)] public virtual extern DataFileType FileType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(4)] public virtual extern ClientPages ClientPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(5)] public virtual extern bool ReviewMode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(6)] public virtual extern bool ArtifactRejection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(7)] public virtual extern double ReturnToDefaultModeSec { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(8)] public virtual extern object Toolbar { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(9)] public virtual extern int SecPerPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(10)] public virtual extern object Processor { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(14)] public virtual extern object License { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(15)] public virtual extern double CaretTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
        [DispId(16)] public virtual extern object Settings { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(17)] public virtual extern object DataReader { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(18)] public virtual extern object Patient { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }

    /// <summary>
    /// ComEventInterface links this .NET event interface to the source interface _DMMBedsideEvents
    /// and to the provider class. The runtime uses the provider to connect and disconnect event
    /// sinks. The interface declares no events of its own here.
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(_DMMBedsideEvents), typeof(_DMMBedsideEvents_EventProvider))]
    public interface _DMMBedsideEvents_Event
    {
    }

    internal sealed partial class _DMMBedsideEvents_EventProvider
    {
        // Unadvises every sink still registered and releases the connection point; Dispose runs it.
        private new void Finalize()
        {
            // The provider's lock is held for the whole teardown. Another thread that locks the
            // same object then sees either the full sink list or the cleared fields, never a list
            // that is half unadvised.
            lock (this)
            {
                // A second run finds the connection point already null and returns, so running the
                // method more than once has no further effect.
                if (m_ConnectionPoint == null) return;
                // Each sink is unadvised with the cookie it received when it was advised, so the
                // control stops calling that sink.
                foreach (_DMMBedsideEvents_SinkHelper helper in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                // ReleaseComObject drops the wrapper's reference to the connection point
                // immediately, instead of when the garbage collector reclaims the wrapper.
                Marshal.ReleaseComObject(m_ConnectionPoint);
                // The connection point and the sink list are cleared together. The null check
                // above reads the first of these fields as the sign that teardown has already
                // happened.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
