using NorsaVel.BinarySerializer ;

namespace BriteMex.Data.Oae.DpIo200
{
	/// <summary>
	/// Summary description for TDpIoPoint10.
	/// </summary>
	public class TDpIoPoint10 : BriteMex.Data.Common.ArrayOf<BriteMex.Data.Oae.DpCommon.TDpPoint>
	{
		/// <summary>
		/// Fixed-size array of base DP points used in the older binary format.
		/// </summary>
		protected override int GetSize()
		{
			// Its size equals TDpIo.DpIoNPoint; if one changes, the other has to change with it.
			return 10 ;     // DPIO_MAXPOINT
		}
		
	}
}
