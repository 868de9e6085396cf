// Second set of event arguments and delegates of the MMBedside host wrapper. The same names stand in
// AxMMBEDSIDELib.cs, in the shape the Lanrelor view uses; this copy is left out of the build.
namespace AxRalbeRia
{
    #region Delegates

    #region _DMMBedsideEvents_EEGPositionChangedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EEGPositionChangedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_EEGPositionChangedEventHandler(object sender, _DMMBedsideEvents_EEGPositionChangedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EEGPositionChangedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EEGPositionChangedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EEGPositionChangedEvent()
        {
            this.nSecondsSignature = System.Type.Missing;
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_EEGPositionChangedEvent(double nSeconds, ref object nSecondsSignature)
        {
            this.nSeconds = nSeconds;
            this.nSecondsSignature = nSecondsSignature;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual object nSecondsSignature { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerPositionChangedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler(object sender, _DMMBedsideEvents_MagicMarkerPositionChangedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerPositionChangedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_MagicMarkerPositionChangedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_MagicMarkerPositionChangedEvent()
        {
            this.nSecondsSignature = System.Type.Missing;
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_MagicMarkerPositionChangedEvent(double nSeconds, ref object nSecondsSignature)
        {
            this.nSeconds = nSeconds;
            this.nSecondsSignature = nSecondsSignature;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual object nSecondsSignature { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_EEGCaretChangedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EEGCaretChangedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_EEGCaretChangedEventHandler(object sender, _DMMBedsideEvents_EEGCaretChangedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EEGCaretChangedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EEGCaretChangedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EEGCaretChangedEvent()
        {
            this.nSecondsSignature = System.Type.Missing;
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_EEGCaretChangedEvent(double nSeconds, ref object nSecondsSignature)
        {
            this.nSeconds = nSeconds;
            this.nSecondsSignature = nSecondsSignature;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual object nSecondsSignature { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerCaretChangedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler(object sender, _DMMBedsideEvents_MagicMarkerCaretChangedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerCaretChangedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_MagicMarkerCaretChangedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_MagicMarkerCaretChangedEvent()
        {
            this.nSecondsSignature = System.Type.Missing;
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_MagicMarkerCaretChangedEvent(double nSeconds, ref object nSecondsSignature)
        {
            this.nSeconds = nSeconds;
            this.nSecondsSignature = nSecondsSignature;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual object nSecondsSignature { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_ProcessingChangedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_ProcessingChangedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_ProcessingChangedEventHandler(object sender, _DMMBedsideEvents_ProcessingChangedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_ProcessingChangedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_ProcessingChangedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_ProcessingChangedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_ProcessingChangedEvent(bool processingStarted)
        {
            this.processingStarted = processingStarted;
        }
        
        public virtual bool processingStarted { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_FileOpenedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_FileOpenedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_FileOpenedEventHandler(object sender, _DMMBedsideEvents_FileOpenedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_FileOpenedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_FileOpenedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_FileOpenedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_FileOpenedEvent(string fileName)
        {
            this.fileName = fileName;
        }
        
        public virtual string fileName { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_WantToExitEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_WantToExitEventHandler"/></param>
    public delegate void _DMMBedsideEvents_WantToExitEventHandler(object sender, _DMMBedsideEvents_WantToExitEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_WantToExitEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_WantToExitEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_WantToExitEvent()
        {
        }
        #region UnmergedMethods
        #endregion
    }
    #endregion
    
    #region _DMMBedsideEvents_EventAddedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EventAddedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_EventAddedEventHandler(object sender, _DMMBedsideEvents_EventAddedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EventAddedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EventAddedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EventAddedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_EventAddedEvent(double nSeconds, RalbeRia.EventType eventType)
        {
            this.nSeconds = nSeconds;
            this.eventType = eventType;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual RalbeRia.EventType eventType { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_EventRemovedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EventRemovedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_EventRemovedEventHandler(object sender, _DMMBedsideEvents_EventRemovedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EventRemovedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EventRemovedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EventRemovedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_EventRemovedEvent(double nSeconds, RalbeRia.EventType eventType)
        {
            this.nSeconds = nSeconds;
            this.eventType = eventType;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual RalbeRia.EventType eventType { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_MagicMarkerDblClickEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerDblClickEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_MagicMarkerDblClickEventHandler(object sender, _DMMBedsideEvents_MagicMarkerDblClickEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_MagicMarkerDblClickEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_MagicMarkerDblClickEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_MagicMarkerDblClickEvent()
        {
            this.nSecondsSignature = System.Type.Missing;
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_MagicMarkerDblClickEvent(double nSeconds, ref object nSecondsSignature)
        {
            this.nSeconds = nSeconds;
            this.nSecondsSignature = nSecondsSignature;
        }
        
        public virtual double nSeconds { get; set; }
        
        public virtual object nSecondsSignature { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_ExecErrorEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_ExecErrorEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_ExecErrorEventHandler(object sender, _DMMBedsideEvents_ExecErrorEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_ExecErrorEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_ExecErrorEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_ExecErrorEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_ExecErrorEvent(ref string error)
        {
            this.error = error;
        }
        
        public virtual string error { get; set; }
    }
    #endregion
    
    #region _DMMBedsideEvents_UserMessageEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_UserMessageEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_UserMessageEventHandler(object sender, _DMMBedsideEvents_UserMessageEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_UserMessageEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_UserMessageEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_UserMessageEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_UserMessageEvent(ref string message)
        {
            this.message = message;
        }
        
        public virtual string message { get; set; }
    }
    #endregion

    #region _DMMBedsideEvents_CustomMessageEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_CustomMessageEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_CustomMessageEventHandler(object sender, _DMMBedsideEvents_CustomMessageEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_CustomMessageEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_CustomMessageEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_CustomMessageEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_CustomMessageEvent(ref string message)
        {
            this.message = message;
        }
        
        public virtual string message { get; set; }
    }
    #endregion

    #region _DMMBedsideEvents_EventLoadedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EventLoadedEventHandler"/></param>
    public delegate void _DMMBedsideEvents_EventLoadedEventHandler(object sender, _DMMBedsideEvents_EventLoadedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EventLoadedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EventLoadedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EventLoadedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
    }
    #endregion
    
    #region _DMMBedsideEvents_EventUnloadedEventHandler
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event arguments for the event of type <see cref="_DMMBedsideEvents_EventUnloadedEventHandler"/></param>
    [System.CLSCompliantAttribute(false)]
    public delegate void _DMMBedsideEvents_EventUnloadedEventHandler(object sender, _DMMBedsideEvents_EventUnloadedEvent e);
    
    /// <summary>
    ///Event arguments for the event of type <see cref="_DMMBedsideEvents_EventUnloadedEventHandler"/>. 
    ///</summary>
    public class _DMMBedsideEvents_EventUnloadedEvent : System.EventArgs
    {
        internal _DMMBedsideEvents_EventUnloadedEvent()
        {
        }
        #region UnmergedMethods
        #endregion
        
        public _DMMBedsideEvents_EventUnloadedEvent(string outFileName, ref int errorCode)
        {
            this.outFileName = outFileName;
            this.errorCode = errorCode;
        }
        
        public virtual string outFileName { get; set; }
        
        public virtual int errorCode { get; set; }
    }
    #endregion
    #endregion
}
