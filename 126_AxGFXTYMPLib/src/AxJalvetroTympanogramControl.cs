// Stand-in for the aximp wrapper of the native Jalvetro tympanogram graph ActiveX control (the control cannot be hosted here): a plain control that raises the control's mouse event.
namespace AxGFXTYMPLib
{
	/// <summary>
	/// Takes the place of the tympanogram graph control; the event multicaster raises its event.
	/// </summary>
	public class AxJalvetroTympanogram : System.Windows.Forms.Control
	{
		public event _IJalvetroTympanogramEvents_MouseEventEventHandler MouseEvent;

		internal void RaiseOnMouseEvent(object sender, _IJalvetroTympanogramEvents_MouseEventEvent e)
		{
			if (MouseEvent != null)
			{
				MouseEvent(sender, e);
			}
		}
	}
}
