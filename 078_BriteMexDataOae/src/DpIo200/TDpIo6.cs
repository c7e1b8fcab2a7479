/*
 * Array of TDpIo whose GetSize returns 6, matching DpIoSession.MaxMeasNo.
 */
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.DpIo200
{
	public class TDpIo6 : ArrayOf<TDpIo>
	{
		protected override int GetSize()
		{
			return 6 ;
		}		
	}
}
