/*
 * Shows a wizard page where the user sets the lock on user tests to one of three OnTemporarilyOff
 * states. No means locked, Yes means unlocked, and TurnedOn means locked but forced open. Each
 * user click on either checkbox is turned into a state and goes through the UserTestLock setter.
 * The setter sends a notification, stores the state and then redraws both checkboxes. Because only
 * that setter moves the checkboxes, the boxes and the stored state stay in step.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using BriteMex.LowLevelUtility;

using BriteMex.Plugin;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Utility;
using HelpInfo = BriteMex.Kernel.Data.Types.HelpInfo;

namespace BriteMex.Kernel.UI.Forms.Wizard
{
    /// <summary>
    /// Lets the user choose if user tests are to be locked or not
    /// </summary>
    public class LockUserTestsCtrl : JalvetroWizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox lockUserTestCheckBox;        
        private OnTemporarilyOff userTestLock;
        private System.Windows.Forms.CheckBox forceLockOpenCheckBox;
        private string helpNamespace;
        private string helpKeyword;

        public LockUserTestsCtrl()
		{
			// To support localization
			InitializeComponent();

			this.Text = ResourceStrings.LockUserTests;
 
			LastPage = true;
			this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
			this.HelpKeyword   = HelpInfo.ProtectUserTestsHelp;

            // The handlers are attached to Click rather than CheckedChanged. The Show methods set
            // Checked in code, and that does not raise Click, so redrawing never loops back into
            // the setter.
            forceLockOpenCheckBox.Click += new EventHandler(forceLockOpenCheckBox_Click);
            lockUserTestCheckBox.Click += new EventHandler(lockUserTestCheckBox_Click);
		}

        /// <summary>
        /// Gets/Sets if the userTest lock is enabled or disabled.
        /// </summary>
        public OnTemporarilyOff UserTestLock
        {
            get { return this.userTestLock; }
            set 
            {
                // The notification is sent before the new state is stored. It is sent on every
                // assignment, including a repeat of the current value, but only when a service
                // instance exists. No maps to UserTest_Disable_LockOpen, while both Yes and
                // TurnedOn map to UserTest_Enable_LockOpen.
                if (ServiceInterface.Instance != null)
                {
                    //SenderId:9653 - Sent from OpenUserTests
                    NotificationId id = (value == OnTemporarilyOff.No ? NotificationId.UserTest_Disable_LockOpen : NotificationId.UserTest_Enable_LockOpen);
                    ((NotificationEngine)ServiceInterface.Instance).SendNotification(9653, id);
                }

                this.userTestLock = value;
                
                // A value outside the three cases is still stored, but it leaves both checkboxes
                // as they were.
                switch (value)
                {
                    case OnTemporarilyOff.No:
                        ShowLockTurnedOnUnconditionally();
                        	break;
                    case OnTemporarilyOff.Yes:
                        ShowLockTurnedOff();
                        break;
                    case OnTemporarilyOff.TurnedOn:
                        ShowLockForcedOpen();
                        break;
                }
            }
        }

        /// <summary>
        /// Is the lock forced open?
        /// </summary>
        /// <returns></returns>
        public bool IsLockForcedOpen()
        {
            // Only TurnedOn counts as forced open. No, the plain locked state, returns false.
            return (this.userTestLock == OnTemporarilyOff.TurnedOn);
        }


        private void ShowLockTurnedOff()
        {
            this.lockUserTestCheckBox.Checked = false;
            this.forceLockOpenCheckBox.Checked = false;
            ShowOrHideForceOpenCheckBox(false);
        }

        private void ShowLockTurnedOnUnconditionally()
        {
            this.lockUserTestCheckBox.Checked = true;
            this.forceLockOpenCheckBox.Checked = false;
            ShowOrHideForceOpenCheckBox(true);
            
        }

        private void ShowLockForcedOpen()
        {
            this.lockUserTestCheckBox.Checked = true;
            this.forceLockOpenCheckBox.Checked = true;
            ShowOrHideForceOpenCheckBox(true);
        }

        /// <summary>
        /// Changes only Enabled, so the force-open box stays visible but greyed out while the lock
        /// is off.
        /// </summary>
        private void ShowOrHideForceOpenCheckBox( bool show)
        {
            this.forceLockOpenCheckBox.Enabled = show;
        }

        private void forceLockOpenCheckBox_Click(object sender, EventArgs e)
        {
            // Unchecking the force-open box returns to No, so the lock stays on. For example,
            // clearing it while in TurnedOn gives No, and ShowLockTurnedOnUnconditionally then
            // keeps the lock box checked.
            if (this.forceLockOpenCheckBox.Checked)
                UserTestLock = OnTemporarilyOff.TurnedOn;
            else
                UserTestLock = OnTemporarilyOff.No;
        }

        private void lockUserTestCheckBox_Click(object sender, EventArgs e)
        {
            // Checked gives No (locked) and unchecked gives Yes. For example, unchecking sends
            // Enable_LockOpen, clears both boxes and disables the force-open box through
            // ShowLockTurnedOff.
            UserTestLock = (this.lockUserTestCheckBox.Checked ? OnTemporarilyOff.No : OnTemporarilyOff.Yes);
        }

        /// <summary>
        /// Disposes the Wizard page and all components
        /// </summary>
        /// <param name="disposing">true=dispose, false=do not dispose</param>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Help

        /// <summary>
        /// Get or set the Help Namespace of this component.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        /// <summary>
        /// Get or set the Help Keyword of this component.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Gets called when the components get initialized
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LockUserTestsCtrl));
            this.lockUserTestCheckBox = new System.Windows.Forms.CheckBox();
            this.forceLockOpenCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lockUserTestCheckBox
            // 
            resources.ApplyResources(this.lockUserTestCheckBox, "lockUserTestCheckBox");
            this.lockUserTestCheckBox.Name = "lockUserTestCheckBox";
            this.lockUserTestCheckBox.UseVisualStyleBackColor = true;
            // 
            // forceLockOpenCheckBox
            // 
            resources.ApplyResources(this.forceLockOpenCheckBox, "forceLockOpenCheckBox");
            this.forceLockOpenCheckBox.Name = "forceLockOpenCheckBox";
            this.forceLockOpenCheckBox.UseVisualStyleBackColor = true;
            // 
            // LockUserTestsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            this.Controls.Add(this.forceLockOpenCheckBox);
            this.Controls.Add(this.lockUserTestCheckBox);
            this.Name = "LockUserTestsCtrl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LockUserTestsCtrl_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Handles the Help button in the upper right corner of the GUI
		/// </summary>
		/// <param name="sender">An instance of the class calling this method</param>
		/// <param name="hlpevent">Arguments and properties for the current event</param>
		private void LockUserTestsCtrl_HelpRequested(object sender, 
			System.Windows.Forms.HelpEventArgs hlpevent)
		{
			
			// Passes the parent's string form, together with the help namespace and keyword set in
			// the constructor, to HelpLogger.
			HelpLogger.ShowHelp( this.Parent.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent );
		}
	}
}
