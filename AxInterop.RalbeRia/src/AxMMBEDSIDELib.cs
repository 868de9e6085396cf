/*
 * Defines one plain data-holder class per bedside event, plus a matching delegate type that takes
 * an object sender and that holder. Each holder's constructor copies its arguments into public
 * fields of the same names with no checks, so null strings and any numeric or enum value pass
 * through unchanged. A raiser builds a holder and invokes the matching delegate, and handlers
 * read, and can overwrite, the public fields. None of these types raises events or keeps shared
 * state; that is left to whatever code invokes the delegates.
 */
using System.Windows.Forms;
using RalbeRia;

namespace AxRalbeRia
{
    /// <summary>
    /// Carries one position in seconds. The constructor stores it unchanged, so negative values,
    /// NaN or infinity are kept as given.
    /// </summary>
    public class _DMMBedsideEvents_EEGPositionChangedEvent
    {
      public double fPositionInSeconds;

      public _DMMBedsideEvents_EEGPositionChangedEvent(
        double fPositionInSeconds)
      {
        this.fPositionInSeconds = fPositionInSeconds;
      }
    }
    
    /// <summary>
    /// Same shape as the EEG position holder but a separate type, so a handler for one cannot
    /// receive the other without copying fPositionInSeconds across.
    /// </summary>
    public class _DMMBedsideEvents_MagicMarkerPositionChangedEvent
    {
      public double fPositionInSeconds;

      public _DMMBedsideEvents_MagicMarkerPositionChangedEvent(
        double fPositionInSeconds)
      {
        this.fPositionInSeconds = fPositionInSeconds;
      }
    }
    
    /// <summary>
    /// Caret holders mirror the position holders field for field, yet stay distinct types from them
    /// and from each other.
    /// </summary>
    public class _DMMBedsideEvents_EEGCaretChangedEvent
    {
      public double fPositionInSeconds;

      public _DMMBedsideEvents_EEGCaretChangedEvent(
        double fPositionInSeconds)
      {
        this.fPositionInSeconds = fPositionInSeconds;
      }
    }
    
    public class _DMMBedsideEvents_MagicMarkerCaretChangedEvent
    {
      public double fPositionInSeconds;

      public _DMMBedsideEvents_MagicMarkerCaretChangedEvent(
        double fPositionInSeconds)
      {
        this.fPositionInSeconds = fPositionInSeconds;
      }
    }
    
    public class _DMMBedsideEvents_ProcessingChangedEvent
    {
      /// <summary>
      /// An enum field accepts any value of its underlying integer type, including values with no
      /// named member, so a handler that switches on nStatus needs a default branch.
      /// </summary>
      public ProcessorStatus nStatus;

      public _DMMBedsideEvents_ProcessingChangedEvent(
        ProcessorStatus nStatus)
      {
        this.nStatus = nStatus;
      }
    }
    
    public class _DMMBedsideEvents_FileOpenedEvent
    {
      /// <summary>
      /// Stores the reference passed in, which may be null or empty. No path checks happen here.
      /// </summary>
      public string sFileName;

      public _DMMBedsideEvents_FileOpenedEvent(
        string sFileName)
      {
        this.sFileName = sFileName;
      }
    }
    
    public class _DMMBedsideEvents_WantToExitEvent
    {
      /// <summary>
      /// Stored as a 16-bit integer, so a caller holding an int must cast it explicitly before
      /// calling the constructor.
      /// </summary>
      public short iReason;

      public _DMMBedsideEvents_WantToExitEvent(
        short iReason)
      {
        this.iReason = iReason;
      }
    }
    
    /// <summary>
    /// The added, removed, loaded and unloaded holders have the same five fields in the same order
    /// but are unrelated types, so code moving data between them must copy each field.
    /// </summary>
    public class _DMMBedsideEvents_EventAddedEvent
    {
      public string sText;
      public double fPositionInSeconds;
      /// <summary>
      /// Stored independently of the position, with no check that it is non-negative or finite.
      /// </summary>
      public double fDurationInSeconds;
      public EventOrigin iOrigin;
      public EventType iType;

