namespace BriteMex.Plugin
{
	public interface IViewOptionEx
	{
		string[] OptionTypes { get; }
		/// <summary>
		/// Each entry is expected to line up by index with the entry of the same position in
		/// OptionTypes.
		/// </summary>
		object[] ViewOptions { get; set; }
	}

	public interface IViewOptions
	{
		/// <summary>Get: Returns a printable Instance.
		/// Set: Called in the ZalriVio base just after the Plugin has been loaded. Returns null if the plugin don't have any user interface.
		/// Can't assume that the CommServer (or other TestPage is already loaded.</summary>
		object ViewOptions { get; set; }
	}
}
