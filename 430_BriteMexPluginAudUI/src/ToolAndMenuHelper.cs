using System;
using System.Windows;

using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using Suite = BriteMex; // the old root name of these namespaces

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Class that provides common stuff used by MenuDisplay and PopupMenu.
    /// </summary>
    public class ToolAndMenuHelper : MeasureFormControl
    {
        #region Variables
        /// <summary>
        /// Every handler attached by the Add* methods is recorded here, so RemoveEvents can detach
        /// them all in one call.
        /// </summary>
        private BriteMex.Utility.EventContainer _eventContainer = new BriteMex.Utility.EventContainer();
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a user has clicked a menu item or toolbar button.
        /// </summary>
        public event EventHandler Command = delegate { };
        #endregion

        #region Constructors
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is nulled after disposal so that a repeated Dispose call does not
                // dispose the container a second time.
                if (_eventContainer != null)
                {
                    _eventContainer.Dispose();
                    _eventContainer = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Methods
        /// <summary>
        /// Gets the _eventContainer variable through its property.
        /// </summary>
        protected BriteMex.Utility.EventContainer EventContainer
        {
            get { return _eventContainer; }
        }

        /// <summary>
        /// Removes the events that are connected to the "Click"-event.
        /// </summary>
        public void RemoveEvents()
        {
            _eventContainer.RemoveAll();
        }

        /// <summary>
        /// Walks the menu tree recursively. Leaf items with a non-empty Tag get a Click handler,
        /// and parent items are only descended into. Tags must be strings or null, or the cast
        /// throws.
        /// </summary>
        protected void AddMenuItemClickEvents(Menu menu)
        {
            foreach (MenuItem item in menu.MenuItems)
            {
                string itemTag = (string)item.Tag;
                if (!item.IsParent)
                {
                    if (!string.IsNullOrEmpty(itemTag))
                    {
                        EventContainer.Add(item, "Click", new EventHandler(this.MenuItem_Click));
                    }
                }
                else
                {
                    AddMenuItemClickEvents(item);
                }
            }
        }

        private void MenuItem_Click(Object sender, EventArgs e)
        {
            String senderName = ((MenuItem)sender).Name;
            Object senderTag = ((MenuItem)sender).Tag;
            ClickHandler(senderName, senderTag);
        }

        /// <summary>
        /// Resolution order: a Tag containing a dot replaces the name with its last segment, e.g.
        /// "A.B.Print" gives "Print". A name that matches a CPCommandID member raises a descriptor.
        /// A Tag equal to the WarmUp dialog ID raises a dialog command. A CPCommandID Tag raises a
        /// descriptor for that command. Anything else is raised as the Tag string.
        /// </summary>
        private void ClickHandler(String senderName, Object senderTag)
        {
            if (senderTag is string && ((string)senderTag).Contains(".")) //fully qualified command name
            {
                string fullyQualifiedName = (string)senderTag;
                int i = fullyQualifiedName.LastIndexOf(".");
                senderName = fullyQualifiedName.Substring(i + 1);
            }

            // IsDefined is checked first and is case-sensitive, so Enum.Parse below only sees
            // exact member names and cannot fail.
            if (!string.IsNullOrEmpty(senderName) 
                && Enum.IsDefined(typeof(CPCommandID), senderName) )
            {
                CPCommandDescriptor commandDescriptor = new CPCommandDescriptor((CPCommandID)Enum.Parse(typeof(CPCommandID), senderName), senderTag, null);
                OnCommand(commandDescriptor);
            }
            else if (senderTag.ToString() == BriteMex.Plugin.Aud.DialogID.WarmUp.ToString())
            {
                DialogOnOffControlCommand commandDescriptor = new DialogOnOffControlCommand(BriteMex.Plugin.Aud.DialogID.WarmUp, true, null);
                OnCommand(commandDescriptor);
            }
            else if (senderTag is CPCommandID)
            {
                OnCommand(new CPCommandDescriptor((CPCommandID)senderTag, senderTag, null));
            }
            else
            {
                string command = (string)senderTag;
                OnCommand(command);
            }
        }

        /// <summary>
        /// Adds the events to each tool strip item if it contains a string value.
        /// </summary>
        /// <param name="toolStrip"></param>
        protected void AddToolstripButtonClickEvents(ToolStrip toolStrip)
        {
            foreach (ToolStripItem item in toolStrip.Items)
            {
                if (item is ToolStripDropDownButton)
                {
                    ToolStripDropDownButton dropDownButton = item as ToolStripDropDownButton;
                    foreach (ToolStripItem dropDownItem in dropDownButton.DropDownItems)
                    {
                        string dropDownItemTag = (string)dropDownItem.Tag;
                        if (!string.IsNullOrEmpty(dropDownItemTag))
                        {
                            EventContainer.Add(dropDownItem, "Click", new EventHandler(this.ToolStripItem_Click));
                        }
                    }
                }
                // Short-circuit: the string cast only runs when Tag is not a CPCommandID, so enum
                // tags are wired too. A drop-down button is wired itself as well as its items when
                // its own Tag qualifies.
                if ( item.Tag is BriteMex.Plugin.Aud.CPCommandID || !string.IsNullOrEmpty((string)item.Tag))
                {
                    EventContainer.Add(item, "Click", new EventHandler(this.ToolStripItem_Click));
                }
                
            }
        }

        /// <summary>
        /// Occurs when a user has clicked a toolbar button.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">The event arguments.</param>
        public void ToolStripItem_Click(Object sender, EventArgs e)
        {
            // Exceptions from command handling are shown in a dialog instead of leaving the click
            // event.
            try
            {
                ToolStripItem item = sender as ToolStripItem;
                if (item != null)
                {
                    ClickHandler(item.Name, item.Tag);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when the user clicks a toolbar button or a menu item.
        /// Checks if it is the FlippingOfControlsCommand.
        /// </summary>
        /// <param name="commandName"></param>
        protected void OnCommand(string commandName)
        {
            // Two commands never reach Command as a plain string. The flipping dialog opens here,
            // and the ambient-noise command is re-raised with an extra true argument.
            if (commandName == BriteMex.Plugin.Aud.ReflectedCommandNames.OpenFlippingOfControlsCommand) //If the flipping-of-controls was pressed.
            {
                this.LaunchFlippingOfControlsDialog();
                return;
            }

            if (commandName == BriteMex.Plugin.Aud.ReflectedCommandNames.ShowHideAmbientNoiseAssessorDialogCommand)
            {
                this.OnCommand(new CommandEventArgs(BriteMex.Plugin.Aud.ReflectedCommandNames.ShowHideAmbientNoiseAssessorDialogCommand, true));
                return;
            }

            //Note that if the command is consumed by the Application class, the AppDialogController will likely react
            //and not call us in the end. (If the base class is derived from JalvetroFormCPControl.)
            if (Command != null)
            {
                Command(this, new CommandEventArgs(commandName));
            }
        }


        protected void OnCommand(CPCommandDescriptor commandDescriptor)
        {
            if (Command != null)
            {
                Command(this, new BriteMex.Plugin.EventArgs<CPCommandDescriptor>(commandDescriptor));
            }
        }

        protected void OnCommand(DialogOnOffControlCommand commandDescriptor)
        {
            if (Command != null)
            {
                Command(this, new BriteMex.Plugin.EventArgs<DialogOnOffControlCommand>(commandDescriptor));
            }
        }

        protected void OnCommand(CommandEventArgs commandEventArgs)
        {
            if (Command != null)
            {
                Command(this, commandEventArgs);
            }
        }
        /// <summary>
        /// Launches the FlippingOfControlsDialog box.
        /// </summary>
        private void LaunchFlippingOfControlsDialog()
        {
            // Width and height are passed as 0, so only position and window state come from
            // settings.
            WindowPositionAndState windowParams = new WindowPositionAndState(Properties.Settings.Default.FlipDialogLeft, Properties.Settings.Default.FlipDialogTop, 0, 0, (WindowState)Properties.Settings.Default.FlipDialogWindowState);

            FlippingOfControlsDialog flippingOfControlsDialog = new FlippingOfControlsDialog(Suite.Plugin.Aud.EnumUtil.IsAstera(MenuCommon.CurrentAudiometer), MenuCommon.CurrentLookPatientInTheEye, MenuCommon.CurrentStimulusPosition, windowParams);
            bool? result = flippingOfControlsDialog.JalvetroShowDialog(null);

            // The position is stored whether the dialog was accepted or cancelled.
            StorePositionInfo(flippingOfControlsDialog);

            if (result == true)
            {
                // The command is only sent when the dialog returns true. Handlers read Item1 as
                // LookPatientInTheEye and Item2 as StimulusPosition.
                Tuple<bool, Suite.Plugin.Aud.StimulusPosition> t = new Tuple<bool, Plugin.Aud.StimulusPosition>(flippingOfControlsDialog.LookPatientInTheEye, flippingOfControlsDialog.StimulusPosition);
                CommandEventArgs cmd = new CommandEventArgs(Plugin.Aud.ReflectedCommandNames.PersistFlippingOfControlsCommand, t);                
                OnCommand(cmd);
            }
        }

        /// <summary>
        /// These values are read back by LaunchFlippingOfControlsDialog the next time the dialog
        /// opens.
        /// </summary>
        private void StorePositionInfo(FlippingOfControlsDialog dialog)
        {
            //store the position on close
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.FlipDialogTop = dialog.Top;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.FlipDialogLeft = dialog.Left;
            BriteMex.Plugin.Aud.UI.Properties.Settings.Default.FlipDialogWindowState = (int)dialog.WindowState;
        }
        #endregion
    }
}
