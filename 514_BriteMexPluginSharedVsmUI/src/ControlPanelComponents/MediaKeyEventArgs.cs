/*
 * Event data carrying one Windows Forms key code in a public, settable field.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
using System;
using System.Windows.Forms;

    internal class MediaKeyEventArgs : EventArgs
	{
		public Keys KeyCode;

		public MediaKeyEventArgs() : base()
		{
		}
	}
}
