using NorsaVel.BinarySerializer ;

namespace BriteMex.Data.Oae.DpIo200_1
{
	/// <summary>
	/// Summary description for TDpIoPoint10.
	/// </summary>
	public class TDpIoPoint10 : BriteMex.Data.Common.ArrayOf<BriteMex.Data.Oae.DpCommon.TDpPoint>
	{
		/// <summary>
		/// Its size sets noValidPoints, which ConvertToNoah uses as the split point, so changing it
		/// shifts how points are divided between the two arrays.
		/// </summary>
		protected override int GetSize()
		{
			return 10 ;     // DPIO_MAXPOINT
		}
		
	}
}
