/*
 * Creates a MenuCommon on first access and merges the subclass's context menu into it. The
 * subclass toolbar and the common toolbar are merged once, on first use. Commands raised through
 * the menu's "Command" event go to the OnCommand overload that matches their argument type.
 * Subclasses must override SpecializedContextMenu and SpecializedToolbar, whose base getters
 * throw.
 */
using System;
using System.Windows.Forms;

using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
	public class CommonMenuHandler : ToolAndMenuHelper
	{
		private MenuCommon _menuCommon;
		private ToolStrip mergedToolStrip;

		public CommonMenuHandler()
		{
		}

        //A convenient name...
        public Menu Menu
        {
            get { return MenuCommon.Menu; }
        }

		public MenuCommon MenuCommon
		{
			get
			{
				if (_menuCommon != null)
				{
					return _menuCommon;
				}
				// The menu is built once and cached until Dispose clears it.
				return _menuCommon = CreateMergeMenu();
			}
		}

		private MenuCommon CreateMergeMenu()
		{
			var menu = new MenuCommon();

			EventContainer.Add(menu,"Command",new EventHandler(Menu_Command));
			
			// Merge Menu items
			// -----------------
			if (SpecializedContextMenu != null)
			{
				// Click events are attached to the specialized items before they are merged into
				// the common menu.
				AddMenuItemClickEvents(SpecializedContextMenu);
				menu.Menu.MergeMenu(SpecializedContextMenu);
			}
			return menu;
		}

		private void Menu_Command(object sender, EventArgs e)
		{
			// Argument types that match none of these checks are ignored.
			if (e is CommandEventArgs)
			{
				var args = (CommandEventArgs)e;
				OnCommand(args);
			}
			else if (e is global::BriteMex.Plugin.EventArgs<CPCommandDescriptor>)
			{
				OnCommand(((global::BriteMex.Plugin.EventArgs<CPCommandDescriptor>)e).Value);
			}
			else if(e is global::BriteMex.Plugin.EventArgs<DialogOnOffControlCommand>)
			{
				OnCommand(((global::BriteMex.Plugin.EventArgs<DialogOnOffControlCommand>)e).Value);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _menuCommon != null)
			{
				_menuCommon.Dispose();
				_menuCommon = null;
			}
			base.Dispose(disposing);
		}


		protected virtual ContextMenu SpecializedContextMenu
		{
			get
			{
				throw new NotImplementedException("ContextMenu Property Must be overridden");
			}
		}

		protected virtual ToolStrip SpecializedToolbar
		{
			get
			{
				throw new NotImplementedException("Toolbar Property Must be overridden");
			}
		}

		public ToolStrip ToolBar
		{
			get
			{
				// Built on first access; the common toolbar's items are moved into the specialized
				// toolbar, which is then returned.
				if ( mergedToolStrip == null)
				{
					mergedToolStrip = MergeToolStrip(SpecializedToolbar, MenuCommon.ToolBar);
					AddToolstripButtonClickEvents(mergedToolStrip);
				}
				return mergedToolStrip;
			}
		}

		protected ToolStrip MergeToolStrip(ToolStrip baseToolStrip, ToolStrip addToolStrip)
		{
			// Adding a ToolStripItem to another strip takes it out of its old owner's collection,
			// so item 0 keeps changing and the loop ends once addToolStrip is empty.
			while (addToolStrip.Items.Count > 0)
			{
				baseToolStrip.Items.Add(addToolStrip.Items[0]);
			}

			return baseToolStrip;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MenuHandler
			// 
			this.Name = "CommonMenuHandler";
			this.ResumeLayout(false);

		}
	}
}
