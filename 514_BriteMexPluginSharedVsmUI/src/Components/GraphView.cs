/*
 * Hosts two AudiogramGraph controls side by side, each with a WPF speech-mapping VU meter wrapped
 * as a Windows Forms control, and implements IGraphView by forwarding each call to one or both
 * graphs. Calls that name an ear go through VirtualSide, which swaps left and right when
 * dualGraphView is not NormalMode, so the real left ear can be drawn in audiogramGraph2. The
 * fields currentViewMode, measurementEar, dualGraphView and showVuMeters are shared by layout,
 * visibility and routing. Resizing only invalidates the control; the Paint handler then runs
 * ResizeGraphView and, when meters are shown, places them, so layout changes take effect on the
 * next paint. Several settings, such as ShowPopup and SnapCursorToGrid, are only stored and reach
 * the graphs when InitializeAudiogramGraphs runs again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

using BriteMex.Diagnostics;
using BriteMex.Utility;

using BriteMex.Modules.FftCurve.Interface;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components {
	/// <summary>Summary description for GraphView.</summary>
	public class GraphView : MeasureControl.MeasureFormControl, IGraphView, IPrintable {
		#region Receive Messages
		private delegate void AsynchInvalidateAudiogramGraphCallBack(EarStates side, bool async);

		/// <summary>
		/// Win32 PostMessage puts a message in a window's queue and returns without waiting;
		/// MessageBasedInvalidateAudiogramGraph uses it to post WM_PAINT to a graph's window
		/// handle.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "PostMessage")]
		private static extern int PostMessage(int hWnd, int Msg, int wParam, int lParam);

		/// <summary>
		/// Win32 message identifier for a paint request, as posted by
		/// MessageBasedInvalidateAudiogramGraph.
		/// </summary>
		private const int WM_PAINT = 0x000F;
		#endregion
		#region Member Variables
		/// <summary>
		/// Designer component container; Dispose disposes it when it is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Top offset in pixels that the constructor gives both graphs.
		/// </summary>
		private int containerTopMargin = 10;

		private bool debugOn = false;

		private const int graphWidthDefault = 500;
		private const int containerInnerMargin = 0;
		private const int marginBetweenAudiogramGraphs = 0;
		/// <summary>
		/// Copied into each graph only by InitializeAudiogramGraph, so a new SnapCursorToGrid value
		/// reaches the graphs at the next initialization, for example when DualGraphView is set.
		/// </summary>
		private bool snapCursorToGrid = true;
		/// <summary>
		/// Passed to the graphs by InitializeAudiogramGraphs; the constructor passes false instead,
		/// so graphs start with popups off whatever this holds.
		/// </summary>
		private bool showPopup = false;

		/// <summary>
		/// Ear being measured, in real rather than mirrored terms. In Half mode it picks the
		/// visible graph, and HideRecordedCurves uses it to choose which graph to change. The
		/// MeasurementEar setter only stores it, while EarSelection stores it and applies it to the
		/// graphs.
		/// </summary>
		private EarStates measurementEar = EarStates.LeftEar;
		private GraphType currentGraphType = GraphType.HL;
		/// <summary>
		/// In Full mode each graph is half the control width and both are visible; in other modes
		/// each graph gets the whole width, and in Half mode only the graph of the measured ear is
		/// shown.
		/// </summary>
		private ViewMode currentViewMode = ViewMode.Full;
		/// <summary>
		/// NormalMode keeps sides as they are in VirtualSide; any other value swaps LeftEar and
		/// RightEar, so for example the left ear is then drawn by audiogramGraph2.
		/// </summary>
		private BinauralMode dualGraphView = BinauralMode.NormalMode;
		/// <summary>
		/// Last live curve style and resolution, pushed to both graphs by their setters.
		/// </summary>
		private FftPresentationMode liveCurveType = FftPresentationMode.Bars;
		private FftResolution liveCurveResolution = FftResolution.FreqResHigh;

		private int vuMeterReferenceLevel = 0;
		private int hasMinimumWidth = 0;
		/// <summary>
		/// When false, UpdateVuMeter drops values, UpdateVuMetersSizeAndLocation returns at once
		/// and the redraw path skips updating the meter controls.
		/// </summary>
		private bool showVuMeters = false;

		/// <summary>
		/// Windows Forms wrapper that WpfControlHost builds around vuMeter1; layout and visibility
		/// go to the wrapper while volume values go to vuMeter1 itself. The same pairing holds for
		/// vuMeterControl2 and vuMeter2.
		/// </summary>
		private Control								vuMeterControl1;
		private SpeechMappingVUMeter 				vuMeter1;
		private Control								vuMeterControl2;
		private SpeechMappingVUMeter 				vuMeter2;

		/// <summary>
		/// audiogramGraph1 draws the virtual left side and audiogramGraph2 the virtual right side;
		/// every ear-routed call chooses between them by the result of VirtualSide.
		/// </summary>
		private AudiogramGraph 						audiogramGraph1;
		private AudiogramGraph 						audiogramGraph2;
		private System.Windows.Forms.Label 			speechLettersLabel;
		/// <summary>
		/// Set while ResizeGraphView is changing child sizes, so a nested call during that work
		/// returns without doing anything.
		/// </summary>
		private bool								resizing = false;
		/// <summary>
		/// Holds 0 or 1; used with Interlocked in InvalidateAudiogramGraph to skip a redraw request
		/// that arrives while another is running.
		/// </summary>
		private int inside = 0;
		#endregion
		#region Events
		/// <summary>
		/// Raised by the overlaySelectionBox1_* handlers below, each passing the received bool on
		/// in a new EventArgs&lt;bool&gt; with this control as sender.
		/// </summary>
		public event EventHandler<EventArgs<bool>>  PicturesSelection_Changed;
		public event EventHandler<EventArgs<bool>>  SpeechLettersSelection_Changed;
		public event EventHandler<EventArgs<bool>>  SeveritySelection_Changed;
		public event EventHandler<EventArgs<bool>>  NormalAudiogramSelection_Changed;
		public event EventHandler<EventArgs<bool>>  UnusableAreaSelection_Changed;
		public event EventHandler<EventArgs<bool>>  PersonalSpeechBananaSelection_Changed;
		public event EventHandler<EventArgs<bool>>  VisibleSpeechSelection_Changed;
		public event EventHandler					DefaultOverlaySettings_Click;
		public event EventHandler					OverlaySelectionChanged;
		/// <summary>
		/// Re-raised for clicks on either graph, with a fresh copy of the click arguments, through
		/// audiogramGraph1.SafeEventCall.
		/// </summary>
		public event AudiogramClickEventHandler 	AudiogramClick;

		/// <summary>
		/// Raised from the matching graph's Paint event with this GraphView as sender rather than
		/// the graph.
		/// </summary>
		public event AudiogramGraphPaintEventHandler Audiogram1PaintEvent;
		public event AudiogramGraphPaintEventHandler Audiogram2PaintEvent;
		#endregion
		#region Construction / Destruction
		/// <summary>
		/// InitializeComponent has to run first, because the handlers below attach to the graph
		/// fields it creates. Both graphs leave the designer with Visible false, so they are placed
		/// here only in a provisional way; SetGraphVisibility and ResizeGraphView set their final
		/// visibility, size and position later.
		/// </summary>
		public GraphView() {
			if (this.debugOn) OdsTrace.Instance.WriteInfo("[GraphView] GraphView() Constructor called");

			InitializeComponent();
			OdsTrace.Instance.WriteVerbose("[GraphView] Adding Event listeners...");

			audiogramGraph1.AudiogramClick += new AudiogramClickEventHandler(audiogramGraph_AudiogramClick);
			audiogramGraph2.AudiogramClick += new AudiogramClickEventHandler(audiogramGraph_AudiogramClick);

			audiogramGraph1.Paint		   += new PaintEventHandler(audiogramGraph1_Paint);
			audiogramGraph2.Paint		   += new PaintEventHandler(audiogramGraph2_Paint);
			

			// dualGraphView still holds NormalMode here, so audiogramGraph2 is set up for RightEar
			// and audiogramGraph1 for LeftEar, both with popups off.
			this.InitializeAudiogramGraph(audiogramGraph2, false, VirtualSide(EarStates.RightEar), AudiogramCurveType.Other);
			this.InitializeAudiogramGraph(audiogramGraph1, false, VirtualSide(EarStates.LeftEar), AudiogramCurveType.Other);

			// Chained assignment gives both graphs the same top edge.
			audiogramGraph1.Top  = audiogramGraph2.Top  = containerTopMargin;
			audiogramGraph1.Left = 0;
			// Graph2 sits to the right of graph1 only when graph1 is shown; otherwise it takes
			// graph1's place at the left edge.
			if (audiogramGraph1.Visible) {
				audiogramGraph2.Left = audiogramGraph1.Left + audiogramGraph1.Width;
			} else {
				audiogramGraph2.Left = audiogramGraph1.Left;
			}
			
			// showVuMeters starts false, so this leaves both meters hidden but already sized to
			// the graphs' plot areas.
			this.InitializeVuMeters(this.showVuMeters);
		}
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);			
		}

		/// <summary>
		/// Called from the constructor and from the ShowVuMeters setter. The Paint handler later
		/// re-places the meters by another rule, 70 percent of the graph width and centred, so this
		/// placement lasts only until the next paint when meters are shown.
		/// </summary>
		private void InitializeVuMeters(bool visible) {			
			// Places each meter over the plot area of its graph, using GraphLeft and GraphWidth,
			// and shows it only when the visible argument is true and the graph is visible.
			this.vuMeterControl1.Left   = this.audiogramGraph1.Left + this.audiogramGraph1.GraphLeft;
			this.vuMeterControl1.Width  = this.audiogramGraph1.GraphWidth;
			this.vuMeterControl1.Visible  = visible && this.audiogramGraph1.Visible;

			this.vuMeterControl2.Width     = this.audiogramGraph2.GraphWidth;
			this.vuMeterControl2.Left      = this.audiogramGraph2.Left + this.audiogramGraph2.GraphLeft;
			this.vuMeterControl2.Visible   = visible && this.audiogramGraph2.Visible;			
		}
		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose( bool disposing ) {
			// Disposes both graphs and sets the fields to null; each graph is checked first, so a
			// second managed dispose skips them. Base disposal runs in every case.
			if( disposing ) {
				if (this.audiogramGraph1 != null) {
					this.audiogramGraph1.Dispose();
					this.audiogramGraph1 = null;
				}

				if (this.audiogramGraph2 != null) {
					this.audiogramGraph2.Dispose();
					this.audiogramGraph2 = null;
				}
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent() {
			this.vuMeter1 = new SpeechMappingVUMeter();
			this.vuMeterControl1 = WpfControlHost.GetWindowsFormsControl(this.vuMeter1);
			
			this.vuMeter2 = new SpeechMappingVUMeter();
			this.vuMeterControl2 = WpfControlHost.GetWindowsFormsControl(this.vuMeter2);
			
			this.audiogramGraph1 = new AudiogramGraph();
			this.audiogramGraph2 = new AudiogramGraph();
			this.speechLettersLabel = new System.Windows.Forms.Label();

			this.SuspendLayout();			
			// vuMeter1
			this.vuMeterControl1.Name = "vuMeter1";
			this.vuMeterControl1.Size = new System.Drawing.Size(312, 31);
			this.vuMeterControl1.TabIndex = 0;
			this.vuMeterControl1.TabStop = false;
			// vuMeter2
			this.vuMeterControl2.Name = "vuMeter2";
			this.vuMeterControl2.Size = new System.Drawing.Size(212, 31);
			this.vuMeterControl2.TabIndex = 0;
			this.vuMeterControl2.TabStop = false;
			// audiogramGraph1
			this.audiogramGraph1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
			this.audiogramGraph1.AudiogramEditable = true;
			this.audiogramGraph1.BackColor = System.Drawing.SystemColors.Window;
			this.audiogramGraph1.DemoLabelColor = System.Drawing.Color.Red;
			this.audiogramGraph1.DemoPeriodLabelColor = System.Drawing.Color.Red;
			this.audiogramGraph1.DrawPredictedUclCurves = false;
			this.audiogramGraph1.EnabledEar = EarStates.NoEars;
			this.audiogramGraph1.FillBarCurves = false;
			this.audiogramGraph1.GraphBackgroundColor = System.Drawing.Color.Red;
			this.audiogramGraph1.GraphType = GraphType.HL;
			this.audiogramGraph1.Location = new System.Drawing.Point(40, 48);
			this.audiogramGraph1.MinimumGraphHeight = 150;
			this.audiogramGraph1.MinimumGraphWidth = 200;
			this.audiogramGraph1.Name = "audiogramGraph1";
			this.audiogramGraph1.RecordedCurveSelected = 0;
			this.audiogramGraph1.RemainingTrialPeriod = 0;
			this.audiogramGraph1.ShowDemoLabel = true;
			this.audiogramGraph1.Size = new System.Drawing.Size(256, 272);
			this.audiogramGraph1.TabIndex = 1;
			this.audiogramGraph1.TabStop = false;
			this.audiogramGraph1.Visible = false;
			this.audiogramGraph1.YAxisUnit = "dB HL";
			this.audiogramGraph1.OverlaysEnabled = true;
			this.audiogramGraph1.Zoomable = true;
			// audiogramGraph2
			this.audiogramGraph2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
			this.audiogramGraph2.AudiogramEditable = true;
			this.audiogramGraph2.BackColor = System.Drawing.SystemColors.Window;
			this.audiogramGraph2.DemoLabelColor = System.Drawing.Color.Red;
			this.audiogramGraph2.DemoPeriodLabelColor = System.Drawing.Color.Red;
			this.audiogramGraph2.DrawPredictedUclCurves = false;
			this.audiogramGraph2.EnabledEar = EarStates.NoEars;
			this.audiogramGraph2.FillBarCurves = false;
			this.audiogramGraph2.GraphBackgroundColor = System.Drawing.Color.Red;
			this.audiogramGraph2.GraphType = GraphType.HL;
			this.audiogramGraph2.Location = new System.Drawing.Point(344, 72);
			this.audiogramGraph2.MinimumGraphHeight = 150;
			this.audiogramGraph2.MinimumGraphWidth = 200;
			this.audiogramGraph2.Name = "audiogramGraph2";
			this.audiogramGraph2.RecordedCurveSelected = 0;
			this.audiogramGraph2.RemainingTrialPeriod = 0;
			this.audiogramGraph2.ShowDemoLabel = true;
			this.audiogramGraph2.Size = new System.Drawing.Size(256, 272);
			this.audiogramGraph2.TabIndex = 2;
			this.audiogramGraph2.TabStop = false;
			this.audiogramGraph2.Visible = false;
			this.audiogramGraph2.YAxisUnit = "dB HL";
			this.audiogramGraph2.OverlaysEnabled = true;
			this.audiogramGraph2.Zoomable = true;			
			//
			// speechLettersLabel
			this.speechLettersLabel.Location = new System.Drawing.Point(0, 0);
			this.speechLettersLabel.Name = "speechLettersLabel";
			this.speechLettersLabel.Size = new System.Drawing.Size(24, 24);
			this.speechLettersLabel.TabIndex = 5;
			this.speechLettersLabel.TabStop = false;
			this.speechLettersLabel.Text = "speechLettersLabel";
			this.speechLettersLabel.Visible = false;
			// GraphView
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(vuMeterControl2);
			this.Controls.Add(vuMeterControl1);
			this.Controls.Add(speechLettersLabel);
			this.Controls.Add(audiogramGraph2);
			this.Controls.Add(audiogramGraph1);
			this.Name = "GraphView";
			this.Size = new System.Drawing.Size(784, 448);
			this.Paint += new PaintEventHandler(this.GraphView_Paint);
			this.Resize += new EventHandler(GraphView_Resize);			
			this.ResumeLayout(false);
		}
		#endregion
		#region UI Control Implementation
		/// <summary>
		/// Invokes a paint handler with this control as sender while the AppStarting cursor is
		/// shown. An exception is logged and shown in an exception dialog instead of reaching the
		/// caller. With a null handler nothing is called, but the cursor is still swapped and
		/// restored.
		/// </summary>
		public void SafeEventCall(AudiogramGraphPaintEventHandler eh, PaintEventArgs pe)
		{
			Cursor oldCursor = this.Cursor;

			this.Cursor = Cursors.AppStarting;
			try {
				if (eh != null) {
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
					// The indent object from GetIndent is disposed when the using block ends, even
					// if eh throws, so the trace indent is released on both paths.
					using (OdsTrace.Instance.GetIndent()) {						
						eh(this, pe);		
					}
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
				}
			}
			catch (System.Exception e) {
				OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
				ExceptionHandler.ShowExceptionDialog(e, this, true);
			}
			finally {
				// Runs on success and on failure, so the earlier cursor always comes back.
				this.Cursor = oldCursor;
			}
		}		

		/// <summary>
		/// Both graphs are reinitialized together; no side mapping is involved.
		/// </summary>
		void IGraphView.InitializeAudiogramGraph() {
			this.audiogramGraph1.InitializeAudiogramGraph();
			this.audiogramGraph2.InitializeAudiogramGraph();
		}
		/// <summary>
		/// The graph of the mapped side gets curveNumber and the other graph gets Int32.MaxValue in
		/// its place. Example: with mirroring on, LeftEar maps to RightEar, so audiogramGraph2 gets
		/// curveNumber and audiogramGraph1 gets Int32.MaxValue. Binaural gives both graphs
		/// curveNumber, and a side that maps to none of the three cases changes neither graph.
		/// </summary>
		void IGraphView.SelectRecordedCurve(int curveNumber, EarStates side) {
			EarStates earSide = VirtualSide(side); //VirtualSide method takes care of mirroring the axis when DirectMode is on

			if (earSide == EarStates.LeftEar) {
				audiogramGraph1.RecordedCurveSelected = curveNumber;
				audiogramGraph2.RecordedCurveSelected = Int32.MaxValue;
			}

			if (earSide == EarStates.RightEar)  {
				audiogramGraph1.RecordedCurveSelected = Int32.MaxValue;
				audiogramGraph2.RecordedCurveSelected = curveNumber;
			}

			if (earSide == EarStates.Binaural) {
				audiogramGraph1.RecordedCurveSelected = curveNumber;
				audiogramGraph2.RecordedCurveSelected = curveNumber;
			}
		}

		/// <summary>
		/// The same recorded data goes to both graphs; no side is passed, so neither graph is
		/// singled out here.
		/// </summary>
		void IGraphView.UpdateRecordedCurves(IRecordedFftData speechMappingData) {
			this.audiogramGraph1.UpdateRecordedCurves(speechMappingData);
			this.audiogramGraph2.UpdateRecordedCurves(speechMappingData);
		}
		/// <summary>
		/// A zoom factor of 1.0 is applied to both graphs, whichever of them was zoomed.
		/// </summary>
		void IGraphView.ResetZoom() {
			audiogramGraph1.ZoomFactor = 1.0f;
			audiogramGraph2.ZoomFactor = 1.0f;
		}
		#endregion
		#region Interface Implementation
		/// <summary>
		/// Both graphs get the same size: half the control width in Full mode and the full width
		/// otherwise, and the full control height in both cases. Example: Width 784 in Full mode
		/// gives each graph 392 pixels, with graph2 placed at graph1.Right; an odd width such as
		/// 785 also gives 392, because of integer division. Called from the Paint handler and from
		/// the GraphType setter.
		/// </summary>
		public void ResizeGraphView() {
			// Returns at once when a call is already in progress, so nested calls during the size
			// changes do nothing.
			if (this.resizing == true) {
				return;
			}
			try {
				this.resizing = true;
				int graphWidth;
				if(currentViewMode == ViewMode.Full){//full
					graphWidth = this.Width/2 ;
				} else {//half or grid
					graphWidth = this.Width ;
				}
				this.audiogramGraph1.Size =  new System.Drawing.Size(graphWidth,Height);
				this.audiogramGraph2.Size =  this.audiogramGraph1.Size;
				// In Half mode with graph1 hidden, graph2 takes graph1's position at the same top.
				if (this.audiogramGraph1.Visible) {
					this.audiogramGraph2.Location = new Point(this.audiogramGraph1.Right, this.audiogramGraph1.Top);
				} else {
					this.audiogramGraph2.Location = new Point(this.audiogramGraph1.Left, this.audiogramGraph1.Top);
				}
			} finally {
				// Cleared in finally, so an exception while resizing does not leave later calls
				// blocked.
				this.resizing = false;
			}
		}
		/// <summary>
		/// Only audiogramGraph1 is read, because ResizeGraphView gives both graphs one size. In
		/// Full mode the graph's ratio is halved; in other modes it is returned unchanged.
		/// </summary>
		float IGraphView.GetGraphViewAspectRatio() {
			float aspectRatio = 0.0f;
			if (currentViewMode == ViewMode.Full) {
				//full
				aspectRatio = this.audiogramGraph1.GraphAspectRatio()/2 ;
			} else {
				//half or grid
				aspectRatio = this.audiogramGraph1.GraphAspectRatio();
			}

			return aspectRatio;
		}
		/// <summary>
		/// Maps a real ear to the graph side that shows it. Example: with dualGraphView not
		/// NormalMode, LeftEar gives RightEar and therefore audiogramGraph2. Binaural, NoEars and
		/// any other value come back unchanged in both modes; the NormalMode switch returns its
		/// input in every case.
		/// </summary>
		public EarStates VirtualSide(EarStates side) {
			EarStates virtualSide;
			if (this.dualGraphView == BinauralMode.NormalMode) {
				switch (side) {
					case EarStates.LeftEar:  virtualSide = EarStates.LeftEar;  break;
					case EarStates.RightEar: virtualSide = EarStates.RightEar; break;
					default: virtualSide = side; break;
				}
			} else {
				switch (side) {
					case EarStates.LeftEar:  virtualSide = EarStates.RightEar; break;
					case EarStates.RightEar: virtualSide = EarStates.LeftEar;  break;
					default: virtualSide = side; break;
				}
			}
			return virtualSide;
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// As in most single-graph forwards below, only a mapped LeftEar selects audiogramGraph1;
		/// RightEar, Binaural and NoEars all fall to audiogramGraph2.
		/// </summary>
		void IGraphView.SetHeadlineText(String headlineText, EarStates side) {
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.SetHeadlineText(headlineText);
			} else {
				this.audiogramGraph2.SetHeadlineText(headlineText);
			}
		}

		void IGraphView.InvalidateAudiogramGraph(EarStates side) {
			// Guards against re-entrant calls. CompareExchange writes 1 only when inside is
			// 0, so the call proceeds when inside reads 0 and is skipped when another call
			// holds it at 1. The finally block resets inside to 0 once the redraw returns.
			if(Interlocked.CompareExchange(ref inside, 1, 0) == 0 ) {
				try {
					AsynchInvalidateAudiogramGraph(side);
				} finally {
					inside = 0;
				}
			} else {
				Console.Write("");
			}
		}
		/// <summary>
		/// Runs on the calling thread: Redraw and Control.Update are called directly, with no
		/// message posting or Invoke. A mapped Binaural side redraws both graphs, and NoEars
		/// redraws neither.
		/// </summary>
		private void AsynchInvalidateAudiogramGraph(EarStates side) {
			
			if (this.debugOn ) {
				OdsTrace.Instance.WriteInfo("[GraphView] InvalidateAudiogramGraph: " + side.ToString());
			}
			EarStates earSide = VirtualSide(side);
			
			if (earSide == EarStates.LeftEar || earSide == EarStates.Binaural) {
				this.audiogramGraph1.Redraw();
				if (this.showVuMeters) {
					this.vuMeterControl1.Update();
				}
			}

			if (earSide == EarStates.RightEar || earSide == EarStates.Binaural) {
				this.audiogramGraph2.Redraw();
				if (this.showVuMeters) {
					this.vuMeterControl2.Update();
				}
			}
			
		}
		/// <summary>
		/// Posts WM_PAINT to the chosen graph's window instead of redrawing, so it returns before
		/// any painting happens. Reading Handle creates the window handle if the graph does not
		/// have one yet.
		/// </summary>
		private void MessageBasedInvalidateAudiogramGraph(EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] InvalidateAudiogramGraph: " + side.ToString());}

			if (this.VirtualSide(side) == EarStates.LeftEar) {
				IntPtr id = audiogramGraph1.Handle;
				PostMessage(id.ToInt32(),WM_PAINT,0,0);
			} else {
				PostMessage(audiogramGraph2.Handle.ToInt32(),WM_PAINT,0,0);
			}
		}
		/// <summary>
		/// The graph is chosen by the mapped side, but it receives the caller's original side and
		/// action unchanged.
		/// </summary>
		void IGraphView.ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType curveType, EarStates side, BriteMex.Plugin.Shared.Vsm.Types.Action action) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] ZeroAudiogramCurve: " + curveType.ToString() + ", " + side.ToString() + ", " + action.ToString());}
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.ZeroAudiogramCurve(zeroAudiogramCurve, curveType, side, action);
			} else {
				this.audiogramGraph2.ZeroAudiogramCurve(zeroAudiogramCurve, curveType, side, action);
			}
		}
		/// <summary>
		/// The normal audiogram overlay has no side, so both graphs get the same curve, colour and
		/// draw flag.
		/// </summary>
		void IGraphView.UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, Color color, bool draw) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateNormalAudiogramOverlay: " + draw.ToString());}
			
			this.audiogramGraph1.NormalAudiogramCurve(normalAudiogramCurve, color, draw);
			this.audiogramGraph2.NormalAudiogramCurve(normalAudiogramCurve, color, draw);
		}

		/// <summary>
		/// Routes by mapped side: only LeftEar reaches audiogramGraph1 and every other side reaches
		/// audiogramGraph2. The curve type and colour are passed through unchanged.
		/// </summary>
		void IGraphView.UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw, EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateUnusableAreaOverlay: " + type.ToString() + ", " + draw.ToString() + ", " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.UnusableArea(curve, color, type, draw);
			} else {
				this.audiogramGraph2.UnusableArea(curve, color, type, draw);
			}
		}
		/// <summary>
		/// Same routing as the other overlays: one graph, chosen by the mapped side, gets the
		/// severity bands.
		/// </summary>
		void IGraphView.UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateSeverityOverlay: " + draw.ToString() + ", " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.Severity(curve, draw);
			} else {
				this.audiogramGraph2.Severity(curve, draw);
			}
		}
		/// <summary>
		/// Same single-graph routing; only the graph chosen by the mapped side gets the axis
		/// pictures.
		/// </summary>
		void IGraphView.UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateAxisPictures: " + draw.ToString() + ", " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.ShowAxisPictures(pictures, draw);
			} else {
				this.audiogramGraph2.ShowAxisPictures(pictures, draw);
			}
		}
		/// <summary>
		/// Both the line colour and the fill colour go to the one graph chosen by the mapped side.
		/// </summary>
		void IGraphView.UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw, EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateSpeechBananaOverlay: " + draw.ToString() + ", " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.SpeechBanana(curve, color, fillColor, draw);
			} else {
				this.audiogramGraph2.SpeechBanana(curve, color, fillColor, draw);
			}
		}
		/// <summary>
		/// Single-graph routing as above, for the speech letter symbols.
		/// </summary>
		void IGraphView.UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, Color color, bool draw, EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateSpeechLettersOverlay: " + draw.ToString() + ", " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.SpeechLetters(speechLettersDefinition, color, draw);
			} else {
				this.audiogramGraph2.SpeechLetters(speechLettersDefinition, color, draw);
			}
		}
		/// <summary>
		/// Sets both graphs' enabled and selected ear again from the current mapping and applies
		/// the stored showPopup value. The DualGraphView setter calls it so that each graph's ear
		/// follows a new mapping. viewMode appears only in the trace text.
		/// </summary>
		public void InitializeAudiogramGraphs(ViewMode viewMode) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateSpeechLettersOverlay: " + viewMode.ToString());}
			
			this.InitializeAudiogramGraph(audiogramGraph2, showPopup, VirtualSide(EarStates.RightEar), AudiogramCurveType.Other);
			this.InitializeAudiogramGraph(audiogramGraph1, showPopup, VirtualSide(EarStates.LeftEar), AudiogramCurveType.Other);
		}
		/// <summary>
		/// Always passes Action.Redraw to the chosen graph, whatever action a caller might expect.
		/// </summary>
		void IGraphView.UpdateCurve(IDualAudiogramCurve curve, EarStates side, AudiogramCurveType type, bool colored, bool showSymbols, bool useReferenceAudiogram) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] UpdateCurve: , " + side.ToString() + ", " + type.ToString() + ", " + colored.ToString() + ", " + showSymbols.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.UpdateCurve(curve, side, type, colored, showSymbols, BriteMex.Plugin.Shared.Vsm.Types.Action.Redraw, useReferenceAudiogram);
			} else {
				this.audiogramGraph2.UpdateCurve(curve, side, type, colored, showSymbols, BriteMex.Plugin.Shared.Vsm.Types.Action.Redraw, useReferenceAudiogram);
			}
		}

		/// <summary>
		/// Unlike the single-graph forwards, live curves reach both graphs for a mapped Binaural
		/// side and neither graph for NoEars. The same pattern holds for the peak and average
		/// curves below.
		/// </summary>
		void IGraphView.UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates side, BriteMex.Plugin.Shared.Vsm.Types.Action action) {
			if (this.VirtualSide(side) == EarStates.LeftEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph1.UpdateLiveFallingPeakCurve(curve, color, side, action);
			}
			if (this.VirtualSide(side) == EarStates.RightEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph2.UpdateLiveFallingPeakCurve(curve, color, side, action);
			}
		}
		/// <summary>
		/// Same two-sided routing as the falling peak curve: Binaural reaches both graphs and
		/// NoEars reaches none.
		/// </summary>
		void IGraphView.UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates side, BriteMex.Plugin.Shared.Vsm.Types.Action action) {
			if (this.VirtualSide(side) == EarStates.LeftEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph1.UpdateLivePeakCurve(curve, color, side, action);
			}
			if (this.VirtualSide(side) == EarStates.RightEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph2.UpdateLivePeakCurve(curve, color, side, action);
			}
		}
		/// <summary>
		/// Same two-sided routing, passing the line, bar and fill colours through unchanged.
		/// </summary>
		void IGraphView.UpdateLiveAverageCurve(IFftCurve curve, Color color, Color barCurveColor, Color fillColor,
											EarStates side, BriteMex.Plugin.Shared.Vsm.Types.Action action) {
			if (this.VirtualSide(side) == EarStates.LeftEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph1.UpdateLiveAverageCurve(curve, color, barCurveColor, fillColor, side, action);
			}
			if (this.VirtualSide(side) == EarStates.RightEar || this.VirtualSide(side) == EarStates.Binaural) {
				this.audiogramGraph2.UpdateLiveAverageCurve(curve, color, barCurveColor, fillColor, side, action);
			}
		}
		/// <summary>
		/// Volume values are dropped while the meters are hidden. Otherwise they go straight to the
		/// WPF meter of the mapped side, with anything other than LeftEar reaching vuMeter2.
		/// </summary>
		void IGraphView.UpdateVuMeter(float volume, EarStates side) {
			if(!this.showVuMeters) {
				return;
			}
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.vuMeter1.UpdateProgressBar(volume);
			} else {
				this.vuMeter2.UpdateProgressBar(volume);
			}
		}		
		/// <summary>
		/// Clears only one graph; a mapped Binaural side clears audiogramGraph2 alone.
		/// </summary>
		void IGraphView.ClearAllAudiogramCurves(EarStates side) {
			if (this.debugOn ) {OdsTrace.Instance.WriteInfo("[GraphView] ClearAllAudiogramCurves: " + side.ToString());}
			
			if (this.VirtualSide(side) == EarStates.LeftEar) {
				this.audiogramGraph1.ClearAllAudiogramCurves();
			} else {
				this.audiogramGraph2.ClearAllAudiogramCurves();
			}
		}		
		/// <summary>
		/// Every click event goes through audiogramGraph1's SafeEventCall, whichever graph the
		/// click came from.
		/// </summary>
		void IGraphView.SafeEventCall(AudiogramClickEventHandler eh, AudiogramClickEventArgs args) {
			this.audiogramGraph1.SafeEventCall(eh, args);
		}
		/// <summary>
		/// Like many properties below, the getter reads audiogramGraph1 only and the setter writes
		/// both graphs, so the two are expected to stay equal.
		/// </summary>
		bool IGraphView.Zoomable {
			get {return this.audiogramGraph1.Zoomable;}
			set {
				this.audiogramGraph1.Zoomable = value;
				this.audiogramGraph2.Zoomable = value;
			}
		}
		/// <summary>
		/// In Full mode two graphs share the width, so one graph's base width for the given height
		/// is doubled. Example: if the graph returns 300, Full mode returns 600.
		/// </summary>
		int IGraphView.ToBaseGraphWidth(int graphHeight) {
			if (this.currentViewMode == ViewMode.Full) {
				return (this.audiogramGraph1.ToBaseGraphWidth(graphHeight)*2);
			}
			return this.audiogramGraph1.ToBaseGraphWidth(graphHeight);
		}
		/// <summary>
		/// In Full mode the width is halved before asking one graph. Example: 800 asks for the
		/// height of a 400-wide graph; 801 also asks for 400, because of integer division.
		/// </summary>
		int IGraphView.ToBaseGraphHeight(int graphWidth) {
			if (this.currentViewMode == ViewMode.Full) {
				return (this.audiogramGraph1.ToBaseGraphHeight(graphWidth/2));
			}
			return this.audiogramGraph1.ToBaseGraphHeight(graphWidth);
		}
		/// <summary>
		/// The getter returns audiogramGraph1.Visible rather than the graphs' GraphAreaVisible
		/// value, so it can differ from what was last set.
		/// </summary>
		[Category("Layout"), Description("Get or set the GraphAreaVisible property (the Graph area will become invisible).")]
		bool IGraphView.GraphAreaVisible {
			get {
				return (this.audiogramGraph1.Visible);
			}
			set {
				this.audiogramGraph1.GraphAreaVisible = value;
				this.audiogramGraph2.GraphAreaVisible = value;
			}
		}
		/// <summary>
		/// Only stores the value; the graphs get it at the next InitializeAudiogramGraphs call.
		/// </summary>
		[Category("Misc"), Description("Show Popup menu.")]
		bool IGraphView.ShowPopup {
			get {return this.showPopup;}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] ShowPopup set(): " + value.ToString());}
				showPopup = value;
			}
		}
		/// <summary>
		/// Only stores the ear; graphs and visibility are not updated until EarSelection,
		/// GraphViewMode or DualGraphView runs.
		/// </summary>
		[Category("Misc"), Description("Get or set Measurement ear.")]
		EarStates IGraphView.MeasurementEar {
			get {return this.measurementEar;}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] MeasurementEar set(): " + value.ToString());}
				this.measurementEar = value;
			}
		}
		[Category("Misc"), Description("Set Graph Type (SPL/HL).")]
		GraphType IGraphView.GraphType {
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] GraphType set(): " + value.ToString());}
				this.currentGraphType = value;

				this.audiogramGraph1.GraphType = value;
				this.audiogramGraph2.GraphType = value;
				this.ResizeGraphView();
				if (currentGraphType == GraphType.HL) {
					this.audiogramGraph1.YAxisUnit = StringResource.strDbHl;
					this.audiogramGraph2.YAxisUnit = StringResource.strDbHl;
				} else {
					this.audiogramGraph1.YAxisUnit = StringResource.strDbSpl;
					this.audiogramGraph2.YAxisUnit = StringResource.strDbSpl;
				}
			}
		}	
		[Category("Behavior"), Description("Set the Live Curve type property (Bars, Pins).")]
		FftPresentationMode IGraphView.LiveCurveType {
			set { 
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] LiveCurveType set(): " + value.ToString());}

				this.liveCurveType = value;
				this.audiogramGraph1.LiveCurveType = this.liveCurveType;
				this.audiogramGraph2.LiveCurveType = this.liveCurveType;
			}
		}
		[Category("Behavior"), Description("Set the Live Curve resolution property (3 or 24 pins per octave).")]
		FftResolution IGraphView.LiveCurveResolution {
			set { 
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] LiveCurveResolution set(): " + value.ToString());}
				this.liveCurveResolution = value;
				this.audiogramGraph1.LiveCurveResolution = this.liveCurveResolution;
				this.audiogramGraph2.LiveCurveResolution = this.liveCurveResolution;
			}
		}
		[Category("Misc"), Description("Set WarningThreshold level for VU meters.")]
		int IGraphView.VuMeterReferenceLevel {
			set {
				this.vuMeterReferenceLevel = value;
			}
		}
		/// <summary>
		/// Addresses audiogramGraph1 by graph, not by ear, so with mirroring on this is the graph
		/// showing the right ear.
		/// </summary>
		[Category("Misc"), Description("Get or Set Audiogram 1 Editable property.")]
		bool IGraphView.Audiogram1Editable {
			get {
				return this.audiogramGraph1.AudiogramEditable;
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] Audiogram1Editable set(): " + value.ToString());}
				
				this.audiogramGraph1.AudiogramEditable = value;
			}
		}
		/// <summary>
		/// Addresses audiogramGraph2 by graph, without side mapping.
		/// </summary>
		[Category("Misc"), Description("Get or Set Audiogram 2 Editable property.")]
		bool IGraphView.Audiogram2Editable {
			get { 
				return this.audiogramGraph2.AudiogramEditable; 
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] Audiogram2Editable set(): " + value.ToString());}
				
				this.audiogramGraph2.AudiogramEditable = value; 
			}
		}
		[Category("Misc"), Description("Set Graph View Mode.")]
		ViewMode IGraphView.GraphViewMode {
			get {
				return this.currentViewMode;
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] GraphViewMode set(): " + value.ToString());}
				currentViewMode = value; 
				
				this.SetGraphVisibility(measurementEar);
			}
		}
		[Category("Misc"), Description("Set Draw Predicted UCL property for Left ear.")]
		bool IGraphView.DrawPredictedUclCurveLeft {
			get {
				if (this.VirtualSide(EarStates.LeftEar) == EarStates.LeftEar) {
					return (this.audiogramGraph1.DrawPredictedUclCurves);
				} else {
					return (this.audiogramGraph2.DrawPredictedUclCurves);
				}					
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] DrawPredictedUclCurves set(): " + value.ToString());}
				
				if (this.VirtualSide(EarStates.LeftEar) == EarStates.LeftEar) {
					this.audiogramGraph1.DrawPredictedUclCurves = value;
				} else {
					this.audiogramGraph2.DrawPredictedUclCurves = value;
				}					
			}
		}
		[Category("Misc"), Description("Set or get the Draw Predicted UCL property for Right ear.")]
		bool IGraphView.DrawPredictedUclCurveRight {
			get {
				if (this.VirtualSide(EarStates.RightEar) == EarStates.LeftEar) {
					return (this.audiogramGraph1.DrawPredictedUclCurves);
				} else {
					return (this.audiogramGraph2.DrawPredictedUclCurves);
				}					
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[GraphView] DrawPredictedUclCurves set(): " + value.ToString());}
				
				if (this.VirtualSide(EarStates.RightEar) == EarStates.LeftEar) {
					this.audiogramGraph1.DrawPredictedUclCurves = value;
				} else {
					this.audiogramGraph2.DrawPredictedUclCurves = value;
				}					
			}
		}
		[Category("Misc"), Description("Set the Dual Graph Mode property.")]
		BinauralMode IGraphView.DualGraphView {
			set {
				this.dualGraphView = value;
				this.InitializeAudiogramGraphs(this.currentViewMode);
				this.UpdateEarSelection(measurementEar);
				if (this.showVuMeters) {
					this.UpdateVuMetersSizeAndLocation();
				}
			}
		}
		[Category("Misc"), Description("Get or set selected recorded curve.")]
		int IGraphView.RecordedCurveSelected {
			get {
				return audiogramGraph1.RecordedCurveSelected;
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[vsmView] RecordedCurveSelected set(): " + value.ToString());}
				audiogramGraph1.RecordedCurveSelected = value;
				audiogramGraph2.RecordedCurveSelected = value;
			}
		}
		[Category("Misc"), Description("Get or set the Hide Recorded Peak curve option.")]
		bool IGraphView.HideRecordedCurves {
			get {
				if (this.VirtualSide(measurementEar) == EarStates.LeftEar || this.VirtualSide(measurementEar) == EarStates.Binaural) {
					return (this.audiogramGraph1.HideRecordedCurves);
				} else {
					return (this.audiogramGraph2.HideRecordedCurves);
				}
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[vsmView] HideRecordedCurves set(): " + value.ToString());}
				
				if ((this.VirtualSide(measurementEar) == EarStates.LeftEar) || 
					(this.VirtualSide(measurementEar) == EarStates.Binaural) || 
					(value == false)) {
						this.audiogramGraph1.HideRecordedCurves = value;
				}
				if ((this.VirtualSide(measurementEar) == EarStates.RightEar) || 
					(this.VirtualSide(measurementEar) == EarStates.Binaural) || 
					(value == false)) {
						this.audiogramGraph2.HideRecordedCurves = value;
				}
			}
		}
		[Category("Misc"), Description("Get or set the Show Recorded Peak curve option.")]
		bool IGraphView.ShowRecordedPeakCurves {
			get {
				return (this.audiogramGraph1.ShowRecordedPeakCurves);
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[vsmView] ShowRecordedPeakCurves set(): " + value.ToString());}
				
				this.audiogramGraph1.ShowRecordedPeakCurves = value;
				this.audiogramGraph2.ShowRecordedPeakCurves = value;
			}
		}
		[Category("Misc"), Description("Get or set the Show Recorded Average curve option.")]
		bool IGraphView.ShowRecordedAverageCurves {
			get {
				return (this.audiogramGraph1.ShowRecordedAverageCurves);
			}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[vsmView] ShowRecordedAverageCurves set(): " + value.ToString());}
				
				this.audiogramGraph1.ShowRecordedAverageCurves = value;
				this.audiogramGraph2.ShowRecordedAverageCurves = value;
			}
		}
		[Category("Layout"), Description("Get the minimum graph width in pixels.")]
		int IGraphView.MinimumGraphWidth {
			get {
				if (this.currentViewMode == ViewMode.Full) {
					return (2 * audiogramGraph1.MinimumGraphWidth);
				} else {
					return audiogramGraph1.MinimumGraphWidth;
				}
			}
		}
		[Category("Layout"), Description("Get the HasMinimumSize property (true if graph area cannot be smaller).")]
		int IGraphView.HasMinimumWidth {
			get {return this.hasMinimumWidth;}
		}
		/// <summary>
		/// Unlike MeasurementEar, this both stores the ear and applies it through
		/// UpdateEarSelection, which also sets visibility.
		/// </summary>
		EarStates IGraphView.EarSelection {
			set {
				this.measurementEar = value;
				this.UpdateEarSelection(this.measurementEar);
			}
		}
		[Category("Layout"), Description("Get or set the Background color of the graph area.")]
		Color IGraphView.GraphBackgroundColor {
			get {return this.audiogramGraph1.GraphBackgroundColor;}
			set {
				this.audiogramGraph1.GraphBackgroundColor = value;
				this.audiogramGraph2.GraphBackgroundColor = value;
			}
		}
		[Category("Layout"), Description("Get or set the ForeColor of the Demo Label Label.")]
		Color IGraphView.DemoLabelColor {
			get {return this.audiogramGraph1.DemoLabelColor;}
			set {
				this.audiogramGraph1.DemoLabelColor = value;
				this.audiogramGraph2.DemoLabelColor = value;
			}
		}
		[Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
		Color IGraphView.DemoPeriodLabelColor {
			get {return this.audiogramGraph1.DemoPeriodLabelColor;}
			set {
				this.audiogramGraph1.DemoPeriodLabelColor = value;
				this.audiogramGraph2.DemoPeriodLabelColor = value;
			}
		}
		[Category("Misc"), Description("Get or set the ShowDemoLabel option (this is used for licensing).")]
		bool IGraphView.ShowDemoLabel {
			get {return this.audiogramGraph1.ShowDemoLabel;}
			set {
				this.audiogramGraph1.ShowDemoLabel = value;
				this.audiogramGraph2.ShowDemoLabel = value;
			}
		}
		[Category("Misc"), Description("Get or set the remaining trial period (this is used for licensing).")]
		int IGraphView.RemainingTrialPeriod  {
			get {return this.audiogramGraph1.RemainingTrialPeriod;}
			set {
				if (this.debugOn) {OdsTrace.Instance.WriteInfo("[AudiogramGraph] RemainingTrialPeriod set(): " + value.ToString());}
				
				this.audiogramGraph1.RemainingTrialPeriod = value;
				this.audiogramGraph2.RemainingTrialPeriod = value;
			}
		}
		[Category("Layout"), Description("Get or set the ShowVuMeters property.")]
		public bool ShowVuMeters {
			get {return (this.showVuMeters);}
			set {
				this.showVuMeters = value;
				this.InitializeVuMeters(this.showVuMeters);
			}
		}		
		[Category("Layout"), Description("Get or set the cursor snap feature (true = cursor follows grid).")]
		bool IGraphView.SnapCursorToGrid {
			get {return (this.snapCursorToGrid);}
			set {
				this.snapCursorToGrid = value;
			}
		}
		//--------------------------
		// Derived from UserControl 
		//--------------------------
		int IGraphView.Bottom  {
			get {return base.Bottom;}
		}
		int IGraphView.Top {
			get {return base.Top;}
			set {base.Top = value;}
		}
		int IGraphView.Left {
			get {return base.Left;}
			set {base.Left = value;}
		}
		int IGraphView.Right {
			get {return base.Right;}
		}
		int IGraphView.TabIndex {
			get {return base.TabIndex;}
			set {base.TabIndex = value;}
		}
		int IGraphView.Width {
			get {return base.Width;}
			set {base.Width = value;}
		}
		int IGraphView.Height {
			get {return base.Height;}
			set {base.Height = value;}
		}
		Size IGraphView.Size {
			get {return base.Size;}
			set {base.Size = value;}
		}
		/// <summary>
		/// Inside the class, this.BackColor resolves to the inherited control property, not to this
		/// explicit interface member, so the accessor does not call itself.
		/// </summary>
		Color IGraphView.BackColor {
			get {return this.BackColor;}
			set {this.BackColor = value;}
		}
		string IGraphView.Name {
			get {return base.Name;}
			set {base.Name = value;}
		}
		Point IGraphView.Location {
			get {return base.Location;}
			set {base.Location = value;}
		}
		[Category("Layout"), Description("Get the BaseGraph margins. This is the margin between the edge of the AudiogramGraph and the table area.")]
		public Padding Margins {
			get {
				if (this.currentViewMode == ViewMode.Full) {
					// Full mode doubles the horizontal margins of one graph and leaves the top and
					// bottom margins as they are. Both branches read Margins.
					Padding padding = audiogramGraph1.Margins;
					// Padding is a struct, so doubling these fields changes only the local copy
					// and leaves audiogramGraph1.Margins as it was.
					padding.Left  = padding.Left * 2;
					padding.Right = padding.Right * 2;
					return padding;
				} else {
					return audiogramGraph1.Margins;
				}
			}
		}
		[Category("Layout"), Description("Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).")]
		bool IGraphView.RecordedCurvesEnabled {
			get { return audiogramGraph1.RecordedCurvesEnabled; }
			set { 
				audiogramGraph1.RecordedCurvesEnabled = value;
				audiogramGraph2.RecordedCurvesEnabled = value;
			}
		}
		[Category("Layout"), Description("Get or set the liveCurvesEnabled property (true = Graph can show live curves).")]
		bool IGraphView.LiveCurvesEnabled {
			get { return audiogramGraph1.LiveCurvesEnabled; }
			set {
				audiogramGraph1.LiveCurvesEnabled = value;
				audiogramGraph2.LiveCurvesEnabled = value;
			}
		}
		[Category("Misc"), Description("Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).")]
		MeasurementSubType IGraphView.MeasurementType {
			get { return audiogramGraph1.MeasurementType; }
			set {
				audiogramGraph1.MeasurementType = value;
				audiogramGraph2.MeasurementType = value;
			}
		}
		[Category("Misc"), Description("Get or set the AudiogramDate label text.")]
		public string DateLabelText1 {
			get { return audiogramGraph1.DateLabelText; }
			set {
				audiogramGraph1.DateLabelText = value;
			}
		}
		[Category("Misc"), Description("Get or set the AudiogramDate label text.")]
		public string DateLabelText2 {
			get { return audiogramGraph2.DateLabelText; }
			set {
				audiogramGraph2.DateLabelText = value;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Sets EnabledEar, SelectedEar and Selected on the graph or graphs of the mapped side,
		/// then updates visibility. Example: in NormalMode LeftEar sets audiogramGraph1 to LeftEar
		/// and deselects audiogramGraph2; when mirrored, LeftEar goes to audiogramGraph2, which
		/// then holds the real LeftEar. NoEars leaves both graphs deselected and their ears
		/// unchanged.
		/// </summary>
		private void UpdateEarSelection(EarStates side) {
			bool showAudiogram1 = false;
			bool showAudiogram2 = false;

			// update audiogramGraph1
			if ((VirtualSide(side) == EarStates.LeftEar) || (VirtualSide(side) == EarStates.Binaural)) {
				EarStates earSide;				
				// For Binaural each graph gets its own single ear. Example: when mirrored,
				// audiogramGraph1 gets RightEar and audiogramGraph2 gets LeftEar.
				if(side == EarStates.Binaural) {
					//here: when Binaural is selected, we only want to set the ear to Left
					earSide = VirtualSide(EarStates.LeftEar);	
				}
				else {
					earSide = side;
				}
				this.audiogramGraph1.EnabledEar = earSide;
				this.audiogramGraph1.SelectedEar = earSide;
				showAudiogram1 = true;
			}
			// update audiogramGraph2
			if (VirtualSide(side) == EarStates.RightEar || VirtualSide(side) == EarStates.Binaural) {
				EarStates earSide;				
				if(side == EarStates.Binaural) {
					//here: when Binaural is selected, we only want to set the ear to Right
					earSide = VirtualSide(EarStates.RightEar);
				}
				else {
					earSide = side;
				}
				this.audiogramGraph2.EnabledEar = earSide;
				this.audiogramGraph2.SelectedEar = earSide;
				showAudiogram2 = true;

			}
			if (VirtualSide(side) == EarStates.NoEars) {
				showAudiogram1 = false;
				showAudiogram2 = false;
			}
			audiogramGraph1.Selected = showAudiogram1;
			audiogramGraph2.Selected = showAudiogram2;

			// Passes the measurementEar field, not the side parameter; EarSelection stores the
			// field before calling, so the two agree there.
			this.SetGraphVisibility(measurementEar);
		}
		/// <summary>
		/// Reads measurementEar in place of viewEar. In Half mode only the graph of the mapped
		/// measured ear is shown; a mapped Binaural or NoEars leaves both graphs as they were.
		/// Other modes show both graphs. Visible is checked before each write so unchanged graphs
		/// are not set again.
		/// </summary>
		private void SetGraphVisibility(EarStates viewEar) {
			if (currentViewMode == ViewMode.Half) {
				if (VirtualSide(measurementEar) == EarStates.LeftEar) {
					if(audiogramGraph1.Visible == false) {
						audiogramGraph1.Visible = true;
					}
					if(audiogramGraph2.Visible == true) {
						audiogramGraph2.Visible = false;
					}
				}
				else if (VirtualSide(measurementEar) == EarStates.RightEar) {
					if(audiogramGraph1.Visible == true) {
						audiogramGraph1.Visible = false;
					}
					if(audiogramGraph2.Visible == false) {
						audiogramGraph2.Visible = true;
					}
				}
			} else {
				if(audiogramGraph1.Visible == false) {
					audiogramGraph1.Visible = true;
				}
				if(audiogramGraph2.Visible == false) {
					audiogramGraph2.Visible = true;
				}
			}
			this.UpdateVuMetersSizeAndLocation();
		}
		/// <summary>
		/// Makes each meter 70 percent of its graph's width and centres it. Example: a graph at
		/// Left 392 and Width 392 gives a meter width of (int)274.4 = 274 and a Left of 392 +
		/// (int)58.8 = 450. Layout is suspended so the six changes are applied in one layout pass.
		/// </summary>
		private void UpdateVuMetersSizeAndLocation() {
			if(!this.showVuMeters) {
				return;
			}
			float adjustmentFactor = 0.7f;
			this.SuspendLayout();
			this.vuMeterControl1.Width     = (int)(this.audiogramGraph1.Width * adjustmentFactor);
			this.vuMeterControl1.Left      = this.audiogramGraph1.Left + (int)((this.audiogramGraph1.Width - (this.audiogramGraph1.Width * adjustmentFactor))/2);
			this.vuMeterControl1.Visible   = this.audiogramGraph1.Visible;

			this.vuMeterControl2.Width     = (int)(this.audiogramGraph2.Width * adjustmentFactor);
			this.vuMeterControl2.Left      = this.audiogramGraph2.Left + (int)((this.audiogramGraph2.Width - (this.audiogramGraph2.Width * adjustmentFactor))/2);
			this.vuMeterControl2.Visible   = this.audiogramGraph2.Visible;			
			this.ResumeLayout(true);
		}
		/// <summary>
		/// Each graph's enabled and selected ear are set to the given mapped side. FillBarCurves is
		/// turned on, overriding the designer's false, and the plot area is made visible. The snap
		/// setting is copied from the field. audiogramCurveType is not read.
		/// </summary>
		private void InitializeAudiogramGraph(AudiogramGraph audiogramGraph, bool showPopup, EarStates earState, AudiogramCurveType audiogramCurveType) {
			audiogramGraph.EnabledEar = earState;
			audiogramGraph.ShowPopup = showPopup;
			audiogramGraph.SelectedEar = earState;
			audiogramGraph.ShowPopup = showPopup;
			audiogramGraph.FillBarCurves = true;
			audiogramGraph.SnapCursorToGrid = snapCursorToGrid;
			audiogramGraph.GraphAreaVisible = true;
		}
		/// <summary>
		/// Layout runs on every paint of this control; the Resize handler only invalidates, so size
		/// changes reach the graphs and meters here.
		/// </summary>
		private void GraphView_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			this.ResizeGraphView();
			if(!showVuMeters) {
				return;
			}
			UpdateVuMetersSizeAndLocation();
		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Each overlay handler re-raises its event through SafeEventHandler with a new
		/// EventArgs&lt;bool&gt; carrying the same Value and this control as sender.
		/// </summary>
		private void overlaySelectionBox1_PicturesSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(PicturesSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		/// <summary>
		/// Raises PicturesSelection_Changed with the received value, as the pictures handler above
		/// does.
		/// </summary>
		private void overlaySelectionBox1_SpeechBananaSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(PicturesSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		private void overlaySelectionBox1_SpeechLettersSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(SpeechLettersSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		
		private void overlaySelectionBox1_SeveritySelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(SeveritySelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		private void overlaySelectionBox1_NormalAudiogramSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(NormalAudiogramSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		private void overlaySelectionBox1_PersonalSpeechBananaSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(PersonalSpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void overlaySelectionBox1_UnusableAreaSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(UnusableAreaSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		private void overlaySelectionBox1_VisibleSpeechSelection_Changed(object sender, EventArgs<bool> e) {
			SafeEventHandler.SafeEventCall(VisibleSpeechSelection_Changed, new EventArgs<bool>(e.Value), this);
		}
		/// <summary>
		/// Only these two EventArgs forwards check for subscribers before calling SafeEventHandler.
		/// </summary>
		private void overlaySelectionBox1_DefaultOverlaySettings_Click(object sender, EventArgs e) {
			if(this.DefaultOverlaySettings_Click != null) {
				SafeEventHandler.SafeEventCall(DefaultOverlaySettings_Click, e, this);
			}
		}
		private void overlaySelectionBox1_OverlaySelectionChanged(object sender, EventArgs e) {
			if(OverlaySelectionChanged != null) {
				SafeEventHandler.SafeEventCall(OverlaySelectionChanged, e, this);
			}
		}
		/// <summary>
		/// The arguments are copied field by field into a new AudiogramClickEventArgs, and the
		/// event is raised through audiogramGraph1 for clicks on either graph.
		/// </summary>
		void audiogramGraph_AudiogramClick(object sender, AudiogramClickEventArgs e) {
			this.audiogramGraph1.SafeEventCall(AudiogramClick, new AudiogramClickEventArgs(e.ear, e.curveType, e.frequency, e.level, e.operation));
		}
		/// <summary>
		/// Forwards the graph's paint with this GraphView as sender, so subscribers do not see
		/// which child control painted.
		/// </summary>
		void audiogramGraph1_Paint(object sender, System.Windows.Forms.PaintEventArgs pe) {
			if (Audiogram1PaintEvent != null)
				Audiogram1PaintEvent(this, pe);
		}
		void audiogramGraph2_Paint(object sender, System.Windows.Forms.PaintEventArgs pe) {
			if (Audiogram2PaintEvent != null)
				Audiogram2PaintEvent(this, pe);
		}
		/// <summary>
		/// Only invalidates; the real re-layout happens in GraphView_Paint.
		/// </summary>
		private void GraphView_Resize(object sender, System.EventArgs e) {			
			this.Invalidate();
		}
		#endregion

		/// <summary>
		/// pe is not read: the control is only invalidated, and the drawing happens later through
		/// the normal paint path.
		/// </summary>
		public void Draw(PaintEventArgs pe)
		{
			this.Invalidate();
		}
	}
}
