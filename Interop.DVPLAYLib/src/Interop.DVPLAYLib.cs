/*
 * Declares the .NET view of a COM control whose commands include play, stop, pause, frame
 * stepping, zoom, crop and reading the video size, together with the events it raises. Commands
 * flow out through DvPlayClass or the DvPlay interface and reach the control by DispId over
 * IDispatch. Events flow back the other way: the control calls a _DDvPlayEvents_SinkHelper, which
 * forwards each call to the matching delegate field if one is set. Warning 1591 (missing XML
 * comments) is turned off for the whole file and restored at its end.
 */
#pragma warning disable 1591


namespace DVPLAYLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DispInterface _DDvPlayEvents
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)4096))]
    [InterfaceType(((short)2))]
    [Guid("00E0787C-5DF6-4ED2-A619-F5F9B0BF955B")]
    public interface _DDvPlayEvents
    {
        
        /// <summary>
        /// Dispatch members are bound by DispId, not by name or declaration order, so each number
        /// must match the control's own event definitions.
        /// </summary>
        [DispId(1)]
        void Complete();
        
        [DispId(2)]
        void PositionChange(double posizione);
        
        /// <summary>
        /// -605, -606, -607 and -601 are the standard OLE DispIds for mouse down, mouse move, mouse
        /// up and double click, so hosts see these as stock control events; the x and y aliases
        /// mark the coordinates as pixels.
        /// </summary>
        [DispId(-605)]
        void MouseDown(short Button, 
                        short Shift, 
                        [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                        [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        [DispId(-606)]
        void MouseMove(short Button, 
                        short Shift, 
                        [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                        [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        
        [DispId(-607)]
        void MouseUp(short Button, 
                    short Shift, 
                    [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, 
                    [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

        [DispId(-601)]
        void DblClick();
    }

    /// <summary>
    /// DispInterface _DDvPlay
    /// </summary>
    [ComImport()]
    [InterfaceType(((short)2))]
    [TypeLibType(((short)4112))]
    [Guid("20EB018B-6A15-4CC1-B5BB-21FFA9C9768B")]
    public interface _DDvPlay
    {
        /// <summary>
        /// Commands use DispIds 12 to 25, which DvPlayClass repeats member for member; a change to
        /// one number must be made in both places.
        /// </summary>
        [DispId(12)]
        short prova3();

        [DispId(13)]
        short Stop();

        [DispId(14)]
        short Play();

        [DispId(15)]
        short Pause();

        [DispId(16)]
        short SetRelativeFramePosition([In()] int numframes);

        [DispId(17)]
        int StopReview();

        [DispId(18)]
        int RestartReview();

        [DispId(19)]
        void ShowNoVideo();

        [DispId(20)]
        void HideNoVideo();

        [DispId(21)]
        short Zoom([In()] int xBegin, 
                   [In()] int yBegin, 
                   [In()] int xWidth, 
                   [In()] int yHeight);

        /// <summary>
        /// Both arguments are passed in and written back, so callers must hand in initialised
        /// variables and read the results from them after the call.
        /// </summary>
        [DispId(22)]
        bool GetVideoSize([In(), Out()] ref int width, 
                          [In(), Out()] ref int height);

        /// <summary>
        /// The string is marshalled as a BSTR, the string type that dispatch calls expect.
        /// </summary>
        [DispId(23)]
        short StartNetSend([In(), MarshalAs(UnmanagedType.BStr)] string FileName);

        [DispId(24)]
        short StartNetPlay([In()] int IDfile, 
                           [In(), MarshalAs(UnmanagedType.BStr)] string szNomeMacchina);

        [DispId(25)]
        short Crop([In()] int width, [In()] int height);
    }

    /// <summary>
    /// Receives event calls from the control and relays each one to a .NET delegate; with no class
    /// interface, COM sees only its _DDvPlayEvents implementation.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DDvPlayEvents_SinkHelper : _DDvPlayEvents
    {
        
        /// <summary>
        /// Delegate fields are public so the code that attaches this sink can add and remove
        /// handlers directly; each starts out null.
        /// </summary>
        public DVPLAYLib._DDvPlayEvents_CompleteEventHandler m_CompleteDelegate;

        public DVPLAYLib._DDvPlayEvents_PositionChangeEventHandler m_PositionChangeDelegate;

        public DVPLAYLib._DDvPlayEvents_MouseDownEventHandler m_MouseDownDelegate;

        public DVPLAYLib._DDvPlayEvents_MouseMoveEventHandler m_MouseMoveDelegate;

        public DVPLAYLib._DDvPlayEvents_MouseUpEventHandler m_MouseUpDelegate;

        public DVPLAYLib._DDvPlayEvents_DblClickEventHandler m_DblClickDelegate;

        /// <summary>
        /// Cookie value kept alongside the sink; it starts at zero and none of the sink's own
        /// methods read it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Only code in this assembly can create a sink, and a new one forwards nothing until a
        /// delegate field is assigned.
        /// </summary>
        internal _DDvPlayEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_CompleteDelegate = null;
            this.m_PositionChangeDelegate = null;
            this.m_MouseDownDelegate = null;
            this.m_MouseMoveDelegate = null;
            this.m_MouseUpDelegate = null;
            this.m_DblClickDelegate = null;
        }

        /// <summary>
        /// Each event method checks its delegate for null first, so an event that arrives with no
        /// handler attached is dropped instead of throwing.
        /// </summary>
        public void Complete()
        {
            if ((this.m_CompleteDelegate != null))
            {
                this.m_CompleteDelegate();
            }
        }

        /// <summary>
        /// The position value is passed on exactly as received.
        /// </summary>
        public void PositionChange(double posizione)
        {
            if ((this.m_PositionChangeDelegate != null))
            {
                this.m_PositionChangeDelegate(posizione);
            }
        }

        /// <summary>
        /// Button, shift and pixel coordinates go through unchanged; only the parameter names
        /// differ from the interface, which does not matter because dispatch goes by DispId.
        /// </summary>
        public void MouseDown(short button, short shift, int x, int y)
        {
            if ((this.m_MouseDownDelegate != null))
            {
                this.m_MouseDownDelegate(button, shift, x, y);
            }
        }

        public void MouseMove(short button, short shift, int x, int y)
        {
            if ((this.m_MouseMoveDelegate != null))
            {
                this.m_MouseMoveDelegate(button, shift, x, y);
            }
        }

        public void MouseUp(short button, short shift, int x, int y)
        {
            if ((this.m_MouseUpDelegate != null))
            {
                this.m_MouseUpDelegate(button, shift, x, y);
            }
        }

        public void DblClick()
        {
            if ((this.m_DblClickDelegate != null))
            {
                this.m_DblClickDelegate();
            }
        }
    }

    /// <summary>
    /// This interface has the same GUID as _DDvPlay and names DvPlayClass as its CoClass, so C#
    /// code can write new DvPlay() and receive an instance of DvPlayClass.
    /// </summary>
    [ComImport()]
    [Guid("20EB018B-6A15-4CC1-B5BB-21FFA9C9768B")]
    [CoClass(typeof(DvPlayClass))]
    public interface DvPlay : _DDvPlay
    {
    }

    /// <summary>
    /// ClassInterface 0 means no class interface is generated, ComSourceInterfaces names
    /// _DDvPlayEvents as the outgoing event interface (the list ends in null characters), and type
    /// flags 38 mark the class as creatable, licensed and a control.
    /// </summary>
    [ClassInterface(((short)0))]
    [Guid("7379C018-9869-4F44-A6C9-97FCD94F9915")]
    [ComSourceInterfaces("DVPLAYLib._DDvPlayEvents\0\0")]
    [TypeLibType(((short)38))]
    [ComImport()]
    public class DvPlayClass : _DDvPlay, DvPlay, _DDvPlayEvents_Event
    {
        
        /// <summary>
        /// The extern members have no managed body; InternalCall with Runtime code type makes the
        /// runtime route each call to the COM object under the given DispId.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short prova3();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short Stop();

        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short Play();

        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short Pause();

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short SetRelativeFramePosition([In()] int numframes);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int StopReview();

        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int RestartReview();

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowNoVideo();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void HideNoVideo();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short Zoom([In()] int xBegin, [In()] int yBegin, [In()] int xWidth, [In()] int yHeight);

        /// <summary>
        /// As in the interface, width and height come back through the ref arguments and the return
        /// value carries the call's own result.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetVideoSize([In(), Out()] ref int width, [In(), Out()] ref int height);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short StartNetSend([In(), MarshalAs(UnmanagedType.BStr)] string FileName);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short StartNetPlay([In()] int IDfile, [In(), MarshalAs(UnmanagedType.BStr)] string szNomeMacchina);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short Crop([In()] int width, [In()] int height);
    }

    /// <summary>
    /// The delegate types are hidden from COM and mirror the event signatures one to one, so a sink
    /// can invoke them with its arguments unchanged.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DDvPlayEvents_CompleteEventHandler();

    [ComVisible(false)]
    public delegate void _DDvPlayEvents_PositionChangeEventHandler(double posizione);

    [ComVisible(false)]
    public delegate void _DDvPlayEvents_MouseDownEventHandler(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DDvPlayEvents_MouseMoveEventHandler(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DDvPlayEvents_MouseUpEventHandler(short Button, short Shift, [ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DDvPlayEvents_DblClickEventHandler();
}
#pragma warning restore 1591
