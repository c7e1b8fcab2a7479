namespace BriteMex.Data.Common
{
	/// <summary>
	/// The mark of a value not set, as the records hold it.
	/// </summary>
	public static class Consts
	{
		public const short UndefInt16 = -32767;
	}
}
