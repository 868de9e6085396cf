#pragma warning disable 1591

namespace RalbeRia
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    /// <summary>
    /// <para>EDSii monitor screen events.</para>
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DMMBedsideEvents_SinkHelper : _DMMBedsideEvents
    {
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EEGPositionChanged.</para>
        /// </summary>
        public _DMMBedsideEvents_EEGPositionChangedEventHandler m_EEGPositionChangedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event MagicMarkerPositionChanged.</para>
        /// </summary>
        public _DMMBedsideEvents_MagicMarkerPositionChangedEventHandler m_MagicMarkerPositionChangedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EEGCaretChanged.</para>
        /// </summary>
        public _DMMBedsideEvents_EEGCaretChangedEventHandler m_EEGCaretChangedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event MagicMarkerCaretChanged.</para>
        /// </summary>
        public _DMMBedsideEvents_MagicMarkerCaretChangedEventHandler m_MagicMarkerCaretChangedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event ProcessingChanged.</para>
        /// </summary>
        public _DMMBedsideEvents_ProcessingChangedEventHandler m_ProcessingChangedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event FileOpened.</para>
        /// </summary>
        public _DMMBedsideEvents_FileOpenedEventHandler m_FileOpenedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event WantToExit.</para>
        /// </summary>
        public _DMMBedsideEvents_WantToExitEventHandler m_WantToExitDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EventAdded.</para>
        /// </summary>
        public _DMMBedsideEvents_EventAddedEventHandler m_EventAddedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EventRemoved.</para>
        /// </summary>
        public _DMMBedsideEvents_EventRemovedEventHandler m_EventRemovedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event MagicMarkerDblClick.</para>
        /// </summary>
        public _DMMBedsideEvents_MagicMarkerDblClickEventHandler m_MagicMarkerDblClickDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event ExecError.</para>
        /// </summary>
        public _DMMBedsideEvents_ExecErrorEventHandler m_ExecErrorDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event UserMessage.</para>
        /// </summary>
        public _DMMBedsideEvents_UserMessageEventHandler m_UserMessageDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event MouseActivate.</para>
        /// </summary>
        public _DMMBedsideEvents_MouseActivateEventHandler m_MouseActivateDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event CustomMessage.</para>
        /// </summary>
        public _DMMBedsideEvents_CustomMessageEventHandler m_CustomMessageDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EventLoaded.</para>
        /// </summary>
        public _DMMBedsideEvents_EventLoadedEventHandler m_EventLoadedDelegate;
        
        /// <summary>
        /// <para>Delegate for DMMBedside event EventUnloaded.</para>
        /// </summary>
        public _DMMBedsideEvents_EventUnloadedEventHandler m_EventUnloadedDelegate;
        
        /// <summary>
        /// <para>Event cookie for COM event wiring.</para>
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// <para>EEGPositionChanged event.</para>
        /// </summary>
        public void EEGPositionChanged(double a)
        {
            if ((this.m_EEGPositionChangedDelegate != null))
            {
                this.m_EEGPositionChangedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>MagicMarkerPositionChanged event.</para>
        /// </summary>
        public void MagicMarkerPositionChanged(double a)
        {
            if ((this.m_MagicMarkerPositionChangedDelegate != null))
            {
                this.m_MagicMarkerPositionChangedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>EEGCaretChanged event.</para>
        /// </summary>
        public void EEGCaretChanged(double a)
        {
            if ((this.m_EEGCaretChangedDelegate != null))
            {
                this.m_EEGCaretChangedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>MagicMarkerCaretChanged event.</para>
        /// </summary>
        public void MagicMarkerCaretChanged(double a)
        {
            if ((this.m_MagicMarkerCaretChangedDelegate != null))
            {
                this.m_MagicMarkerCaretChangedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>ProcessingChanged event.</para>
        /// </summary>
        public void ProcessingChanged(ProcessorStatus a)
        {
            if ((this.m_ProcessingChangedDelegate != null))
            {
                this.m_ProcessingChangedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>FileOpened event.</para>
        /// </summary>
        public void FileOpened(string a)
        {
            if ((this.m_FileOpenedDelegate != null))
            {
                this.m_FileOpenedDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>WantToExit event.</para>
        /// </summary>
        public void WantToExit(short a)
        {
            if ((this.m_WantToExitDelegate != null))
            {
                this.m_WantToExitDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// <para>EventAdded event.</para>
        /// </summary>
        public void EventAdded(string a, double b, double c, EventOrigin d, EventType e)
        {
            if ((this.m_EventAddedDelegate != null))
            {
                this.m_EventAddedDelegate(a, b, c, d, e);
                return;
            }
        }
        
        /// <summary>
        /// <para>EventRemoved event.</para>
        /// </summary>
        public void EventRemoved(string a, double b, double c, EventOrigin d, EventType e)
        {
            if ((this.m_EventRemovedDelegate != null))
            {
                this.m_EventRemovedDelegate(a, b, c, d, e);
                return;
            }
        }
        
        /// <summary>
        /// <para>MagicMarkerDblClick event.</para>
        /// </summary>
        public void MagicMarkerDblClick(int a, double b)
        {
            if ((this.m_MagicMarkerDblClickDelegate != null))
            {
                this.m_MagicMarkerDblClickDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// <para>ExecError event.</para>
        /// </summary>
        public void ExecError(ExecErrorCode a, object b)
        {
            if ((this.m_ExecErrorDelegate != null))
            {
                this.m_ExecErrorDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// <para>UserMessage event.</para>
        /// </summary>
        public void UserMessage(string a, int b, ref int c)
        {
            if ((this.m_UserMessageDelegate != null))
            {
                this.m_UserMessageDelegate(a, b, ref c);
                return;
            }
        }
        
        /// <summary>
        /// <para>MouseActivate event.</para>
        /// </summary>
        public void MouseActivate()
        {
            if ((this.m_MouseActivateDelegate != null))
            {
                this.m_MouseActivateDelegate();
                return;
            }
        }
        
        /// <summary>
        /// <para>CustomMessage event.</para>
        /// </summary>
        public void CustomMessage(CustomMessageType a, CustomMessageSubtype b, string c)
        {
            if ((this.m_CustomMessageDelegate != null))
            {
                this.m_CustomMessageDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// <para>EventLoaded event.</para>
        /// </summary>
        public void EventLoaded(string a, double b, double c, EventOrigin d, EventType e)
        {
            if ((this.m_EventLoadedDelegate != null))
            {
                this.m_EventLoadedDelegate(a, b, c, d, e);
                return;
            }
        }
        
        /// <summary>
        /// <para>EventUnloaded event.</para>
        /// </summary>
        public void EventUnloaded(string a, double b, double c, EventOrigin d, EventType e)
        {
            if ((this.m_EventUnloadedDelegate != null))
            {
                this.m_EventUnloadedDelegate(a, b, c, d, e);
                return;
            }
        }
        
        internal _DMMBedsideEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_EEGPositionChangedDelegate = null;
            this.m_MagicMarkerPositionChangedDelegate = null;
            this.m_EEGCaretChangedDelegate = null;
            this.m_MagicMarkerCaretChangedDelegate = null;
            this.m_ProcessingChangedDelegate = null;
            this.m_FileOpenedDelegate = null;
            this.m_WantToExitDelegate = null;
            this.m_EventAddedDelegate = null;
            this.m_EventRemovedDelegate = null;
            this.m_MagicMarkerDblClickDelegate = null;
            this.m_ExecErrorDelegate = null;
            this.m_UserMessageDelegate = null;
            this.m_MouseActivateDelegate = null;
            this.m_CustomMessageDelegate = null;
            this.m_EventLoadedDelegate = null;
            this.m_EventUnloadedDelegate = null;
        }
    }
}
#pragma warning restore 1591
