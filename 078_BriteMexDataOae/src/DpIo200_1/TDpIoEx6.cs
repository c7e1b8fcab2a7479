using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.DpIo200_1
{
	/// <summary>
	/// Summary description for TDpIoEx6.
	/// </summary>
	public class TDpIoEx6 : ArrayOf<TDpIoEx>
	{
		/// <summary>
		/// Kept the same size as TDpIo6 because the converters pair entries from the two arrays by
		/// index.
		/// </summary>
		protected override int GetSize()
		{
			return 6 ;
		}		
	}
}
