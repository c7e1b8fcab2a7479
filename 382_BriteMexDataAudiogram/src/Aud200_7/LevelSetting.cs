namespace BriteMex.Data.Audiogram
{
	/// <summary>
	/// The values a QuickSIN/ANL setting holds while it is not set.
	/// </summary>
	public static class LevelSetting
	{
		public const short ErrorData = -32767;
		public const string EmptyStirng = "";
	}
}
