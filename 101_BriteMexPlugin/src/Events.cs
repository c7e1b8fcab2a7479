namespace BriteMex.Plugin
{
	#region delegates
	/// <summary><see href="NotificationEventHandler_delegate.htm"><i>See usage example</i></see></summary>
	public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);
	#endregion delegates
}
