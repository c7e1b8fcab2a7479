namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl{
	/// <summary>
	/// TimeSpanChangedEventHandler
	/// </summary>

	public delegate void TimeSpanChangedEventHandler(object sender, TimeSpanEventArgs e);
}
