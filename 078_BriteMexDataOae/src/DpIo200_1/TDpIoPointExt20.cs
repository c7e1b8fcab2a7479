using NorsaVel.BinarySerializer;
using BriteMex.Data.Oae.DpCommon200_1;

namespace BriteMex.Data.Oae.DpIo200_1
{
	/// <summary>
	/// Summary description for TDpIoPointExt20.
	/// </summary>
	public class TDpIoPointExt20 : BriteMex.Data.Common.ArrayOf<TDpPointEx>
	{
		/// <summary>
		/// Holds one private detail entry for each point in the combined list, so 20 = 10 base
		/// points + 10 extended points.
		/// </summary>
		protected override int GetSize()
		{
			return 20 ;     // DPIO_MAXPOINT
		}

	}
}
