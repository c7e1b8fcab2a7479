namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// A WPF element that hands out its view model, so that its Forms host (WpfHost, 430) can give
	/// the test screen the view model behind the hosted panel.
	/// </summary>
	public interface IHasViewModel
	{
		object GetTheViewModel();
	}
}