      public _DMMBedsideEvents_EventAddedEvent(
        string sText,
        double fPositionInSeconds,
        double fDurationInSeconds,
        EventOrigin iOrigin,
        EventType iType)
      {
        this.sText = sText;
        this.fPositionInSeconds = fPositionInSeconds;
        this.fDurationInSeconds = fDurationInSeconds;
        this.iOrigin = iOrigin;
        this.iType = iType;
      }
    }
    
    /// <summary>
    /// Identical layout to the added holder; only the type, and so the delegate it can be passed
    /// to, differs.
    /// </summary>
    public class _DMMBedsideEvents_EventRemovedEvent
    {
      public string sText;
      public double fPositionInSeconds;
      public double fDurationInSeconds;
      public EventOrigin iOrigin;
      public EventType iType;

      public _DMMBedsideEvents_EventRemovedEvent(
        string sText,
        double fPositionInSeconds,
        double fDurationInSeconds,
        EventOrigin iOrigin,
        EventType iType)
      {
        this.sText = sText;
        this.fPositionInSeconds = fPositionInSeconds;
        this.fDurationInSeconds = fDurationInSeconds;
        this.iOrigin = iOrigin;
        this.iType = iType;
      }
    }
    
    public class _DMMBedsideEvents_MagicMarkerDblClickEvent
    {
      /// <summary>
      /// Kept as a plain int; the holder does not decode or validate the value.
      /// </summary>
      public int nKeys;
      public double fTime;

      public _DMMBedsideEvents_MagicMarkerDblClickEvent(
        int nKeys,
        double fTime)
      {
        this.nKeys = nKeys;
        this.fTime = fTime;
      }
    }
    
    public class _DMMBedsideEvents_ExecErrorEvent
    {
      public ExecErrorCode nCode;
      /// <summary>
      /// Holds the reference passed in, not a copy, so a handler that changes the referenced object
      /// changes it for everyone holding that reference. A value type passed here arrives boxed.
      /// </summary>
      public object pInfo;

      public _DMMBedsideEvents_ExecErrorEvent(
        ExecErrorCode nCode,
        object pInfo)
      {
        this.nCode = nCode;
        this.pInfo = pInfo;
      }
    }
    
    public class _DMMBedsideEvents_UserMessageEvent
    {
      public string sText;
      public int nType;
      /// <summary>
      /// An int field, so assigning it changes only this holder. Any code that wants the value
      /// handlers wrote must read it back from the same instance after the handlers run.
      /// </summary>
      public int pnRet;

      public _DMMBedsideEvents_UserMessageEvent(
        string sText,
        int nType,
        int pnRet)
      {
        this.sText = sText;
        this.nType = nType;
        this.pnRet = pnRet;
      }
    }
    
    public class _DMMBedsideEvents_CustomMessageEvent
    {
      /// <summary>
      /// Two enum fields stored side by side; nothing here checks that the subtype belongs to the
      /// type.
      /// </summary>
      public CustomMessageType iType;
      public CustomMessageSubtype iSubType;
      public string sText;

      public _DMMBedsideEvents_CustomMessageEvent(
        CustomMessageType iType,
        CustomMessageSubtype iSubType,
        string sText)
      {
        this.iType = iType;
        this.iSubType = iSubType;
        this.sText = sText;
      }
    }
    
    /// <summary>
    /// Loaded and unloaded holders repeat the five-field layout of the added and removed holders.
    /// </summary>
    public class _DMMBedsideEvents_EventLoadedEvent
    {
      public string sText;
      public double fPositionInSeconds;
      public double fDurationInSeconds;
      public EventOrigin iOrigin;
      public EventType iType;

