namespace BriteMex.Data.Rem_200
{
	/// <summary>
	/// The display texts of the REM enums (resources "BriteMex.Data.Rem_200.Enumx", keyed by
	/// member name) and the value the REM enums share for "undefined".
	/// </summary>
	public class Enumx
	{
		public const int Undefined = -32767;
	}
}
