using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	/// <summary>
	/// As stated by the name of the class.
	/// </summary>
	public class Int256 : ArrayOfInt16
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Fixed at 256 frequency samples per curve.
			return 256; 
		}
	}
}
