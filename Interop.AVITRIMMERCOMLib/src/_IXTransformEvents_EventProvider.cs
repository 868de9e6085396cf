/*
 * Bridges .NET event subscriptions to a COM connection point. Each add method creates a sink
 * helper, registers it with Advise and stores the returned cookie alongside the one handler it
 * carries. Each remove method finds the helper holding an equal delegate, unregisters it with
 * Unadvise and drops it. Init creates the connection point and helper list on the first add, and
 * both are released and nulled when the last helper is removed, so a later add starts over through
 * Init. Every add and remove locks on the provider instance, and all four event kinds share one
 * list and one connection point.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;

namespace AVITRIMMERCOMLib
{
	internal sealed partial class _IXTransformEvents_EventProvider : _IXTransformEvents_Event , IDisposable
	{
		/// <summary>
		/// Set only by the constructor; Init queries it each time the connection point has to be
		/// fetched again.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Holds one sink helper per subscribed handler, in subscription order; it is null before
		/// the first add and again after the last helper is removed.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Also serves as the initialized flag: the add methods call Init whenever it is null.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
		
		/// <summary>
		/// Looks up the connection point for the event interface identified by the 16-byte table
		/// below and starts a fresh, empty helper list; it is called only from the add methods with
		/// the lock held.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tmp;
			Guid g;
			byte[] temp_byte = new byte[16];
			temp_byte[0] = 254;
			temp_byte[1] = 23;
			temp_byte[2] = 33;
			temp_byte[3] = 220;
			temp_byte[4] = 206;
			temp_byte[5] = 60;
			temp_byte[6] = 106;
			temp_byte[7] = 71;
			temp_byte[8] = 153;
			temp_byte[9] = 42;
			temp_byte[10] = 202;
			temp_byte[11] = 247;
			temp_byte[12] = 222;
			temp_byte[13] = 211;
			temp_byte[14] = 55;
			temp_byte[15] = 100;
			g = new Guid(temp_byte);
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
			m_ConnectionPoint = (IConnectionPoint) tmp;
			// Replacing the list is harmless because Init runs only while the connection point is
			// null, which happens only before the first add or after the list was emptied and
			// nulled.
			m_aEventSinkHelpers = new ArrayList();
			return;
		}
		
		public void add_OnStart(_IXTransformEvents_OnStartEventHandler handler)
		{
			_IXTransformEvents_SinkHelper helper1;
			int num2;
			bool flag1 = false;
			try
			{
				// flag1 becomes true only once the lock is actually taken, so the finally block
				// never releases a lock this call does not hold.
				Monitor.Enter(this, ref flag1);
				if (null == this.m_ConnectionPoint)
				{
					this.Init();
				}
				helper1 = new _IXTransformEvents_SinkHelper();
				num2 = 0;
				// The cookie returned here is what the matching remove method later passes to
				// Unadvise; the helper is added to the list only after Advise returns, so an
				// Advise that throws leaves the list unchanged.
				this.m_ConnectionPoint.Advise(helper1, out num2);
				helper1.m_dwCookie = num2;
				// Each helper carries only this one delegate, and its other event fields stay
				// unset, which is why the remove methods check for null before comparing.
				helper1.m_OnStartDelegate = handler;
				this.m_aEventSinkHelpers.Add(helper1);
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		public void remove_OnStart(_IXTransformEvents_OnStartEventHandler handler)
		{
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				// The list is null when nothing was added or after the last helper was removed,
				// and the call then does nothing.
				if (null != this.m_aEventSinkHelpers)
				{
					int num1 = this.m_aEventSinkHelpers.Count;
					int num2 = 0;
					// Scans from the front and stops at the first helper whose start delegate
					// equals handler, so a handler added twice needs two removals; a handler that
					// was never added changes nothing.
					if (0 < num1)
					{
						do
						{
							_IXTransformEvents_SinkHelper helper1 = (_IXTransformEvents_SinkHelper) this.m_aEventSinkHelpers[num2];
							if ((null != helper1.m_OnStartDelegate) && helper1.m_OnStartDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num2);
								this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
								// num1 is the count taken before RemoveAt, so this holds only when
								// the removed helper was the last one: with one helper num1 is 1,
								// the list is now empty, and releasing the connection point makes
								// the next add run Init again.
								if (1 >= num1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num2++;
						}
						while (num2 < num1);
					}
				}
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Follows the same steps as add_OnStart, but stores the handler in the stop slot.
		/// </summary>
		public void add_OnStop(_IXTransformEvents_OnStopEventHandler handler)
		{
			_IXTransformEvents_SinkHelper helper1;
			int num2;
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null == this.m_ConnectionPoint)
				{
					this.Init();
				}
				helper1 = new _IXTransformEvents_SinkHelper();
				num2 = 0;
				this.m_ConnectionPoint.Advise(helper1, out num2);
				helper1.m_dwCookie = num2;
				helper1.m_OnStopDelegate = handler;
				this.m_aEventSinkHelpers.Add(helper1);
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Mirrors remove_OnStart, matching on the stop delegate only.
		/// </summary>
		public void remove_OnStop(_IXTransformEvents_OnStopEventHandler handler)
		{
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null != this.m_aEventSinkHelpers)
				{
					int num1 = this.m_aEventSinkHelpers.Count;
					int num2 = 0;
					if (0 < num1)
					{
						do
						{
							_IXTransformEvents_SinkHelper helper1 = (_IXTransformEvents_SinkHelper) this.m_aEventSinkHelpers[num2];
							if ((null != helper1.m_OnStopDelegate) && helper1.m_OnStopDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num2);
								this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
								if (1 >= num1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num2++;
						}
						while (num2 < num1);
					}
				}
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Follows the same steps as add_OnStart, but stores the handler in the completion slot.
		/// </summary>
		public void add_OnComplete(_IXTransformEvents_OnCompleteEventHandler handler)
		{
			_IXTransformEvents_SinkHelper helper1;
			int num2;
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null == this.m_ConnectionPoint)
				{
					this.Init();
				}
				helper1 = new _IXTransformEvents_SinkHelper();
				num2 = 0;
				this.m_ConnectionPoint.Advise(helper1, out num2);
				helper1.m_dwCookie = num2;
				helper1.m_OnCompleteDelegate = handler;
				this.m_aEventSinkHelpers.Add(helper1);
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Mirrors remove_OnStart, matching on the completion delegate only.
		/// </summary>
		public void remove_OnComplete(_IXTransformEvents_OnCompleteEventHandler handler)
		{
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null != this.m_aEventSinkHelpers)
				{
					int num1 = this.m_aEventSinkHelpers.Count;
					int num2 = 0;
					if (0 < num1)
					{
						do
						{
							_IXTransformEvents_SinkHelper helper1 = (_IXTransformEvents_SinkHelper) this.m_aEventSinkHelpers[num2];
							if ((null != helper1.m_OnCompleteDelegate) && helper1.m_OnCompleteDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num2);
								this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
								if (1 >= num1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num2++;
						}
						while (num2 < num1);
					}
				}
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Follows the same steps as add_OnStart, but stores the handler in the error slot.
		/// </summary>
		public void add_OnError(_IXTransformEvents_OnErrorEventHandler handler)
		{
			_IXTransformEvents_SinkHelper helper1;
			int num2;
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null == this.m_ConnectionPoint)
				{
					this.Init();
				}
				helper1 = new _IXTransformEvents_SinkHelper();
				num2 = 0;
				this.m_ConnectionPoint.Advise(helper1, out num2);
				helper1.m_dwCookie = num2;
				helper1.m_OnErrorDelegate = handler;
				this.m_aEventSinkHelpers.Add(helper1);
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		/// <summary>
		/// Mirrors remove_OnStart, matching on the error delegate only.
		/// </summary>
		public void remove_OnError(_IXTransformEvents_OnErrorEventHandler handler)
		{
			bool flag1 = false;
			try
			{
				Monitor.Enter(this, ref flag1);
				if (null != this.m_aEventSinkHelpers)
				{
					int num1 = this.m_aEventSinkHelpers.Count;
					int num2 = 0;
					if (0 < num1)
					{
						do
						{
							_IXTransformEvents_SinkHelper helper1 = (_IXTransformEvents_SinkHelper) this.m_aEventSinkHelpers[num2];
							if ((null != helper1.m_OnErrorDelegate) && helper1.m_OnErrorDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num2);
								this.m_ConnectionPoint.Unadvise(helper1.m_dwCookie);
								if (1 >= num1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num2++;
						}
						while (num2 < num1);
					}
				}
			}
			finally
			{
				if (flag1)
				{
					Monitor.Exit(this);
				}
			}
			return;
		}
		 
		public _IXTransformEvents_EventProvider(object container)
		{
			// An object that does not implement IConnectionPointContainer fails this cast with
			// InvalidCastException, and no connection point is fetched until the first add.
			this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
			return;
		}
		 
		public void Dispose()
		{
			// Calls the inherited Object.Finalize on this instance through reflection, then
			// suppresses later finalization by the runtime.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
			return;
		}
	}
}
