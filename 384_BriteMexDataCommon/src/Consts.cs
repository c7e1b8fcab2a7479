namespace BriteMex.Data.Common
{
	/// <summary>
	/// The mark of a value not set, as the records hold it.
	/// </summary>
	public static class Consts
	{
		public const short UndefInt16 = -32767;
	}

	/// <summary>
	/// The marks of values not set, by type, as the OAE records hold them.
	/// </summary>
	public static class ValueHelper
	{
		public const short UndefinedShort = -32767;
		public const float UndefinedFloat = -32767;
		public const TBool UndefinedBool = TBool.BOOL_Undefined;
	}

	/// <summary>
	/// The mark of a value not set, as the SOAE records name it.
	/// </summary>
	public static class TValue
	{
		public const short tvUndefined = -32767;
	}
}
