using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	/// <summary>
	/// This class contains the measurements for number of stimuli levels.
	/// </summary>
	public class ProbeFitCurve6: ArrayOf<TProbeFitCurve>
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Six curves per session, one per stimulus level.
			return 6; 
		}
	}
}
