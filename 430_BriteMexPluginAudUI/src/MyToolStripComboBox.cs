using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
	class MyToolStripComboBox : ToolStripComboBox
	{
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// http://stackoverflow.com/questions/10953809/open-combobox-dropdownlist-with-alt-down-key-or-f4

			if ((keyData & Keys.Alt) == Keys.Alt)
			{
				if ((keyData & Keys.KeyCode) == Keys.Down)
				{
					DroppedDown = true;
					return true;
				}
				// Other Alt combinations reach the base handler
				// and the form's menus. Only Alt+Down opens the list.
				return base.ProcessCmdKey(ref m, keyData);
			}
			else
			{
				return base.ProcessCmdKey(ref m, keyData);
			}
		}
	}
}
