/*
 * Lays out an audiogram graph view beside a single-slot side panel that holds either the overlay
 * selection box or an FFT legend box. The constructor builds the graph and panel, puts the overlay
 * box in the panel and re-raises each of the box's selection events as this view's own. Resize
 * runs ResizeGraphView, which sizes the graph from its width-height mapping and moves the panel
 * beside or below it, while size and add events call ResizePanel1 to fit the panel to its child.
 * The legend exists only after AddFftLegendBox or GetFftLegendBox, so members that use it need one
 * of those first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Utility;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using Point = System.Drawing.Point;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.GuiTools;
using BriteMex.TaskBar;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
/// <summary>
/// Hosts the audiogram graph view and a panel showing either the overlay selections or the FFT legend.
/// </summary>
public class VsmView : BriteMex.MeasureControl.MeasureFormControl
{
				#region Member Variable Declarations
				/// <summary>
				/// Disposed in Dispose when not null.
				/// </summary>
				private System.ComponentModel.Container components = null;
				/// <summary>
				/// When true, the constructor and the property setters write info traces; while
				/// false those traces are skipped.
				/// </summary>
				private bool debugOn = false;

				/// <summary>
				/// AddControl clears this panel before each add, so it holds one child and
				/// Controls[0] is the box currently shown.
				/// </summary>
				private System.Windows.Forms.Panel panel1;
				/// <summary>
				/// Created in AddOverlaySelectionBox and kept, so ShowFftLegendBox(false) can put
				/// it back after a legend replaced it.
				/// </summary>
				private OverlaySelectionBox overlaySelectionBox1;
				/// <summary>
				/// Null until AddFftLegendBox runs; each call to it or to GetFftLegendBox replaces
				/// this with a new instance.
				/// </summary>
				private FftLegendBox fftLegendBox;
    #endregion

				private const int leftMarginOverlaySelectionBox = 0;
				private const int topMarginOverlaySelectionBox = 0;
				private const int containerInnerMargin = 0;	// pixels between the inner edge of the container and physical start of graph area.
																						// This margin is applied even if the GraphView is resized.
				private const int leftMarginPanel = 0;
				private const int rightMarginPanel = 30;

				private const int topMarginPanel = 0;

    /// <summary>
    /// Created as a GraphView in InitializeComponent and cast to Control wherever WinForms layout
    /// needs it; Dispose disposes it and sets it to null.
    /// </summary>
    public IGraphView iGraphView;
				/// <summary>
				/// When true, ResizeGraphView measures against the graph view's own current size
				/// instead of this control's size.
				/// </summary>
				private bool onTopMode = false;
				/// <summary>
				/// Applied to the legend width only when ShowFftLegendBox(true) runs.
				/// </summary>
				private ViewMode currentViewMode = ViewMode.Small;
				private int oldWidth;
				private int oldHeight;
    #region Custom Events
    /// <summary>
    /// Each selection event is raised with the same bool the overlay box reported, but with this
    /// view as the sender.
    /// </summary>
    public event System.EventHandler<EventArgs<bool>> PicturesSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> SpeechBananaSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> SpeechLettersSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> SeveritySelection_Changed;
				public event System.EventHandler<EventArgs<bool>> NormalAudiogramSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> UnusableAreaSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> PersonalSpeechBananaSelection_Changed;
				public event System.EventHandler<EventArgs<bool>> VisibleSpeechSelection_Changed;
				public event System.EventHandler DefaultOverlaySettings_Click;
				public event System.EventHandler OverlaySelectionChanged;
    #endregion Custom Events

    #region Constructor/Destructor

    /// <summary>
    /// InitializeComponent must run first because it creates iGraphView and panel1, and
    /// AddOverlaySelectionBox must run before the event wiring because it creates
    /// overlaySelectionBox1.
    /// </summary>
    public VsmView()
    {
      if (this.debugOn)
          OdsTrace.Instance.WriteInfo("[VsmView] VsmView() Constructor called");

      //
      // Required for Windows Form Designer support.
      //
      #region InitializeComponent

      this.InitializeComponent();

      this.iGraphView.Audiogram1Editable = true;
						this.iGraphView.Audiogram2Editable = true;
						this.iGraphView.MeasurementEar = EarStates.Right;
						this.iGraphView.RecordedCurveSelected = RecordedCurveStates.Selected1;
      #endregion

      #region Resize Element Layout
      base.SuspendLayout();

      // A 96 DPI baseline lets the designer sizes scale on displays with other DPI settings.
      this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

      base.ResumeLayout();
      #endregion

      // The panel's ControlAdded handler is attached further down, so this first add does not size
      // panel1 through that handler.
      AddOverlaySelectionBox();
		
      // Places the panel at the bottom-right corner; with the designer size 736x560 and a 200x100
      // panel it lands at (536, 460).
      this.panel1.Location = new Point(this.Width - this.panel1.Width, this.Height - this.panel1.Height);

		this.oldWidth = this.Width;
		this.oldHeight = this.Height;
		// SizeChanged only refits panel1 to its child; the full graph and panel layout runs from
		// the Resize handler attached in InitializeComponent.
		this.SizeChanged += new System.EventHandler(VsmView_SizeChanged);

		OdsTrace.Instance.WriteVerbose("[VsmView] Adding Event listeners...");

		this.overlaySelectionBox1.PicturesSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_PicturesSelection_Changed);
		this.overlaySelectionBox1.SpeechBananaSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_SpeechBananaSelection_Changed);
		this.overlaySelectionBox1.SpeechLettersSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_SpeechLettersSelection_Changed);
		this.overlaySelectionBox1.SeveritySelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_SeveritySelection_Changed);
		this.overlaySelectionBox1.NormalAudiogramSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_NormalAudiogramSelection_Changed);
		this.overlaySelectionBox1.PersonalSpeechBananaSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_PersonalSpeechBananaSelection_Changed);	
		this.overlaySelectionBox1.UnusableAreaSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_UnusableAreaSelection_Changed);
		this.overlaySelectionBox1.VisibleSpeechSelection_Changed += new System.EventHandler<EventArgs<bool>>(overlaySelectionBox1_VisibleSpeechSelection_Changed);
		this.overlaySelectionBox1.DefaultOverlaySettings_Click += new System.EventHandler(overlaySelectionBox1_DefaultOverlaySettings_Click);
		this.overlaySelectionBox1.OverlaySelectionChanged += new System.EventHandler(overlaySelectionBox1_OverlaySelectionChanged);
		// Both handlers call ResizePanel1 so the panel keeps the size of whichever box it hosts.
		this.panel1.ControlAdded += new System.Windows.Forms.ControlEventHandler(panel1_ControlAdded);
		this.panel1.SizeChanged += new System.EventHandler(panel1_SizeChanged);
	}

    protected override void Dispose(bool disposing)
    {
      // The designer-attached handlers are removed on every call, whether or not disposing is
      // true.
      this.Load -= new System.EventHandler(this.VsmView_Load);
      this.Paint -= new PaintEventHandler(this.VsmView_Paint);
      this.Resize -= new System.EventHandler(this.VsmView_Resize);
			OdsTrace.Instance.WriteVerbose("VsmView events unadvised");

      if (disposing)
      {
        // Once the graph view is disposed and cleared, members that read iGraphView must not run;
        // VsmView_Resize checks the disposal state for this reason.
        if (this.iGraphView != null)
        {
          ((System.IDisposable)iGraphView).Dispose();
          this.iGraphView = null;
        }

        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Code generated by the Windows Form designer
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panel1 = new System.Windows.Forms.Panel();
 
      this.iGraphView = new GraphView();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
      this.panel1.Location = new System.Drawing.Point(368, 384);
      this.panel1.Name = "panel1";
      this.panel1.TabIndex = 3;
      this.panel1.TabStop = false;
 
      // 
      // iGraphView
      // 
      ((System.Windows.Forms.Control)this.iGraphView).Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
      ((System.Windows.Forms.Control)this.iGraphView).BackColor = System.Drawing.SystemColors.Window;
      ((System.Windows.Forms.Control)this.iGraphView).Location = new System.Drawing.Point(0, 0);
      ((System.Windows.Forms.Control)this.iGraphView).Name = "iGraphView";
      ((System.Windows.Forms.Control)this.iGraphView).Size = new System.Drawing.Size(680, 384);
      ((System.Windows.Forms.Control)this.iGraphView).TabIndex = 4;
      ((System.Windows.Forms.Control)this.iGraphView).TabStop = false;
		
      // 
      // VsmView
      // 
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.panel1);
			
      this.Controls.Add((System.Windows.Forms.Control)this.iGraphView);

      this.Name = "VsmView";
      this.Size = new System.Drawing.Size(736, 560);
      this.Load += new System.EventHandler(this.VsmView_Load);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.VsmView_Paint);
      this.Resize += new System.EventHandler(this.VsmView_Resize);
      this.ResumeLayout(false);
    }
    #endregion

    #region Overlay Selection Box Methods

    /// <summary>
    /// Builds the overlay box with every overlay unchecked and places it in panel1, replacing
    /// whatever the panel held.
    /// </summary>
    private void AddOverlaySelectionBox()
    {

		this.overlaySelectionBox1 = new OverlaySelectionBox();
		

		this.overlaySelectionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
		this.overlaySelectionBox1.BackColor = System.Drawing.SystemColors.Window;
		this.overlaySelectionBox1.InnerMargin = 0;
		this.overlaySelectionBox1.Location = new System.Drawing.Point(0, 0);
		this.overlaySelectionBox1.Name = "overlaySelectionBox1";
		this.overlaySelectionBox1.NormalAudiogram = false;
		this.overlaySelectionBox1.Pictures = false;
		this.overlaySelectionBox1.PersonalSpeechBanana = false;
		this.overlaySelectionBox1.Severity = false;
		this.overlaySelectionBox1.SpeechBanana = false;
		this.overlaySelectionBox1.SpeechLetters = false;
		
		this.overlaySelectionBox1.TabIndex = 3;
		
		this.overlaySelectionBox1.UnusableArea = false;
		
		this.overlaySelectionBox1.VisibleSpeech = false;
		AddControl(this.overlaySelectionBox1);
    }

    /// <summary>
    /// Each call creates a new legend for the given ear, titled from the string resources with
    /// MaxNumberOfCharacters 40, and shows it in panel1 in place of the current box.
    /// </summary>
    public void AddFftLegendBox(EarStates measurementEar)
    {
      this.fftLegendBox = new FftLegendBox(measurementEar);
      this.fftLegendBox.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
      this.fftLegendBox.BackColor = System.Drawing.SystemColors.Window;
      
	this.fftLegendBox.Location = new System.Drawing.Point(0, 0);
      this.fftLegendBox.Name = "fftLegendBox";
      this.fftLegendBox.TabIndex = 7;
      this.fftLegendBox.Title = StringResource.strLegend;
      this.fftLegendBox.MaxNumberOfCharacters = 40;

      this.AddControl(this.fftLegendBox);
    }
    /// <summary>
    /// Medium gets a 300 wide text box and every other mode 200; the panel is then repositioned
    /// because its width follows the legend's. Requires fftLegendBox to exist.
    /// </summary>
    public void SetLegendBoxSize(ViewMode viewMode)
    {
      if (viewMode == ViewMode.Medium)
      {
				fftLegendBox.GraphViewMode = viewMode;
        fftLegendBox.TextBoxWidth = 300;
      }
      else
      {
				fftLegendBox.GraphViewMode = viewMode;
        fftLegendBox.TextBoxWidth = 200;
      }

      this.SetOverlaySelectionBoxPosition();
    }

			/// <summary>
			/// Runs the paint handler under an AppStarting cursor with indented begin and end
			/// traces; an exception is traced and shown in the exception dialog instead of
			/// propagating, and the finally block restores the previous cursor in both cases. A
			/// null handler invokes nothing but still swaps the cursor.
			/// </summary>
			public void SafeEventCall(AudiogramGraphPaintEventHandler eh, PaintEventArgs pe)
			{
				Cursor prevState = this.Cursor;

				this.Cursor = Cursors.AppStarting;

				try
				{
					if (eh != null)
					{
						OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
						using (OdsTrace.Instance.GetIndent())
						{
							eh(this, pe);
						}
						OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
					}
				}
				catch (Exception ex)
				{
					OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
					ExceptionHandler.ShowExceptionDialog(ex, this, true);
				}
				finally
				{
					this.Cursor = prevState;
				}
			}

    /// <summary>
    /// True shows the existing legend and reapplies the width for the stored view mode; false puts
    /// the overlay box back. Either way the panel is repositioned afterwards.
    /// </summary>
    public void ShowFftLegendBox(bool show)
    {
      if (show)
      {
        AddControl(this.fftLegendBox);
        this.SetLegendBoxSize(this.currentViewMode);
      }
      else
      {
        AddControl(overlaySelectionBox1);
      }

      this.SetOverlaySelectionBoxPosition();
    }

    /// <summary>
    /// Hides and clears the current child before adding the new one; Controls.Clear removes without
    /// disposing, so a removed box can be added again later. The new child's SizeChanged is wired
    /// to refit the panel.
    /// </summary>
    public void AddControl(Control control)
    {
      if (this.panel1.Controls.Count > 0)
      {
        this.panel1.Controls[0].Visible = false;
        this.panel1.Controls.Clear();
				
      }
      this.panel1.Controls.Add(control);

      control.Visible = true;
      // After the clear, index 0 is the control just added.
      this.panel1.Controls[0].SizeChanged += new System.EventHandler(VsmView_SizeChanged);
    }
		/// <summary>
		/// Adds the control directly to this view beside panel1 and the graph view, outside the
		/// panel and graph layout.
		/// </summary>
		public void AddGraphView(Control control)
		{
			
			this.Controls.Add(control);
		}

		public IGraphView GetGraphView()
		{
			return iGraphView;
		}

    public OverlaySelectionBox GetOverlaySelectionBox()
    {
      return overlaySelectionBox1;
    }

    /// <summary>
    /// Builds a fresh legend for the ear, which also swaps it into the panel, and returns it.
    /// </summary>
    public FftLegendBox GetFftLegendBox(EarStates measurementEar)
    {
      this.AddFftLegendBox(measurementEar);
      return this.fftLegendBox;
    }

	/// <summary>
	/// Fits the graph view to the available area while keeping the width-height pairing from
	/// ToBaseGraphWidth and ToBaseGraphHeight, then moves panel1 to the free corner or edge and
	/// turns AutoScroll on when the layout needs scrolling.
	/// </summary>
	public void ResizeGraphView()
	{
		// Make sure that the Graph View is aligned to the client area
		if (this.AutoScroll)
			ScrollControlIntoView(this.iGraphView as Control);

		int cw; int ch;
		// Get the dimensions of the control container
		if (onTopMode)
		{
			// In on-top mode the graph's own current size is the available area, so the layout
			// does not grow it to fill the control.
			cw = this.iGraphView.Width;
			ch = this.iGraphView.Height;
		}
		else
		{
			cw = this.Width;
			ch = this.Height;
		}
		// New area available for use by the IGraphView object
		int adj_w = cw;

		bool panelRequest = false;

		int prefW = adj_w;
		int prefH = this.iGraphView.ToBaseGraphHeight(adj_w);

		int maxW = adj_w;
		int maxH = this.iGraphView.ToBaseGraphHeight(adj_w);

		// Preferred width leaves room for the panel, but widens to whatever width ToBaseGraphWidth
		// pairs with the height left above the panel.
		prefW = cw - panel1.Width;
		prefH = ch - panel1.Height;
		if (this.iGraphView.ToBaseGraphWidth(prefH) > prefW)
			prefW = this.iGraphView.ToBaseGraphWidth(prefH);

		// The largest width fits the whole control, reduced to the width paired with the full
		// height.
		maxW = cw;
		maxH = ch;
		if (this.iGraphView.ToBaseGraphWidth(maxH) < maxW)
			maxW = this.iGraphView.ToBaseGraphWidth(maxH);

		// The narrower of the preferred and largest widths becomes the target graph width.
		maxW = (prefW < maxW) ? prefW : maxW;

		// Demand will push the nest of panels to an edge of this View Container.
		int nResizeWidth = maxW;
		// Below the minimum graph width plus left and right margins, the graph is held at that
		// minimum and scrolling is requested because the content will not fit.
		if (maxW < (this.iGraphView.MinimumGraphWidth + this.iGraphView.Margins.Left + this.iGraphView.Margins.Right))
		{
			nResizeWidth = this.iGraphView.MinimumGraphWidth + this.iGraphView.Margins.Left + this.iGraphView.Margins.Right;
			panelRequest = true;
		}
		// The height follows from the chosen width, so the graph keeps its proportions.
		this.iGraphView.Size = new Size(nResizeWidth, this.iGraphView.ToBaseGraphHeight(nResizeWidth));
		// The panel is refit to its child before its size is used for placement.
		ResizePanel1();
		// Reset the child panel size

		prefW = cw - panel1.Width;
		// Recomputed with the refit panel size, these give the bottom-right corner position for
		// the panel and are clamped to zero below.
		prefH = ch - panel1.Height;

		int curW = iGraphView.Width;
		int curH = iGraphView.Height;

		// Children should not be off surface
		if (prefW < 0) prefW = 0;
		if (prefH < 0) prefH = 0;

		// At the minimum width the corner position may fall inside the graph, so which corner
		// coordinate is applied depends on how prefW and prefH compare with the graph and where
		// the panel currently sits.
		if (iGraphView.Width <= (this.iGraphView.MinimumGraphWidth + this.iGraphView.Margins.Left + this.iGraphView.Margins.Right))
		{
			// The graph is at its minimum size; children give way to the graph
			if (prefW <= iGraphView.Width && panel1.Top < iGraphView.Height)
			{
				if (panel1.Top < iGraphView.Height)
					curH = prefH;
			}
			else
			{
				curW = prefW;
			}
			if (prefH < iGraphView.Height && panel1.Left < iGraphView.Width)
			{
				if (panel1.Left < iGraphView.Width)
					curW = prefW;
			}
			else
			{
				curH = prefH;
			}

		}
		else
		{
			// Otherwise the panel goes straight to the bottom-right corner.
			curW = prefW;
			curH = prefH;
		}

		// If the corner point lies inside the graph, the panel is pushed out along the axis with
		// the larger gap. Example: graph 600x400 and corner (536, 300): the width gap 64 is not
		// larger than the height gap 100, so the panel moves below the graph to (536, 400).
		if (curW < iGraphView.Width && curH < iGraphView.Height)
		{
			// The nest is overlapping.  Move the children towards the
			//  nearest corner.
			int x = panel1.Left;
			int y = panel1.Top;
			if (System.Math.Abs(curW - iGraphView.Width) > System.Math.Abs(curH - iGraphView.Height))
			{
				// Right of the graph, keeping the panel's current top when curH is zero.
				x = iGraphView.Width;
				if (curH > 0)
					y = curH;
			}
			else
			{
				y = iGraphView.Height;
				if (curW > 0)
					x = curW;
			}
			panel1.Location = new Point(x, y);
		}
		else
		{
			panel1.Location = new Point(curW, curH);
		}

		// If the Panel was brought to the left or top, the scroll bar
		// will be needed to scroll the control
		if (panel1.Left == 0 || panel1.Top == 0)
			panelRequest = true;

		// Scrolling is on when the graph was held at its minimum or the panel touches the left or
		// top edge, and off otherwise.
		if (panelRequest)
			this.AutoScroll = true;
		else
			this.AutoScroll = false;

		// IGraphView has now been resized
		ScrollControlIntoView(this.iGraphView as Control);
	}
    /// <summary>
    /// Sets the location of the OverlaySelectionBox so that it stays in the lower right corner.  This function
    /// must be called when the size of the LegendBox changes because the widthes of the legend boxes are different.
    /// </summary>
    private void SetOverlaySelectionBoxPosition()
    {
      // Starts from the bottom-right corner position, clamped to zero.
      int x = this.Width - this.panel1.Width;
      int y = this.Height - this.panel1.Height;

      if (x <= 0)
      {
        x = 0;
      }

      if (y <= 0)
      {
        y = 0;
      }

      // Moves the panel right of the graph when it would cover more than 10 pixels of the graph's
      // height; for a graph 680x500 and a start of (536, 460), 500 - 460 = 40 > 10, so x becomes
      // 680.
      if ((x < iGraphView.Width) && ((this.iGraphView.Height - y) > 10))
      {
        x = iGraphView.Width;
      }
      // The same check downward; with x now 680 the horizontal overlap is 0, so y stays 460 and
      // the panel ends at (680, 460).
      if ((y < iGraphView.Height) && ((this.iGraphView.Width - x) > 10))
      {
        y = iGraphView.Height;
      }

      this.panel1.Location = new Point(x, y);
    }
			/// <summary>
			/// Forwards both flags to the overlay box unchanged.
			/// </summary>
			public void SetPersonalSpeechBananaSelectionMode(bool enable, bool check)
			{
				this.overlaySelectionBox1.SetPersonalSpeechBananaSelectionMode(enable, check);
			}

			#endregion

			#region Properties


    /// <summary>
    /// Read by ResizeGraphView to choose which size bounds the layout.
    /// </summary>
    public bool OnTopMode 
    { 
      set { this.onTopMode = value; } 
      get { return this.onTopMode; } 
    }


		[Category("Misc")]
		[Description("Get or set WriteProtected property.")]
		public bool FftLegendWriteProtected
		{
			// Reads and writes through fftLegendBox, so a legend must have been created first.
			get
			{
				return this.fftLegendBox.WriteProtected;
			}
			set
			{
				this.fftLegendBox.WriteProtected = value;
			}
		}


    #region Speech Banana
    /// <summary>
    /// Each overlay property reads and writes the overlay box directly, so this view stores no
    /// overlay state of its own.
    /// </summary>
    [Category("OverlaySelections")]
    [Description("Show Pictures on the axes of the audiogram graph.")]
    public bool Pictures
    {
      get { return this.overlaySelectionBox1.Pictures; }
      set 
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] Pictures set(): " + value.ToString());

        this.overlaySelectionBox1.Pictures = value; 
      }
    }


    [Category("OverlaySelections")]
    [Description("Show Speech Banana overlay in the audiogram graph.")]
    public bool SpeechBanana
    {
      get { return this.overlaySelectionBox1.SpeechBanana; }
      set 
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] SpeechBanana set(): " + value.ToString());

        this.overlaySelectionBox1.SpeechBanana = value; 
      }
    }


    [Category("OverlaySelections")]
    [Description("Show Speech Letters overlay in the audiogram graph.")]
    public bool SpeechLetters
    {
      get { return this.overlaySelectionBox1.SpeechLetters; }
      set 
      { 
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] SpeechLetters set(): " + value.ToString());

			this.overlaySelectionBox1.SpeechLetters = value; 
      }
    }


    [Category("OverlaySelections")]
    [Description("Show Severity overlay in the audiogram graph.")]
    public bool Severity
    {
      get { return this.overlaySelectionBox1.Severity; }
      set 
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] Severity set(): " + value.ToString());

        this.overlaySelectionBox1.Severity = value; 
      }
    }


    [Category("OverlaySelections")]
    [Description("Show Normal Audiogram overlay in the audiogram graph.")]
    public bool NormalAudiogram
    {
      get { return this.overlaySelectionBox1.NormalAudiogram; }
      set 
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] NormalAudiogram set(): " + value.ToString());

        this.overlaySelectionBox1.NormalAudiogram = value; 
      }
    }

    [Category("OverlaySelections")]
    [Description("Show Unusable Area overlay in the audiogram graph.")]
    public bool UnusableArea
    {
      get { return this.overlaySelectionBox1.UnusableArea; }
      set
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] UnusableArea set(): " + value.ToString());

        this.overlaySelectionBox1.UnusableArea = value;
      }
    }

    [Category("OverlaySelections")]
    [Description("Show Personal Speech Banana overlay in the audiogram graph.")]
    public bool PersonalSpeechBanana
    {
      get { return this.overlaySelectionBox1.PersonalSpeechBanana; }
      set
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] PersonalSpeechBanana set(): " + value.ToString());

        this.overlaySelectionBox1.PersonalSpeechBanana = value;
      }
    }

    /// <summary>
    /// Unlike the overlay properties, the predicted UCL flags live on the graph view.
    /// </summary>
    [Category("Misc")]
    [Description("Show Predicted UCL in the Left side audiogram graph.")]
    public bool PredictedUclLeft
    {
      get { return this.iGraphView.DrawPredictedUclCurveLeft; }
      set
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] PredictedUclLeft set(): " + value.ToString());

        this.iGraphView.DrawPredictedUclCurveLeft = value;
      }
    }

    [Category("Misc")]
    [Description("Show Predicted UCL in the Right side audiogram graph.")]
    public bool PredictedUclRight
    {
      get { return this.iGraphView.DrawPredictedUclCurveRight; }
      set
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] PredictedUclRight set(): " + value.ToString());

        this.iGraphView.DrawPredictedUclCurveRight = value;
      }
    }

    [Category("OverlaySelections")]
    [Description("Show Visible Speech overlay in the audiogram graph.")]
    public bool VisibleSpeech
    {
      get { return this.overlaySelectionBox1.VisibleSpeech; }
      set
      {
					if (debugOn)
            OdsTrace.Instance.WriteInfo("[VsmView] VisibleSpeech set(): " + value.ToString());

        this.overlaySelectionBox1.VisibleSpeech = value;
      }
    }
    #endregion


    #endregion

    #region Event Handlers

    /// <summary>
    /// Paint and Load handlers do nothing but are attached in InitializeComponent and detached in
    /// Dispose.
    /// </summary>
    private void VsmView_Paint(object sender, PaintEventArgs e)
    {

    }

    private void VsmView_Load(object sender, EventArgs e)
    {
    
    }

    /// <summary>
    /// Raised only when this view has subscribers: the handler, a new EventArgs carrying the box's
    /// value and this view are passed to SafeEventHandler.SafeEventCall.
    /// </summary>
    private void overlaySelectionBox1_PicturesSelection_Changed(object sender, EventArgs<bool> e)
    {
      if (this.PicturesSelection_Changed != null)
      {
			SafeEventHandler.SafeEventCall<bool>(this.PicturesSelection_Changed, new EventArgs<bool>(e.Value), this);
      }
    }
		private void overlaySelectionBox1_SpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.SpeechBananaSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.SpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_SpeechLettersSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.SpeechLettersSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.SpeechLettersSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_SeveritySelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.SeveritySelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.SeveritySelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_NormalAudiogramSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.NormalAudiogramSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.NormalAudiogramSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_PersonalSpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.PersonalSpeechBananaSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.PersonalSpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_UnusableAreaSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.UnusableAreaSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.UnusableAreaSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_VisibleSpeechSelection_Changed(object sender, EventArgs<bool> e)
		{
			if (this.VisibleSpeechSelection_Changed != null)
			{
				SafeEventHandler.SafeEventCall<bool>(this.VisibleSpeechSelection_Changed, new EventArgs<bool>(e.Value), this);
			}
		}
		private void overlaySelectionBox1_DefaultOverlaySettings_Click(object sender, EventArgs e)
		{
			if (this.DefaultOverlaySettings_Click != null)
			{
			// The click args are passed on as received rather than rebuilt.
			SafeEventHandler.SafeEventCall(this.DefaultOverlaySettings_Click, e, this);
			}
		}
		private void overlaySelectionBox1_OverlaySelectionChanged(object sender, EventArgs e)
		{
			if (this.OverlaySelectionChanged != null)
			{
			        SafeEventHandler.SafeEventCall(this.OverlaySelectionChanged, e, this);
			}

		}
		private void VsmView_Resize(object sender, EventArgs e)
		{
			// Skips layout while disposing or before the window handle exists, since
			// ResizeGraphView reads iGraphView, which Dispose sets to null.
			if (IsDisposed || Disposing || !IsHandleCreated)
			{
				return;
			}
			ResizeGraphView();
		}

	[Category("Misc")]
	[Description("Set Graph View Mode.")]
	public ViewMode GraphViewMode
	{
		// Only stores the mode; the legend width changes on the next ShowFftLegendBox(true) or an
		// explicit SetLegendBoxSize call.
		get { return this.currentViewMode; }
		set { this.currentViewMode = value; }
	}
							
	/// <summary>
	/// Also attached to each hosted child's SizeChanged by AddControl, so a box that grows or
	/// shrinks refits the panel.
	/// </summary>
	private void VsmView_SizeChanged(object sender, EventArgs e)
	{
		ResizePanel1();
	}
			private void panel1_ControlAdded(object sender, ControlEventArgs e)
			{
				ResizePanel1();
			}

			/// <summary>
			/// With an empty panel nothing changes. Setting the size raises panel1's SizeChanged,
			/// which calls back here; the repeat assigns the same size, and WinForms raises
			/// SizeChanged only on an actual change, so the cycle ends.
			/// </summary>
			private void ResizePanel1()
			{
				if (this.panel1.Controls.Count > 0)
				{
				// Keep the panel the size of the control it hosts.
				this.panel1.Size = this.panel1.Controls[0].Size;
				}
			}
			private void panel1_SizeChanged(object sender, EventArgs e)
			{
				ResizePanel1();
			}
    #endregion
  }
}
