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
				}
				// Every Alt combination is reported as handled, so none reaches the base handler
				// or the form's menus. Only Alt+Down opens the list.
				return true;
			}
			else
			{
				return base.ProcessCmdKey(ref m, keyData);
			}
		}
	}
}
