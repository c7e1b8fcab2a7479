// Stand-in for the aximp wrapper of the native Jalvetro tympanogram graph ActiveX control (the control cannot be hosted here): a plain control that raises the control's mouse event.
namespace AxGFXTYMPLib
{
	/// <summary>
	/// Takes the place of the tympanogram graph control; the event multicaster raises its event.
	/// </summary>
	public class AxJalvetroTympanogram : System.Windows.Forms.Control
	{
		public event _IJalvetroTympanogramEvents_MouseEventEventHandler MouseEvent;

		/// <summary>The axis ranges of the graph (pressure on X, compliance on Y), as the print objects set them.</summary>
		public int MinXValue { get; set; }
		public int MaxXValue { get; set; }
		public int MinYValue { get; set; }
		public int MaxYValue { get; set; }

		internal void RaiseOnMouseEvent(object sender, _IJalvetroTympanogramEvents_MouseEventEvent e)
		{
			if (MouseEvent != null)
			{
				MouseEvent(sender, e);
			}
		}
	}
}
