using System.Runtime.InteropServices;
using System.Windows.Forms;
using GFXTYMPLib;			

namespace AxGFXTYMPLib
{
	/// <summary>MouseEvent Event</summary>
	public class _IJalvetroTympanogramEvents_MouseEventEvent
	{
		/// <summary>
		/// Screen position of the pointer; xval and yval carry the chart values under it.
		/// </summary>
		public int xpos;
		public int ypos;
		public int xval;
		public int yval;

		public _IJalvetroTympanogramEvents_MouseEventEvent(int xpos, int ypos, int xval, int yval)
		{
			this.xpos = xpos;
			this.ypos = ypos;
			this.xval = xval;
			this.yval = yval;
		}
	}

	/// <summary>
	/// Event delegate for MouseEvent.
	/// </summary>
	public delegate void _IJalvetroTympanogramEvents_MouseEventEventHandler(object sender, _IJalvetroTympanogramEvents_MouseEventEvent e);

	/// <summary>
	/// Exposes no class interface of its own, so COM sees only the _IJalvetroTympanogramEvents members
	/// when the control fires events into this sink.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxJalvetroTympanogramEventMulticaster : _IJalvetroTympanogramEvents
	{
		
		private AxJalvetroTympanogram parent;

		public AxJalvetroTympanogramEventMulticaster(AxJalvetroTympanogram parent)
		{
			this.parent = parent;
		}

		public virtual void MouseEvent(int xpos, int ypos, int xval, int yval)
		{
			_IJalvetroTympanogramEvents_MouseEventEvent e = new _IJalvetroTympanogramEvents_MouseEventEvent(xpos, ypos, xval, yval);
			// Passes parent as sender, so handlers see the AxJalvetroTympanogram control rather than
			// this multicaster.
			parent.RaiseOnMouseEvent(parent, e);
		}
	}
}
