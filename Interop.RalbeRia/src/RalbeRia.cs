/*
 * Declares COM dispatch interfaces so managed code can drive an external component late-bound
 * through IDispatch. Each interface is imported by ComImport with a fixed GUID, which must match
 * the component's own interface ID or the cast to it fails. Every call is routed by its DispId
 * through IDispatch::Invoke, not by vtable slot, so the member's position in the declaration does
 * not matter. The runtime's COM interop supplies all method bodies, and the types share no state
 * beyond the COM object the caller holds.
 */
namespace RalbeRia
{
    /// <summary>
    /// ComImport with InterfaceIsIDispatch makes a cast of a COM object to this interface a
    /// QueryInterface for the GUID. Method calls then go through IDispatch::Invoke rather than a
    /// vtable.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("E6F9ACEA-6D78-4CA3-A651-80B1B0C5617C")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DPatient
    {
        
        /// <summary>
        /// DispId 1 is the dispatch member the component runs for Update. A wrong id reaches a
        /// different member or fails inside Invoke.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Update();
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("FC169DE5-A42B-496B-B579-756DA45E9688")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public partial interface _DProcessor
    {
        
        /// <summary>
        /// _DProcessor's DispIds run from 1 to 6 in declaration order. Changing a number here
        /// retargets the call to whichever member the component has under that id.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Run();
        
        /// <summary>
        /// Pause is reached only through DispId 2. Renaming the managed method leaves the call
        /// unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Pause();
        
        /// <summary>
        /// Stop, like the other void members here, sends no arguments and expects no return value
        /// from Invoke.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Stop();
        
        /// <summary>
        /// Clear maps to DispId 4. The declaration adds no checks, so any state the component
        /// requires before the call is the caller's concern.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Clear();
        
        /// <summary>
        /// The double argument and result travel through Invoke as VARIANT doubles. The returned
        /// value is whatever the component places in the result variant.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        double RunTimed(double fDuration);
        
        /// <summary>
        /// DispId 6 is the last _DProcessor member. A new member must use the id the component
        /// defines for it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Monitor();
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("43254353-330D-4361-A6A1-CDAFADAEC637")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public partial interface _DSettings
    {
        
        /// <summary>
        /// Only DispId 3 is declared here, which works because dispatch is by id. Members with
        /// other ids need no declaration until they are called. Both strings are marshalled as
        /// BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOEMClient([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sVersion);
    }
    
    /// <summary>
    /// The ids in this interface are 6 and 8, with no others declared, and each still selects its
    /// member directly.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8AB3ADCA-13D8-4493-B8A1-13BE1D2EA7C4")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DToolbar
    {
        
        /// <summary>
        /// SpecialName with the get_ prefix marks a property getter that takes an index argument.
        /// The result comes back as an IDispatch pointer wrapped in a runtime COM object. A caller
        /// can cast that object to an imported interface such as _DToolbarButton, which issues a
        /// QueryInterface that fails if the component does not support it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object get_ButtonByID(int nID);
        
        /// <summary>
        /// The flags are passed unchanged as a 32-bit integer. Which bits are valid is decided by
        /// the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void EnableDocking(int flags);
    }
    
    /// <summary>
    /// _DToolbarButton shares DispId 6 with get_ButtonByID. This does not clash because ids are
    /// scoped to each interface's own IDispatch.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("84ABE505-EB41-46E0-968C-FFB07BB3C078")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DToolbarButton
    {
        
        /// <summary>
        /// Press sends no arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Press();
    }
    
    /// <summary>
    /// The two layout methods share the same argument shape. Both send the name as a BSTR and the
    /// second argument as a 16-bit integer.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("EBDFD8FC-A440-45A6-93F0-6BC5255672E7")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DWidgetSettings
    {
        
        /// <summary>
        /// bRegistry is declared as short rather than bool, so the caller chooses the exact 16-bit
        /// value sent to the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadLayout([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sName, short bRegistry);
        
        /// <summary>
        /// SaveLayout mirrors LoadLayout's arguments under DispId 2.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveLayout([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sName, short bRegistry);
    }
}
