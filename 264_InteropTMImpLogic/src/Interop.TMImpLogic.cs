/*
 * Bridges .NET event subscriptions to a COM connection point. Each add_ method looks up the
 * connection point on a weakly held container when none is held yet, advises a new sink helper
 * that carries that one handler, and records the sink together with its cookie. Each remove_
 * method looks for the first recorded sink whose field for that event equals the handler,
 * unadvises its cookie, and releases the connection point once the last sink is gone, so the next
 * add starts over through Init. Every add and remove method locks on the provider instance, so the
 * sink list and the connection point reference change under one lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Threading;
#pragma warning disable CS0109
#pragma warning disable CS1591

namespace Interop.TMImpLogic
{
	internal sealed partial class _IImpLogicEvents_EventProvider : _IImpLogicEvents_Event, IDisposable
	{
		/// <summary>
		/// Called only from the add methods, with the lock held, when m_ConnectionPoint is null. It
		/// resolves the connection point for the event interface and starts an empty sink list. The
		/// container behind the weak reference must still be alive, because its Target is cast and
		/// used directly.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			// The interface id is built from a fixed 16-byte table, and FindConnectionPoint uses
			// it to choose the event source. Changing any byte selects a different outgoing
			// interface.
			Guid riid = new Guid(new byte[]
			{
				144,
				83,
				124,
				214,
				249,
				byte.MaxValue,
				80,
				76,
				135,
				223,
				130,
				212,
				158,
				6,
				0,
				22
			});
			((IConnectionPointContainer)this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out connectionPoint);
			// Storing the result sets the state that each add method's null check tests, so Init
			// runs once per connection point lifetime rather than on every subscription.
			this.m_ConnectionPoint = (IConnectionPoint)connectionPoint;
			// A fresh, empty list is also created after a remove method has torn everything down,
			// so no earlier sink is carried over.
			this.m_aEventSinkHelpers = new ArrayList();
		}


		/// <summary>
		/// Each call subscribes one handler through its own sink and its own COM connection, so N
		/// subscriptions cost N Advise calls. For example, adding the same handler twice gives two
		/// sinks with two cookies, and the handler then runs twice per event.
		/// </summary>
		public void add_OnSwitchTM(_IImpLogicEvents_OnSwitchTMEventHandler handler)
		{
			// lockTaken lets the finally block release the monitor only if Enter actually acquired
			// it, even when an exception interrupts Enter.
			bool lockTaken = false;
			try
			{
				// Locking on this serializes all add and remove methods, so two threads never run
				// Init or change the list and connection point at the same time.
				Monitor.Enter(this, ref lockTaken);
				// A null connection point means there has been no subscription yet, or the last
				// one was removed. Both cases go through Init again.
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				// A helper is created per subscription, and only this event's delegate field is
				// assigned on it. That is what lets remove_OnSwitchTM find it through
				// m_OnSwitchTMDelegate.
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// Advise runs before the sink is recorded. If it throws, nothing is added to the
				// list, and the finally block still releases the lock.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				// The cookie is the key Unadvise takes, so it is kept on the sink for the matching
				// remove call.
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnSwitchTMDelegate = handler;
				// The list keeps subscription order, and removal searches from index 0, so the
				// earliest subscription of an equal handler is removed first.
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Finds the first recorded sink whose m_OnSwitchTMDelegate equals the handler, disconnects
		/// it and drops it. An unknown handler, or a call with no sinks, changes nothing.
		/// </summary>
		public void remove_OnSwitchTM(_IImpLogicEvents_OnSwitchTMEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// A null list means no connection point is held, either never initialized or torn
				// down after the last removal, so there is nothing to unadvise.
				if (this.m_aEventSinkHelpers != null)
				{
					// count is taken before RemoveAt, and the loop breaks right after a removal,
					// so the index never runs past the shrunken list.
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							// Delegate Equals compares target and method, so a newly built
							// delegate for the same instance method matches the one that was
							// added.
							if (sinkHelper.m_OnSwitchTMDelegate != null && sinkHelper.m_OnSwitchTMDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// count still holds the size before RemoveAt, so count <= 1 means
								// the list has just become empty. For example, with 3 sinks count
								// is 3, the removal leaves 2, and the connection point is kept.
								// With 1 sink, teardown follows.
								if (count <= 1)
								{
									// Releasing the wrapper drops this provider's reference to the
									// connection point. Nulling both fields then makes the next
									// add call Init.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								// Only the first match is removed, so a handler added twice needs
								// two remove calls.
								break;
							}
							num++;
							// Reaching count ends the search without a match and without touching
							// any state.
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Same subscription path as the other add methods, with the handler kept in
		/// m_OnEarSelectDelegate on its own sink.
		/// </summary>
		public void add_OnEarSelect(_IImpLogicEvents_OnEarSelectEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// Once Advise returns, the connection point holds the sink under this cookie until
				// a matching remove unadvises it.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnEarSelectDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Matches only through m_OnEarSelectDelegate, so removing a handler never disconnects a
		/// sink that was added for a different event, even when it is the same delegate.
		/// </summary>
		public void remove_OnEarSelect(_IImpLogicEvents_OnEarSelectEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnEarSelectDelegate != null && sinkHelper.m_OnEarSelectDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Example: if the list held sinks for OnSwitchTM and OnEarSelect,
								// count is 2 here, so only this sink is unadvised and the shared
								// connection point stays.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes the handler to OnRequestNewAction by advising a new sink whose
		/// m_OnRequestNewActionDelegate is set.
		/// </summary>
		public void add_OnRequestNewAction(_IImpLogicEvents_OnRequestNewActionEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// Init is reached here only while the lock is held, so concurrent first
				// subscriptions cannot both create a list.
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnRequestNewActionDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes the earliest OnRequestNewAction subscription equal to the handler. The other
		/// subscriptions keep their cookies and stay connected.
		/// </summary>
		public void remove_OnRequestNewAction(_IImpLogicEvents_OnRequestNewActionEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnRequestNewActionDelegate != null && sinkHelper.m_OnRequestNewActionDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// The threshold is 1 rather than 0 because count was read before
								// RemoveAt.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnError subscription, following the same lock, Init, Advise and record order as
		/// the other add methods.
		/// </summary>
		public void add_OnError(_IImpLogicEvents_OnErrorEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// The out cookie starts at 0 and is overwritten by Advise.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnErrorDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Unsubscribes an OnError handler. If the handler was never added, the loop ends at count
		/// and nothing is unadvised.
		/// </summary>
		public void remove_OnError(_IImpLogicEvents_OnErrorEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnErrorDelegate != null && sinkHelper.m_OnErrorDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// After this, m_ConnectionPoint is null, and any later remove
									// finds a null list and returns at once.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnMeasurementOngoing through a separate COM connection for this handler.
		/// </summary>
		public void add_OnMeasurementOngoing(_IImpLogicEvents_OnMeasurementOngoingEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// If Advise throws, the exception leaves the method after the finally block has
				// released the monitor, and the sink list is unchanged.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnMeasurementOngoingDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Disconnects the first sink holding this OnMeasurementOngoing handler.
		/// </summary>
		public void remove_OnMeasurementOngoing(_IImpLogicEvents_OnMeasurementOngoingEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnMeasurementOngoingDelegate != null && sinkHelper.m_OnMeasurementOngoingDelegate.Equals(handler))
							{
								// The sink is taken out of the list before Unadvise, and the
								// cookie stored at add time identifies the connection.
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnDeviceConnected, which is separate from the OnDeviceConnected2
		/// subscription handled further down.
		/// </summary>
		public void add_OnDeviceConnected(_IImpLogicEvents_OnDeviceConnectedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// Only this field marks the sink as an OnDeviceConnected subscription for the
				// matching remove method.
				sinkHelper.m_OnDeviceConnectedDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Searches for m_OnDeviceConnectedDelegate only, so OnDeviceConnected2 subscriptions of
		/// the same handler are left in place.
		/// </summary>
		public void remove_OnDeviceConnected(_IImpLogicEvents_OnDeviceConnectedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnDeviceConnectedDelegate != null && sinkHelper.m_OnDeviceConnectedDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// When the last sink of any event is removed, the connection point
								// is released.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnShowDlg subscription, lazily creating the connection point if none is held.
		/// </summary>
		public void add_OnShowDlg(_IImpLogicEvents_OnShowDlgEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// The handler is stored after Advise succeeds and before the sink is recorded, all
				// under the lock.
				sinkHelper.m_OnShowDlgDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes one OnShowDlg subscription that equals the handler, scanning from the oldest
		/// sink.
		/// </summary>
		public void remove_OnShowDlg(_IImpLogicEvents_OnShowDlgEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnShowDlgDelegate != null && sinkHelper.m_OnShowDlgDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Teardown here ends every connection this provider holds,
									// because the list is empty.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnDlgResponse through the shared connection point with a new sink and
		/// cookie.
		/// </summary>
		public void add_OnDlgResponse(_IImpLogicEvents_OnDlgResponseEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// The delegate stored here is the value that remove_OnDlgResponse later compares
				// with Equals.
				sinkHelper.m_OnDlgResponseDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Unsubscribes an OnDlgResponse handler. A null handler matches nothing, because the
		/// stored field must be non-null and equal.
		/// </summary>
		public void remove_OnDlgResponse(_IImpLogicEvents_OnDlgResponseEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnDlgResponseDelegate != null && sinkHelper.m_OnDlgResponseDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Example: with exactly one recorded sink, count is 1, so the
								// connection point is released and the list is dropped.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnBatteryStatusChanged subscription following the common lock and Advise
		/// sequence.
		/// </summary>
		public void add_OnBatteryStatusChanged(_IImpLogicEvents_OnBatteryStatusChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// Each sink gets its own cookie, even when it is advised to the same connection
				// point as the others.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnBatteryStatusChangedDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes the first OnBatteryStatusChanged sink that equals the handler and unadvises its
		/// cookie.
		/// </summary>
		public void remove_OnBatteryStatusChanged(_IImpLogicEvents_OnBatteryStatusChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnBatteryStatusChangedDelegate != null && sinkHelper.m_OnBatteryStatusChangedDelegate.Equals(handler))
							{
								// RemoveAt shifts later sinks down one place, which is why the
								// loop stops instead of continuing.
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnSetActionReadOnly and records the sink so it can be unadvised later.
		/// </summary>
		public void add_OnSetActionReadOnly(_IImpLogicEvents_OnSetActionReadOnlyEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// The connection point is non-null here, because the block above ran Init when it
				// was missing.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnSetActionReadOnlyDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Disconnects one OnSetActionReadOnly subscription. Repeated calls remove further
		/// duplicates one at a time.
		/// </summary>
		public void remove_OnSetActionReadOnly(_IImpLogicEvents_OnSetActionReadOnlyEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnSetActionReadOnlyDelegate != null && sinkHelper.m_OnSetActionReadOnlyDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Other sinks remain advised unless this was the only one left.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnShowInfo subscription. Every handler added gets its own sink, whichever event
		/// it is for.
		/// </summary>
		public void add_OnShowInfo(_IImpLogicEvents_OnShowInfoEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// Setting only m_OnShowInfoDelegate ties this sink to the OnShowInfo remove
				// method.
				sinkHelper.m_OnShowInfoDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Finds and disconnects the first OnShowInfo sink equal to the handler.
		/// </summary>
		public void remove_OnShowInfo(_IImpLogicEvents_OnShowInfoEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnShowInfoDelegate != null && sinkHelper.m_OnShowInfoDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Releasing the connection point also means later events reach
									// no sink from this provider until a new add.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnRequestActionSync, which is tracked apart from OnRequestActionSync2.
		/// </summary>
		public void add_OnRequestActionSync(_IImpLogicEvents_OnRequestActionSyncEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// Assigning the delegate after Advise keeps a failed Advise from leaving a
				// recorded but unconnected sink.
				sinkHelper.m_OnRequestActionSyncDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes a sink only through m_OnRequestActionSyncDelegate, so OnRequestActionSync2
		/// handlers are untouched.
		/// </summary>
		public void remove_OnRequestActionSync(_IImpLogicEvents_OnRequestActionSyncEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnRequestActionSyncDelegate != null && sinkHelper.m_OnRequestActionSyncDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// The check uses the size read before this removal, not the
								// current Count.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnPrintReportRequested subscription under the provider lock.
		/// </summary>
		public void add_OnPrintReportRequested(_IImpLogicEvents_OnPrintReportRequestedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// The stored handler is what remove_OnPrintReportRequested matches.
				sinkHelper.m_OnPrintReportRequestedDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Disconnects the earliest OnPrintReportRequested subscription equal to the handler.
		/// </summary>
		public void remove_OnPrintReportRequested(_IImpLogicEvents_OnPrintReportRequestedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnPrintReportRequestedDelegate != null && sinkHelper.m_OnPrintReportRequestedDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Releasing and nulling together keep the invariant that the
									// list and connection point are both set or both null after a
									// remove.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnDeviceFound with a new sink and COM connection.
		/// </summary>
		public void add_OnDeviceFound(_IImpLogicEvents_OnDeviceFoundEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				// The cookie returned here is the only link between this sink and the connection
				// point.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnDeviceFoundDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes one OnDeviceFound handler. It does nothing when the provider holds no sinks.
		/// </summary>
		public void remove_OnDeviceFound(_IImpLogicEvents_OnDeviceFoundEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnDeviceFoundDelegate != null && sinkHelper.m_OnDeviceFoundDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// After teardown, the next add of any event calls Init to look
									// the connection point up again.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnDeviceConnected2, stored in its own field apart from OnDeviceConnected.
		/// </summary>
		public void add_OnDeviceConnected2(_IImpLogicEvents_OnDeviceConnected2EventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// Recording the handler in m_OnDeviceConnected2Delegate lets only
				// remove_OnDeviceConnected2 find this sink.
				sinkHelper.m_OnDeviceConnected2Delegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Disconnects the first OnDeviceConnected2 sink whose delegate equals the handler.
		/// </summary>
		public void remove_OnDeviceConnected2(_IImpLogicEvents_OnDeviceConnected2EventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnDeviceConnected2Delegate != null && sinkHelper.m_OnDeviceConnected2Delegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// With more sinks present, for example count 4, three remain after
								// the removal and the connection point is kept.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnRequestActionSync2 subscription through the common lock, Init and Advise
		/// order.
		/// </summary>
		public void add_OnRequestActionSync2(_IImpLogicEvents_OnRequestActionSync2EventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// This field identifies the sink as an OnRequestActionSync2 subscription.
				sinkHelper.m_OnRequestActionSync2Delegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes one OnRequestActionSync2 subscription equal to the handler and leaves others as
		/// they were.
		/// </summary>
		public void remove_OnRequestActionSync2(_IImpLogicEvents_OnRequestActionSync2EventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnRequestActionSync2Delegate != null && sinkHelper.m_OnRequestActionSync2Delegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// The connection point is released only when this removal
									// empties the list.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Subscribes to OnDataChanged, adding one more cookie to the shared connection point.
		/// </summary>
		public void add_OnDataChanged(_IImpLogicEvents_OnDataChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// m_OnDataChangedDelegate is the field remove_OnDataChanged compares.
				sinkHelper.m_OnDataChangedDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Disconnects the first OnDataChanged sink matching the handler.
		/// </summary>
		public void remove_OnDataChanged(_IImpLogicEvents_OnDataChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnDataChangedDelegate != null && sinkHelper.m_OnDataChangedDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Both fields become null, which the null check in each remove
									// and the check in each add rely on.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Adds an OnMeasSettingsChanged subscription with its own sink and cookie.
		/// </summary>
		public void add_OnMeasSettingsChanged(_IImpLogicEvents_OnMeasSettingsChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IImpLogicEvents_SinkHelper sinkHelper = new _IImpLogicEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// The handler is kept on the sink so the matching remove can find and unadvise it.
				sinkHelper.m_OnMeasSettingsChangedDelegate = handler;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Removes the earliest OnMeasSettingsChanged subscription equal to the handler.
		/// </summary>
		public void remove_OnMeasSettingsChanged(_IImpLogicEvents_OnMeasSettingsChangedEventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					int num = 0;
					if (0 < count)
					{
						while (true)
						{
							_IImpLogicEvents_SinkHelper sinkHelper = (_IImpLogicEvents_SinkHelper)this.m_aEventSinkHelpers[num];
							if (sinkHelper.m_OnMeasSettingsChangedDelegate != null && sinkHelper.m_OnMeasSettingsChangedDelegate.Equals(handler))
							{
								this.m_aEventSinkHelpers.RemoveAt(num);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Emptying the list here releases the connection point shared
									// by every event of this provider.
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
								break;
							}
							num++;
							if (num >= count)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}


		/// <summary>
		/// Holds the container weakly, with trackResurrection false, so this provider does not keep
		/// the COM object alive. The cast throws InvalidCastException when the object does not
		/// implement IConnectionPointContainer.
		/// </summary>
		public _IImpLogicEvents_EventProvider(object container)
		{
			this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container, false);
		}


		public void Dispose()
		{
			this.Teardown(); // the finalizer's teardown (C# cannot call Finalize directly)
			// Suppressing finalization after the explicit teardown keeps the finalizer from
			// running for this object.
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Weak reference to the container, read only by Init. Its Target must still be alive
		/// whenever Init runs.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;


		/// <summary>
		/// Recorded sinks in subscription order. It is null whenever no connection point is held,
		/// and is created by Init.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;


		/// <summary>
		/// Connection point for the event interface. It is obtained lazily by Init and released
		/// when the last sink is removed.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
	}
}
