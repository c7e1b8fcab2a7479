namespace BriteMex.Plugin.Oae.UI.DpIo
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Provides a container for the LevelMenuDialog, this class is necessary in order to get a dialog object into a menu
	/// </summary>
	public class LevelMenuItem : MenuItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LevelMenuItem"/> class.
		/// </summary>
		public LevelMenuItem()
		{
		}

		/// <summary>
		/// Convenience function to facillitate placing a LevelMenuDialog inside of a menu item
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			// Lets a LevelMenuDialog, itself a MenuItem, be used directly as its own container
			// instead of being wrapped in another MenuItem.
			return item is LevelMenuDialog;
		}
	}
}
