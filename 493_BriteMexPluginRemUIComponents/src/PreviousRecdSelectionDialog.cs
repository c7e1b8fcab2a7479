using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvetro;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Dialog box used to select previous recordings for left and right ears.
    /// </summary>
    public class PreviousRecdSelectionDialog : MeasureControl.MeasureForm
    {
        /// <summary>
        /// Kept so that buttonOK_Click can map the selected ActionId back to its measurement data.
        /// </summary>
        private IAction[] leftRecdActions = null;
        private IAction[] rightRecdActions = null;
        private EarSideRecord currentRecdLeft = null;
        private EarSideRecord currentRecdRight = null;
        private bool recdDataCurrentSessionLeft = false;
        private bool recdDataCurrentSessionRight = false;
        

        /// <summary>
        /// Vertical distance in pixels between rows.
        /// </summary>
        private int margin = 20;
        /// <summary>
        /// Both ears are editable unless EditableEars is set before the rows are created.
        /// </summary>
        private EarStates editableEars = EarStates.Both;
        private IContainer components;
        private Panel mainPanelLeft;
        private Panel leftLabelPanel;
        private Panel rightLabelPanel;
        private Panel rightRadioButtonPanel;
        private Panel leftRadioButtonPanel;
        private Label descriptionLabel;
        private Label labelLeft;
        private Label labelRight;
        private Label labelLeftRecdAction;
        private Label labelRightRecdAction;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonHelp;
        private string helpKeyword;
        private string helpNamespace;
        private Panel mainPanelRight;
        private Label labelStatusMessage;

        /// <summary>
        /// Constructor
        /// </summary>
        public PreviousRecdSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the left actions to the dialog. An actions is a coupler curve selected in the stored actions window.
        /// In order to maintain the layout, the summary actions, that are temporarily added to the exported tree, are
        /// played by the stored actions window to make the left and right previous recording calculation simpler.
        /// </summary>
        /// <param name="recdActions">The actions that will be added to the dialog. Is null when no coupler curves are selected in the stored actions window.</param>
        public void AddLeftRecdActions(IAction[] recdActions)
        {
            // Save to use outside class
            this.leftRecdActions = recdActions;

            int lineNumber = (recdDataCurrentSessionLeft) ? 1 : 0; ;
            int locationY = 5;
            // All left buttons share TabIndex 5 and all right buttons share 6. This keeps the left
            // panel ahead of the right one in the tab order, whatever the row count.
            int tabIndex = 5;
            
            if (recdActions != null)
            {
                foreach (IAction action in recdActions)
                {
                    // There is no need to display the same recording as the current one
                    if (currentRecdLeft == null || action.ActionData.ActionId != currentRecdLeft.REMAction.ActionData.ActionId)
                    {
                        // Create the check box
                        RadioButton inCheckBox = CreateCheckBox(lineNumber, locationY, tabIndex, action, EarStates.Left);
                        inCheckBox.CheckedChanged += leftCheckBox_CheckedChanged;
                        // The radio button panel and the label panel are matched by index in
                        // HighlightLabelsLeft. Each button added here must be followed by exactly
                        // one label, in the same order.
                        leftRadioButtonPanel.Controls.Add(inCheckBox);

                        // Create the label
                        Label descriptionLabelLeft = CreateLabel(lineNumber, action, inCheckBox, true);
                        leftLabelPanel.Controls.Add(descriptionLabelLeft);

                        lineNumber++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the right actions to the dialog. An actions is a coupler curve selected in the stored actions window.
        /// In order to maintain the layout, the summary actions, that are temporarily added to the exported tree, are
        /// played by the stored actions window to make the left and right previous recording calculation simpler.
        /// </summary>
        /// <param name="recdActions">The actions that will be added to the dialog. Is null when no coupler curves are selected in the stored actions window.</param>
        public void AddRightRecdActions(IAction[] recdActions)
        {
            // Save to use outside class
            this.rightRecdActions = recdActions;

            int lineNumber = (recdDataCurrentSessionRight) ? 1 : 0; ;
            int locationY = 5;
            int tabIndex = 6;

            if (recdActions != null)
            {
                foreach (IAction action in recdActions)
                {
                    // There is no need to display the same recording as the current one
                    if (currentRecdRight == null || action.ActionData.ActionId != currentRecdRight.REMAction.ActionData.ActionId)
                    {
                        // Create the check box
                        RadioButton inCheckBox = CreateCheckBox(lineNumber, locationY, tabIndex, action, EarStates.Right);
                        inCheckBox.CheckedChanged += rightCheckBox_CheckedChanged;
                        // The radio button panel and the label panel are matched by index in
                        // HighlightLabelsRight. Each button added here must be followed by exactly
                        // one label, in the same order.
                        rightRadioButtonPanel.Controls.Add(inCheckBox);

                        // Create the label
                        Label descriptionLabelRight = CreateLabel(lineNumber, action, inCheckBox, true);
                        rightLabelPanel.Controls.Add(descriptionLabelRight);

                        lineNumber++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the current recording to the left actions list, so that the left ear can be calculated from the
        /// current recording
        /// </summary>
        /// <param name="recdLeft">The current recording.</param>
        public void RecdDataCurrentSessionLeft(EarSideRecord recdLeft)
        {
            recdDataCurrentSessionLeft = true;
            bool dataAvailable = false;

            currentRecdLeft = recdLeft;

            int locationY = 5;
            int tabIndex = 5;

            // If there is data to make a previous recording with, then the store facade sends a dummy record
            // containing the type of insert phone used. 
            if (recdLeft != null && recdLeft.Record[Data.StateStore.TestType.Unaided].Count > 1)
            {
                // A count of exactly 1 means only that placeholder is present. The current-session
                // row is still added either way, but it is labelled as having no data.
                dataAvailable = true;
            }

            // Create the check box
            RadioButton inCheckBox = CreateCheckBox(0, locationY, tabIndex, null, EarStates.Left);
            inCheckBox.CheckedChanged += leftCheckBox_CheckedChanged;
            leftRadioButtonPanel.Controls.Add(inCheckBox);
            // Create the label
            Label descriptionLabelLeft = CreateLabel(0, null, inCheckBox, dataAvailable);
            leftLabelPanel.Controls.Add(descriptionLabelLeft);

            HighlightLabelsLeft();

        }

        /// <summary>
        /// Adds the current recording to the right actions list, so that the right ear can be calculated from the
        /// current recording
        /// </summary>
        /// <param name="recdRight">The current recording.</param>
        public void RecdDataCurrentSessionRight(EarSideRecord recdRight)
        {
            recdDataCurrentSessionRight = true;
            bool dataAvailable = false;

            currentRecdRight = recdRight;

            int locationY = 5;
            int tabIndex = 6;

            // If there is data to make a previous recording with, then the store facade sends a dummy record
            // containing the type of insert phone used. 
            if (recdRight != null && recdRight.Record[Data.StateStore.TestType.Unaided].Count > 1)
            {
                // A count of exactly 1 means only that placeholder is present. The current-session
                // row is still added either way, but it is labelled as having no data.
                dataAvailable = true;
            }

            // Create the check box
            RadioButton inCheckBox = CreateCheckBox(0, locationY, tabIndex, null, EarStates.Right);
            inCheckBox.CheckedChanged += rightCheckBox_CheckedChanged;
            rightRadioButtonPanel.Controls.Add(inCheckBox);

            // Create the label
            Label descriptionLabelRight = CreateLabel(0, null, inCheckBox, dataAvailable);
            rightLabelPanel.Controls.Add(descriptionLabelRight);

            HighlightLabelsRight();
        }

        /// <summary>
        /// Gets the ID of the selected action.
        /// </summary>
        /// <returns>The selected Action.</returns>
        public ActionId GetSelectedActionID(EarStates ear)
        {
            // Loop through all the checkboxes and return the selected one
            Control.ControlCollection radioButtons;
            
            // Both and every other value throw; a caller asks for one ear at a time.
            switch (ear)
            {
                case EarStates.Left:
                    radioButtons = leftRadioButtonPanel.Controls;
                    break;
                case EarStates.Right:
                    radioButtons = rightRadioButtonPanel.Controls;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ear", "ear must be Left or Right");
            }

            if (radioButtons != null)
            {
                // Every control in the panel is cast to RadioButton, so the panel must hold
                // nothing else.
                foreach (RadioButton checkBox in radioButtons)
                {
                    if (checkBox.Checked)
                    {
                        if (checkBox.Tag != null)
                        {
                            return (ActionId)checkBox.Tag;
                        }
                        else
                        {
                            // A null Tag marks the current-session row. Choosing the current
                            // session therefore reads the same as having nothing checked.
                            return ActionId.Empty;
                        }
                    }
                }
            }

            return ActionId.Empty;
        }

        #region Private Event Methods

        private void leftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            HighlightLabelsLeft();
        }

        private void rightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            HighlightLabelsRight();
        }


        #endregion //Private Event Methods

        #region Private Methods

        /// <summary>
        /// Highlights selected actions.
        /// </summary>
        private void HighlightLabelsLeft()
        {
            Font normalFont = this.Font;
            // XOR flips the Bold bit of the form font rather than forcing it on.
            Font boldFont = new Font(this.Font, this.Font.Style ^ FontStyle.Bold);
            
            for (int count=0; count < leftRadioButtonPanel.Controls.Count; count++)
            {
                RadioButton radioButton = (RadioButton)leftRadioButtonPanel.Controls[count];

                if (radioButton.Checked)
                {
                    // Label count per panel must match button count, or this index goes out of
                    // range.
                    leftLabelPanel.Controls[count].Font = boldFont;
                }
                else
                {
                    leftLabelPanel.Controls[count].Font = normalFont;
                }
            }
        }

        /// <summary>
        /// Highlights selected actions.
        /// </summary>
        private void HighlightLabelsRight()
        {
            Font normalFont = this.Font;
            Font boldFont = new Font(this.Font, this.Font.Style ^ FontStyle.Bold);

            for (int count = 0; count < rightRadioButtonPanel.Controls.Count; count++)
            {
                RadioButton radioButton = (RadioButton)rightRadioButtonPanel.Controls[count];

                if (radioButton.Checked)
                {
                    rightLabelPanel.Controls[count].Font = boldFont;
                }
                else
                {
                    rightLabelPanel.Controls[count].Font = normalFont;
                }
            }
        }

        /// <summary>
        /// Creates the labels that contains the date of the measurement action.
        /// </summary>
        /// <param name="i">Line number and tab order numbering.</param>
        /// <param name="recdAction">The measurement action.</param>
        /// <param name="rightCheckBox">The check box to pair with.</param>
        /// <returns>Returns the created label.</returns>
        private Label CreateLabel(int i, IAction recdAction, ButtonBase rightCheckBox, bool dataAvailable)
        {
            Label descriptionLabel = new Label();
            string dataAvailableText = "";

            descriptionLabel.Name = "descriptionLabel" + i.ToString();

            if (dataAvailable)
            {
                dataAvailableText = StringResources.strRecdMeasurement;
            }
            else
            {
                dataAvailableText = StringResources.strNoRecdData;
            }

            if (recdAction != null)
            {
                descriptionLabel.Text = string.Format("{0}: {1}", recdAction.ActionData.ActionId.DateTime.ToShortDateString(), dataAvailableText);
            }
            else
            {
                descriptionLabel.Text = string.Format("{0}: {1}", StringResources.strCurrentSession, dataAvailableText);
            }

            descriptionLabel.Left = 0;
            // The extra pixel lines the label text up with the 15-pixel radio button beside it.
            descriptionLabel.Top = rightCheckBox.Top + 1;
            if (recdAction != null)
            {
                descriptionLabel.Tag = recdAction.ActionData.ActionId;
            }
            else
            {
                descriptionLabel.Tag = null;
            }
            descriptionLabel.AutoSize = true;
            return descriptionLabel;
        }

        /// <summary>
        /// Creates a check box that is paired with a label. 
        /// </summary>
        /// <param name="lineNumber">Line number and tab order numbering.</param>
        /// <param name="locationY">Location of first check box.</param>
        /// <param name="tabIndex">Tab order number</param>
        /// <param name="ear">The ear to use the action on</param>
        /// <returns>The created check box</returns>
        private RadioButton CreateCheckBox(int lineNumber, int locationY, int tabIndex, IAction recdAction, EarStates ear)
        {
            // 
            // leftCheckBox
            // 
            RadioButton inCheckBox = new RadioButton();
            // The same name prefix is used for both ears, so names are unique only within one
            // panel.
            inCheckBox.Name = "leftCheckBox" + lineNumber.ToString();
            inCheckBox.Size = new System.Drawing.Size(15, 15);
            inCheckBox.Left = 0;
            inCheckBox.Top = locationY + (lineNumber * margin);
            inCheckBox.TabStop = true;
            inCheckBox.TabIndex = tabIndex;
            inCheckBox.CheckAlign = ContentAlignment.MiddleRight;
            inCheckBox.Padding = new Padding(0, 1, 0, 0);
            if (recdAction != null)
            {
                inCheckBox.Tag = recdAction.ActionData.ActionId;
            }
            else
            {
                inCheckBox.Tag = null;
            }
            inCheckBox.GotFocus += new EventHandler(CheckBox_GotFocus);
            inCheckBox.LostFocus += new EventHandler(CheckBox_LostFocus);
            // EditableEars is read only here, at creation time. It must be set before any Add or
            // RecdDataCurrentSession call, because changing it later leaves existing buttons as
            // they are.
            inCheckBox.Enabled = (this.editableEars == ear || this.editableEars == EarStates.Both);

            if ((lineNumber == 0) && (inCheckBox.Enabled)) 
            {
                inCheckBox.Checked = true;
            }

            return inCheckBox;
        }

        /// <summary>
        /// If the check box loses focus it is shown normally.
        /// </summary>
        /// <param name="sender">Checkbox losing focus</param>
        /// <param name="e">Event args</param>
        private void CheckBox_LostFocus(object sender, EventArgs e)
        {
            ButtonBase inCheckBox = null;
            if (sender is ButtonBase)
            {
                inCheckBox = sender as ButtonBase;
            }

            if (inCheckBox != null)
            {
                inCheckBox.BackColor = System.Drawing.SystemColors.Control;
            }
        }

        /// <summary>
        /// If the check box is in focus, it is highlighted.
        /// </summary>
        /// <param name="sender">Checkbox having focus</param>
        /// <param name="e">Event args</param>
        private void CheckBox_GotFocus(object sender, EventArgs e)
        {
            ButtonBase inCheckBox = null;
            if (sender is ButtonBase)
            {
                inCheckBox = sender as ButtonBase;
            }
            if (inCheckBox != null)
            {
                inCheckBox.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            }
        }

        /// <summary>
        /// Display the help window
        /// </summary>
        /// <param name="hlpevent">The arguments.</param>
        private void ShowHelp(HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        #endregion //Private Methods

        #region Button Events

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            // A null HelpEventArgs marks help opened from the button rather than from F1.
            ShowHelp(null);
        }
        
        private void PreviousRecdSelectionDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp(hlpevent);
        }
        
        #endregion //Button Events

        #region Public Properties

        /// <summary>
        /// Sets the status message label text.
        /// </summary>
        public string StatusMessage
        {
            set
            {
                // A null value is ignored and the current text is kept.
                if (value != null)
                {
                    this.labelStatusMessage.Text = value;
                }
            }
        }

        /// <summary>
        /// Sets the dialog title bar text
        /// </summary>
        public string DialogTitle
        {
            set
            {
                // A null value is ignored and the current title is kept.
                if (value != null)
                {
                    Text = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the description label text.
        /// </summary>
        public string Description
        {
            get
            {
                return descriptionLabel.Text;
            }
            set
            {
                descriptionLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets which ears are to be editable.
        /// </summary>
        public EarStates EditableEars
        {
            get
            {
                return editableEars;
            }
            set
            {
                // The new value affects only buttons created afterwards.
                if (editableEars != value)
                {
                    editableEars = value;
                }
            }
        }

        /// <summary>
        /// HelpKeyword is the HTML page for the startpage for the F1 help
        /// </summary>
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        /// <summary>
        /// HelpNamespace is the namespace for the startpage for the F1 help
        /// </summary>
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }
        #endregion //Public Properties

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ActionId inActionID = GetSelectedActionID(EarStates.Left);
            ActionId inActionID2 = GetSelectedActionID(EarStates.Right);

            Record inRecord = null;
            Record outRecord = null;
            
            // ActionId.Empty covers both the current session and no selection. In those cases no
            // Record is built, so the mixing check below runs only when both ears use stored
            // recordings.
            if (inActionID != ActionId.Empty)
            {
                // The ID came from a Tag set out of leftRecdActions, so the lookup runs against
                // that same stored array.
                inRecord = Record.FromPluginMeasurementData(GetAction(leftRecdActions, inActionID).MeasurementData);
            }

            if (inActionID2 != ActionId.Empty)
            {
                outRecord = Record.FromPluginMeasurementData(GetAction(rightRecdActions, inActionID2).MeasurementData);
            }

            // The left and right recordings must agree on coupler adapter and earpiece. A
            // single-ear selection is never rejected.
            if ((inRecord != null) && (outRecord != null))
            {
                // If the recordings are of different type, don't allow to mix
                if ((inRecord.CouplerCurveCouplerAdapter != outRecord.CouplerCurveCouplerAdapter) ||
                    (inRecord.Earpiece != outRecord.Earpiece))
                {
                    ExceptionHandler.ShowWarningDialog(
                        ErrorCode.CouplerAdapterOrEarpieceMismatch,
                        StringResources.strCannotMixRecdTypes,
                        this,
                        MessageBoxButtons.OK);
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
            }
            
            this.Close();
        }

        private IAction GetAction(IAction[] actions, ActionId actionID)
        {
            foreach (IAction action in actions)
            {
                if (action.ActionData.ActionId == actionID)
                {
                    return action;
                }
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviousRecdSelectionDialog));
            this.mainPanelLeft = new System.Windows.Forms.Panel();
            this.leftLabelPanel = new System.Windows.Forms.Panel();
            this.leftRadioButtonPanel = new System.Windows.Forms.Panel();
            this.rightLabelPanel = new System.Windows.Forms.Panel();
            this.rightRadioButtonPanel = new System.Windows.Forms.Panel();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.labelLeft = new System.Windows.Forms.Label();
            this.labelRight = new System.Windows.Forms.Label();
            this.labelLeftRecdAction = new System.Windows.Forms.Label();
            this.labelRightRecdAction = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.mainPanelRight = new System.Windows.Forms.Panel();
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.mainPanelLeft.SuspendLayout();
            this.mainPanelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanelLeft
            // 
            resources.ApplyResources(this.mainPanelLeft, "mainPanelLeft");
            this.mainPanelLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mainPanelLeft.Controls.Add(this.leftLabelPanel);
            this.mainPanelLeft.Controls.Add(this.leftRadioButtonPanel);
            this.mainPanelLeft.Name = "mainPanelLeft";
            // 
            // leftLabelPanel
            // 
            resources.ApplyResources(this.leftLabelPanel, "leftLabelPanel");
            this.leftLabelPanel.Name = "leftLabelPanel";
            // 
            // leftRadioButtonPanel
            // 
            resources.ApplyResources(this.leftRadioButtonPanel, "leftRadioButtonPanel");
            this.leftRadioButtonPanel.Name = "leftRadioButtonPanel";
            // 
            // rightLabelPanel
            // 
            resources.ApplyResources(this.rightLabelPanel, "rightLabelPanel");
            this.rightLabelPanel.Name = "rightLabelPanel";
            // 
            // rightRadioButtonPanel
            // 
            resources.ApplyResources(this.rightRadioButtonPanel, "rightRadioButtonPanel");
            this.rightRadioButtonPanel.Name = "rightRadioButtonPanel";
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // labelLeft
            // 
            resources.ApplyResources(this.labelLeft, "labelLeft");
            this.labelLeft.Name = "labelLeft";
            // 
            // labelRight
            // 
            resources.ApplyResources(this.labelRight, "labelRight");
            this.labelRight.Name = "labelRight";
            // 
            // labelLeftRecdAction
            // 
            resources.ApplyResources(this.labelLeftRecdAction, "labelLeftRecdAction");
            this.labelLeftRecdAction.Name = "labelLeftRecdAction";
            // 
            // labelRightRecdAction
            // 
            resources.ApplyResources(this.labelRightRecdAction, "labelRightRecdAction");
            this.labelRightRecdAction.Name = "labelRightRecdAction";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // mainPanelRight
            // 
            resources.ApplyResources(this.mainPanelRight, "mainPanelRight");
            this.mainPanelRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mainPanelRight.Controls.Add(this.rightLabelPanel);
            this.mainPanelRight.Controls.Add(this.rightRadioButtonPanel);
            this.mainPanelRight.Name = "mainPanelRight";
            // 
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            // 
            // PreviousRecdSelectionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.mainPanelRight);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelRightRecdAction);
            this.Controls.Add(this.labelLeftRecdAction);
            this.Controls.Add(this.labelRight);
            this.Controls.Add(this.labelLeft);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.mainPanelLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreviousRecdSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PreviousRecdSelectionDialog_HelpRequested);
            this.mainPanelLeft.ResumeLayout(false);
            this.mainPanelLeft.PerformLayout();
            this.mainPanelRight.ResumeLayout(false);
            this.mainPanelRight.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
