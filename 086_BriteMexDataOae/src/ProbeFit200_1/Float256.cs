using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	public class Float256: ArrayOfFloat
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Fixed at 256 time samples per curve.
			return 256; 
		}
	}
}
