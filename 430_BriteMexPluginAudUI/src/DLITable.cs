/*
 * Displays up to eleven rows of frequency, level and delta-L values for one ear, and lets the user
 * delete one point or the whole curve from a context menu. The eleven DLIValue rows are created
 * once and reused. UpdateTable fills the first rows from the sorted point list in key order, hides
 * rows that are no longer needed, and grows or shrinks the gradient background by keeping a
 * running Y offset in _locationY. The list last shown is kept in _oldDliPoints so that a
 * right-clicked row's frequency can be mapped back to its position, which is reported through
 * SiSiPointDelete; SISICurveDelete asks for the whole curve to be removed. Deletion is offered
 * only while the Audiometer reports a connected, controllable device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
    
    public class DLITable : UserControlNoDlgKeys
    {
        private const int IncrLocationY = 30;
        private const int InitLocationY = 4;
        private const int IncrHeight = 60;
        /// <summary>
        /// Fixed row capacity: UpdateTable indexes _dliValues directly, so the point list must not
        /// hold more than this many entries.
        /// </summary>
        private const int NoRows = 11;

        /// <summary>
        /// Running Y offset in pixels, scaled by DPI. It starts at IncrLocationY while the rows are
        /// built, and ResetHeight then sets it back to the scaled InitLocationY.
        /// </summary>
        private int _locationY = IncrLocationY;
        /// <summary>
        /// Point count from the previous update, used to detect how many rows were dropped.
        /// </summary>
        private int _lastDliCount;
        /// <summary>
        /// Reference to the caller's list from the last non-empty update; the delete handler looks
        /// up a row's frequency as a key in it.
        /// </summary>
        private SortedList<int, DLIPoint> _oldDliPoints;
        private TablePosition _position;
        private DLIValue[] _dliValues;
        private IAudioDevice _audiometer;

        private float? _dpiScalingFactorY = null;
        private IContainer components;
        private Label earLabel;
        private GradientPanel gradientPanel1;
        private GradientPanel topPanel;
        private Label DeltaLabel;
        private Label LevelLabel;
        private Label FreqLabel;
        private ContextMenuStrip dliValueContextMenuStrip;
        private ToolStripMenuItem DeleteToolStripMenuItem;
        private ToolStripMenuItem CancelToolStripMenuItem;
        private ToolStripMenuItem deleteAllToolStripMenuItem;
        private FlowLayoutPanel dliValuesPanel;

        #region Properties

        public IAudioDevice Audiometer
        {
            get { return _audiometer; }
            set { _audiometer = value; }
        }

        /// <summary>
        /// Only Left and Right change the header text and gradient; any other value is stored
        /// without changing the display.
        /// </summary>
        public TablePosition Position
        {
            get { return _position; }
            
            set
            { 
                _position = value;
                switch(value)
                {
                    case TablePosition.Left:
                        earLabel.Text = StringResource.Left;
                        topPanel.TopColor = Color.White;
                        topPanel.BottomColor = Color.Blue;
                        break;

                    case TablePosition.Right:
                        earLabel.Text = StringResource.Right;
                        topPanel.TopColor = Color.White;
                        topPanel.BottomColor = Color.Red;
                        break;
                }
            }
        }

        public string DebugString { get; private set; }

        #endregion
        
        public DLITable(string debugString = "No debug string")
        {
            DebugString = debugString;
            InitializeComponent();
            // Leaves row 0 visible and blank, with the background sized for one row.
            InitDliValues();
        }

        #region Event listeners
        /// <summary>
        /// Refreshes the rows from the audiogram's curve.
        /// </summary>
        public void UpdateViews(DLIAudiogram audiogram)
        {
            UpdateTable(audiogram.Curve);
        }
        #endregion

        #region Event: SiSiPointDelete
        public event SiSiPointDeleteHandler SiSiPointDelete;

        /// <summary>
        /// Raised only when a handler is attached, so the event may be left without subscribers.
        /// </summary>
        public void OnSiSiPointDelete(object obj, SiSiPointToDeleteEventArgs sisiPointToDelete)
        {
            if (SiSiPointDelete != null)
            {
                SiSiPointDelete(obj, sisiPointToDelete);
            }
        }
        #endregion

        #region Event: SISICurveDelete
        public event SISICurveDeleteHandler SISICurveDelete;

        public void OnSISICurveDelete(object obj, EventArgs e)
        {
            if (SISICurveDelete != null)
            {
                SISICurveDelete(obj, e);
            }
        }
        #endregion
        
        #region DliValues management

        private void InitDliValues()
        {
            InitValues();
            ResetHeight();
            UpdateGradientPanel();
        }

        /// <summary>
        /// The first row gets a scaled top margin of 23 and every row a scaled left margin of 28;
        /// row heights are scaled by the same DPI factor.
        /// </summary>
        private void InitValues()
        {
            _dliValues = new DLIValue[NoRows];

            gradientPanel1.SuspendLayout();
            dliValuesPanel.SuspendLayout();

            for (var i = 0; i < _dliValues.Length; i++)
            {
                _dliValues[i] = new DLIValue(null, null, String.Empty, new Point(IncrLocationY, _locationY), dliValueContextMenuStrip, i == 0);
                _dliValues[i].SuspendLayout();

                if (i == 0)
                {
                    _dliValues[i].Margin = new Padding((int)(28.0f * DpiScalingFactorY), (int)(23.0f * DpiScalingFactorY), 0, 0);
                }
                else
                {
                    _dliValues[i].Margin = new Padding((int)(28.0f * DpiScalingFactorY), 0, 0, 0);
                }

                dliValuesPanel.Controls.Add(_dliValues[i]);
                _dliValues[i].Size = new System.Drawing.Size(dliValuesPanel.Size.Width, (int) (_dliValues[i].Size.Height * DpiScalingFactorY));
                _dliValues[i].Dock = DockStyle.Bottom;

                _dliValues[i].ResumeLayout();

                IncrementHeight();
            }

            dliValuesPanel.ResumeLayout();
            gradientPanel1.ResumeLayout();

        }

        /// <summary>
        /// prevCount is the change in point count since the last update, or 1 on the first call.
        /// Example: five points shown before and three now give -2.
        /// </summary>
        private void UpdateTable(SortedList<int, DLIPoint> dliPoints)
        {
            var prevCount = _oldDliPoints != null ? dliPoints.Count - _lastDliCount : 1;

            if (dliPoints.Count == 0)
            {
                ResetTable();
                return;
            }

            ResetHeight();

            var index = 0;

            gradientPanel1.SuspendLayout();
            dliValuesPanel.SuspendLayout();

            foreach (KeyValuePair<int, DLIPoint> dliPoint in dliPoints)
            {
                // ModSize is read through Value, so every point must carry one; the result is
                // printed in invariant culture, so it always uses a dot as the decimal separator.
                var deltaL = MeasurementSettingsHelper.FromdB10_toFloat(dliPoint.Value.ModSize.Value);

                InsertDliValue(index, dliPoint.Value.Freq1, dliPoint.Value.Intensity1, deltaL.ToString(CultureInfo.InvariantCulture.NumberFormat));

                if (index != 0)
                {
                    IncrementHeight();
                }

                // The background grows only when a row that was hidden becomes visible; rows
                // already on screen do not trigger a resize.
                if (index != 0 && !_dliValues[index].Visible)
                {
                    UpdateGradientPanel();
                }

                _dliValues[index].Visible = true;

                _oldDliPoints = dliPoints;

                ++index;
            }

            // Runs only when points were removed. Example: with index 3 and prevCount -2, rows 3
            // and 4 are hidden and blanked, then the background shrinks.
            if (prevCount < 1 && prevCount != 0)
            {
                for (var i = index; i < index - prevCount; i++)
                    clearDliValue(i);
                UpdateGradientPanel();
            }

            dliValuesPanel.ResumeLayout();
            gradientPanel1.ResumeLayout();

            _lastDliCount = dliPoints.Count;
        }

        private void InsertDliValue(int indx, short? freq, short? intensity, string deltaL)
        {
            _dliValues[indx].Frequency = freq;
            _dliValues[indx].Level = intensity;
            _dliValues[indx].DeltaL = deltaL;
        }

        private void clearDliValue(int indx)
        {
            _dliValues[indx].Visible = false;
            ClearRow(indx);
        }
        
        /// <summary>
        /// Keeps row 0 visible but empty, so the table still shows one blank line.
        /// </summary>
        private void ResetTable()
        {
            for (int i = 0; i < _dliValues.Length; i++)
            {
                if (i == 0)
                {
                    ClearRow(i);
                    _dliValues[i].Visible = true;
                }
                else
                    clearDliValue(i);
            }
            ResetHeight();
            UpdateGradientPanel();
        }
        
        private void ClearRow(int indx)
        {
            InsertDliValue(indx, null, null, String.Empty);
        }

        #region Height and size management
        private void ResetHeight()
        {
            _locationY = (int)(InitLocationY * DpiScalingFactorY);
        }

        private void IncrementHeight()
        {
            _locationY += (int)(IncrLocationY * DpiScalingFactorY);
        }

        private void UpdateGradientPanel()
        {
            // Height is the offset plus one scaled block. At 96 DPI: one row gives 4 + 60 = 64,
            // and three rows give 4 + 2 × 30 + 60 = 124.
            SetSize(gradientPanel1, new Size(gradientPanel1.Size.Width, (int)(_locationY + IncrHeight * DpiScalingFactorY)), "gradientPanel1");
            gradientPanel1.Refresh();
        }
        /// <summary>
        /// Computed once, on first use, from the control's vertical DPI relative to 96. Example:
        /// 120 DPI gives 1.25.
        /// </summary>
        private float DpiScalingFactorY
        {
            get
            {
                if (_dpiScalingFactorY == null)
                {
                    using (var graphics = CreateGraphics())
                    {
                        _dpiScalingFactorY = graphics.DpiY / 96.0f; // 100%: 96.0f -- 125%: 120.0f
                        graphics.Dispose();
                    }
                }
                return (float)_dpiScalingFactorY;
            }
        }

        private static void SetSize(Control control, Size size, string debugString = "No debug string")
        {
            control.Size = size;
        }
        #endregion
        #endregion

        #region Dialog management
        /// <summary>
        /// Audiometer must be assigned before the context menu can open or a delete item is
        /// clicked, because it is dereferenced here.
        /// </summary>
        private bool CheckConnection()
        {
            return (Audiometer.Connected && Audiometer.DeviceCapabilities.CanBeControlled); 
        }

        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // SourceControl is the control that was right-clicked to open the menu; only DLIValue
            // rows are handled.
            Control control = dliValueContextMenuStrip.SourceControl;
            if (!(control is DLIValue))
                return;

            if (!CheckConnection())
                return;

            DLIValue dliValue = control as DLIValue;
            // Blank rows have no frequency and are ignored.
            if (!dliValue.Frequency.HasValue)
                return;

            // The row's frequency is used as a key in the last shown list, and its position is
            // reported to subscribers as the point index.
            int indx = _oldDliPoints.IndexOfKey(dliValue.Frequency.Value);

            if (indx != -1)
            {
                SiSiPointToDeleteEventArgs args = new SiSiPointToDeleteEventArgs(indx);
                OnSiSiPointDelete(this, args);
            }
        }
        
        private void DeleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control control = dliValueContextMenuStrip.SourceControl;
            if (!(control is DLIValue))
                return;

            if (!CheckConnection())
                return;

            DLIValue dliValue = control as DLIValue;

            // The whole curve is deleted only when the right-clicked row holds a value.
            if (dliValue.Frequency.HasValue)
                OnSISICurveDelete(this, e);
        }

        /// <summary>
        /// Disables both delete items while no controllable device is connected; Cancel has no
        /// Click handler and only closes the menu.
        /// </summary>
        private void dliValueContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (!CheckConnection())
            {
                deleteAllToolStripMenuItem.Enabled = false;
                DeleteToolStripMenuItem.Enabled = false;
                return;
            }
            deleteAllToolStripMenuItem.Enabled = true;
            DeleteToolStripMenuItem.Enabled = true;
        }
        #endregion

        #region Dispose and Designer code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DLITable));
            this.dliValueContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gradientPanel1 = new BriteMex.Plugin.Aud.UI.GradientPanel();
            this.FreqLabel = new System.Windows.Forms.Label();
            this.LevelLabel = new System.Windows.Forms.Label();
            this.DeltaLabel = new System.Windows.Forms.Label();
            this.dliValuesPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.topPanel = new BriteMex.Plugin.Aud.UI.GradientPanel();
            this.earLabel = new System.Windows.Forms.Label();
            this.dliValueContextMenuStrip.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dliValueContextMenuStrip
            // 
            this.dliValueContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteToolStripMenuItem,
            this.deleteAllToolStripMenuItem,
            this.CancelToolStripMenuItem});
            this.dliValueContextMenuStrip.Name = "dliValueContextMenuStrip";
            resources.ApplyResources(this.dliValueContextMenuStrip, "dliValueContextMenuStrip");
            this.dliValueContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.dliValueContextMenuStrip_Opening);
            // 
            // DeleteToolStripMenuItem
            // 
            this.DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            resources.ApplyResources(this.DeleteToolStripMenuItem, "DeleteToolStripMenuItem");
            this.DeleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
            // 
            // deleteAllToolStripMenuItem
            // 
            this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
            resources.ApplyResources(this.deleteAllToolStripMenuItem, "deleteAllToolStripMenuItem");
            this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.DeleteAllToolStripMenuItem_Click);
            // 
            // CancelToolStripMenuItem
            // 
            this.CancelToolStripMenuItem.Name = "CancelToolStripMenuItem";
            resources.ApplyResources(this.CancelToolStripMenuItem, "CancelToolStripMenuItem");
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.gradientPanel1.BottomColor = System.Drawing.Color.Gainsboro;
            this.gradientPanel1.Controls.Add(this.FreqLabel);
            this.gradientPanel1.Controls.Add(this.LevelLabel);
            this.gradientPanel1.Controls.Add(this.DeltaLabel);
            this.gradientPanel1.Controls.Add(this.dliValuesPanel);
            resources.ApplyResources(this.gradientPanel1, "gradientPanel1");
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.TopColor = System.Drawing.Color.White;
            // 
            // FreqLabel
            // 
            this.FreqLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.FreqLabel, "FreqLabel");
            this.FreqLabel.Name = "FreqLabel";
            // 
            // LevelLabel
            // 
            this.LevelLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.LevelLabel, "LevelLabel");
            this.LevelLabel.Name = "LevelLabel";
            // 
            // DeltaLabel
            // 
            this.DeltaLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DeltaLabel, "DeltaLabel");
            this.DeltaLabel.Name = "DeltaLabel";
            // 
            // dliValuesPanel
            // 
            this.dliValuesPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dliValuesPanel, "dliValuesPanel");
            this.dliValuesPanel.Name = "dliValuesPanel";
            // 
            // topPanel
            // 
            this.topPanel.BottomColor = System.Drawing.Color.Blue;
            this.topPanel.Controls.Add(this.earLabel);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            this.topPanel.TopColor = System.Drawing.Color.CornflowerBlue;
            // 
            // earLabel
            // 
            resources.ApplyResources(this.earLabel, "earLabel");
            this.earLabel.BackColor = System.Drawing.Color.Transparent;
            this.earLabel.ForeColor = System.Drawing.Color.White;
            this.earLabel.Name = "earLabel";
            // 
            // DLITable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.topPanel);
            this.Name = "DLITable";
            this.dliValueContextMenuStrip.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
