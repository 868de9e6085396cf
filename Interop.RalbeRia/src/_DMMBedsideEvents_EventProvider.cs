/*
 * Turns .NET event subscriptions into COM connection-point advisories on the server object given
 * to the constructor. Every add accessor first makes sure the shared connection point has been
 * found, through Init. It then advises a new _DMMBedsideEvents_SinkHelper that carries only the
 * new delegate, and records that helper and its cookie in one list shared by all sixteen events.
 * Every remove accessor finds the first helper holding an equal delegate for its own event, drops
 * it and unadvises its cookie. If that helper was the last of any kind, it releases the connection
 * point, so the next add starts from scratch. All of this runs under a lock on the provider
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace RalbeRia
{
    internal sealed partial class _DMMBedsideEvents_EventProvider
        : RalbeRia._DMMBedsideEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and only read afterwards: the server object viewed as a
        /// connection-point container, asked by Init for the connection point each time one must be
        /// found again.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one _DMMBedsideEvents_SinkHelper per successful add, across all events, in
        /// subscription order. It is created together with m_ConnectionPoint and cleared together
        /// with it, so the two are either both set or both null.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The single connection point for the event interface, shared by every event of this
        /// provider; null means no subscription is live and the next add must call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Each add opens its own advisory connection, so a handler here and another on FileOpened
        /// hold two separate cookies on the same connection point.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EEGPositionChangedEventHandler EEGPositionChanged
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                // Locking the provider instance serializes every add and remove, so two first
                // subscriptions cannot both run Init and the shared list is never changed while
                // another thread scans it.
                lock (this)
                {
                    // The constructor never touches the connection point, so a provider with no
                    // subscribers makes no calls to the server; the same check rebuilds everything
                    // after the last remove has released it.
                    if (m_ConnectionPoint == null)
                        Init();
                    // A new helper per subscription, not one shared sink, so each handler gets its
                    // own cookie and can be unadvised alone without disturbing the others.
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // The ComTypes Advise reports failure by throwing, which leaves the accessor
                    // before the helper is stored, so the list only holds helpers the server
                    // accepted.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    // The cookie identifies this one connection to the server; remove must hand
                    // the same value back to Unadvise, so it is kept on the helper.
                    eventSinkHelper.m_dwCookie = Cookie;
                    // This accessor sets only the EEGPositionChanged field of the helper; remove
                    // tells helpers of different events apart by which field is non-null.
                    eventSinkHelper.m_EEGPositionChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            // A handler that was never added, or was already removed, matches nothing here and the
            // accessor returns without any effect.
            remove
            {
                lock (this)
                {
                    // Null before the first add and after the last remove; in both cases there is
                    // nothing to unadvise.
                    if (m_aEventSinkHelpers != null)
                    {
                        // count is taken once before the loop; this works because the loop breaks
                        // right after its only RemoveAt, so the shortened list is never indexed
                        // with the old bound.
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Delegate Equals compares target object and method, so a new delegate
                            // built from the same instance method matches the stored one: adding
                            // obj.OnPos and later removing obj.OnPos finds this helper.
                            if (eventSinkHelper.m_EEGPositionChangedDelegate != null &&
                                eventSinkHelper.m_EEGPositionChangedDelegate.Equals(value))
                            {
                                // Only the first match is removed; adding the same handler twice
                                // makes two helpers and two cookies, and two removes are needed
                                // before the server stops calling it.
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Hands back the cookie saved at add time, ending only this
                                // helper's connection; helpers of other subscriptions stay
                                // advised.
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // count is the size before RemoveAt, so 1 means the list is now
                                // empty across all events, not just this one. With one
                                // EEGPositionChanged and one FileOpened handler, count is 2 here
                                // and the connection point stays; removing the FileOpened one
                                // afterwards sees 1 and releases it.
                                if (count == 1)
                                {
                                    // Drops the runtime callable wrapper's reference now rather
                                    // than at garbage collection; a released wrapper cannot be
                                    // called again, which is why the field is nulled straight
                                    // after.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Clearing the list as well returns the provider to its
                                    // constructed state, so the next add runs Init and builds both
                                    // afresh.
                                    m_aEventSinkHelpers = null;
                                }
                                // Leaving at once keeps index and count from being used on the
                                // shrunken list and limits each remove to a single helper.
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same add and remove scheme as EEGPositionChanged, keyed on
        /// m_MagicMarkerPositionChangedDelegate instead.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_MagicMarkerPositionChangedEventHandler MagicMarkerPositionChanged
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // Helpers of all events share one list, so this helper may sit next to
                    // EEGPositionChanged helpers; each remove loop passes over helpers whose field
                    // for its own event is null.
                    eventSinkHelper.m_MagicMarkerPositionChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // The null test comes first so a helper belonging to another event is
                            // skipped without calling Equals on a null field, which would throw
                            // NullReferenceException.
                            if (eventSinkHelper.m_MagicMarkerPositionChangedDelegate != null &&
                                eventSinkHelper.m_MagicMarkerPositionChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_EEGCaretChangedDelegate; every other step matches the accessors above.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EEGCaretChangedEventHandler EEGCaretChanged
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    // The zero is never read: Advise assigns Cookie through its out parameter
                    // before the helper receives it.
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_EEGCaretChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_EEGCaretChangedDelegate != null &&
                                eventSinkHelper.m_EEGCaretChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // m_ConnectionPoint cannot be null at this point, since it and the
                                // list are set and cleared together and the list was just found
                                // non-null.
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_MagicMarkerCaretChangedDelegate; subscribing here alone is enough to make the
        /// provider find the connection point and advise a sink.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_MagicMarkerCaretChangedEventHandler MagicMarkerCaretChanged
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    // After a full unsubscribe the old wrapper was released and nulled, so this
                    // finds the connection point anew through the container instead of reusing a
                    // released one.
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_MagicMarkerCaretChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Removing a null handler matches nothing: Equals is reached only for
                            // a non-null stored delegate, and Equals(null) returns false.
                            if (eventSinkHelper.m_MagicMarkerCaretChangedDelegate != null &&
                                eventSinkHelper.m_MagicMarkerCaretChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_ProcessingChangedDelegate; the server calls the helper, not the provider.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_ProcessingChangedEventHandler ProcessingChanged
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // The object passed to Advise is the helper, and it is the helper that the
                    // server calls back through the connection point.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_ProcessingChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_ProcessingChangedDelegate != null &&
                                eventSinkHelper.m_ProcessingChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // With three live helpers of any events, removing one sees count
                                // 3, so the connection point stays held for the remaining two.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_FileOpenedDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_FileOpenedEventHandler FileOpened
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // Advise and the list Add happen under one lock, so a remove on another thread
                    // waits until the helper is both advised and recorded.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_FileOpenedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_FileOpenedDelegate != null &&
                                eventSinkHelper.m_FileOpenedDelegate.Equals(value))
                            {
                                // RemoveAt keeps the order of the remaining helpers, so later
                                // removes still find the earliest matching subscription first.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_WantToExitDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_WantToExitEventHandler WantToExit
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // The helper keeps only this delegate; the server's calls for other events
                    // reach it as well, but those fields were never set by this accessor.
                    eventSinkHelper.m_WantToExitDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_WantToExitDelegate != null &&
                                eventSinkHelper.m_WantToExitDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // This ends only the WantToExit subscription's connection;
                                // handlers of other events keep their cookies and stay connected.
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_EventAddedDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EventAddedEventHandler EventAdded
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // Every add costs one Advise call, so n handlers in total mean n cookies on
                    // the server: two handlers here and one on EventRemoved give three cookies and
                    // a list count of 3.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_EventAddedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_EventAddedDelegate != null &&
                                eventSinkHelper.m_EventAddedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // Because count covers all events, releasing here requires that no
                                // handler of any event is still subscribed.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_EventRemovedDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EventRemovedEventHandler EventRemoved
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // ArrayList stores plain objects; only helpers are ever added, which is what
                    // lets the remove loops cast each entry back without checks.
                    eventSinkHelper.m_EventRemovedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_EventRemovedDelegate != null &&
                                eventSinkHelper.m_EventRemovedDelegate.Equals(value))
                            {
                                // Removal scans the whole shared list, so its cost grows with the
                                // total number of subscriptions across all events, not just this
                                // one.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_MagicMarkerDblClickDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_MagicMarkerDblClickEventHandler MagicMarkerDblClick
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    // Init runs inside the lock and calls the server, so a slow
                    // FindConnectionPoint holds up every other add and remove on this provider
                    // until it returns.
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_MagicMarkerDblClickDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Equality is checked only against this event's field, so a handler
                            // subscribed to another event is never removed through this accessor.
                            if (eventSinkHelper.m_MagicMarkerDblClickDelegate != null &&
                                eventSinkHelper.m_MagicMarkerDblClickDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_ExecErrorDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_ExecErrorEventHandler ExecError
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // The cookie's value is chosen by the server; this code only stores it and
                    // returns it unchanged to Unadvise.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_ExecErrorDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_ExecErrorDelegate != null &&
                                eventSinkHelper.m_ExecErrorDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // When the list held one helper, the match must have been at index
                                // 0, and the list is empty once it has been removed.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_UserMessageDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_UserMessageEventHandler UserMessage
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // A combined delegate such as a + b is stored as one value here, and only a
                    // delegate with the same invocation list will match it on remove.
                    eventSinkHelper.m_UserMessageDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // For a single handler, matching compares target and method, so an
                            // anonymous method stored in a variable can be removed only by passing
                            // that same variable.
                            if (eventSinkHelper.m_UserMessageDelegate != null &&
                                eventSinkHelper.m_UserMessageDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_MouseActivateDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_MouseActivateEventHandler MouseActivate
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    // If Init threw before this point, neither field was set, and the next add
                    // tries Init again from the start.
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    eventSinkHelper.m_MouseActivateDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_MouseActivateDelegate != null &&
                                eventSinkHelper.m_MouseActivateDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // Releasing happens only here in the remove accessors; while any
                                // handler of any event remains, the wrapper stays referenced.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_CustomMessageDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_CustomMessageEventHandler CustomMessage
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // Setting the delegate after Advise but inside the same lock means no remove
                    // can observe the helper before its delegate and cookie are both stored.
                    eventSinkHelper.m_CustomMessageDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_CustomMessageDelegate != null &&
                                eventSinkHelper.m_CustomMessageDelegate.Equals(value))
                            {
                                // Unadvise is called on the connection point still in the field,
                                // the same one the helper was advised on, because the field
                                // changes only when the list becomes empty.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_EventLoadedDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EventLoadedEventHandler EventLoaded
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // Each add, whatever the event, appends to the end of the same list, so list
                    // order is the order of subscription across all sixteen events.
                    eventSinkHelper.m_EventLoadedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_EventLoadedDelegate != null &&
                                eventSinkHelper.m_EventLoadedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // After this release a later add on any event rebuilds the
                                // connection point and the list, so the provider can be subscribed
                                // again after being emptied.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keyed on m_EventUnloadedDelegate, following the same scheme.
        /// </summary>
        public event RalbeRia._DMMBedsideEvents_EventUnloadedEventHandler EventUnloaded
        {
            add
            {
                _DMMBedsideEvents_SinkHelper eventSinkHelper;
                int Cookie;
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    eventSinkHelper = new _DMMBedsideEvents_SinkHelper();
                    Cookie = 0;
                    m_ConnectionPoint.Advise(eventSinkHelper, out Cookie);
                    eventSinkHelper.m_dwCookie = Cookie;
                    // From this point the helper is owned by the list until a matching remove
                    // takes it out and unadvises its cookie.
                    eventSinkHelper.m_EventUnloadedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSinkHelper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DMMBedsideEvents_SinkHelper eventSinkHelper;
                            eventSinkHelper = (_DMMBedsideEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSinkHelper.m_EventUnloadedDelegate != null &&
                                eventSinkHelper.m_EventUnloadedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                                // Reaching the release needs the last remaining helper to be this
                                // one; any earlier helper still present keeps count above 1.
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called only under the lock from an add accessor when m_ConnectionPoint is null; it sets
        /// the connection point and the list together.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint;
            // The GUID is the identifier of the outgoing event interface; FindConnectionPoint uses
            // it to choose which of the server's connection points to return.
            Guid _MMBedsideEvents_GUID = new Guid("{926DE931-AFBE-49DA-A0F4-80600EFC8A12}");
            // The ComTypes signature reports failure, such as the server having no connection
            // point for this interface, by throwing; both fields then stay null.
            m_ConnectionPointContainer.FindConnectionPoint(ref
                _MMBedsideEvents_GUID, out connectionPoint);
            m_ConnectionPoint = (IConnectionPoint)connectionPoint;
            // The list is made here alongside the connection point, so it exists exactly while a
            // connection point is held.
            m_aEventSinkHelpers = new ArrayList();
        }
        /// <summary>
        /// Stores only the container; no call reaches the server until the first add. The cast
        /// throws InvalidCastException when the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _DMMBedsideEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }
        public void Dispose()
        {
            Finalize();
            // With the cleanup already run, SuppressFinalize keeps the runtime from running this
            // object's finalizer again later.
            GC.SuppressFinalize(this);
        }
    }
}
