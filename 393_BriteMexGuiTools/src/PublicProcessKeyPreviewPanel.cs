using System.Windows.Forms;
using System.Windows.Input;

namespace BriteMex.GuiTools
{
	/// <summary>
	/// A Windows Forms panel holding a WPF element host whose key preview can be called from
	/// outside, so that keys typed in the WPF child reach the Forms key handling (KeyPreview of
	/// the form and its shortcuts) as well.
	/// </summary>
	public class PublicProcessKeyPreviewPanel : Panel
	{
		private const int WM_KEYDOWN = 0x0100;

		/// <summary>
		/// Passes a key message to the key preview of this panel's parents.
		/// </summary>
		/// <returns>true if the key was handled</returns>
		public bool PublicProcessKeyPreview(ref Message m)
		{
			return ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// WPF key-down handler: the key is rebuilt as a WM_KEYDOWN message (repeat count 1) and
		/// passed to PublicProcessKeyPreview. The WPF event is left unhandled.
		/// </summary>
		public void PublicProcessKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			Key key = e.Key == Key.System ? e.SystemKey : e.Key;
			if (key == Key.None)
				return;
			Message m = Message.Create(IsHandleCreated ? Handle : System.IntPtr.Zero, WM_KEYDOWN,
				new System.IntPtr(KeyInterop.VirtualKeyFromKey(key)), new System.IntPtr(1));
			PublicProcessKeyPreview(ref m);
		}
	}
}
