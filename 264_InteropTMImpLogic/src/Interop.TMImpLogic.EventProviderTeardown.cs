/*
 * The finalizer unadvises every recorded sink cookie from the native connection point and releases
 * that point. All of this runs under a lock on the provider, and any exception is ignored.
 */
namespace Interop.TMImpLogic
{
	using System;
	using System.Runtime.InteropServices;

	internal sealed partial class _IImpLogicEvents_EventProvider
	{
		/// <summary>
		/// Unadvises every sink still connected and releases the connection point.
		/// </summary>
		~_IImpLogicEvents_EventProvider()
		{
			this.Teardown();
		}

		private void Teardown()
		{
			lock (this)
			{
				try
				{
					if (this.m_ConnectionPoint != null)
					{
						foreach (_IImpLogicEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
						{
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						}
						this.m_aEventSinkHelpers.Clear();
						Marshal.ReleaseComObject(this.m_ConnectionPoint);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// These fields are nulled in finally, so even after a failed Unadvise a later
					// Teardown finds no connection point and does nothing.
					this.m_ConnectionPoint = null;
					this.m_aEventSinkHelpers = null;
				}
			}
		}
	}
}
