/*
 * Hosts an audiogram graph view at the top left and a one-slot panel that holds either an overlay
 * selection box or an FFT legend box. The constructor builds both through InitializeComponent,
 * puts the overlay box in the panel, and re-raises its checkbox events through this control's own
 * events via SafeEventHandler. Resize events run ResizeGraphView, which sizes the graph from the
 * available space and then moves the panel to the right of or below it. ResizePanel1, called from
 * several size and add events, keeps the panel the same size as its child. The legend box exists
 * only after AddFftLegendBox or GetFftLegendBox, so legend members need one of those calls first.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;

#endregion Using directives

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
    /// <summary>
    /// Wraps the audiogram graph and a panel that holds either the overlay selection box or the FFT legend box.
    /// Overlay selection changes are passed on through the events of this control.
    /// </summary>
    public class SpeechMappingVsmView : MeasureFormControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Turns on the extra trace messages in the constructor and the property setters; no shown
        /// code changes it from false.
        /// </summary>
        private bool debugOn = false;
        private const int leftMarginOverlaySelectionBox = 0;
        private const int topMarginOverlaySelectionBox = 0;
        private const int containerInnerMargin = 0;
        private const int leftMarginPanel = 0;
        private const int rightMarginPanel = 30;
        private const int topMarginPanel = 0;

        /// <summary>
        /// Created as a SpeechMappingGraphView in InitializeComponent and cast to Control for
        /// layout; Dispose disposes it and sets it to null, after which any member that reads it
        /// throws.
        /// </summary>
        public IGraphView iGraphView;
        /// <summary>
        /// Holds at most one child, because AddControl clears it before adding; its size is copied
        /// from that child by ResizePanel1.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private OverlaySelectionBox overlaySelectionBox1;
        /// <summary>
        /// Stays null until AddFftLegendBox runs; each later call replaces it with a new instance.
        /// </summary>
        private FftLegendBox fftLegendBox;
        /// <summary>
        /// When true, ResizeGraphView measures the available space from the graph's own size
        /// instead of this control's size.
        /// </summary>
        private bool onTopMode = false;
        /// <summary>
        /// Read by ShowFftLegendBox to choose the legend width; only the GraphViewMode setter
        /// changes it.
        /// </summary>
        private ViewMode currentViewMode = ViewMode.Standard;

        /// <summary>
        /// Each of these is raised from the matching overlay box event, with a new argument
        /// carrying the same bool and this control as sender.
        /// </summary>
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> PicturesSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> SpeechBananaSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> SpeechLettersSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> SeveritySelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> NormalAudiogramSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> UnusableAreaSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> PersonalSpeechBananaSelection_Changed;
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> VisibleSpeechSelection_Changed;
        public event System.EventHandler DefaultOverlaySettings_Click;
        public event System.EventHandler OverlaySelectionChanged;
        
        private int oldWidth;
        private int oldHeight;

        

        /// <summary>
        /// InitializeComponent must run first because it creates iGraphView and panel1, and
        /// AddOverlaySelectionBox must come before the event wiring because the overlay box does
        /// not exist until then.
        /// </summary>
        public SpeechMappingVsmView()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteInfo("[VsmView] VsmView() Constructor called");
            }

            InitializeComponent();

            //Chart editable property
            iGraphView.Audiogram1Editable = true;
            iGraphView.Audiogram2Editable = true;

            iGraphView.MeasurementEar = BriteMex.Plugin.EarStates.Left;

            //Chart selection
            iGraphView.RecordedCurveSelected = AudiogramGraphBase.AudiogramCurveSelection.AudiogramSelectionNone;

            // The autoscale settings are applied between SuspendLayout and ResumeLayout so the
            // change is laid out in a single pass.
            SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            ResumeLayout();

            // Puts the overlay box into the empty panel, then places the panel at the bottom-right
            // corner. panel1.ControlAdded is only subscribed further down, so this AddControl call
            // does not run ResizePanel1.
            AddOverlaySelectionBox();
            panel1.Location = new System.Drawing.Point((this.Width - panel1.Width), (this.Height - panel1.Height));

            oldWidth = this.Width;
            oldHeight = this.Height;

            // Both this SizeChanged handler and the Resize handler from InitializeComponent run on
            // a size change. The first only resyncs the panel size, and the second relays out the
            // graph and the panel.
            this.SizeChanged += new System.EventHandler(this.VsmView_SizeChanged);

            OdsTrace.Instance.WriteVerbose("[VsmView] Adding Event listeners...");
            overlaySelectionBox1.PicturesSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_PicturesSelection_Changed);
            overlaySelectionBox1.SpeechBananaSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_SpeechBananaSelection_Changed);
            overlaySelectionBox1.SpeechLettersSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_SpeechLettersSelection_Changed);
            overlaySelectionBox1.SeveritySelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_SeveritySelection_Changed);
            overlaySelectionBox1.NormalAudiogramSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_NormalAudiogramSelection_Changed);
            overlaySelectionBox1.PersonalSpeechBananaSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_PersonalSpeechBananaSelection_Changed);
            overlaySelectionBox1.UnusableAreaSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_UnusableAreaSelection_Changed);
            overlaySelectionBox1.VisibleSpeechSelection_Changed += new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(this.overlaySelectionBox1_VisibleSpeechSelection_Changed);
            overlaySelectionBox1.DefaultOverlaySettings_Click += new System.EventHandler(this.overlaySelectionBox1_DefaultOverlaySettings_Click);
            overlaySelectionBox1.OverlaySelectionChanged += new System.EventHandler(this.overlaySelectionBox1_OverlaySelectionChanged);

            //Added for resizing
            panel1.ControlAdded += new ControlEventHandler(panel1_ControlAdded);
            panel1.SizeChanged += new EventHandler(panel1_SizeChanged);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // These unsubscriptions mirror the subscriptions in InitializeComponent and run
            // whether or not disposing is true.
            this.Load -= new System.EventHandler(this.VsmView_Load);
            this.Paint -= new System.Windows.Forms.PaintEventHandler(this.VsmView_Paint);
            this.Resize -= new System.EventHandler(this.VsmView_Resize);

            OdsTrace.Instance.WriteVerbose("VsmView events unadvised");

            if (disposing)
            {
                // The explicit cast to IDisposable throws InvalidCastException if the graph
                // implementation does not implement it.
                if (iGraphView != null)
                {
                    ((IDisposable)iGraphView).Dispose();
                    iGraphView = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        // Required method for Designer support - do not modify the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.iGraphView = new SpeechMappingGraphView();
            this.SuspendLayout();

            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.panel1.Location = new System.Drawing.Point(368, 384);
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 3;
            this.panel1.TabStop = false;
            ((Control)this.iGraphView).Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            ((Control)this.iGraphView).BackColor = System.Drawing.SystemColors.Window;
            ((Control)this.iGraphView).Location = new System.Drawing.Point(0, 0);
            ((Control)this.iGraphView).Name = "iGraphView";
            this.iGraphView.Size = new System.Drawing.Size(680, 384);
            ((Control)this.iGraphView).TabIndex = 4;
            ((Control)this.iGraphView).TabStop = false;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panel1);
            this.Controls.Add((Control)this.iGraphView);
            this.Name = "VsmView";
            this.Load += new System.EventHandler(this.VsmView_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VsmView_Paint);
            this.Resize += new System.EventHandler(this.VsmView_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds an overlaySelection box on the uc. When the user makes changes to the check boxes in the overlay selection box it send 
        /// a event back to the MeasureForm where it is used to made the control fo rthe audiogram graph.
        /// </summary>
        private void AddOverlaySelectionBox()
        {
            // All overlay flags start off. AddControl then makes this box the panel's only visible
            // child.
            overlaySelectionBox1 = new OverlaySelectionBox();
            overlaySelectionBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            overlaySelectionBox1.BackColor = System.Drawing.SystemColors.Window;
            overlaySelectionBox1.InnerMargin = 0;
            overlaySelectionBox1.Location = new System.Drawing.Point(0, 0);
            overlaySelectionBox1.Name = "overlaySelectionBox1";
            overlaySelectionBox1.NormalAudiogram = false;
            overlaySelectionBox1.Pictures = false;
            overlaySelectionBox1.PersonalSpeechBanana = false;
            overlaySelectionBox1.Severity = false;
            overlaySelectionBox1.SpeechBanana = false;
            overlaySelectionBox1.SpeechLetters = false;
            overlaySelectionBox1.TabIndex = 3;
            overlaySelectionBox1.UnusableArea = false;
            overlaySelectionBox1.VisibleSpeech = false;
            AddControl(overlaySelectionBox1);
        }

        /// <summary>
        /// Add the VSM Legend box on the UC.
        /// </summary>
        public void AddFftLegendBox(EarStates measurementEar)
        {
            // Every call creates a new legend box and shows it at once in place of whatever the
            // panel held, including the overlay box.
            fftLegendBox = new FftLegendBox(measurementEar);
            fftLegendBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            fftLegendBox.BackColor = System.Drawing.SystemColors.Window;
            fftLegendBox.Location = new System.Drawing.Point(0, 0);
            fftLegendBox.Name = "fftLegendBox";
            fftLegendBox.TabIndex = 7;
            fftLegendBox.Title = StringResource.strLegend;
            fftLegendBox.MaxNumberOfCharacters = 40;

            AddControl(fftLegendBox);
        }

        /// <summary>
        /// Compact mode uses a 300 px text box and every other mode uses 200 px. The mode is passed
        /// to the legend box but not stored in currentViewMode. fftLegendBox must already exist.
        /// </summary>
        public void SetLegendBoxSize(BriteMex.Plugin.Shared.Vsm.Types.ViewMode viewMode)
        {
            if (viewMode == ViewMode.Compact)
            {
                fftLegendBox.GraphViewMode = viewMode;
                fftLegendBox.TextBoxWidth = 300;
            }
            else
            {
                fftLegendBox.GraphViewMode = viewMode;
                fftLegendBox.TextBoxWidth = 200;    // Reduce an width margin.
            }
            SetOverlaySelectionBoxPosition();
        }

        /// <summary>
        /// Shows any type of exception errors.
        /// </summary>
        public void SafeEventCall(AudiogramGraphPaintEventHandler eh, PaintEventArgs pe)
        {
            // The busy cursor is shown while the handler runs and is restored in finally, even
            // when the handler throws.
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.AppStarting;
            try
            {
                if (eh != null)
                {
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
                    using (OdsTrace.Instance.GetIndent())
                    {
                        // The handler runs inside an indent scope, so its own trace lines nest
                        // under the BEGIN line.
                        eh(this, pe);
                    }
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }
            catch (Exception exc)
            {
                // The exception is shown in a dialog and is not rethrown, so callers continue as
                // if the paint succeeded. eh is not null here because a null eh never enters the
                // call that can throw.
                OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                ExceptionHandler.ShowExceptionDialog(exc, this, true);
            }
            finally
            {
                this.Cursor = oldCursor;
            }
        }

        /// <summary>
        /// true brings back the legend box created earlier and applies the stored view mode width;
        /// false brings back the overlay box. Either way the other box leaves the panel, and the
        /// panel is repositioned.
        /// </summary>
        public void ShowFftLegendBox(bool show)
        {
            if (show)
            {
                AddControl(fftLegendBox);
                SetLegendBoxSize(currentViewMode);
            }
            else
            {
                AddControl(overlaySelectionBox1);
            }
            SetOverlaySelectionBoxPosition();
        }

        /// <summary>
        /// Swaps the panel's single child: the old child is hidden and removed, then the new one is
        /// added and shown.
        /// </summary>
        public void AddControl(Control control)
        {
            if (panel1.Controls.Count > 0)
            {
                panel1.Controls[0].Visible = false;
                panel1.Controls.Clear();
            }

            panel1.Controls.Add(control);
            control.Visible = true;

            // Each call adds one more subscription on the added control, so a control added n
            // times runs VsmView_SizeChanged n times for each resize.
            panel1.Controls[0].SizeChanged += new System.EventHandler(VsmView_SizeChanged);
        }

        /// <summary>
        /// Adds the control to this control's own collection, next to the graph and panel, not into
        /// panel1.
        /// </summary>
        public void AddGraphView(Control control)
        {
            this.Controls.Add(control);
        }

        public IGraphView GetGraphView(
           
           )
        {
            return this.iGraphView;
        }

        public OverlaySelectionBox GetOverlaySelectionBox()
        {
            return overlaySelectionBox1;
        }

        /// <summary>
        /// Displays the FFT Legend box.
        /// </summary>
        public FftLegendBox GetFftLegendBox(EarStates measurementEar)
        {
            AddFftLegendBox(measurementEar);
            return fftLegendBox;
        }

        // Resize the audiogram bacause there are 2 view modes.
        public void ResizeGraphView()
        {
            // When already scrolling, this brings the graph back into view before sizes are read.
            if (this.AutoScroll == true)
            {
                ScrollControlIntoView((Control)iGraphView);
            }

            int viewWidth, viewHeight;

            if (onTopMode)
            {
                viewWidth = iGraphView.Width;  // iGraphView instread of this because after changing GraphView mode, it does not reflect the size.
                viewHeight = iGraphView.Height;
            }
            else
            {
                viewWidth = this.Width;
                viewHeight = this.Height;
            }

            int scrWidth = viewWidth;
            int newWidth = scrWidth;

            int newWidth2 = scrWidth;
            int newHeight2 = iGraphView.ToBaseGraphHeight(scrWidth);

            int newWidth1 = scrWidth;
            int newHeight1 = iGraphView.ToBaseGraphHeight(scrWidth);

            bool scrollHorizontal = false;

            // Candidate 2 leaves room for the panel on both axes. If a graph of that height needs
            // more width, it is widened to that width.
            newWidth2 = viewWidth - this.panel1.Width;
            newHeight2 = viewHeight - this.panel1.Height;

            if (iGraphView.ToBaseGraphWidth(newHeight2) > newWidth2)
            {
                newWidth2 = iGraphView.ToBaseGraphWidth(newHeight2);
            }

            // Candidate 1 uses the whole view and narrows the width to what a graph of the full
            // view height needs. For a 1000×600 view with a 200×150 panel, candidate 2 starts at
            // 800×450 and candidate 1 at 1000 wide, narrowed to the width a 600-high graph needs.
            newWidth1 = viewWidth;
            newHeight1 = viewHeight;

            if (iGraphView.ToBaseGraphWidth(newHeight1) < newWidth1)
            {
                newWidth1 = iGraphView.ToBaseGraphWidth(newHeight1);
            }

            // The smaller of the two candidate widths wins, so the graph never exceeds either
            // bound unless the minimum below forces it.
            newWidth = newWidth1;

            if (newWidth2 < newWidth)
            {
                newWidth = newWidth2;
            }

            int resultWidth = newWidth;

            // Below the minimum drawable width plus left and right margins, the width is raised to
            // that floor and scrolling is requested instead of shrinking further.
            if (resultWidth < iGraphView.MinimumGraphWidth + iGraphView.Margins.Left + iGraphView.Margins.Right)
            {
                resultWidth = iGraphView.MinimumGraphWidth + iGraphView.Margins.Left + iGraphView.Margins.Right;
                scrollHorizontal = true;
            }

            this.iGraphView.Size = new System.Drawing.Size(resultWidth, iGraphView.ToBaseGraphHeight(resultWidth));

            //Reallocating panel's position.
            ResizePanel1();

            // The panel's bottom-right corner position, clamped to zero when the panel is larger
            // than the view.
            int panelLeft = viewWidth - panel1.Width;
            int panelTop = viewHeight - panel1.Height;
            int graphWidth = iGraphView.Width;
            int graphHeight = iGraphView.Height;

            if (panelLeft < 0)
            {
                panelLeft = 0;
            }

            if (panelTop < 0)
            {
                panelTop = 0;
            }

            // At the minimum width, the panel coordinates are taken over only on the axes where
            // they do not collide with the graph. Otherwise both are taken over. Despite their
            // names, graphWidth and graphHeight hold the panel's target position from here on.
            if (iGraphView.Width <= iGraphView.MinimumGraphWidth + iGraphView.Margins.Left + iGraphView.Margins.Right)
            {
                if (panelLeft <= iGraphView.Width && panel1.Top < iGraphView.Height)
                {
                    if (panel1.Top < iGraphView.Height)
                    {
                        graphHeight = panelTop;
                    }

                }
                else
                {
                    graphWidth = panelLeft;
                }

                if (panelTop < iGraphView.Height && panel1.Left < iGraphView.Width)
                {
                    if (panel1.Left < iGraphView.Width)
                    {
                        graphWidth = panelLeft;
                    }
                }
                else
                {
                    graphHeight = panelTop;
                }

            }
            else
            {
                graphWidth = panelLeft;
                graphHeight = panelTop;
            }

            //Assign new position to panel
            if (graphWidth < iGraphView.Width && graphHeight < iGraphView.Height)
            {
                int panelNewWidth = panel1.Left;
                int panelNewHeight = panel1.Top;
                if (Math.Abs(graphWidth - iGraphView.Width) > Math.Abs(graphHeight - iGraphView.Height))
                {
                    panelNewWidth = iGraphView.Width;

                    //If panel is not at 0
                    if (graphHeight > 0)
                    {
                        panelNewHeight = graphHeight;
                    }
                }
                else
                {
                    panelNewHeight = iGraphView.Height;
                    //If panel is not at 0
                    if (graphWidth > 0)
                    {
                        panelNewWidth = graphWidth;
                    }
                }
                panel1.Location = new System.Drawing.Point(panelNewWidth, panelNewHeight);
            }
            else
            {
                panel1.Location = new System.Drawing.Point(graphWidth, graphHeight);
            }

            // A panel pushed to the left or top edge means there was no room beside the graph, so
            // scrolling is turned on as well.
            if (panel1.Left == 0 || panel1.Top == 0)
            {
                scrollHorizontal = true;
            }

            if (scrollHorizontal == true)
            {
                this.AutoScroll = true;
            }
            else
            {
                this.AutoScroll = false;
            }

            ScrollControlIntoView((Control)iGraphView);
        }

        /// <summary>
        /// Sets the position of the overlay box. This is used by DefaultStyle and CompactStyle.
        /// </summary>
        private void SetOverlaySelectionBoxPosition()
        {
            // Starts from the bottom-right corner, clamped to zero, then moves the panel clear of
            // the graph on any axis where the overlap is more than 10 px.
            int panelLeft = (this.Width - panel1.Width);
            int panelTop = (this.Height - panel1.Height);

            if (panelLeft <= 0)
            {
                panelLeft = 0;
            }

            if (panelTop <= 0)
            {
                panelTop = 0;
            }

            // For a 680×384 graph in a 900×500 control with a 250×200 panel, the start is (650,
            // 300). The vertical overlap is 84 > 10, so left becomes 680. The horizontal overlap
            // is then 0, so top stays 300.
            if (panelLeft < iGraphView.Width && (iGraphView.Height - panelTop) > 10)
            {
                panelLeft = iGraphView.Width;
            }

            if (panelTop < iGraphView.Height && (iGraphView.Width - panelLeft) > 10)
            {
                panelTop = iGraphView.Height;
            }

            panel1.Location = new System.Drawing.Point(panelLeft, panelTop);
        }

        /// <summary>
        /// Passed straight to the overlay box, so it affects only that box, not the legend.
        /// </summary>
        public void SetPersonalSpeechBananaSelectionMode(bool enable, bool check)
        {
            overlaySelectionBox1.SetPersonalSpeechBananaSelectionMode(enable, check);
        }

        #region Property Members

        /// <summary>
        /// Changing this does not relayout anything; it takes effect on the next ResizeGraphView.
        /// </summary>
        public bool OnTopMode
        {
            get { return this.onTopMode; }
            set { this.onTopMode = value; }
        }

        // FFT Legend write protected property
        [CategoryAttribute("Misc"),
        DescriptionAttribute("Get or set WriteProtected property.")]
        public bool FftLegendWriteProtected
        {
            // Both accessors read or write the legend box, so they throw until AddFftLegendBox or
            // GetFftLegendBox has created it.
            set { fftLegendBox.WriteProtected = value; }
            get { return fftLegendBox.WriteProtected; }
        }

        /// <summary>
        /// This and the other overlay properties store nothing here. Each reads and writes the
        /// matching flag on overlaySelectionBox1, so values survive while the legend box is shown
        /// instead.
        /// </summary>
        [CategoryAttribute("OverlaySelections"),
        DescriptionAttribute("Show Pictures on the axes of the audiogram graph.")]
        public bool Pictures
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] Pictures set(): " + value.ToString());
                }
                overlaySelectionBox1.Pictures = value;
            }
            get { return overlaySelectionBox1.Pictures; }

        }

        [CategoryAttribute("OverlaySelections"),
        DescriptionAttribute("Show Speech Banana overlay in the audiogram graph.")]
        public bool SpeechBanana
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] SpeechBanana set(): " + value.ToString());
                }
                overlaySelectionBox1.SpeechBanana = value;
            }
            get { return overlaySelectionBox1.SpeechBanana; }
        }

        [CategoryAttribute("OverlaySelections"),
        DescriptionAttribute("Show Speech Letters overlay in the audiogram graph.")]
        public bool SpeechLetters
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] SpeechLetters set(): " + value.ToString());
                }
                overlaySelectionBox1.SpeechLetters = value;
            }
            get { return overlaySelectionBox1.SpeechLetters; }
        }

        [CategoryAttribute("OverlaySelections"),
         DescriptionAttribute("Show Severity overlay in the audiogram graph.")]
        public bool Severity
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] Severity set(): " + value.ToString());
                }
                overlaySelectionBox1.Severity = value;
            }
            get { return overlaySelectionBox1.Severity; }
        }

        [CategoryAttribute("OverlaySelections"),
         DescriptionAttribute("Show Normal Audiogram overlay in the audiogram graph.")]
        public bool NormalAudiogram
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] NormalAudiogram set(): " + value.ToString());
                }
                overlaySelectionBox1.NormalAudiogram = value;
            }
            get { return overlaySelectionBox1.NormalAudiogram; }
        }

        [CategoryAttribute("OverlaySelections"),
         DescriptionAttribute("Show Unusable Area overlay in the audiogram graph.")]
        public bool UnusableArea
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] UnusableArea set(): " + value.ToString());
                }
                overlaySelectionBox1.UnusableArea = value;
            }
            get { return overlaySelectionBox1.UnusableArea; }
        }

        [CategoryAttribute("OverlaySelections"),
         DescriptionAttribute("Show Personal Speech Banana overlay in the audiogram graph.")]
        public bool PersonalSpeechBanana
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] PersonalSpeechBanana set(): " + value.ToString());
                }
                overlaySelectionBox1.PersonalSpeechBanana = value;
            }
            get { return overlaySelectionBox1.PersonalSpeechBanana; }

        }

        /// <summary>
        /// Unlike the overlay flags, the predicted UCL flags are stored on the graph view itself.
        /// </summary>
        [CategoryAttribute("Misc"),
         DescriptionAttribute("Show Predicted UCL in the Left side audiogram graph.")]
        public bool PredictedUclLeft
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] PredictedUclLeft set(): " + value.ToString());
                }
                iGraphView.DrawPredictedUclCurveLeft = value;
            }
            get { return iGraphView.DrawPredictedUclCurveLeft; }

        }

        [CategoryAttribute("Misc"),
         DescriptionAttribute("Show Predicted UCL in the Right side audiogram graph.")]
        public bool PredictedUclRight
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] PredictedUclRight set(): " + value.ToString());
                }
                iGraphView.DrawPredictedUclCurveRight = value;
            }
            get { return iGraphView.DrawPredictedUclCurveRight; }
        }

        [CategoryAttribute("OverlaySelections"),
         DescriptionAttribute("Show Visible Speech overlay in the audiogram graph.")]
        public bool VisibleSpeech
        {
            set
            {
                if (debugOn)
                {
                    OdsTrace.Instance.WriteInfo("[VsmView] VisibleSpeech set(): " + value.ToString());
                }
                overlaySelectionBox1.VisibleSpeech = value;
            }
            get { return overlaySelectionBox1.VisibleSpeech; }
        }

        #endregion

        private void VsmView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }

        private void VsmView_Load(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Every relay handler does nothing when no one subscribes, and otherwise raises the public
        /// event through SafeEventHandler with this control as sender.
        /// </summary>
        private void overlaySelectionBox1_PicturesSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (PicturesSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(PicturesSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_SpeechBananaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (SpeechBananaSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(SpeechBananaSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_SpeechLettersSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (SpeechLettersSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(SpeechLettersSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_SeveritySelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (SeveritySelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(SeveritySelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_NormalAudiogramSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (NormalAudiogramSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(NormalAudiogramSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_PersonalSpeechBananaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (PersonalSpeechBananaSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(PersonalSpeechBananaSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_UnusableAreaSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (UnusableAreaSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(UnusableAreaSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        private void overlaySelectionBox1_VisibleSpeechSelection_Changed(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (VisibleSpeechSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(VisibleSpeechSelection_Changed, new BriteMex.Plugin.EventArgs<bool>(e.Value), this);
            }
        }

        /// <summary>
        /// The two plain events pass the original argument on unchanged instead of building a new
        /// one.
        /// </summary>
        private void overlaySelectionBox1_DefaultOverlaySettings_Click(object sender, System.EventArgs e)
        {
            if (DefaultOverlaySettings_Click != null)
            {
                SafeEventHandler.SafeEventCall(DefaultOverlaySettings_Click, e, this);
            }
        }

        private void overlaySelectionBox1_OverlaySelectionChanged(object sender, System.EventArgs e)
        {
            if (OverlaySelectionChanged != null)
            {
                SafeEventHandler.SafeEventCall(OverlaySelectionChanged, e, this);
            }
        }

        private void VsmView_Resize(object sender, System.EventArgs e)
        {
            // Skipped during disposal, because Dispose sets iGraphView to null, and before the
            // handle exists.
            if (this.IsDisposed || this.Disposing || !this.IsHandleCreated)
            {
                // eat event
                return;
            }
            ResizeGraphView();
        }

        /// <summary>
        /// Only stores the mode; the next ShowFftLegendBox(true) applies it, and no resize happens
        /// here.
        /// </summary>
        [CategoryAttribute("Misc"),
         DescriptionAttribute("Set Graph View Mode.")]
        public ViewMode GraphViewMode
        {
            get { return currentViewMode; }
            set { currentViewMode = value; }
        }

        /// <summary>
        /// Shared by this control's SizeChanged and the panel child's SizeChanged, which AddControl
        /// subscribes.
        /// </summary>
        private void VsmView_SizeChanged(object sender, System.EventArgs e)
        {
            ResizePanel1();
        }

        private void panel1_ControlAdded(object sender, ControlEventArgs e)
        {
            ResizePanel1();
        }

        /// <summary>
        /// Copies the size of the first child, which is the only one given AddControl. An empty
        /// panel keeps its current size.
        /// </summary>
        private void ResizePanel1()
        {
             if (panel1.Controls.Count > 0)
             {
                 panel1.Size = panel1.Controls[0].Size;
             }
        }

        /// <summary>
        /// Any size given to the panel directly is overwritten with its child's size.
        /// </summary>
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            ResizePanel1();
        }
    }
}
