/*
 * Drives one wizard page that measures and saves coupler curves for the left and right ear. The
 * constructor wires both measurement buttons to one click handler and tracks the device
 * connection. InitCouplerMeasurementPage fills the table, coupler type and picture from the shared
 * couplerInfo dictionary and clears the per-ear change flags. A click checks the connection and
 * the probe, writes the combo box's coupler type into couplerInfo and raises ButtonClick. The host
 * then switches buttons with the play and idle methods and reports new curves through
 * UpdateCouplerInfo, which marks that ear as changed. Finish raises RequestSaveCouplerCurve for
 * each changed ear and reads the ProbeWriteSuccess flags, which the handler must set before it
 * returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Wizard page whose only way out is Finish: Previous and Next are always disabled.
    /// </summary>
    public class CouplerMeasurementPage : WizardBase, IJalvetroWizardPage
    {
        /// <summary>
        /// Per-ear curve and type, held by reference with the caller, so edits made here are seen
        /// there. UpdateCouplerType reads both the LEFT and RIGHT keys whatever ear it is given, so
        /// both must exist.
        /// </summary>
        private Dictionary<EarStates, CouplerInfo> couplerInfo;
        /// <summary>
        /// Read only in the click handler, which needs a LEFT key for left clicks and a RIGHT key
        /// for right clicks.
        /// </summary>
        private Dictionary<EarStates, ProbeType> attachedProbeType;
        /// <summary>
        /// Starts as UNKNOWN. DisableMeasureButtonForNotMonoModeProbe has no case for UNKNOWN or
        /// BOTH, so with those values it leaves labels and buttons as they are.
        /// </summary>
        private EarStates monoProbe = EarStates.UNKNOWN;
        public EarStates MonoProbe
        {
            set { monoProbe = value; }
            get { return monoProbe; }
        }

        /// <summary>
        /// Kept current by the runtimeState event. Any value other than Connected makes a click
        /// show a warning instead of starting a measurement.
        /// </summary>
        private ConnectionState currentDeviceConnectionState;
        /// <summary>
        /// True for an ear once UpdateCouplerInfo has loaded a new curve for it. Finish clears the
        /// flag only after a successful write.
        /// </summary>
        private Dictionary<Ear, bool> dataChanged;

        private IContainer components;
        private Label measureDescription;
        private Label labelRightMeasure;
        private Label labelLeftMeasure;
        private CouplerMeasurementButton couplerMeasurementRightButton;
        private CouplerMeasurementButton couplerMeasurementLeftButton;
        private CouplerMeasurementTable couplerMeasurementTable;
        private Label couplerCalibrationDateLabel;
        private Label couplerCalibrationDate;
        private ComboBox couplerTypecomboBox;
        private Label couplerTypelabel;
        private PictureBox couplerMeasurementPictureBox;
        private BorderPanel calibrationDatePanel;
        private TextBox rightCouplerType;
        private Label couplerTypeDescription;
        private TextBox leftCouplerType;
        private GroupBox groupBoxMeasuredCouplerValues;

        public CouplerMeasurementPage(string helpNameSpace, string helpKeyWord, Dictionary<EarStates, CouplerInfo> couplerInfo,
            Dictionary<EarStates, ProbeType> attachedProbeType, RuntimeState runtimeState)
        {
            // Must run first, because every following line sets properties on controls it creates.
            InitializeComponent();

            // Set before DisableMeasureButtonForNotMonoModeProbe runs below, since that method
            // switches on MonoProbe.
            MonoProbe = runtimeState.MonoProbe;

            calibrationDatePanel.BorderColor = Color.White;
            couplerMeasurementLeftButton.Text = StringResources.strRecdCouplerMeasurementButtonLeft;
            couplerMeasurementRightButton.Text = StringResources.strRecdCouplerMeasurementButtonRight;
            this.Text = StringResources.strCouplerMeasurementPageTitle;

            // Each button puts its own Ear in the event args, so one handler serves both.
            couplerMeasurementLeftButton.Ear = Ear.LEFT;
            couplerMeasurementLeftButton.ButtonClick += new EventHandler<EventArgs<Ear>>(couplerMeasurementButton_ButtonClick);
            couplerMeasurementRightButton.Ear = Ear.RIGHT;
            couplerMeasurementRightButton.ButtonClick += new EventHandler<EventArgs<Ear>>(couplerMeasurementButton_ButtonClick);

            SetHelp(Controls, helpNameSpace, helpKeyWord);

            DisableMeasureButtonForNotMonoModeProbe();

            this.couplerInfo = couplerInfo;
            this.attachedProbeType = attachedProbeType;

            runtimeState.DeviceConnectionStateChanged += new RemConnectionStateEventHandler(runtimeState_ConnectionStateChanged);

            // Assumed connected at creation, because only later changes arrive through the event.
            currentDeviceConnectionState = ConnectionState.Connected;

            // Both keys are added up front, so the indexer reads in EarsAffected and Finish cannot
            // throw.
            dataChanged = new Dictionary<Ear, bool>();
            dataChanged.Add(Ear.LEFT, false);
            dataChanged.Add(Ear.RIGHT, false);

            InitCouplerTypeCombobox();
        }

        public event EventHandler<EventArgs<Ear>> ButtonClick;
        public event EventHandler<EventArgs<Ear>> RequestSaveCouplerCurve;

        /// <summary>
        /// A type-4 adapter takes precedence over the earpiece. Otherwise TIP picks the tip image
        /// and any other earpiece picks the mold image.
        /// </summary>
        public void UpdateCouplerWizardImage(TCouplerAdapter couplerAdapter, TEarpiece earpiece)
        {
            if (couplerAdapter == TCouplerAdapter.ADAPTER_TYPE_4)
                couplerMeasurementPictureBox.Image = new Bitmap(typeof(RemBase), "res.couplerwizardimageHa2.jpg");
            else if (earpiece == TEarpiece.TIP)
            {
                couplerMeasurementPictureBox.Image = new Bitmap(typeof(RemBase), "res.couplerwizardimageHa1Tip.jpg");
            }
            else
            {
                couplerMeasurementPictureBox.Image = new Bitmap(typeof(RemBase), "res.couplerwizardimageHa1Mold.jpg");
            }
        }

        private void runtimeState_ConnectionStateChanged(MeasurementDevice measurementDevice, ConnectionState connectionState)
        {
            currentDeviceConnectionState = connectionState;
        }

        /// <summary>
        /// Called with BOTH, it runs both branches, so the table and type are refreshed twice and
        /// both ears are marked for saving in Finish.
        /// </summary>
        public void UpdateCouplerInfo(EarStates earStates)
        {
            if (earStates == EarStates.LEFT || earStates == EarStates.BOTH)
            {
                UpdateCouplerTable(EarStates.LEFT);
                UpdateCouplerType(EarStates.LEFT);
                dataChanged[Ear.LEFT] = true;
            }

            if (earStates == EarStates.RIGHT || earStates == EarStates.BOTH)
            {
                UpdateCouplerTable(EarStates.RIGHT);
                UpdateCouplerType(EarStates.RIGHT);
                dataChanged[Ear.RIGHT] = true;
            }
        }

        private void InitCouplerTypeCombobox()
        {
            // NONE is left out of the list, so a later SelectCouplerType(NONE) matches no item.
            foreach (TCouplerType couplerType in Enum.GetValues(typeof(TCouplerType)))
                if (couplerType != TCouplerType.NONE)
                    couplerTypecomboBox.Items.Add(new ComboBoxItem<TCouplerType>(couplerType, EnumTypeConverter.ConvertToString(couplerType)));
        }

        /// <summary>
        /// The loop does not stop at a match. If no item matches, SelectedItem keeps its earlier
        /// value.
        /// </summary>
        private void SelectCouplerType(TCouplerType couplerType)
        {
            foreach (ComboBoxItem<TCouplerType> comboBoxItem in couplerTypecomboBox.Items)
                if (comboBoxItem.Value == couplerType)
                    couplerTypecomboBox.SelectedItem = comboBoxItem;
        }

        private void UpdateCouplerTable(EarStates earState)
        {
            if (earState == EarStates.LEFT || earState == EarStates.BOTH)
                couplerMeasurementTable.UpdateCouplerMeasurementTable(couplerInfo[EarStates.LEFT].CouplerCurve, Ear.LEFT);
            if (earState == EarStates.RIGHT || earState == EarStates.BOTH)
                couplerMeasurementTable.UpdateCouplerMeasurementTable(couplerInfo[EarStates.RIGHT].CouplerCurve, Ear.RIGHT);
        }

        /// <summary>
        /// The combo box changes only for BOTH. It shows the shared type when both ears agree on a
        /// non-NONE type; otherwise it keeps its current selection. Both text boxes are always
        /// refreshed, and a NONE type shows as empty text.
        /// </summary>
        private void UpdateCouplerType(EarStates earState)
        {
            if (earState == EarStates.BOTH)
            {
                if (couplerInfo[EarStates.LEFT].CouplerType == couplerInfo[EarStates.RIGHT].CouplerType && couplerInfo[EarStates.LEFT].CouplerType != TCouplerType.NONE)
                    SelectCouplerType(couplerInfo[EarStates.LEFT].CouplerType);
                else
                    SelectCouplerType(TCouplerType.NONE);
            }

            if (couplerInfo[EarStates.LEFT].CouplerType != TCouplerType.NONE)
                leftCouplerType.Text = EnumTypeConverter.ConvertToString(couplerInfo[EarStates.LEFT].CouplerType);
            else
                leftCouplerType.Text = "";

            if (couplerInfo[EarStates.RIGHT].CouplerType != TCouplerType.NONE)
                rightCouplerType.Text = EnumTypeConverter.ConvertToString(couplerInfo[EarStates.RIGHT].CouplerType);
            else
                rightCouplerType.Text = "";
        }

        /// <summary>
        /// Write-only. The date is shown in the current culture's short date format.
        /// </summary>
        public DateTime CouplerMicrophoneCalibrationDate
        {
            set { couplerCalibrationDate.Text = value.ToShortDateString(); }
        }

        public TCouplerType SelectedCouplerType
        {
            // An item must be selected. With none selected, SelectedItem is null and reading Value
            // throws.
            get { return ((ComboBoxItem<TCouplerType>)couplerTypecomboBox.SelectedItem).Value; }
        }

        /// <summary>
        /// Set by the RequestSaveCouplerCurve handler. If nobody handles the event, Finish sees the
        /// earlier value, which is false by default.
        /// </summary>
        public bool ProbeWriteSuccessLeft
        {
            get;
            set;
        }

        public bool ProbeWriteSuccessRight
        {
            get;
            set;
        }

        /// <summary>
        /// Example: LEFT changed and RIGHT not gives LEFT, and neither changed gives UNKNOWN.
        /// </summary>
        public EarStates EarsAffected
        {
            get
            {
                if (dataChanged[Ear.LEFT] && dataChanged[Ear.RIGHT])
                    return EarStates.BOTH;
                if (dataChanged[Ear.LEFT])
                    return EarStates.LEFT;
                else if (dataChanged[Ear.RIGHT])
                    return EarStates.RIGHT;

                return EarStates.UNKNOWN;
            }
        }

        /// <summary>
        /// The curves shown here count as already saved: the flags are reset after loading, so
        /// Finish saves nothing until UpdateCouplerInfo reports a new curve.
        /// </summary>
        public void InitCouplerMeasurementPage(TCouplerAdapter couplerAdapter, TEarpiece earpiece)
        {

            UpdateCouplerTable(EarStates.BOTH);
            UpdateCouplerType(EarStates.BOTH);
            UpdateCouplerWizardImage(couplerAdapter, earpiece);

            foreach (Ear ear in EarValues)
                dataChanged[ear] = false;

            DisableMeasureButtonForNotMonoModeProbe();
        }

        /// <summary>
        /// Any value other than LEFT, including BOTH, acts on the right button. The measuring
        /// button is enabled again after the click handler disabled both buttons. Finish looks at
        /// its stop image.
        /// </summary>
        public void SetCouplerMeasurementPageInPlayMode(EarStates earState)
        {
            if (earState == EarStates.LEFT)
            {
                couplerMeasurementLeftButton.Text = "";
                couplerMeasurementLeftButton.ShowStopSymbol = true;
                couplerMeasurementLeftButton.Enabled = true;
            }
            else
            {
                couplerMeasurementRightButton.Text = "";
                couplerMeasurementRightButton.ShowStopSymbol = true;
                couplerMeasurementRightButton.Enabled = true;
            }
        }

        /// <summary>
        /// Restores captions and removes stop images. The enabled state is then set again from
        /// MonoProbe, so with NONE both buttons become usable.
        /// </summary>
        public void SetCouplerMeasurementPageInIdleMode(EarStates earState)
        {
            if (earState == EarStates.BOTH || earState == EarStates.LEFT)
            {
                couplerMeasurementLeftButton.Text = StringResources.strRecdCouplerMeasurementButtonLeft;
                couplerMeasurementLeftButton.ShowStopSymbol = false;
            }

            if (earState == EarStates.BOTH || earState == EarStates.RIGHT)
            {
                couplerMeasurementRightButton.Text = StringResources.strRecdCouplerMeasurementButtonRight;
                couplerMeasurementRightButton.ShowStopSymbol = false;
            }

            DisableMeasureButtonForNotMonoModeProbe();
        }


        /// <summary>
        /// Besides enabling buttons, this sets the two ear labels. In mono mode only the mono ear's
        /// button stays enabled.
        /// </summary>
        public void DisableMeasureButtonForNotMonoModeProbe()
        {
            switch (MonoProbe)
            {
                case EarStates.LEFT:
                    labelLeftMeasure.Text = StringResources.strLeftMono;
                    labelRightMeasure.Text = StringResources.strRightProbe;
                    couplerMeasurementRightButton.Enabled = false;
                    couplerMeasurementLeftButton.Enabled = true;
                    break;
                case EarStates.RIGHT:
                    labelRightMeasure.Text = StringResources.strRightMono;
                    labelLeftMeasure.Text = StringResources.strLeftProbe;
                    couplerMeasurementLeftButton.Enabled = false;
                    couplerMeasurementRightButton.Enabled = true;
                    break;
                case EarStates.NONE:
                    labelRightMeasure.Text = StringResources.strRightProbe;
                    labelLeftMeasure.Text = StringResources.strLeftProbe;
                    couplerMeasurementLeftButton.Enabled = true;
                    couplerMeasurementRightButton.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Resets to NONE, then takes each ear whose flag is true. If both are true, the ear that
        /// comes later in EarValues wins. The dictionary needs a key for every ear.
        /// </summary>
        private void GetMonoProbe(Dictionary<EarStates, bool> _probe)
        {
            MonoProbe = EarStates.NONE;
            foreach (Ear ear in EarValues)
            {
                if (_probe[ear.ToEarStates()] == true)
                {
                    MonoProbe = ear.ToEarStates();
                }
            }
        }



        /// <summary>
        /// Does nothing when ButtonClick has no subscriber. The connection is checked before the
        /// probe. Example: a right click while disconnected shows the connection-lost text even if
        /// the right probe also lacks RECD support.
        /// </summary>
        private void couplerMeasurementButton_ButtonClick(object sender, EventArgs<Ear> e)
        {
            string errorString = "";
            if (ButtonClick != null)
            {
                if (currentDeviceConnectionState != ConnectionState.Connected)
                {
                    errorString = StringResources.strConnectionLost;
                }
                else if (e.Value == Ear.LEFT && !attachedProbeType[EarStates.LEFT].SupportsRECD())
                {
                    errorString = StringResources.strLeftProbeNotSuitedForRECD;
                }
                else if (e.Value == Ear.RIGHT && !attachedProbeType[EarStates.RIGHT].SupportsRECD())
                {
                    errorString = StringResources.strRightProbeNotSuitedForRECD;
                }

                if (errorString == "")
                {
                    // Both buttons stay disabled until the host calls
                    // SetCouplerMeasurementPageInPlayMode or SetCouplerMeasurementPageInIdleMode.
                    couplerMeasurementLeftButton.Enabled = false;
                    couplerMeasurementRightButton.Enabled = false;

                    // The coupler type is stored before the event is raised, so the handler reads
                    // the current combo choice from couplerInfo.
                    couplerInfo[e.Value.ToEarStates()].CouplerType = SelectedCouplerType;
                    ButtonClick(this, e);
                }
                else
                {
                    ExceptionHandler.ShowWarningDialog(ErrorCode.ErrorDuringMeasurementSweeping, errorString, MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Only Finish is offered; Next and Back return false.
        /// </summary>
        public override bool PreviousEnabled
        {
            get { return false; }
        }

        public override bool NextEnabled
        {
            get { return false; }
        }

        public override bool FinishEnabled
        {
            get { return true; }
        }

        public override bool ShowPage
        {
            get { return true; }
        }

        public override bool Next() { return false; }

        public override bool Back() { return false; }

        /// <summary>
        /// Refused while either button shows the stop image, that is, while a measurement runs.
        /// </summary>
        public override bool Finish()
        {
            if (couplerMeasurementLeftButton.ShowStopSymbol || couplerMeasurementRightButton.ShowStopSymbol)
            {
                ExceptionHandler.ShowWarningDialog(ErrorCode.CannotFinishDuringMeasuementOngoing, StringResources.strMeasurementOngoing, MessageBoxButtons.OK);
                return false;
            }
            else
            {
                try
                {
                    bool success = true;
                    if (dataChanged[Ear.LEFT])
                    {
                        if (RequestSaveCouplerCurve != null)
                            RequestSaveCouplerCurve(this, new EventArgs<Ear>(Ear.LEFT));

                        // A failed write leaves the flag set, so the next Finish tries only that
                        // ear again. Example: left succeeds and right fails gives LEFT false,
                        // RIGHT true, and a return of false.
                        dataChanged[Ear.LEFT] = !ProbeWriteSuccessLeft;
                        success = success && ProbeWriteSuccessLeft;
                    }

                    if (dataChanged[Ear.RIGHT])
                    {
                        if (RequestSaveCouplerCurve != null)
                            RequestSaveCouplerCurve(this, new EventArgs<Ear>(Ear.RIGHT));

                        dataChanged[Ear.RIGHT] = !ProbeWriteSuccessRight;
                        success = success && ProbeWriteSuccessRight;
                    }

                    if (success)
                    {
                        return base.Finish();
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ShowWarningDialog(ErrorCode.ErrorWhileSavingCoupler, string.Format(StringResources.strErrorDuringProbeSaving, ex.Message), this, MessageBoxButtons.OK);
                    return false;
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        /// <summary>
        /// Disposes the designer container when there is one, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout comes from the page's resource file through ApplyResources. Layout is suspended
        /// while controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CouplerMeasurementPage));
            this.measureDescription = new Label();
            this.labelRightMeasure = new Label();
            this.labelLeftMeasure = new Label();
            this.couplerMeasurementRightButton = new CouplerMeasurementButton();
            this.couplerMeasurementLeftButton = new CouplerMeasurementButton();
            this.couplerMeasurementTable = new CouplerMeasurementTable();
            this.couplerCalibrationDateLabel = new Label();
            this.couplerCalibrationDate = new Label();
            this.couplerTypecomboBox = new ComboBox();
            this.couplerTypelabel = new Label();
            this.couplerMeasurementPictureBox = new PictureBox();
            this.calibrationDatePanel = new BorderPanel();
            this.rightCouplerType = new TextBox();
            this.couplerTypeDescription = new Label();
            this.leftCouplerType = new TextBox();
            this.groupBoxMeasuredCouplerValues = new GroupBox();
            ((ISupportInitialize)(this.couplerMeasurementPictureBox)).BeginInit();
            this.calibrationDatePanel.SuspendLayout();
            this.groupBoxMeasuredCouplerValues.SuspendLayout();
            this.SuspendLayout();
            // 
            // measureDescription
            // 
            resources.ApplyResources(this.measureDescription, "measureDescription");
            this.measureDescription.Name = "measureDescription";
            // 
            // labelRightMeasure
            // 
            resources.ApplyResources(this.labelRightMeasure, "labelRightMeasure");
            this.labelRightMeasure.Name = "labelRightMeasure";
            // 
            // labelLeftMeasure
            // 
            resources.ApplyResources(this.labelLeftMeasure, "labelLeftMeasure");
            this.labelLeftMeasure.Name = "labelLeftMeasure";
            // 
            // couplerMeasurementRightButton
            // 
            this.couplerMeasurementRightButton.BackColor = SystemColors.ButtonFace;
            resources.ApplyResources(this.couplerMeasurementRightButton, "couplerMeasurementRightButton");
            this.couplerMeasurementRightButton.Ear = Ear.RIGHT;
            this.couplerMeasurementRightButton.ForeColor = Color.Black;
            this.couplerMeasurementRightButton.Name = "couplerMeasurementRightButton";
            this.couplerMeasurementRightButton.ShowStopSymbol = false;
            this.couplerMeasurementRightButton.UseVisualStyleBackColor = true;
            // 
            // couplerMeasurementLeftButton
            // 
            this.couplerMeasurementLeftButton.BackColor = SystemColors.ButtonFace;
            resources.ApplyResources(this.couplerMeasurementLeftButton, "couplerMeasurementLeftButton");
            this.couplerMeasurementLeftButton.Ear = Ear.LEFT;
            this.couplerMeasurementLeftButton.ForeColor = Color.Black;
            this.couplerMeasurementLeftButton.Name = "couplerMeasurementLeftButton";
            this.couplerMeasurementLeftButton.ShowStopSymbol = false;
            this.couplerMeasurementLeftButton.UseVisualStyleBackColor = true;
            // 
            // couplerMeasurementTable
            // 
            resources.ApplyResources(this.couplerMeasurementTable, "couplerMeasurementTable");
            ((Control)this.couplerMeasurementTable).Name = "couplerMeasurementTable";
            // 
            // couplerCalibrationDateLabel
            // 
            resources.ApplyResources(this.couplerCalibrationDateLabel, "couplerCalibrationDateLabel");
            this.couplerCalibrationDateLabel.Name = "couplerCalibrationDateLabel";
            // 
            // couplerCalibrationDate
            // 
            resources.ApplyResources(this.couplerCalibrationDate, "couplerCalibrationDate");
            this.couplerCalibrationDate.Name = "couplerCalibrationDate";
            // 
            // couplerTypecomboBox
            // 
            this.couplerTypecomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.couplerTypecomboBox.FormattingEnabled = true;
            resources.ApplyResources(this.couplerTypecomboBox, "couplerTypecomboBox");
            this.couplerTypecomboBox.Name = "couplerTypecomboBox";
            // 
            // couplerTypelabel
            // 
            resources.ApplyResources(this.couplerTypelabel, "couplerTypelabel");
            this.couplerTypelabel.Name = "couplerTypelabel";
            // 
            // couplerMeasurementPictureBox
            // 
            resources.ApplyResources(this.couplerMeasurementPictureBox, "couplerMeasurementPictureBox");
            this.couplerMeasurementPictureBox.Name = "couplerMeasurementPictureBox";
            this.couplerMeasurementPictureBox.TabStop = false;
            // 
            // calibrationDatePanel
            // 
            this.calibrationDatePanel.BorderColor = Color.Transparent;
            this.calibrationDatePanel.Controls.Add(this.couplerCalibrationDate);
            resources.ApplyResources(this.calibrationDatePanel, "calibrationDatePanel");
            this.calibrationDatePanel.Name = "calibrationDatePanel";
            // 
            // rightCouplerType
            // 
            this.rightCouplerType.BackColor = Color.White;
            resources.ApplyResources(this.rightCouplerType, "rightCouplerType");
            this.rightCouplerType.Name = "rightCouplerType";
            this.rightCouplerType.ReadOnly = true;
            // 
            // couplerTypeDescription
            // 
            resources.ApplyResources(this.couplerTypeDescription, "couplerTypeDescription");
            this.couplerTypeDescription.Name = "couplerTypeDescription";
            // 
            // leftCouplerType
            // 
            this.leftCouplerType.BackColor = Color.White;
            resources.ApplyResources(this.leftCouplerType, "leftCouplerType");
            this.leftCouplerType.Name = "leftCouplerType";
            this.leftCouplerType.ReadOnly = true;
            // 
            // groupBoxMeasuredCouplerValues
            // 
            this.groupBoxMeasuredCouplerValues.Controls.Add(this.leftCouplerType);
            this.groupBoxMeasuredCouplerValues.Controls.Add(this.rightCouplerType);
            this.groupBoxMeasuredCouplerValues.Controls.Add(this.couplerTypeDescription);
            this.groupBoxMeasuredCouplerValues.Controls.Add(this.couplerMeasurementTable);
            this.groupBoxMeasuredCouplerValues.ForeColor = Color.White;
            resources.ApplyResources(this.groupBoxMeasuredCouplerValues, "groupBoxMeasuredCouplerValues");
            this.groupBoxMeasuredCouplerValues.Name = "groupBoxMeasuredCouplerValues";
            this.groupBoxMeasuredCouplerValues.TabStop = false;
            // 
            // CouplerMeasurementPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.calibrationDatePanel);
            this.Controls.Add(this.groupBoxMeasuredCouplerValues);
            this.Controls.Add(this.couplerCalibrationDateLabel);
            this.Controls.Add(this.couplerMeasurementPictureBox);
            this.Controls.Add(this.couplerTypelabel);
            this.Controls.Add(this.couplerTypecomboBox);
            this.Controls.Add(this.couplerMeasurementLeftButton);
            this.Controls.Add(this.couplerMeasurementRightButton);
            this.Controls.Add(this.labelLeftMeasure);
            this.Controls.Add(this.labelRightMeasure);
            this.Controls.Add(this.measureDescription);
            this.Name = "CouplerMeasurementPage";
            ((ISupportInitialize)(this.couplerMeasurementPictureBox)).EndInit();
            this.calibrationDatePanel.ResumeLayout(false);
            this.calibrationDatePanel.PerformLayout();
            this.groupBoxMeasuredCouplerValues.ResumeLayout(false);
            this.groupBoxMeasuredCouplerValues.PerformLayout();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Button that knows its ear and forwards Click as ButtonClick carrying that ear.
        /// </summary>
        internal class CouplerMeasurementButton : Button
        {
            private Ear ear;

            public CouplerMeasurementButton()
            {
                Click += new System.EventHandler(this.CouplerMeasurementButton_Click);
            }

            public Ear Ear
            {
                get { return ear; }
                set { ear = value; }
            }

            public event EventHandler<EventArgs<Ear>> ButtonClick;

            /// <summary>
            /// The state is derived from BackgroundImage. Any background image therefore reads as
            /// true, and each true assignment loads a new bitmap.
            /// </summary>
            public bool ShowStopSymbol
            {
                get { return (this.BackgroundImage != null); }
                set
                {
                    if (value)
                    {
                        this.BackgroundImage = new Bitmap(typeof(RemBase), "res.buttons_stop_16x16.png");
                    }
                    else
                    {
                        this.BackgroundImage = null;
                    }
                }
            }

            /// <summary>
            /// Raises nothing when ButtonClick has no subscriber.
            /// </summary>
            private void CouplerMeasurementButton_Click(object sender, EventArgs e)
            {
                if (ButtonClick != null)
                {
                    ButtonClick(this, new EventArgs<Ear>(ear));
                }
            }
        }

        /// <summary>
        /// Panel that draws a 2-pixel border in BorderColor over its normal painting.
        /// </summary>
        internal class BorderPanel : Panel
        {
            private Color colorBorder = Color.Transparent;

            public BorderPanel()
            {
                // UserPaint makes the control draw itself, so OnPaint below produces the border.
                SetStyle(ControlStyles.UserPaint, true);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                e.Graphics.DrawRectangle(new Pen(new SolidBrush(colorBorder), 2), new Rectangle(new Point(0, 0), Size));
            }

            /// <summary>
            /// Setting the color does not invalidate the panel, so a change appears at the next
            /// repaint.
            /// </summary>
            public Color BorderColor
            {
                get { return colorBorder; }
                set { colorBorder = value; }
            }
        }
    }
}
