namespace BriteMex.Plugin.Oae.UI.DpIo
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// Represents the context menu within the distortion product graph.  This context menu is shown when the context menu
	/// for an individual DP Io point is clicked.  The context menu offers remeasurement of that particular DP Io point.
	/// </summary>
	public partial class DpIoPointContextMenu : ContextMenu
	{
		#region Data Members

		/// <summary>
		/// Menu item identifier enumeration
		/// </summary>
		public enum MenuItemId
		{
			/// <summary>
			/// Zero is the only menu item; the value travels in the ContextMenuClick event
			/// arguments.
			/// </summary>
			RemeasurePoint = 0,
			/// <summary>
			/// Shows the point's data; the DP-I/O graph handles it (no menu entry raises it here).
			/// </summary>
			Properties = 1
		}

		#endregion  // Data Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DpIoPointContextMenu"/> class.
		/// </summary>
		public DpIoPointContextMenu()
		{
			InitializeComponent();
		}

		#endregion  // Constructor

		#region Instance Properties

		/// <summary>
		/// Gets or sets the static routed command whose event is associated with remeasuring a selected distortion product level point.
		/// </summary>
		public static RoutedCommand RemeasurePointCommand = new RoutedCommand();

		#endregion  // Instance

		#region Instance Methods
		/// <summary>
		/// Event handler that signals that the user has selected a MenuItem.
		/// </summary>
		/// <param name="sender"> Denotes the MenuItem that was clicked.</param>
		/// <param name="e"> Denotes the Event arguments.</param>
		private void ExcecutedRemeasurePointCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.ContextMenuClick != null)
			{
				// The menu's own HorizontalOffset and VerticalOffset are sent as the point, so a
				// handler sees the placement offsets rather than any data coordinates; the event
				// is raised only when at least one handler is attached.
				this.ContextMenuClick(this, new EventArgs<MenuItemId, Point>(MenuItemId.RemeasurePoint, new Point(HorizontalOffset, VerticalOffset)));
			}
		}
		#endregion  // Instance

		/// <summary>
		/// Signals that the user has selected a MenuItem
		/// </summary>
		public event EventHandler<EventArgs<MenuItemId, Point>> ContextMenuClick;
	}
}
