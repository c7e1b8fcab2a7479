/*
 * Shows the SISI results of one ear as a table with a fixed number of SISIValue rows, created once
 * inside a flow layout panel. UpdateViews copies the audiogram's sorted points into the rows by
 * position, shows or hides rows, and resizes the background panel. The height comes from a running
 * _locationY that is reset and then advanced one step per row. The row context menu raises a
 * single-point delete event, carrying the point's position in the last shown list, or a
 * whole-curve delete event. Both are raised only while the audiometer is connected and
 * controllable, so Audiometer must be set before the menu is used.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using BriteMex.GuiTools;
    using BriteMex.Plugin.Aud.Logic;

    public class SISITableForms : UserControlNoDlgKeys
    {
        public IAudioDevice Audiometer
        {
            get
            {
                return this._audiometer;
            }
            set
            {
                this._audiometer = value;
            }
        }

        /// <summary>
        /// Only Left and Right change the ear label and header colors. Any other value is stored
        /// but leaves both as they were.
        /// </summary>
        public TablePosition Position
        {
            get
            {
                return this._position;
            }

            set
            {
                this._position = value;
                switch (value)
                {
                    case TablePosition.Left:
                        this.earLabel.Text = StringResource.Left;
                        this.topPanel.TopColor = Color.White;
                        this.topPanel.BottomColor = Color.Blue;
                        break;
                    case TablePosition.Right:
                        this.earLabel.Text = StringResource.Right;
                        this.topPanel.TopColor = Color.White;
                        this.topPanel.BottomColor = Color.Red;
                        break;
                }
            }
        }

        /// <summary>
        /// Both events are raised only from the context menu. This control does not remove any
        /// points itself and waits for the next UpdateViews to show the result.
        /// </summary>
        public event SiSiPointDeleteHandler SiSiPointDelete;
        public event SISICurveDeleteHandler SISICurveDelete;

        private const int IncrLocationY = 30;
        private const int InitLocationY = 4;
        private const int IncrHeight = 60;
        /// <summary>
        /// UpdateTable writes point n into row n, so the curve shown can hold at most this many
        /// points.
        /// </summary>
        private readonly int _noRows = 11;
        /// <summary>
        /// Running height cursor in pixels. It is reset to the scaled start offset and advanced by
        /// one scaled step per filled row, then used by UpdateGradientPanel.
        /// </summary>
        private int _locationY = IncrLocationY;
        /// <summary>
        /// Point count of the previous update. It tells UpdateTable which rows to hide when the
        /// count drops.
        /// </summary>
        private int _lastSisiCount = 0;
        /// <summary>
        /// Last list shown. Delete maps a clicked row's frequency back to its position in this
        /// list.
        /// </summary>
        private SortedList<int, SisiPoint> _oldSisiPoints;
        private TablePosition _position;
        private SISIValue[] _sisiValues;
        private IAudioDevice _audiometer;
        private float? _dpiScalingFactorY;

        /// <summary>
        /// InitializeComponent must run first because InitSISIValues adds rows to panels and
        /// attaches the context menu that it creates.
        /// </summary>
        public SISITableForms(string debugString = "No debug string")
        {
            this.DebugString = debugString;
            this.InitializeComponent();
            this.InitSISIValues();
        }

        public void UpdateViews(SisiAudiogram audiogram)
        {
            this.UpdateTable(audiogram.Curve);
        }

        public void OnSiSiPointDelete(object obj, SiSiPointToDeleteEventArgs SiSiPointToDelete)
        {
            if (this.SiSiPointDelete != null)
            {
                this.SiSiPointDelete(obj, SiSiPointToDelete);
            }
        }

        public void OnSISICurveDelete(object obj, EventArgs e)
        {
            if (this.SISICurveDelete != null)
            {
                this.SISICurveDelete(obj, e);
            }
        }

        private void InitSISIValues()
        {
            this.InitValues();
            this.ResetHeight();
            this.UpdateGradientPanel();
        }

        /// <summary>
        /// Builds all rows once and advances _locationY per row. InitSISIValues then resets the
        /// height, so the panel starts sized for a single row.
        /// </summary>
        private void InitValues()
        {
            this._sisiValues = new SISIValue[this._noRows];
            this.gradientPanel1.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            for (int x = 0; x < this._sisiValues.Length; x++)
            {
                this._sisiValues[x] = new SISIValue(
                    null, null, string.Empty, new Point(IncrLocationY, this._locationY), this.SISIValueContextMenuStrip, x == 0 ? true : false);

                this._sisiValues[x].SuspendLayout();
                if (x == 0)
                {
                    // Margins are scaled by DPI. At 144 DPI the factor is 1.5, so the first row
                    // gets a left margin of 42 and a top margin of 34 (from 34.5 truncated).
                    this._sisiValues[x].Margin = new Padding((int)(28F * this.DpiScalingFactorY), (int)(23F * this.DpiScalingFactorY), 0, 0);
                }
                else
                {
                    this._sisiValues[x].Margin = new Padding((int)(28F * this.DpiScalingFactorY), 0, 0, 0);
                }

                this.flowLayoutPanel.Controls.Add(this._sisiValues[x]);
                this._sisiValues[x].Size = new Size(this.flowLayoutPanel.Size.Width, (int)(this._sisiValues[x].Size.Height * this.DpiScalingFactorY));
                this._sisiValues[x].Dock = DockStyle.Bottom;
                this._sisiValues[x].ResumeLayout();
                this.IncrementHeight();
            }

            this.flowLayoutPanel.ResumeLayout();
            this.gradientPanel1.ResumeLayout();
        }

        private void UpdateTable(SortedList<int, SisiPoint> sisiPoints)
        {
            // Difference from the previous count, or 1 on the first update. For example, a
            // previous count of 5 and a new count of 3 gives -2.
            int npointsAdded = this._oldSisiPoints != null ? sisiPoints.Count - this._lastSisiCount : 1;
            // An empty curve blanks every row but keeps the first one visible, and returns before
            // _lastSisiCount is updated.
            if (sisiPoints.Count == 0)
            {
                this.ResetTable();
                return;
            }

            this.ResetHeight();
            int indx = 0;

            this.gradientPanel1.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            foreach (KeyValuePair<int, SisiPoint> sisipoint in sisiPoints)
            {
                // Reads .Value on both nullable counts, so every point must have hits and
                // increments set, or this throws.
                string sisiscore = this.SpeechScoreToString(sisipoint.Value.NoOfHits.Value, sisipoint.Value.NoOfIncrements.Value);
                this.InsertSiSiValue(indx, sisipoint.Value.Freq1, sisipoint.Value.Intensity1, sisiscore);
                // The first row is covered by the base height. Each further row adds one step.
                if (indx != 0)
                {
                    this.IncrementHeight();
                }

                // Rows that were already visible were already counted in the panel size, so the
                // panel only grows when a hidden row is revealed.
                if (indx != 0 && !this._sisiValues[indx].Visible)
                {
                    this.UpdateGradientPanel();
                }

                this._sisiValues[indx].Visible = true;
                this._oldSisiPoints = sisiPoints;
                indx++;
            }

            // When the count shrank, this hides the previously filled rows after the last filled
            // one and shrinks the panel.
            if (npointsAdded < 1 && npointsAdded != 0)
            {
                // Continuing the example, indx ends at 3 and rows 3 and 4 are hidden and blanked.
                for (int x = indx; x < this._lastSisiCount; x++)
                {
                    this.clearSisiValue(x);
                }

                this.UpdateGradientPanel();
            }

            this.flowLayoutPanel.ResumeLayout();
            this.gradientPanel1.ResumeLayout();
            this._lastSisiCount = sisiPoints.Count;
        }

        private void InsertSiSiValue(int indx, short? freq, short? intensity, string score)
        {
            this._sisiValues[indx].Frequency = freq;
            this._sisiValues[indx].Level = intensity;
            this._sisiValues[indx].Score = score;
        }

        private void clearSisiValue(int indx)
        {
            this._sisiValues[indx].Visible = false;
            this.ClearRow(indx);
        }

        private void ResetTable()
        {
            for (int x = 0; x < this._sisiValues.Length; x++)
            {
                if (x == 0)
                {
                    this.ClearRow(x);
                    this._sisiValues[x].Visible = true;
                }
                else
                {
                    this.clearSisiValue(x);
                }
            }

            this.ResetHeight();
            this.UpdateGradientPanel();
        }

        private void ClearRow(int indx)
        {
            this.InsertSiSiValue(indx, null, null, string.Empty);
        }

        private void ResetHeight()
        {
            this._locationY = (int)(InitLocationY * this.DpiScalingFactorY);
        }

        private void IncrementHeight()
        {
            this._locationY += (int)(IncrLocationY * this.DpiScalingFactorY);
        }

        private void UpdateGradientPanel()
        {
            // Height is the cursor plus one scaled row allowance. At 96 DPI with three rows the
            // height is 4 + 30 + 30 + 60 = 124.
            this.gradientPanel1.Size = new Size(this.gradientPanel1.Size.Width, (int)(this._locationY + (IncrHeight * this.DpiScalingFactorY)));
            this.gradientPanel1.Refresh();
        }

        /// <summary>
        /// Dereferences _audiometer, so Audiometer must have been set.
        /// </summary>
        private bool CheckConnection()
        {
            if (!this._audiometer.Connected
                || !this._audiometer.DeviceCapabilities.CanBeControlled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives a percentage rounded with Math.Round's default to-even rule. For example, 7 of 20
        /// gives "35", 1 of 8 gives 12.5, which becomes "12", and a zero total gives "0".
        /// </summary>
        private string SpeechScoreToString(short score, short totalCount)
        {
            if (totalCount == 0)
            {
                return "0";
            }

            return (Math.Round((double)score / totalCount * 100)).ToString(CultureInfo.InvariantCulture);
        }

        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control ctrl = this.SISIValueContextMenuStrip.SourceControl;
            if (ctrl is SISIValue && this.CheckConnection())
            {
                SISIValue clickedSISIValue = ctrl as SISIValue;
                if (clickedSISIValue.Frequency != null)
                {
                    // The row's frequency is the key in the sorted list. The event carries its
                    // position, not the frequency, and no event is raised if the key is absent.
                    int indx = this._oldSisiPoints.IndexOfKey((int)clickedSISIValue.Frequency);
                    if (indx != -1)
                    {
                        SiSiPointToDeleteEventArgs arg = new SiSiPointToDeleteEventArgs(indx);
                        this.OnSiSiPointDelete(this, arg);
                    }
                }
            }
        }

        private void CancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing to do.
        }

        private void DeleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control ctrl = this.SISIValueContextMenuStrip.SourceControl;
            if (ctrl is SISIValue && this.CheckConnection())
            {
                // A blank row has no frequency, so right-clicking it never deletes the curve.
                if ((ctrl as SISIValue).Frequency != null)
                {
                    this.OnSISICurveDelete(this, e);
                }
            }
        }

        /// <summary>
        /// The connection is checked again on each opening, and the click handlers check it once
        /// more before raising events.
        /// </summary>
        private void SISIValueContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (!this.CheckConnection())
            {
                this.deleteAllToolStripMenuItem.Enabled = false;
                this.DeleteToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.deleteAllToolStripMenuItem.Enabled = true;
                this.DeleteToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Computed once, lazily, from the control's vertical DPI relative to 96. For example, 120
        /// DPI gives 1.25.
        /// </summary>
        private float DpiScalingFactorY
        {
            get
            {
                if (!this._dpiScalingFactorY.HasValue)
                {
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        this._dpiScalingFactorY = graphics.DpiY / 96f;
                        graphics.Dispose();
                    }
                }

                return this._dpiScalingFactorY.Value;
            }
        }

        public string DebugString { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The resource manager applies localized text, sizes and positions. The header starts as
        /// CornflowerBlue over Blue until Position sets the ear colors.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SISITableForms));
            this.gradientPanel1 = new GradientPanel();
            this.FreqLabel = new System.Windows.Forms.Label();
            this.LevelLabel = new System.Windows.Forms.Label();
            this.ScoreLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.topPanel = new GradientPanel();
            this.earLabel = new System.Windows.Forms.Label();
            this.SISIValueContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gradientPanel1.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SISIValueContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // gradientPanel1
            //
            this.gradientPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.gradientPanel1.BottomColor = System.Drawing.Color.Gainsboro;
            this.gradientPanel1.Controls.Add(this.FreqLabel);
            this.gradientPanel1.Controls.Add(this.LevelLabel);
            this.gradientPanel1.Controls.Add(this.ScoreLabel);
            this.gradientPanel1.Controls.Add(this.flowLayoutPanel);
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
            // ScoreLabel
            //
            this.ScoreLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ScoreLabel, "ScoreLabel");
            this.ScoreLabel.Name = "ScoreLabel";
            //
            // flowLayoutPanel
            //
            this.flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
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
            // SISIValueContextMenuStrip
            //
            this.SISIValueContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteToolStripMenuItem,
            this.deleteAllToolStripMenuItem,
            this.CancelToolStripMenuItem});
            this.SISIValueContextMenuStrip.Name = "SISIValueContextMenuStrip";
            resources.ApplyResources(this.SISIValueContextMenuStrip, "SISIValueContextMenuStrip");
            this.SISIValueContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.SISIValueContextMenuStrip_Opening);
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
            this.CancelToolStripMenuItem.Click += new System.EventHandler(this.CancelToolStripMenuItem_Click);
            //
            // SISITableForms
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(topPanel);
            this.Name = "SISITableForms";
            this.gradientPanel1.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.SISIValueContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label earLabel;
        private GradientPanel gradientPanel1;
        private GradientPanel topPanel;
        private System.Windows.Forms.Label ScoreLabel;
        private System.Windows.Forms.Label LevelLabel;
        private System.Windows.Forms.Label FreqLabel;
        private System.Windows.Forms.ContextMenuStrip SISIValueContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CancelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllToolStripMenuItem;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    }

    /// <summary>
    /// Carries the position of the point in the sorted list last shown by the table, not its
    /// frequency.
    /// </summary>
    public class SiSiPointToDeleteEventArgs : EventArgs
    {
        public readonly int Indx;

        public SiSiPointToDeleteEventArgs(int SISIPointIndx)
        {
            this.Indx = SISIPointIndx;
        }
    }
}