      public _DMMBedsideEvents_EventLoadedEvent(
        string sText,
        double fPositionInSeconds,
        double fDurationInSeconds,
        EventOrigin iOrigin,
        EventType iType)
      {
        this.sText = sText;
        this.fPositionInSeconds = fPositionInSeconds;
        this.fDurationInSeconds = fDurationInSeconds;
        this.iOrigin = iOrigin;
        this.iType = iType;
      }
    }
    
    public class _DMMBedsideEvents_EventUnloadedEvent
    {
      public string sText;
      public double fPositionInSeconds;
      public double fDurationInSeconds;
      public EventOrigin iOrigin;
      public EventType iType;

      public _DMMBedsideEvents_EventUnloadedEvent(
        string sText,
        double fPositionInSeconds,
        double fDurationInSeconds,
        EventOrigin iOrigin,
        EventType iType)
      {
        this.sText = sText;
        this.fPositionInSeconds = fPositionInSeconds;
        this.fDurationInSeconds = fDurationInSeconds;
        this.iOrigin = iOrigin;
        this.iType = iType;
      }
    }
    
    /// <summary>
    /// Each delegate takes the raising object as sender plus one holder instance. Because a holder
    /// is a class, every handler in one multicast invocation sees the same instance, including
    /// field writes made by earlier handlers.
    /// </summary>
    public delegate void _DMMBedsideEvents_CustomMessageEventHandler(
      object sender, 
      _DMMBedsideEvents_CustomMessageEvent e);
    
    public delegate void _DMMBedsideEvents_EEGCaretChangedEventHandler(
      object sender, 
      _DMMBedsideEvents_EEGCaretChangedEvent e);
    
    public delegate void _DMMBedsideEvents_EEGPositionChangedEventHandler(
      object sender, 
      _DMMBedsideEvents_EEGPositionChangedEvent e);
    
    public delegate void _DMMBedsideEvents_EventAddedEventHandler(
      object sender, 
      _DMMBedsideEvents_EventAddedEvent e);
    
    public delegate void _DMMBedsideEvents_EventLoadedEventHandler(
      object sender, 
      _DMMBedsideEvents_EventLoadedEvent e);
    
    public delegate void _DMMBedsideEvents_EventRemovedEventHandler(
      object sender, 
      _DMMBedsideEvents_EventRemovedEvent e);
    
    public delegate void _DMMBedsideEvents_EventUnloadedEventHandler(
      object sender, 
      _DMMBedsideEvents_EventUnloadedEvent e);
    
    /// <summary>
    /// Handlers of this type receive the error code and the shared pInfo reference together, so a
    /// handler should not assume pInfo is non-null.
    /// </summary>
    public delegate void _DMMBedsideEvents_ExecErrorEventHandler(
      object sender, 
      _DMMBedsideEvents_ExecErrorEvent e);
    
    public delegate void _DMMBedsideEvents_FileOpenedEventHandler(
      object sender, 
      _DMMBedsideEvents_FileOpenedEvent e);
    
    public delegate void _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler(
      object sender, 
      _DMMBedsideEvents_MagicMarkerCaretChangedEvent e);
    
    public delegate void _DMMBedsideEvents_MagicMarkerDblClickEventHandler(
      object sender, 
      _DMMBedsideEvents_MagicMarkerDblClickEvent e);
    
    public delegate void _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler(
      object sender, 
      _DMMBedsideEvents_MagicMarkerPositionChangedEvent e);
    
    public delegate void _DMMBedsideEvents_ProcessingChangedEventHandler(
      object sender, 
      _DMMBedsideEvents_ProcessingChangedEvent e);
    
    public delegate void _DMMBedsideEvents_UserMessageEventHandler(
      object sender, 
      _DMMBedsideEvents_UserMessageEvent e);
    
    /// <summary>
    /// Last handler type here; its holder carries only the short reason value.
    /// </summary>
    public delegate void _DMMBedsideEvents_WantToExitEventHandler(
      object sender, 
      _DMMBedsideEvents_WantToExitEvent e);
}
