namespace BriteMex.Data.Audiogram_200
{
	/// <summary>
	/// The display texts of the audiogram 200 enums (resources "BriteMex.Data.Audiogram_200.Enumx",
	/// keyed by member name).
	/// </summary>
	public class Enumx
	{
	}
}
