/*
 * Wraps a COM ActiveX control in a Windows Forms AxHost so that managed code can host it, read and
 * set its properties, call its methods and receive its events. AxHost creates the COM object from
 * the class id given to the base constructor. AttachInterfaces then stores that object in ocx as
 * _DMMBedside, and CreateSink registers an AxMMBedsideEventMulticaster with the control's
 * _DMMBedsideEvents connection point. Each public property and forwarding method throws
 * InvalidActiveXStateException while ocx is null and otherwise passes the call through unchanged.
 * Calls from the control land on the multicaster, which packs the arguments into an event object
 * and calls the matching internal Raise method, which runs the handlers subscribed through the
 * public events.
 */
namespace AxRalbeRia
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    
    /// <summary>
    ///Represents the System.Windows.Forms.AxHost for the MMBedside ActiveX Component
    ///</summary>
    [AxHost.ClsidAttribute("{f55b7cee-be69-4862-a72f-39a40bd3aa9a}")]
    [DesignTimeVisible(true)]
    [DefaultEvent("EEGPositionChanged")]
    public class AxMMBedside : AxHost
    {
        
        /// <summary>
        /// Typed reference to the hosted COM object, assigned only in AttachInterfaces. It is null
        /// until then, and it stays null if GetOcx or the cast to _DMMBedside throws, because that
        /// exception is caught. Every public property and method tests it before forwarding.
        /// </summary>
        private RalbeRia._DMMBedside ocx;
        
        /// <summary>
        /// Sink object registered with the control's connection point. CreateSink creates it with
        /// this wrapper as parent so that incoming calls can reach the Raise methods below.
        /// </summary>
        private AxMMBedsideEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Handle for the connection point registration made in CreateSink, which DetachSink uses
        /// to stop event delivery. It stays null if CreateSink threw before assigning it.
        /// </summary>
        private ConnectionPointCookie cookie;
        #region Events
        /// <summary>
        /// Backing delegate fields for the public events, one per event. A null field means there
        /// are no subscribers, and each Raise method checks for that before invoking.
        /// </summary>
        private _DMMBedsideEvents_EEGPositionChangedEventHandler _DMMBedsideEvents_EEGPositionChangedEvent;

        private _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler _DMMBedsideEvents_MagicMarkerPositionChangedEvent;

        private _DMMBedsideEvents_EEGCaretChangedEventHandler _DMMBedsideEvents_EEGCaretChangedEvent;

        private _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler _DMMBedsideEvents_MagicMarkerCaretChangedEvent;

        private _DMMBedsideEvents_ProcessingChangedEventHandler _DMMBedsideEvents_ProcessingChangedEvent;

        private _DMMBedsideEvents_FileOpenedEventHandler _DMMBedsideEvents_FileOpenedEvent;

        private _DMMBedsideEvents_WantToExitEventHandler _DMMBedsideEvents_WantToExitEvent;

        private _DMMBedsideEvents_EventAddedEventHandler _DMMBedsideEvents_EventAddedEvent;

        private _DMMBedsideEvents_EventRemovedEventHandler _DMMBedsideEvents_EventRemovedEvent;

        private _DMMBedsideEvents_MagicMarkerDblClickEventHandler _DMMBedsideEvents_MagicMarkerDblClickEvent;

        private _DMMBedsideEvents_ExecErrorEventHandler _DMMBedsideEvents_ExecErrorEvent;

        private _DMMBedsideEvents_UserMessageEventHandler _DMMBedsideEvents_UserMessageEvent;

        /// <summary>
        /// The control's MouseActivate carries no arguments, so this event uses the plain
        /// EventHandler type and its handlers receive an empty EventArgs.
        /// </summary>
        private EventHandler _DMMBedsideEvents_MouseActivateEvent;

        private _DMMBedsideEvents_CustomMessageEventHandler _DMMBedsideEvents_CustomMessageEvent;

        private _DMMBedsideEvents_EventLoadedEventHandler _DMMBedsideEvents_EventLoadedEvent;

        private _DMMBedsideEvents_EventUnloadedEventHandler _DMMBedsideEvents_EventUnloadedEvent;

        #endregion
        /// <summary>
        /// AxHost creates the COM object from this class id. It is the same GUID as in the
        /// ClsidAttribute on the class.
        /// </summary>
        public AxMMBedside() : 
                base("f55b7cee-be69-4862-a72f-39a40bd3aa9a")
        {
        }
        
        /// <summary>
        /// Hidden keeps the Windows Forms designer from writing the property into generated
        /// initialization code, and every property below carries the same attribute. This matters
        /// because the getter throws until the control exists. DispId gives the member's dispatch
        /// id on the control's interface.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1)]
        public virtual string ControlVersion
        {
            // Read-only because there is no setter. While ocx is unset this throws
            // InvalidActiveXStateException with PropertyGet as the invoke kind; otherwise it
            // returns the control's string as is.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ControlVersion", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ControlVersion;
            }
        }
        
        /// <summary>
        /// Read-only. Nothing is cached here, so each read is a fresh call into the COM object and
        /// can change between reads.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(2)]
        public virtual bool CanClose
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CanClose", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CanClose;
            }
        }
        
        /// <summary>
        /// Typed with the DataFileType enumeration from the RalbeRia interop namespace. Values pass
        /// through in both directions with no range check in this wrapper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(3)]
        public virtual RalbeRia.DataFileType FileType
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FileType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FileType;
            }
            // The getter and setter each run their own null check. The setter reports PropertySet
            // so the exception tells which direction failed.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FileType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FileType = value;
            }
        }
        
        /// <summary>
        /// Read/write, typed with the ClientPages enumeration. Any enum value, including one
        /// outside the defined members, is forwarded unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(4)]
        public virtual RalbeRia.ClientPages ClientPage
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ClientPage", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ClientPage;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ClientPage", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ClientPage = value;
            }
        }
        
        /// <summary>
        /// Plain bool pass-through in both directions, guarded by the same null check as the other
        /// properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(5)]
        public virtual bool ReviewMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ReviewMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ReviewMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ReviewMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ReviewMode = value;
            }
        }
        
        /// <summary>
        /// Read/write bool forwarded as is. Nothing in the wrapper ties it to other properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(6)]
        public virtual bool ArtifactRejection
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ArtifactRejection", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ArtifactRejection;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ArtifactRejection", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ArtifactRejection = value;
            }
        }
        
        /// <summary>
        /// Read/write double forwarded without clamping. Zero, negative or NaN values reach the
        /// control exactly as given.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(7)]
        public virtual double ReturnToDefaultModeSec
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ReturnToDefaultModeSec", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ReturnToDefaultModeSec;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ReturnToDefaultModeSec", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ReturnToDefaultModeSec = value;
            }
        }
        
        /// <summary>
        /// Typed as object, so the value is whatever the interop layer returns for the control's
        /// member. Callers must cast it to the interface they expect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(8)]
        public virtual object Toolbar
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Toolbar", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Toolbar;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Toolbar", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Toolbar = value;
            }
        }
        
        /// <summary>
        /// Read/write int. Zero or negative values are not rejected here and reach the control as
        /// given.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(9)]
        public virtual int SecPerPage
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SecPerPage", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SecPerPage;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SecPerPage", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SecPerPage = value;
            }
        }
        
        /// <summary>
        /// Object-typed read/write property. An assigned object is handed to the COM object, and
        /// the getter returns whatever the control reports.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(10)]
        public virtual object Processor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Processor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Processor;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Processor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Processor = value;
            }
        }
        
        /// <summary>
        /// Object-typed read/write property, guarded and forwarded like the others with no
        /// conversion.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(14)]
        public virtual object License
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("License", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.License;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("License", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.License = value;
            }
        }
        
        /// <summary>
        /// Read/write double. The wrapper neither rounds nor limits the value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(15)]
        public virtual double CaretTime
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CaretTime", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CaretTime;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CaretTime", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CaretTime = value;
            }
        }
        
        /// <summary>
        /// Read-only object. Callers can read it and cast it, but cannot replace it through this
        /// wrapper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(16)]
        public virtual object Settings
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Settings", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Settings;
            }
        }
        
        /// <summary>
        /// Read-only object returned straight from the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(17)]
        public virtual object DataReader
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DataReader", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DataReader;
            }
        }
        
        /// <summary>
        /// Read-only object returned straight from the control, with the same null guard as every
        /// other property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(18)]
        public virtual object Patient
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Patient", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Patient;
            }
        }
        /// <summary>
        /// The custom add and remove store handlers in the private field using Delegate.Combine and
        /// Delegate.Remove. Adding the same handler twice makes it run twice, and removing a
        /// handler that is not subscribed leaves the list unchanged. Removing the last handler sets
        /// the field back to null. Subscribing works before the control exists because only the
        /// managed field is touched.
        /// </summary>
        public event _DMMBedsideEvents_EEGPositionChangedEventHandler EEGPositionChanged
        {
            add
            {
                _DMMBedsideEvents_EEGPositionChangedEvent = (_DMMBedsideEvents_EEGPositionChangedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EEGPositionChangedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EEGPositionChangedEvent = (_DMMBedsideEvents_EEGPositionChangedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EEGPositionChangedEvent, value);
            }
        }
        
        /// <summary>
        /// Same add/remove pattern as EEGPositionChanged, backed by its own field.
        /// </summary>
        public event _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler MagicMarkerPositionChanged
        {
            add
            {
                _DMMBedsideEvents_MagicMarkerPositionChangedEvent = (_DMMBedsideEvents_MagicMarkerPositionChangedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_MagicMarkerPositionChangedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_MagicMarkerPositionChangedEvent = (_DMMBedsideEvents_MagicMarkerPositionChangedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_MagicMarkerPositionChangedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_EEGCaretChangedEventHandler EEGCaretChanged
        {
            add
            {
                _DMMBedsideEvents_EEGCaretChangedEvent = (_DMMBedsideEvents_EEGCaretChangedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EEGCaretChangedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EEGCaretChangedEvent = (_DMMBedsideEvents_EEGCaretChangedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EEGCaretChangedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler MagicMarkerCaretChanged
        {
            add
            {
                _DMMBedsideEvents_MagicMarkerCaretChangedEvent = (_DMMBedsideEvents_MagicMarkerCaretChangedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_MagicMarkerCaretChangedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_MagicMarkerCaretChangedEvent = (_DMMBedsideEvents_MagicMarkerCaretChangedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_MagicMarkerCaretChangedEvent, value);
            }
        }
        
        /// <summary>
        /// Handlers receive the control's ProcessorStatus value packed in the event object built by
        /// the multicaster.
        /// </summary>
        public event _DMMBedsideEvents_ProcessingChangedEventHandler ProcessingChanged
        {
            add
            {
                _DMMBedsideEvents_ProcessingChangedEvent = (_DMMBedsideEvents_ProcessingChangedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_ProcessingChangedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_ProcessingChangedEvent = (_DMMBedsideEvents_ProcessingChangedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_ProcessingChangedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_FileOpenedEventHandler FileOpened
        {
            add
            {
                _DMMBedsideEvents_FileOpenedEvent = (_DMMBedsideEvents_FileOpenedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_FileOpenedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_FileOpenedEvent = (_DMMBedsideEvents_FileOpenedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_FileOpenedEvent, value);
            }
        }
        
        /// <summary>
        /// Handlers receive the reason code as a short inside the event object, exactly as the
        /// control sent it.
        /// </summary>
        public event _DMMBedsideEvents_WantToExitEventHandler WantToExit
        {
            add
            {
                _DMMBedsideEvents_WantToExitEvent = (_DMMBedsideEvents_WantToExitEventHandler)System.Delegate.Combine(_DMMBedsideEvents_WantToExitEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_WantToExitEvent = (_DMMBedsideEvents_WantToExitEventHandler)System.Delegate.Remove(_DMMBedsideEvents_WantToExitEvent, value);
            }
        }
        
        /// <summary>
        /// Raised for each EventAdded callback from the control. The event object carries text,
        /// position, duration, origin and type.
        /// </summary>
        public event _DMMBedsideEvents_EventAddedEventHandler EventAdded
        {
            add
            {
                _DMMBedsideEvents_EventAddedEvent = (_DMMBedsideEvents_EventAddedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EventAddedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EventAddedEvent = (_DMMBedsideEvents_EventAddedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EventAddedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_EventRemovedEventHandler EventRemoved
        {
            add
            {
                _DMMBedsideEvents_EventRemovedEvent = (_DMMBedsideEvents_EventRemovedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EventRemovedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EventRemovedEvent = (_DMMBedsideEvents_EventRemovedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EventRemovedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_MagicMarkerDblClickEventHandler MagicMarkerDblClick
        {
            add
            {
                _DMMBedsideEvents_MagicMarkerDblClickEvent = (_DMMBedsideEvents_MagicMarkerDblClickEventHandler)System.Delegate.Combine(_DMMBedsideEvents_MagicMarkerDblClickEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_MagicMarkerDblClickEvent = (_DMMBedsideEvents_MagicMarkerDblClickEventHandler)System.Delegate.Remove(_DMMBedsideEvents_MagicMarkerDblClickEvent, value);
            }
        }
        
        /// <summary>
        /// Handlers receive the error code and an untyped info object from the control.
        /// </summary>
        public event _DMMBedsideEvents_ExecErrorEventHandler ExecError
        {
            add
            {
                _DMMBedsideEvents_ExecErrorEvent = (_DMMBedsideEvents_ExecErrorEventHandler)System.Delegate.Combine(_DMMBedsideEvents_ExecErrorEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_ExecErrorEvent = (_DMMBedsideEvents_ExecErrorEventHandler)System.Delegate.Remove(_DMMBedsideEvents_ExecErrorEvent, value);
            }
        }
        
        /// <summary>
        /// Handlers can answer the control by setting pnRet on the event object, which the
        /// multicaster copies back into the control's ref argument.
        /// </summary>
        public event _DMMBedsideEvents_UserMessageEventHandler UserMessage
        {
            add
            {
                _DMMBedsideEvents_UserMessageEvent = (_DMMBedsideEvents_UserMessageEventHandler)System.Delegate.Combine(_DMMBedsideEvents_UserMessageEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_UserMessageEvent = (_DMMBedsideEvents_UserMessageEventHandler)System.Delegate.Remove(_DMMBedsideEvents_UserMessageEvent, value);
            }
        }
        
        /// <summary>
        /// Uses the plain EventHandler type. Handlers get the AxMMBedside wrapper as sender and an
        /// empty EventArgs.
        /// </summary>
        public event EventHandler MouseActivate
        {
            add
            {
                _DMMBedsideEvents_MouseActivateEvent = (EventHandler)System.Delegate.Combine(_DMMBedsideEvents_MouseActivateEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_MouseActivateEvent = (EventHandler)System.Delegate.Remove(_DMMBedsideEvents_MouseActivateEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_CustomMessageEventHandler CustomMessage
        {
            add
            {
                _DMMBedsideEvents_CustomMessageEvent = (_DMMBedsideEvents_CustomMessageEventHandler)System.Delegate.Combine(_DMMBedsideEvents_CustomMessageEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_CustomMessageEvent = (_DMMBedsideEvents_CustomMessageEventHandler)System.Delegate.Remove(_DMMBedsideEvents_CustomMessageEvent, value);
            }
        }
        
        /// <summary>
        /// Same argument set as EventAdded, packed into _DMMBedsideEvents_EventLoadedEvent.
        /// </summary>
        public event _DMMBedsideEvents_EventLoadedEventHandler EventLoaded
        {
            add
            {
                _DMMBedsideEvents_EventLoadedEvent = (_DMMBedsideEvents_EventLoadedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EventLoadedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EventLoadedEvent = (_DMMBedsideEvents_EventLoadedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EventLoadedEvent, value);
            }
        }
        
        public event _DMMBedsideEvents_EventUnloadedEventHandler EventUnloaded
        {
            add
            {
                _DMMBedsideEvents_EventUnloadedEvent = (_DMMBedsideEvents_EventUnloadedEventHandler)System.Delegate.Combine(_DMMBedsideEvents_EventUnloadedEvent, value);
            }
            remove
            {
                _DMMBedsideEvents_EventUnloadedEvent = (_DMMBedsideEvents_EventUnloadedEventHandler)System.Delegate.Remove(_DMMBedsideEvents_EventUnloadedEvent, value);
            }
        }
        
        /// <summary>
        /// Forwards the name unchanged, with no null, empty or existence check here. The wrapper
        /// returns nothing to the caller.
        /// </summary>
        public virtual void FileOpen(string fileName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("FileOpen", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.FileOpen(fileName);
        }
        
        /// <summary>
        /// Forwards time unchanged and returns the control's result converted to double.
        /// </summary>
        public virtual double ScrollTo(double time)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ScrollTo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's return value is cast to double here, so a caller always receives a
            // double.
            double _ret_val = ((double)(this.ocx.ScrollTo(time)));
            return _ret_val;
        }
        
        /// <summary>
        /// visible is a short and is passed as is. The wrapper does not map a bool, so callers
        /// supply the numeric value themselves.
        /// </summary>
        public virtual void ShowWidget(RalbeRia.Widgets widget, short visible)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ShowWidget", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ShowWidget(widget, visible);
        }
        
        /// <summary>
        /// Free-form string in and string out, both passed through untouched. infoSting is the
        /// parameter name as declared.
        /// </summary>
        public virtual string CustomMethod(string infoSting)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("CustomMethod", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string _ret_val = this.ocx.CustomMethod(infoSting);
            return _ret_val;
        }
        
        /// <summary>
        /// Throws InvalidActiveXStateException with MethodInvoke when ocx is unset; otherwise it
        /// calls the control's FileClose directly.
        /// </summary>
        public virtual void FileClose()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("FileClose", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.FileClose();
        }
        
        /// <summary>
        /// AxHost override that passes this.ocx as the event source, so it depends on
        /// AttachInterfaces having set ocx first. If creating the multicaster or the cookie throws,
        /// the exception is caught and dropped. Calls into the control still work, but no event
        /// from the control reaches the public events.
        /// </summary>
        protected override void CreateSink()
        {
			try 
			{
				this.eventMulticaster = new AxMMBedsideEventMulticaster(this);
				// ConnectionPointCookie finds the control's connection point for the
				// _DMMBedsideEvents interface and registers the multicaster as its sink. From then
				// on, the control's event calls arrive on the multicaster's methods.
				this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(RalbeRia._DMMBedsideEvents));
			}
			catch( Exception eAny )
			{
			}
        }
        
        /// <summary>
        /// AxHost override that unregisters the sink through the cookie so the control stops
        /// calling the multicaster. If cookie is null or Disconnect fails, the exception is caught
        /// and nothing is reported.
        /// </summary>
        protected override void DetachSink()
        {
			try 
			{
				this.cookie.Disconnect();
			}
			catch( Exception eAny )
			{
			}
        }
        
        /// <summary>
        /// AxHost override that runs once the COM object exists. GetOcx returns that object, and
        /// the cast gives ocx the typed interface the properties and methods use.
        /// </summary>
        protected override void AttachInterfaces()
        {
			try 
			{
                // If the object does not implement _DMMBedside, the cast throws, the catch
                // swallows it, and ocx keeps its earlier value. Later property and method calls
                // then throw InvalidActiveXStateException.
                this.ocx = ((RalbeRia._DMMBedside)(this.GetOcx()));
			}
			catch( Exception eAny )
			{
			}
        }
        
        #region Event Invokers
        /// <summary>
        /// The multicaster calls these methods. Each one runs every subscribed handler in
        /// subscription order with the given sender and event object, and returns without action
        /// when there is none. A handler that throws stops the remaining handlers, and the
        /// exception leaves the multicaster method.
        /// </summary>
        internal void RaiseOnEEGPositionChanged(object sender, _DMMBedsideEvents_EEGPositionChangedEvent e)
        {
            if ((_DMMBedsideEvents_EEGPositionChangedEvent != null))
            {
                _DMMBedsideEvents_EEGPositionChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// Same null check and invoke as RaiseOnEEGPositionChanged, for the
        /// MagicMarkerPositionChanged handlers.
        /// </summary>
        internal void RaiseOnMagicMarkerPositionChanged(object sender, _DMMBedsideEvents_MagicMarkerPositionChangedEvent e)
        {
            if ((_DMMBedsideEvents_MagicMarkerPositionChangedEvent != null))
            {
                _DMMBedsideEvents_MagicMarkerPositionChangedEvent(sender, e);
            }
        }

        internal void RaiseOnEEGCaretChanged(object sender, _DMMBedsideEvents_EEGCaretChangedEvent e)
        {
            if ((_DMMBedsideEvents_EEGCaretChangedEvent != null))
            {
                _DMMBedsideEvents_EEGCaretChangedEvent(sender, e);
            }
        }

        internal void RaiseOnMagicMarkerCaretChanged(object sender, _DMMBedsideEvents_MagicMarkerCaretChangedEvent e)
        {
            if ((_DMMBedsideEvents_MagicMarkerCaretChangedEvent != null))
            {
                _DMMBedsideEvents_MagicMarkerCaretChangedEvent(sender, e);
            }
        }

        internal void RaiseOnProcessingChanged(object sender, _DMMBedsideEvents_ProcessingChangedEvent e)
        {
            if ((_DMMBedsideEvents_ProcessingChangedEvent != null))
            {
                _DMMBedsideEvents_ProcessingChangedEvent(sender, e);
            }
        }

        internal void RaiseOnFileOpened(object sender, _DMMBedsideEvents_FileOpenedEvent e)
        {
            if ((_DMMBedsideEvents_FileOpenedEvent != null))
            {
                _DMMBedsideEvents_FileOpenedEvent(sender, e);
            }
        }

        /// <summary>
        /// All WantToExit handlers share one event object.
        /// </summary>
        internal void RaiseOnWantToExit(object sender, _DMMBedsideEvents_WantToExitEvent e)
        {
            if ((_DMMBedsideEvents_WantToExitEvent != null))
            {
                _DMMBedsideEvents_WantToExitEvent(sender, e);
            }
        }

        internal void RaiseOnEventAdded(object sender, _DMMBedsideEvents_EventAddedEvent e)
        {
            if ((_DMMBedsideEvents_EventAddedEvent != null))
            {
                _DMMBedsideEvents_EventAddedEvent(sender, e);
            }
        }

        internal void RaiseOnEventRemoved(object sender, _DMMBedsideEvents_EventRemovedEvent e)
        {
            if ((_DMMBedsideEvents_EventRemovedEvent != null))
            {
                _DMMBedsideEvents_EventRemovedEvent(sender, e);
            }
        }

        internal void RaiseOnMagicMarkerDblClick(object sender, _DMMBedsideEvents_MagicMarkerDblClickEvent e)
        {
            if ((_DMMBedsideEvents_MagicMarkerDblClickEvent != null))
            {
                _DMMBedsideEvents_MagicMarkerDblClickEvent(sender, e);
            }
        }

        internal void RaiseOnExecError(object sender, _DMMBedsideEvents_ExecErrorEvent e)
        {
            if ((_DMMBedsideEvents_ExecErrorEvent != null))
            {
                _DMMBedsideEvents_ExecErrorEvent(sender, e);
            }
        }

        /// <summary>
        /// All handlers share the single event object. A later handler sees, and can overwrite, the
        /// pnRet set by an earlier one, so the last value written is what the control gets back.
        /// </summary>
        internal void RaiseOnUserMessage(object sender, _DMMBedsideEvents_UserMessageEvent e)
        {
            if ((_DMMBedsideEvents_UserMessageEvent != null))
            {
                _DMMBedsideEvents_UserMessageEvent(sender, e);
            }
        }

        /// <summary>
        /// Passes through the EventArgs the multicaster created, so handlers receive no data from
        /// the control.
        /// </summary>
        internal void RaiseOnMouseActivate(object sender, System.EventArgs e)
        {
            if ((_DMMBedsideEvents_MouseActivateEvent != null))
            {
                _DMMBedsideEvents_MouseActivateEvent(sender, e);
            }
        }

        internal void RaiseOnCustomMessage(object sender, _DMMBedsideEvents_CustomMessageEvent e)
        {
            if ((_DMMBedsideEvents_CustomMessageEvent != null))
            {
                _DMMBedsideEvents_CustomMessageEvent(sender, e);
            }
        }

        internal void RaiseOnEventLoaded(object sender, _DMMBedsideEvents_EventLoadedEvent e)
        {
            if ((_DMMBedsideEvents_EventLoadedEvent != null))
            {
                _DMMBedsideEvents_EventLoadedEvent(sender, e);
            }
        }

        /// <summary>
        /// Last of the invokers; it follows the same null check and invoke pattern for
        /// EventUnloaded.
        /// </summary>
        internal void RaiseOnEventUnloaded(object sender, _DMMBedsideEvents_EventUnloadedEvent e)
        {
            if ((_DMMBedsideEvents_EventUnloadedEvent != null))
            {
                _DMMBedsideEvents_EventUnloadedEvent(sender, e);
            }
        }
        #endregion
    }
    
    /// <summary>
    ///Handles the event processing for the MMBedside control
    ///</summary>
    public class AxMMBedsideEventMulticaster : RalbeRia._DMMBedsideEvents
    {
        
        /// <summary>
        /// Back reference to the wrapper whose Raise methods receive the events. It is set once in
        /// the constructor and never reassigned.
        /// </summary>
        private AxMMBedside parent;
        
        /// <summary>
        /// parent must not be null, because every callback below dereferences it without a check.
        /// </summary>
        public AxMMBedsideEventMulticaster(AxMMBedside parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// Each method implements a member of _DMMBedsideEvents that the control calls through the
        /// connection point. It wraps the arguments in the matching event object and passes the
        /// parent as sender, so handlers see the AxMMBedside instance rather than the COM object.
        /// </summary>
        public virtual void EEGPositionChanged(double fPositionInSeconds)
        {
            this.parent.RaiseOnEEGPositionChanged(this.parent, new _DMMBedsideEvents_EEGPositionChangedEvent(fPositionInSeconds));
        }
        
        public virtual void MagicMarkerPositionChanged(double fPositionInSeconds)
        {
            this.parent.RaiseOnMagicMarkerPositionChanged(this.parent, new _DMMBedsideEvents_MagicMarkerPositionChangedEvent(fPositionInSeconds));
        }
        
        public virtual void EEGCaretChanged(double fPositionInSeconds)
        {
            this.parent.RaiseOnEEGCaretChanged(this.parent, new _DMMBedsideEvents_EEGCaretChangedEvent(fPositionInSeconds));
        }
        
        public virtual void MagicMarkerCaretChanged(double fPositionInSeconds)
        {
            this.parent.RaiseOnMagicMarkerCaretChanged(this.parent, new _DMMBedsideEvents_MagicMarkerCaretChangedEvent(fPositionInSeconds));
        }
        
        /// <summary>
        /// nStatus arrives already typed as ProcessorStatus and goes into the event object
        /// unchanged.
        /// </summary>
        public virtual void ProcessingChanged(RalbeRia.ProcessorStatus nStatus)
        {
            this.parent.RaiseOnProcessingChanged(this.parent, new _DMMBedsideEvents_ProcessingChangedEvent(nStatus));
        }
        
        /// <summary>
        /// The file name is copied into the event object as received, with no null check.
        /// </summary>
        public virtual void FileOpened(string sFileName)
        {
            this.parent.RaiseOnFileOpened(this.parent, new _DMMBedsideEvents_FileOpenedEvent(sFileName));
        }
        
        /// <summary>
        /// iReason is forwarded as the raw short the control passed.
        /// </summary>
        public virtual void WantToExit(short iReason)
        {
            this.parent.RaiseOnWantToExit(this.parent, new _DMMBedsideEvents_WantToExitEvent(iReason));
        }
        
        /// <summary>
        /// Copies the five arguments, in order, into a new event object for each call.
        /// EventRemoved, EventLoaded and EventUnloaded follow the same shape with their own event
        /// types.
        /// </summary>
        public virtual void EventAdded(string sText, double fPositionInSeconds, double fDurationInSeconds, RalbeRia.EventOrigin iOrigin, RalbeRia.EventType iType)
        {
            this.parent.RaiseOnEventAdded(this.parent, new _DMMBedsideEvents_EventAddedEvent(sText, fPositionInSeconds, fDurationInSeconds, iOrigin, iType));
        }
        
        public virtual void EventRemoved(string sText, double fPositionInSeconds, double fDurationInSeconds, RalbeRia.EventOrigin iOrigin, RalbeRia.EventType iType)
        {
            this.parent.RaiseOnEventRemoved(this.parent, new _DMMBedsideEvents_EventRemovedEvent(sText, fPositionInSeconds, fDurationInSeconds, iOrigin, iType));
        }
        
        /// <summary>
        /// nKeys and fTime go into the event object unchanged. The wrapper does not interpret the
        /// key flags.
        /// </summary>
        public virtual void MagicMarkerDblClick(int nKeys, double fTime)
        {
            this.parent.RaiseOnMagicMarkerDblClick(this.parent, new _DMMBedsideEvents_MagicMarkerDblClickEvent(nKeys, fTime));
        }
        
        /// <summary>
        /// pInfo is an untyped object passed straight through, so handlers must check its runtime
        /// type before using it.
        /// </summary>
        public virtual void ExecError(RalbeRia.ExecErrorCode nCode, object pInfo)
        {
            this.parent.RaiseOnExecError(this.parent, new _DMMBedsideEvents_ExecErrorEvent(nCode, pInfo));
        }
        
        /// <summary>
        /// Only callback with an out channel: the ref pnRet lets handlers return an answer to the
        /// control.
        /// </summary>
        public virtual void UserMessage(string sText, int nType, ref int pnRet)
        {
            // The incoming pnRet seeds the event object, so handlers can read the value the
            // control passed in.
            var e = new _DMMBedsideEvents_UserMessageEvent(sText, nType, pnRet);
            this.parent.RaiseOnUserMessage(this.parent, e);
            // Copies the handlers' answer back through the ref parameter. For example, if the
            // control passes 0 and a handler sets e.pnRet to 1, the control receives 1. With no
            // subscribers, pnRet gets whatever the event object holds after construction.
            pnRet = e.pnRet;
        }
        
        /// <summary>
        /// The control supplies no arguments, so a fresh empty EventArgs is created for each call.
        /// </summary>
        public virtual void MouseActivate()
        {
            this.parent.RaiseOnMouseActivate(this.parent, new System.EventArgs());
        }
        
        /// <summary>
        /// Type, subtype and text are copied in that order into the event object.
        /// </summary>
        public virtual void CustomMessage(RalbeRia.CustomMessageType iType, RalbeRia.CustomMessageSubtype iSubType, string sText)
        {
            this.parent.RaiseOnCustomMessage(this.parent, new _DMMBedsideEvents_CustomMessageEvent(iType, iSubType, sText));
        }
        
        /// <summary>
        /// Same argument shape as EventAdded, packed into _DMMBedsideEvents_EventLoadedEvent and
        /// raised through RaiseOnEventLoaded.
        /// </summary>
        public virtual void EventLoaded(string sText, double fPositionInSeconds, double fDurationInSeconds, RalbeRia.EventOrigin iOrigin, RalbeRia.EventType iType)
        {
            this.parent.RaiseOnEventLoaded(this.parent, new _DMMBedsideEvents_EventLoadedEvent(sText, fPositionInSeconds, fDurationInSeconds, iOrigin, iType));
        }
        
        /// <summary>
        /// Same shape again, raised through RaiseOnEventUnloaded. Like every callback here, it
        /// throws NullReferenceException if parent is null.
        /// </summary>
        public virtual void EventUnloaded(string sText, double fPositionInSeconds, double fDurationInSeconds, RalbeRia.EventOrigin iOrigin, RalbeRia.EventType iType)
        {
            this.parent.RaiseOnEventUnloaded(this.parent, new _DMMBedsideEvents_EventUnloadedEvent(sText, fPositionInSeconds, fDurationInSeconds, iOrigin, iType));
        }
    }
}
