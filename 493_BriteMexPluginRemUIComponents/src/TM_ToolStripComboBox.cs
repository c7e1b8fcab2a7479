/*
 * Drop-down tool strip combo box listing the friendly names in TM_Types.TmFriendlyNames and
 * mapping the chosen name back to a TestModality. Initialize must run first: it fills and sizes
 * the list, then hooks SelectedIndexChanged, which raises TM_Changed. Selections made through the
 * SelectedTM setter are guarded by a flag, so they raise no event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
	public class TM_ToolStripComboBox : ToolStripComboBox
	{
		private bool internalTM_Change;

		public event EventHandler<BriteMex.Plugin.EventArgs<TestModality>> TM_Changed;

		public TM_ToolStripComboBox()
		{
		}

		public void Initialize()
		{
            this.DropDownStyle = ComboBoxStyle.DropDownList;

            int width = this.AddItems();
            this.AutoSize = false;
            this.Width = width + 20;
            
            this.SelectedIndexChanged += new EventHandler(this.TM_ToolStripComboBox_SelectedIndexChanged);
		}

		public BriteMex.Plugin.Rem.Types.TestModality SelectedTM
		{
			get
			{
                if(this.DesignMode)
                {
                    return TestModality.Produce;
                }
                if (this.SelectedIndex < 0)
				{
					// SelectedIndex is negative when no item has been selected yet, the state
					// before Initialize fills the list.
					throw new Exception("Run Initialize() first");
				}

				return TM_Types.TmFriendlyNames[this.Items[this.SelectedIndex].ToString()];
			}
			set
			{
                if (this.DesignMode)
                {
                    return;
                }
                internalTM_Change = true;
                foreach (System.Collections.Generic.KeyValuePair<string, TestModality> keyvalue in TM_Types.TmFriendlyNames)
				{
					if (keyvalue.Value == value)
					{
						// If the modality's name is not in the list (LostPatient, or a name
						// ImcMode removed), IndexOf gives -1 and the selection is cleared.
						this.SelectedIndex = Items.IndexOf(keyvalue.Key);
						break;
					}
				}
				internalTM_Change = false;
			}
		}

		public bool ImcMode
		{
			set
			{
				if (value == true)
				{
					// Walks backwards so that removing an item does not shift the indices still to
					// be visited.
					for (int i = Items.Count - 1; i >= 0; i--)
					{
						string itemString = (string)Items[i];
						if (TM_Types.TmFriendlyNames.ContainsKey(itemString))
						{
							if (TM_Types.TmFriendlyNames[itemString] == TestModality.OffsetTarget ||
								TM_Types.TmFriendlyNames[itemString] == TestModality.DirectRecdTarget)
							{
								Items.Remove(itemString);
							}
						}
					}
				}
			}
		}

		private int AddItems()
		{
			Items.Clear();

			float designerWidth = 10;
			Graphics graphics = this.ComboBox.CreateGraphics();
			foreach (System.Collections.Generic.KeyValuePair<string, TestModality> keyvalue in TM_Types.TmFriendlyNames)
			{
				// LostPatient is kept out of the list, but its name is still measured below, so it
				// can widen the box.
				if (keyvalue.Value != TestModality.LostPatient)
				{
					this.Items.Add(keyvalue.Key);
				}

				SizeF stringSizeF = graphics.MeasureString(keyvalue.Key, this.ComboBox.Font);
				if (stringSizeF.Width > designerWidth)
				{
					designerWidth = stringSizeF.Width;
				}

				// Selects the first added item. If the first pair is LostPatient, IndexOf gives -1
				// and the next pair is tried. The handler is not yet hooked, so this selection
				// raises no TM_Changed.
				if (this.SelectedIndex < 0)
				{
					this.SelectedIndex = this.Items.IndexOf(keyvalue.Key);
				}
			}
			return (int)designerWidth;
		}

		private void TM_ToolStripComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.internalTM_Change)
			{
				return;
			}

			if (this.TM_Changed != null)
			{
				this.TM_Changed(this, new BriteMex.Plugin.EventArgs<TestModality>(this.SelectedTM));
			}
		}
	}
}
