/*
 * A modal dialog where the user types manual target curves for both ears and picks the target
 * curve type. The constructor builds one ManualTarget grid per ear, places the two grids in the
 * panels and forwards their change events through a static event. Picking a curve type writes it
 * straight into the shared fitting details, but if storage already holds a manual-target fitting
 * entry the picker is swapped for a read-only text box. On OK, each grid row becomes a CBCurve in
 * targets, keyed by ear and row number. With showRecordedSettings set, the Shown handler turns
 * every input read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Utility;


namespace BriteMex.Plugin.Rem.UI.Components
{
    public partial class EnterTargetsDialog : MeasureForm
    {
        /// <summary>
        /// Binds the combo box to TargetCurveType values; its Checked event is routed to
        /// comboHelper_Checked, which writes the choice back into localFittingDetails.
        /// </summary>
        private BriteMex.Utility.ComboBoxHelper<TargetCurveType> comboHelperTargetCurveType;
        /// <summary>
        /// One grid control per ear, created in the constructor; buttonOk_Click reads the entered
        /// cell values from these.
        /// </summary>
        private readonly Dictionary<Ear, ManualTarget> manualTargets = new Dictionary<Ear, ManualTarget>();
        private Data.Configuration.RemView remViewSettings;
        private Data.FittingDetails_200_5.FittingDetailsManual localFittingDetails;
        private Storage storage;
        private System.Drawing.Color sideLeftColor;
        private System.Drawing.Color sideRightColor;
        private bool showRecordedSettings;
        /// <summary>
        /// Set in the constructor from the stored curve type: REMHL gives ORIGINAL_REM_HL_BC, any
        /// other type gives ORIGINAL_REM_SPECTRUM.
        /// </summary>
        private Data.StateStore.StorageCurveType storageCurveType;
        private int curveId;
        /// <summary>
        /// Filled by buttonOk_Click: for each ear, a map from the 1-based grid row number to the
        /// curve read from that row; it is internal so the caller can read it once the dialog
        /// closes.
        /// </summary>
        internal Dictionary<Ear, Dictionary<int, CBCurve>> targets = new Dictionary<Ear, Dictionary<int, CBCurve>>();
        /// <summary>
        /// Event from this event sender which informs planes (manual target drawing) about the fact 
        /// that manual target has been changed
        /// </summary>
        public static event System.EventHandler<Plugin.EventArgs<bool>> ManualTargetChanged;

        public EnterTargetsDialog(Data.Configuration.RemView remViewSettings, System.Drawing.Color sideLeftColor, System.Drawing.Color sideRightColor, Data.FittingDetails_200_5.FittingDetailsManual localFittingDetails, bool showRecordedSettings, int curveId, Storage storage, string helpNamespace)
            : base()
        {            
            // Must run first, because the panels and combo box used below only exist once it has
            // run.
            InitializeComponent();
            this.remViewSettings = remViewSettings;
            this.sideLeftColor = sideLeftColor;
            this.sideRightColor = sideRightColor;
            this.showRecordedSettings = showRecordedSettings;
            this.localFittingDetails = localFittingDetails;
            this.storage = storage;
            this.curveId = curveId;

            var curveLeft = new Curve(CurveType.CurveTypes.Resolution.PATH_4_HZ);
            var curveRight = new Curve(CurveType.CurveTypes.Resolution.PATH_4_HZ);

            Ear.Left.ToString();
            Ear.Right.ToString(); 
            // The stored type sets both storageCurveType here and the combo box's first selection
            // further down.
            TargetCurveType tctMeas = localFittingDetails.ManualTargetCurveType;  
            if (tctMeas == TargetCurveType.REMHL)
            {
                storageCurveType = Data.StateStore.StorageCurveType.ORIGINAL_REM_HL_BC;
            }
            else
            {
                storageCurveType = Data.StateStore.StorageCurveType.ORIGINAL_REM_SPECTRUM;
            }
            
            // Both ears get the same settings, fitting details, read-only flag and curveId; only
            // the side color and the curve object differ.
            manualTargets[Ear.Left] = new ManualTarget(Ear.Left, this.remViewSettings, sideLeftColor, localFittingDetails, this.showRecordedSettings, curveId, curveLeft);
            manualTargets[Ear.Right] = new ManualTarget(Ear.Right, this.remViewSettings, sideRightColor, localFittingDetails, this.showRecordedSettings, curveId, curveRight);

            // Null settings or the Y_Same view put the left ear in Panel1 and the right ear in
            // Panel2; any other view swaps them.
            if (remViewSettings == null || remViewSettings.DualGraphView == Types.DualGraphView.Y_Same)
            {
                this.Panel1.Controls.Add(manualTargets[Ear.Left]);
                this.Panel2.Controls.Add(manualTargets[Ear.Right]);
            }
            else
            {
                this.Panel2.Controls.Add(manualTargets[Ear.Left]);
                this.Panel1.Controls.Add(manualTargets[Ear.Right]);
            }

            // Both handlers re-raise the static ManualTargetChanged event, so listeners hear about
            // edits from either ear.
            manualTargets[Ear.Left].ManualTargetChanged += new EventHandler<Plugin.EventArgs<bool>>(this.manualTargetLeft_ManualTargetChanged);
            manualTargets[Ear.Right].ManualTargetChanged += new EventHandler<Plugin.EventArgs<bool>>(this.manualTargetRight_ManualTargetChanged);

            // Must come after storage is assigned, because ManualTargetCurveExists reads it to
            // decide whether the picker stays editable.
            CreateAndInitializeComboCurveType(tctMeas);

            HelpNamespace = helpNamespace;
            HelpKeyword = HelpInfo.strHelpKeywordManualTargets;

            // F1 and the Help button both end in ShowHelp, using the namespace and keyword set
            // just above.
            this.HelpRequested += new HelpEventHandler(FittingDetailsDialog_HelpRequested);

            ShowInTaskbar = false;
            // Lets Cancel close the dialog even while an input holds a value that fails
            // validation.
            btnCancel.CausesValidation = false;
        }

        private void CreateAndInitializeComboCurveType(TargetCurveType tctMeas)
        {
            // Creating the helper also subscribes comboHelper_Checked, so later selections update
            // localFittingDetails.
            CreateComboHelper<TargetCurveType>(ref comboHelperTargetCurveType, ref targetCurveTypeComboBox);
            comboHelperTargetCurveType.UpdateControl(tctMeas);

            // Once any manual-target fitting entry is stored, the picker is hidden and a read-only
            // text box with the same name, size, tab order and selected text takes its place.
            if (ManualTargetCurveExists())
            {
                // the curve type can no longer be changed, show it read only
                this.SuspendLayout();
                TextBox textBox = new TextBox();
                textBox.BackColor = targetCurveTypeComboBox.BackColor;
                targetCurveTypeComboBox.Visible = false;
                textBox.Name = targetCurveTypeComboBox.Name;
                textBox.Left = targetCurveTypeComboBox.Left;
                textBox.Top = targetCurveTypeComboBox.Top + 2;
                textBox.Enabled = targetCurveTypeComboBox.Enabled;
                textBox.ReadOnly = true;
                textBox.Width = targetCurveTypeComboBox.Width;
                textBox.TabIndex = targetCurveTypeComboBox.TabIndex;
                // Relies on UpdateControl having selected an item; a null SelectedItem would throw
                // here.
                textBox.Text = targetCurveTypeComboBox.SelectedItem.ToString();
                textBox.Location = targetCurveTypeComboBox.Location;
                this.Controls.Add(textBox);
                textBox.Visible = true;
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Always fills both records from storage, but fills the two entries only when the left
        /// ear's FITTING list is not empty; otherwise the entries keep whatever the caller passed
        /// in. The right entry is looked up with the same curveId.
        /// </summary>
        private static void GetStorageEntry(int curveId, Storage storage, ref Storage.Record recordLeft, ref Storage.Record recordRight, ref Storage.RecordEntry recordEntryLeft, ref Storage.RecordEntry recordEntryRight)
        {
            recordLeft = storage[Ear.Left].Record;
            recordRight = storage[Ear.Right].Record;
            if (storage[Ear.Left].Record[Data.StateStore.TestType.FITTING].Count > 0)
            {
                recordEntryLeft = recordLeft[Data.StateStore.TestType.FITTING][curveId];
                recordEntryRight = recordRight[Data.StateStore.TestType.FITTING][curveId];
            }
        }

        /// <summary>
        /// A GetEnum implementation that also works for value types.
        /// </summary>
        internal static T GetEnum<T>(string name)
        {
            return (T)NorsaVel.BinarySerializer.EnumTypeConverter.GetEnum<T>(name);
        } //GetEnum

        internal void CreateComboHelper<T>(ref BriteMex.Utility.ComboBoxHelper<T> comboBoxHelper, ref System.Windows.Forms.ComboBox comboBox)
        {
            // Each new helper's Checked event goes to comboHelper_Checked, which decides by the
            // helper's type what to do with it.
            comboBoxHelper = new BriteMex.Utility.ComboBoxHelper<T>(comboBox, true, null);

            comboBoxHelper.Checked += new System.EventHandler<BriteMex.Plugin.EventArgs<object>>(this.comboHelper_Checked);
        }

        internal void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            // Only the TargetCurveType helper changes state; events from helpers of any other type
            // are ignored.
            if (sender is BriteMex.Utility.ComboBoxHelper<TargetCurveType>)
            {
                localFittingDetails.ManualTargetCurveType = (TargetCurveType)e.Value;
            }
        }

        /// <summary>
        /// The sender is replaced by this dialog and the boolean passes through unchanged; nothing
        /// is raised if no one subscribed.
        /// </summary>
        private void manualTargetLeft_ManualTargetChanged(object sender, Plugin.EventArgs<bool> e)
        {
            if (ManualTargetChanged != null)
            {
                ManualTargetChanged(this, new Plugin.EventArgs<bool>(e.Value));
            }
        }

        private void manualTargetRight_ManualTargetChanged(object sender, Plugin.EventArgs<bool> e)
        {
            if (ManualTargetChanged != null)
            {
                ManualTargetChanged(this, new Plugin.EventArgs<bool>(e.Value));
            }
        }

        /// <summary>
        /// Reads every row of each ear's grid into a CBCurve, putting each column's value at the
        /// point with the same index, then adds each ear's row map to targets.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            CBCurve temp;
            Dictionary<int, CBCurve> entriesRight = new Dictionary<int, CBCurve>();
            Dictionary<int, CBCurve> entriesLeft = new Dictionary<int, CBCurve>();
            foreach (var item in Types.EarValues)
            {
                foreach (DataGridViewRow dgrow in manualTargets[item].manualTargetdgview.Rows)
                {
                    temp = new CBCurve(new int[11]);
                    foreach (DataGridViewColumn dgcol in manualTargets[item].manualTargetdgview.Columns)
                    {
                        // A blank cell becomes -32767, so empty points can be told apart from an
                        // entered value of 0.
                        if (!string.IsNullOrEmpty(dgrow.Cells[dgcol.Index].FormattedValue.ToString()))
                        {
                            // Non-numeric text throws a FormatException, and a value outside
                            // -32768..32767 throws an OverflowException.
                            temp.FftPoints[dgcol.Index] = System.Convert.ToInt16(dgrow.Cells[dgcol.Index].FormattedValue.ToString());
                        }
                        else
                        {
                            temp.FftPoints[dgcol.Index] = -32767;
                        }
                    }

                    if (item == Ear.Left)
                    {
                        // Row numbers start at 1: the first grid row (index 0) is stored under key
                        // 1.
                        entriesLeft.Add(dgrow.Index + 1, temp);
                    }
                    else
                    {
                        entriesRight.Add(dgrow.Index + 1, temp);
                    }
                }
                if (item == Ear.Left)
                {
                    targets.Add(item, entriesLeft);
                }
                else
                {
                    targets.Add(item, entriesRight);
                }
            }
            // Assigning DialogResult closes the modal dialog and hands Yes back to the caller of
            // ShowDialog.
            DialogResult = System.Windows.Forms.DialogResult.Yes;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(null);
        }

        /// <summary>
        /// Walks the control tree recursively and puts every visible combo box, date picker and
        /// text box behind a read-only text box showing its value.
        /// </summary>
        private void SetReadOnly(System.Windows.Forms.Control control)
        {
            foreach (Control c in control.Controls)
            {
                // Panels and FittingDetailsControlBase children are only containers here: the
                // method goes into them instead of disabling them.
                if (c is System.Windows.Forms.Panel || c is FittingDetailsControlBase)
                {
                    SetReadOnly(c);
                }
                else
                {
                    // Hidden controls are not replaced, so the picker already swapped out in
                    // CreateAndInitializeComboCurveType does not get a second text box.
                    if (c.Visible)
                    {
                        // change combo-boxes, date pickers and text boxes in read only mode
                        if ((c is ComboBox) || (c is DateTimePicker) || (c is TextBox))
                        {
                            TextBox textBox = new TextBox();
                            textBox.BackColor = c.BackColor;
                            c.Visible = false;
                            textBox.Name = c.Name;
                            textBox.Left = c.Left;
                            textBox.Top = c.Top + 2;
                            textBox.Enabled = c.Enabled;
                            textBox.ReadOnly = true;
                            textBox.Width = c.Width;
                            textBox.TabIndex = c.TabIndex;

                            // These are exact type checks, so a control derived from ComboBox,
                            // DateTimePicker or TextBox is hidden and replaced but its text box
                            // stays empty.
                            if ((c.GetType() == typeof(ComboBox)) && (((ComboBox)c).SelectedItem != null))
                            {
                                textBox.Text = ((ComboBox)c).SelectedItem.ToString();
                            }
                            if (c.GetType() == typeof(DateTimePicker))
                            {
                                textBox.Text = ((DateTimePicker)c).Value.Date.ToShortDateString();
                            }
                            if (c.GetType() == typeof(TextBox))
                            {
                                textBox.Text = ((TextBox )c).Text;
                            }

                            // The text box is added to the same parent as the hidden control, so
                            // the copied Left and Top point to the same spot.
                            control.Controls.Add(textBox);
                            textBox.Visible = true;
                        }
                    }

                    // Buttons and labels stay usable; every other control, hidden originals
                    // included, is disabled.
                    if (!(c is Button) && !(c is Label))
                    {
                        c.Enabled = false;
                    }
                }
            }
        }

        private void FittingDetailsDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(hlpevent);
        }

        private void ShowHelp(HelpEventArgs hlpevent)
        {
            // The Help button passes null event arguments, while F1 passes the real HelpEventArgs.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        [Category("Misc"),
        Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            // Set in the constructor from the helpNamespace argument and passed to HelpLogger on
            // every help request.
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }
        private string helpNamespace;

        [Category("Misc"),
        Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            // Set in the constructor to HelpInfo.strHelpKeywordManualTargets.
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }
        private string helpKeyword;

        private void EnterTargetsDialog_Shown(object sender, EventArgs e)
        {
            // Runs after the form is shown, once its layout is in place; the OK button then takes
            // the freed Help position.
            if (showRecordedSettings)
            {
                this.SuspendLayout();
                SetReadOnly(this);

                btnHelp.Hide();
                btnOK.Location = btnHelp.Location;

                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// True when any stored FITTING entry for either ear uses the MANUAL_TARGETS fitting rule.
        /// The count check inside is always met once such an entry is found, so empty storage gives
        /// false.
        /// </summary>
        internal bool ManualTargetCurveExists()
        {
            bool exist = false;
            foreach (var item in Types.EarValues)
            {
                foreach (var re in storage[item].Record[Data.StateStore.TestType.FITTING].Values)
                {
                    if (re.FittingDetailsPublic.FittingRule == Data.StateStore.FittingRule.MANUAL_TARGETS)
                    {
                        if (item == Ear.Left)
                            exist |= storage[Ear.Left].Record[Data.StateStore.TestType.FITTING].Count > 0;
                        else
                            exist |= storage[Ear.Right].Record[Data.StateStore.TestType.FITTING].Count > 0;
                    }
                }
            }
            return exist;
        }
    }
}
