/*
 * Shows the probe tube calibration curve of each ear over a filled normative-area polygon in its
 * own logarithmic graph, labelled with that ear's reference level. Init builds both graphs and
 * both curve shapes together the first time either curve property is accessed.
 * UpdateLegendPanelTubeCalibration then refills the curves and labels from a Storage. SetViewEar
 * decides whether both ear panels sit in a three-column table or one panel is hosted directly.
 * UpdatePanelLocation, also driven by view-settings notifications, swaps the ear columns for the
 * parallel dual-graph view. Destroying the window handle disposes the control, which unsubscribes
 * from the settings and releases the graphs, shapes and panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.BaseGraph;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using Storage=BriteMex.Plugin.Rem.Data.Storage;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
    public class LegendPanelProbeTubeCalibration : MeasureFormControl
    {
        private PolyLineShape liveFftLeftCurve;
        /// <summary>
        /// Created on first use: if the field is null, reading either curve property runs Init,
        /// which builds both curves and both graphs at once.
        /// </summary>
        public PolyLineShape LiveFftLeftCurve
        {
            get
            {
                if (liveFftLeftCurve == null)
                {
                    Init();
                }

                return liveFftLeftCurve;
            }

            // Init runs before the field is replaced, so the graphs and the other curve exist even
            // when the first access is a write.
            set
            {
                if (liveFftLeftCurve == null)
                {
                    Init();
                }

                liveFftLeftCurve = value;
            }
        }

        private PolyLineShape liveFftRightCurve;
        public PolyLineShape LiveFftRightCurve
        {
            get
            {
                if (liveFftRightCurve == null)
                {
                    Init();
                }

                return liveFftRightCurve;
            }

            set
            {
                if (liveFftRightCurve == null)
                {
                    Init();
                }
                liveFftRightCurve = value;
            }
        }

        /// <summary>
        /// Supplies the frequency of each FFT bin, which is used as the x value of the plotted
        /// points.
        /// </summary>
        private IFftCurve curve = new FftCurve();
        private Configuration configuration;
        private TubeNormativeArea tubeNormativeArea;

        /// <summary>
        /// Kept so that SetViewEar can reapply the last known arrangement when it switches to
        /// binaural.
        /// </summary>
        private DualGraphView dualGraphView;
        /// <summary>
        /// Holds the last mode passed to SetViewEar; UpdatePanelLocation only rearranges the
        /// columns while this is BinauralEarRight.
        /// </summary>
        private EarStates viewEar;

        private System.ComponentModel.IContainer components;
        private BaseGraph.BaseGraph tubeCalibrationGraphLeft;
        private BaseGraph.BaseGraph tubeCalibrationGraphRight;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panelLeft;
        private Label referenceLevelLeftLabel;
        private Panel probeTubeCalibrationGraphLeft;
        private PictureBox sideBarLeft;
        private Panel panelRight;
        private Label referenceLevelRightLabel;
        private PictureBox sideBarRight;
        private Panel probeTubeCalibrationGraphRight;

        public LegendPanelProbeTubeCalibration(Configuration configuration, TubeNormativeArea tubeNormativeArea)
        {
            // Must come before UpdatePanelLocation, which works on tableLayoutPanel1 and the ear
            // panels created here.
            InitializeComponent();
            this.configuration = configuration;

            UpdatePanelLocation(configuration.RemViewSettings.DualGraphView);
            // This subscription is removed again in Dispose.
            configuration.RemViewSettings.OptionsChangedId += RemViewSettings_OptionsChangedId;

            this.tubeNormativeArea = tubeNormativeArea;
            // The labels show level 0 until UpdateLegendPanelTubeCalibration supplies stored
            // values.
            referenceLevelLeftLabel.Text = string.Format(StringResource.ReferenceLevel, "0");
            referenceLevelRightLabel.Text = string.Format(StringResource.ReferenceLevel, "0");
            // Ties disposal to the window handle, so the settings subscription ends when the
            // handle is destroyed.
            this.HandleDestroyed += LegendPanelProbeTubeCalibration_HandleDestroyed;
        }

        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            var args = e;
            switch (args.Id)
            {
                // A RemView notification carries the dual-graph setting inside the whole view
                // object, while a DualGraph notification carries the value itself; other ids leave
                // the layout alone.
                case ViewOptionsNotificationID.RemView:
                    UpdatePanelLocation(((RemView)args.ValueObject).DualGraphView);
                    break;
                case ViewOptionsNotificationID.DualGraph:
                    UpdatePanelLocation((DualGraphView)args.ValueObject);

                    break;
                default:
                    break;
            }
        }

        private void UpdatePanelLocation(DualGraphView dualGraphView)
        {
            this.dualGraphView = dualGraphView;
            if (viewEar == EarStates.BinauralEarRight)
            {
                // The table is rebuilt on each call so that no panel sits in two cells. In
                // Parallel view the right ear takes column 0 and the left ear column 2; otherwise
                // left is in column 0 and right in column 2, with the fixed 28-pixel column 1
                // between them.
                this.tableLayoutPanel1.Controls.Clear();
                if (dualGraphView == DualGraphView.Parallel)
                {
                    tableLayoutPanel1.Controls.Add(panelRight, 0, 0);
                    tableLayoutPanel1.Controls.Add(panelLeft, 2, 0);
                }
                else
                {
                    tableLayoutPanel1.Controls.Add(panelRight, 2, 0);
                    tableLayoutPanel1.Controls.Add(panelLeft, 0, 0);
                }
            }
        }

        public void SetViewEar(EarStates viewEar)
        {
            this.viewEar = viewEar;
            switch (viewEar)
            {
                case EarStates.BinauralEarRight:
                    UpdatePanelLocation(dualGraphView);
                    // Adding the table back also brings back both panels, which
                    // UpdatePanelLocation has just placed in its cells.
                    if (!this.Controls.Contains(tableLayoutPanel1))
                    {
                        this.Controls.Add(tableLayoutPanel1);
                    }
                    break;
                case EarStates.Left:
                    if (this.Controls.Contains(tableLayoutPanel1))
                    {
                        this.Controls.Remove(tableLayoutPanel1);
                    }
                    if (this.Controls.Contains(panelRight))
                    {
                        this.Controls.Remove(panelRight);
                    }
                    // Adding panelLeft here moves it out of the table, because a WinForms control
                    // has only one parent; the table itself was removed just before.
                    if (!this.Controls.Contains(panelLeft))
                    {
                        this.Controls.Add(panelLeft);
                    }
                    break;
                case EarStates.Right:
                    if (this.Controls.Contains(tableLayoutPanel1))
                    {
                        this.Controls.Remove(tableLayoutPanel1);
                    }
                    if (this.Controls.Contains(panelLeft))
                    {
                        this.Controls.Remove(panelLeft);
                    }
                    if (!this.Controls.Contains(panelRight))
                    {
                        this.Controls.Add(panelRight);
                    }
                    break;
                default:
                    break;
            }
        }

        public void UpdateLegendPanelTubeCalibration(Storage storage)
        {
            // A null storage leaves the curves and labels as they are.
            if (storage == null)
            {
                return;
            }

            try
            {
                // The two ears are handled in turn; an ear without a calibration curve gets an
                // empty shape and "--" as its reference level.
                var level = storage[Ear.Left].Record.TubeCalibrationCurve;
                var points = new PointF[153];
                var tubeCalibrationRefLevel = 0;
                // Reading LiveFftLeftCurve runs Init if needed, so the graph check that follows
                // sees the graph built there.
                if (level != null && LiveFftLeftCurve != null && tubeCalibrationGraphLeft != null)
                {
                    if (LiveFftLeftCurve != null)
                    {
                        LiveFftLeftCurve.Points.Clear();
                        // Bins 8 through 160 give 153 points, filling points[0] to points[152].
                        // Each level is shifted by one compensation computed from bin 80 of the
                        // same curve, so the whole curve moves by the same amount.
                        for (int i = 8; i < 161; i++)
                        {
                            points[i - 8] = new PointF((float)curve[i].Frequency, (float)(level.cB[i] + CurveHelpers.GetProbeTubeLevelCompensation(level.cB[80])));
                        }
                        LiveFftLeftCurve.Points.AddRange(points);
                        // The value -32767 marks a missing level, and the label then shows "--".
                        if (storage[Ear.Left].Record.TubeCalibrationLevel != -32767)
                        {
                            tubeCalibrationRefLevel = storage[Ear.Left].Record.TubeCalibrationLevel;

                            //correction
                            tubeCalibrationRefLevel = tubeCalibrationRefLevel / 10;

                            // The stored level is divided by ten with integer division, which
                            // truncates toward zero, so 235 shows as 23 and -235 as -23.
                            referenceLevelLeftLabel.Text = string.Format(StringResource.ReferenceLevel, tubeCalibrationRefLevel.ToString());
                        }
                        else
                        {
                            referenceLevelLeftLabel.Text = string.Format(StringResource.ReferenceLevel, "--");
                        }
                    }
                }
                else if (LiveFftLeftCurve != null)
                {
                    LiveFftLeftCurve.Points.Clear();
                    referenceLevelLeftLabel.Text = string.Format(StringResource.ReferenceLevel, "--");
                }

                // The right ear reuses the points buffer; its loop overwrites all 153 entries, so
                // no left-ear values remain.
                level = storage[Ear.Right].Record.TubeCalibrationCurve;
                if (level != null)
                {
                    if (LiveFftRightCurve != null)
                    {
                        LiveFftRightCurve.Points.Clear();
                        for (int i = 8; i < 161; i++)
                        {
                            points[i - 8] = new PointF((float)curve[i].Frequency, (float)(level.cB[i] + CurveHelpers.GetProbeTubeLevelCompensation(level.cB[80])));
                        }
                        LiveFftRightCurve.Points.AddRange(points);
                        if (storage[Ear.Right].Record.TubeCalibrationLevel != -32767)
                        {
                            tubeCalibrationRefLevel = storage[Ear.Right].Record.TubeCalibrationLevel;

                            //correction
                            tubeCalibrationRefLevel = tubeCalibrationRefLevel / 10;

                            referenceLevelRightLabel.Text = string.Format(StringResource.ReferenceLevel, tubeCalibrationRefLevel.ToString());
                        }
                        else
                        {
                            referenceLevelRightLabel.Text = string.Format(StringResource.ReferenceLevel, "--");
                        }
                    }
                }
                else if (LiveFftRightCurve != null)
                {
                    LiveFftRightCurve.Points.Clear();
                    referenceLevelRightLabel.Text = string.Format(StringResource.ReferenceLevel, "--");
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported as a warning with only an OK button; if an ErrorOccurred
                // subscriber suppresses it, nothing is shown.
                ExceptionHandler.ShowWarningDialog(ErrorCode.LegendPanelProbeTubeCalibrationException, ex.Message, this, MessageBoxButtons.OK);
            }
        }

        private void LegendPanelProbeTubeCalibration_HandleDestroyed(object sender, EventArgs e)
        {
            // Component.Dispose() calls the Dispose(bool) override below with true, so losing the
            // handle runs the full cleanup.
            base.Dispose();
        }

        private void Init()
        {
            liveFftRightCurve = new PolyLineShape();
            liveFftRightCurve.Tag = "Live Fft Right Curve";
            liveFftLeftCurve = new PolyLineShape();
            liveFftLeftCurve.Tag = "Live Fft Left Curve";

            //configure own graph
            tubeCalibrationGraphLeft = new BaseGraph.BaseGraph();
            // Each graph is docked to fill its designer host panel, so it follows that panel's
            // size.
            tubeCalibrationGraphLeft.Parent = this.probeTubeCalibrationGraphLeft;
            tubeCalibrationGraphLeft.Dock = DockStyle.Fill;
            tubeCalibrationGraphLeft.Margin = new Padding(0, 0, 0, 0);
            tubeCalibrationGraphLeft.Show();
            tubeCalibrationGraphRight = new BaseGraph.BaseGraph();
            tubeCalibrationGraphRight.Parent = this.probeTubeCalibrationGraphRight;
            tubeCalibrationGraphRight.Dock = DockStyle.Fill;
            tubeCalibrationGraphRight.Margin = new Padding(0, 0, 0, 0);
            tubeCalibrationGraphRight.Show();

            // Each side bar takes the colour of its ear's curve pen, replacing the colour set by
            // the designer.
            liveFftLeftCurve.Pen = new Pen(Color.Blue);
            sideBarLeft.BackColor = liveFftLeftCurve.Pen.Color;
            // The property is passed rather than the field; the field is already set, so Init is
            // not entered again.
            initBaseGraph(tubeCalibrationGraphLeft, LiveFftLeftCurve);

            liveFftRightCurve.Pen = new Pen(Color.Red);
            sideBarRight.BackColor = liveFftRightCurve.Pen.Color;
            initBaseGraph(tubeCalibrationGraphRight, LiveFftRightCurve);
        }

        private void initBaseGraph(BaseGraph.BaseGraph graph, PolyLineShape pls)
        {
            //Create the shape with normative area
            var normAreaFpls = new FillPolygonShape();
            normAreaFpls.Tag = "Probe Tube Calibration Shape";

            //fill with normative area tub calibration stuff
            for(int i = 0; i < tubeNormativeArea.Count; i++)
            {
                var tmpPoint = new PointF((float)tubeNormativeArea[i].Frequency, (float)tubeNormativeArea[i].Level);
                normAreaFpls.Points.Add(tmpPoint);
            }
            normAreaFpls.Brush = new SolidBrush(configuration.ReadOnly.GuiColors[Element.TubeCalibrationGraph].TheColor);

            // The polygon is added before the curve, so it comes first in the graph's shape list.
            graph.Shapes.Add(normAreaFpls);
            graph.Shapes.Add(pls);
            // The x axis is logarithmic from 125 to 10000 (0125 is plain decimal 125 in C#), and
            // the y axis spans -275 to 65.
            graph.XAxis.Maximum = 10000;
            graph.XAxis.Minimum = 0125;
            graph.XAxis.Logarithmic = true;
            graph.YAxis.Maximum = 65;
            graph.YAxis.Minimum = -275;
            graph.YAxis.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        }

        protected override void Dispose(bool disposing)
        {
            // The null checks allow Dispose to run on a partly built control, or a second time
            // after the handle-destroyed path.
            if (configuration != null && configuration.RemViewSettings != null)
            {
                configuration.RemViewSettings.OptionsChangedId -= RemViewSettings_OptionsChangedId;
            }
            this.HandleDestroyed -= LegendPanelProbeTubeCalibration_HandleDestroyed;

            if (tubeCalibrationGraphLeft != null)
            {
                tubeCalibrationGraphLeft.Dispose();
            }

            if (tubeCalibrationGraphRight != null)
            {
                tubeCalibrationGraphRight.Dispose();
            }

            // Null-conditional calls cover curves that were never created because Init never ran.
            liveFftRightCurve?.Dispose();
            liveFftLeftCurve?.Dispose();
            panelRight?.Dispose();
            panelLeft?.Dispose();
            // The table is detached and emptied before it is disposed, then set to null so that a
            // later Dispose skips it through the null-conditionals.
            if (this.Controls.Contains(tableLayoutPanel1))
            {
                this.Controls.Remove(tableLayoutPanel1);
            }
            tableLayoutPanel1?.Controls?.Clear();
            tableLayoutPanel1?.Dispose();
            tableLayoutPanel1 = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a three-column table (50%, 28 px, 50%) holds the left panel in column 0
        /// and the right panel in column 2. Each ear panel holds a reference label, a 10-pixel
        /// colour side bar and a host panel for its graph.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panelRight = new Panel();
            this.referenceLevelRightLabel = new Label();
            this.sideBarRight = new PictureBox();
            this.probeTubeCalibrationGraphRight = new Panel();
            this.panelLeft = new Panel();
            this.referenceLevelLeftLabel = new Label();
            this.probeTubeCalibrationGraphLeft = new Panel();
            this.sideBarLeft = new PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarRight)).BeginInit();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panelRight, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelLeft, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 3);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(827, 320);
            this.tableLayoutPanel1.TabIndex = 21;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.referenceLevelRightLabel);
            this.panelRight.Controls.Add(this.sideBarRight);
            this.panelRight.Controls.Add(this.probeTubeCalibrationGraphRight);
            this.panelRight.Dock = DockStyle.Fill;
            this.panelRight.Location = new Point(427, 3);
            this.panelRight.Margin = new Padding(0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(400, 320);
            this.panelRight.TabIndex = 21;
            // 
            // referenceLevelRightLabel
            // 
            this.referenceLevelRightLabel.AutoSize = true;
            this.referenceLevelRightLabel.FlatStyle = FlatStyle.System;
            this.referenceLevelRightLabel.ImeMode = ImeMode.NoControl;
            this.referenceLevelRightLabel.Location = new Point(17, 3);
            this.referenceLevelRightLabel.Name = "referenceLevelRightLabel";
            this.referenceLevelRightLabel.Size = new Size(89, 13);
            this.referenceLevelRightLabel.TabIndex = 19;
            this.referenceLevelRightLabel.Text = "do not translate...";
            // 
            // sideBarRight
            // 
            this.sideBarRight.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.sideBarRight.BackColor = Color.Blue;
            this.sideBarRight.Location = new Point(0, 0);
            this.sideBarRight.Name = "sideBarRight";
            this.sideBarRight.Size = new Size(10, 320);
            this.sideBarRight.TabIndex = 18;
            this.sideBarRight.TabStop = false;
            // 
            // probeTubeCalibrationGraphRight
            // 
            this.probeTubeCalibrationGraphRight.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.probeTubeCalibrationGraphRight.Location = new Point(10, 19);
            this.probeTubeCalibrationGraphRight.Margin = new Padding(3, 0, 3, 0);
            this.probeTubeCalibrationGraphRight.Name = "probeTubeCalibrationGraphRight";
            this.probeTubeCalibrationGraphRight.Size = new Size(200, 301);
            this.probeTubeCalibrationGraphRight.TabIndex = 13;
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.referenceLevelLeftLabel);
            this.panelLeft.Controls.Add(this.probeTubeCalibrationGraphLeft);
            this.panelLeft.Controls.Add(this.sideBarLeft);
            this.panelLeft.Dock = DockStyle.Fill;
            this.panelLeft.Location = new Point(0, 3);
            this.panelLeft.Margin = new Padding(0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(399, 320);
            this.panelLeft.TabIndex = 20;
            // 
            // referenceLevelLeftLabel
            // 
            this.referenceLevelLeftLabel.AutoSize = true;
            this.referenceLevelLeftLabel.FlatStyle = FlatStyle.System;
            this.referenceLevelLeftLabel.ImeMode = ImeMode.NoControl;
            this.referenceLevelLeftLabel.Location = new Point(17, 3);
            this.referenceLevelLeftLabel.Name = "referenceLevelLeftLabel";
            this.referenceLevelLeftLabel.Size = new Size(95, 13);
            this.referenceLevelLeftLabel.TabIndex = 18;
            this.referenceLevelLeftLabel.Text = "do not translate.....";
            // 
            // probeTubeCalibrationGraphLeft
            // 
            this.probeTubeCalibrationGraphLeft.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.probeTubeCalibrationGraphLeft.Location = new Point(10, 19);
            this.probeTubeCalibrationGraphLeft.Margin = new Padding(3, 0, 3, 0);
            this.probeTubeCalibrationGraphLeft.Name = "probeTubeCalibrationGraphLeft";
            this.probeTubeCalibrationGraphLeft.Size = new Size(200, 301);
            this.probeTubeCalibrationGraphLeft.TabIndex = 14;
            // 
            // sideBarLeft
            // 
            this.sideBarLeft.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.sideBarLeft.BackColor = Color.Red;
            this.sideBarLeft.Location = new Point(0, 0);
            this.sideBarLeft.Name = "sideBarLeft";
            this.sideBarLeft.Size = new Size(10, 320);
            this.sideBarLeft.TabIndex = 17;
            this.sideBarLeft.TabStop = false;
            // 
            // LegendPanelProbeTubeCalibration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "LegendPanelProbeTubeCalibration";
            this.Padding = new Padding(0, 3, 0, 2);
            this.Size = new Size(827, 325);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarRight)).EndInit();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarLeft)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
