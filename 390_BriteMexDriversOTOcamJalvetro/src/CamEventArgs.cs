/*
 * Event data carrying a single CamEvent, fixed when the object is constructed.
 */
using System;

namespace BriteMex.Drivers.OTOcamJalvetro
{
	public class CamEventArgs : EventArgs
	{
		public CamEvent CamEvent { get; private set; }
		public CamEventArgs( CamEvent camEvent )
		{
			CamEvent = camEvent;
		}
	}
}
