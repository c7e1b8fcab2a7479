/*
 * Wraps a WPF GraphViewControl in a Windows Forms panel so the speech-mapping graph can sit in a
 * Forms layout and be driven through IGraphView. The constructor hosts the WPF control in an
 * ElementHostEx docked to fill the panel and routes its key-down events to the panel's key
 * handling. Nearly every property and method forwards straight to that one hosted control, which
 * holds all graph state. Resizing the panel invalidates it, and each paint then calls
 * ResizeGraphView. After Dispose(true) the hosted reference is null, so no forwarding member may
 * be called afterwards.
 */
using BriteMex.GuiTools;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf;
using BriteMex.Plugin;
using System.Drawing;
using BriteMex.Modules.FftCurve.Interface;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Color = System.Drawing.Color;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using PaintEventHandler = System.Windows.Forms.PaintEventHandler;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
    // Inside the namespace, so that the draw action is not taken for BriteMex.Plugin.Action.
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;

	/// <summary>
	/// Summary description for GraphView.
	/// </summary>
	public sealed class SpeechMappingGraphView : PublicProcessKeyPreviewPanel, IGraphView
	{
		#region Private Members

		/// <summary>
		/// The single hosted graph; every forwarding member below reads or writes it, and it
		/// becomes null on disposal.
		/// </summary>
		private GraphViewControl _graphView;

		private Padding _margins;
		private Control _windowsFormsControl;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
        public SpeechMappingGraphView()
		{
			// The WPF control is hosted before the Forms properties are set; because the host is
			// docked to fill, the 784 by 448 size set below is also the graph's starting size.
			_graphView = new GraphViewControl();

			InsertWpfControl(_graphView);

            // Top-left anchoring keeps the panel's position fixed when the parent grows; its size
            // changes only through explicit Width, Height or Size assignments.
            Anchor = AnchorStyles.Top | AnchorStyles.Left;
            BackColor = System.Drawing.SystemColors.ActiveBorder;
            Name = "GraphView";
            Size = new System.Drawing.Size(784, 448);
            Location = new System.Drawing.Point(0, 0);

            // Resize only invalidates; the paint that follows calls ResizeGraphView, so any layout
            // step hangs off painting rather than the resize event.
            Resize += GraphView_Resize;
			Paint += GraphView_Paint;
		}

		/// <summary>
		/// Each call adds another host docked to fill the panel; the constructor uses it once for
		/// the graph.
		/// </summary>
		public void InsertWpfControl(System.Windows.Controls.Control wpfControl)
		{
			// Display mode renders WPF text with pixel-aligned, GDI-like metrics, which keeps
			// small labels sharp inside a Forms host.
			TextOptions.SetTextFormattingMode(wpfControl, TextFormattingMode.Display);

            // ElementHostEx is given this panel, and Dock Fill makes the hosted WPF control follow
            // the panel's size.
            var host = new ElementHostEx(this)
			{
				Dock = DockStyle.Fill,
				Child = wpfControl
			};

			Controls.Add(host);

            // Without this, key presses made while the WPF control has focus would not reach the
            // panel's key handling. Added this way, the handler only sees key-down events that no
            // WPF element has already marked handled.
            wpfControl.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(PublicProcessKeyDown));
		}

		#region Message Processing

		/// <summary>
		/// Disposes of all resources associated with this object instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only this reference is dropped. The host sits in Controls as a child control, and
			// base.Dispose disposes it with the other children.
			if (disposing)
            {
				_graphView = null;
            }

			base.Dispose(disposing);
		}

		#endregion

		#region Event Handling

		private void GraphView_Resize(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Every paint calls ResizeGraphView, not only a paint that follows a resize.
		/// </summary>
		private void GraphView_Paint(object sender, PaintEventArgs e)
		{
			ResizeGraphView();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// These layout helpers are answered entirely by the hosted control; the panel's own Size
		/// is not passed to them.
		/// </summary>
		public int ToBaseGraphWidth(int graphHeight)
		{
			return _graphView.ToBaseGraphWidth(graphHeight);
		}

		public int ToBaseGraphHeight(int graphWidth)
		{
			return _graphView.ToBaseGraphHeight(graphWidth);
		}

		public float GetGraphViewAspectRatio()
		{
			return _graphView.GetGraphViewAspectRatio();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Every property from here on is a pass-through, so each value lives in the hosted control
		/// and a setter takes effect only through that control's handling.
		/// </summary>
		public bool Zoomable
		{
			get
			{
				return _graphView.Zoomable;
			}
			set
			{
				_graphView.Zoomable = value;
			}
		}

		/// <summary>
		/// MeasurementEar, GraphType, GraphViewMode and DualGraphView are forwarded without calling
		/// Invalidate on this panel.
		/// </summary>
		public EarStates MeasurementEar
		{
			get
			{
				return _graphView.MeasurementEar;
			}
			set
			{
				_graphView.MeasurementEar = value;
			}
		}

        public GraphType GraphType
        {
            get
            {
                return _graphView.GraphType;
            }
            set
            {
                _graphView.GraphType = value;
            }
        }

		public ViewMode GraphViewMode
		{
			get
			{
				return _graphView.GraphViewMode;
			}
			set
			{
				_graphView.GraphViewMode = value;
			}
		}

		public BinauralMode DualGraphView
		{
			get
			{
				return _graphView.DualGraphView;
			}
			set
			{
				_graphView.DualGraphView = value;
			}
		}

		/// <summary>
		/// Write-only: with no getter, callers cannot read the ear selection back through this
		/// panel.
		/// </summary>
		public EarStates EarSelection
		{
			set
			{
				_graphView.EarSelection = value;
			}
		}

		/// <summary>
		/// Always reports zero padding on all four sides, whatever the hosted graph uses, so
		/// callers laying out around the panel add no margin.
		/// </summary>
		public Padding Margins
		{
			get
			{
		        return new Padding(0);
			}
		}

		public int HasMinimumWidth
		{
			get
			{
				return _graphView.HasMinimumWidth;
			}
		}

		public int MinimumGraphWidth
		{
			get
			{
				return _graphView.MinimumGraphWidth;
			}
		}

		public MeasurementSubType MeasurementType
		{
			get
			{
				return _graphView.MeasurementType;
			}
			set
			{
				_graphView.MeasurementType = value;
			}
		}

		public bool GraphAreaVisible
		{
			get
			{
				return _graphView.GraphAreaVisible;
			}
			set
			{
				_graphView.GraphAreaVisible = value;
			}
		}

        public bool ShowPopup
        {
            get { return _graphView.ShowPopup; }
            set { _graphView.ShowPopup = value; }
        }

		public int RemainingTrialPeriod
		{
			get { return _graphView.RemainingTrialPeriod; }
			set { _graphView.RemainingTrialPeriod = value; }
		}

		public bool ShowVuMeters
		{
			get
			{
				return _graphView.ShowVuMeters;
			}
			set
			{
				_graphView.ShowVuMeters = value;
			}
		}

		public bool SnapCursorToGrid
		{
			get
			{
				return _graphView.SnapCursorToGrid;
			}
			set
			{
				_graphView.SnapCursorToGrid = value;
			}
		}

		/// <summary>
		/// These are System.Drawing colours via the alias above, not WPF media colours, even though
		/// the hosted control is WPF.
		/// </summary>
		public Color GraphBackgroundColor
		{
			get
			{
				return _graphView.GraphBackgroundColor;
			}
			set
			{
				_graphView.GraphBackgroundColor = value;
			}
		}

		public Color DemoLabelColor
		{
			get
			{
				return _graphView.DemoLabelColor;
			}
			set
			{
				_graphView.DemoLabelColor = value;
			}
		}

		public Color DemoPeriodLabelColor
		{
			get
			{
				return _graphView.DemoPeriodLabelColor;
			}
			set
			{
				_graphView.DemoPeriodLabelColor = value;
			}
		}

		public bool ShowDemoLabel
		{
			get
			{
				return _graphView.ShowDemoLabel;
			}
			set
			{
				_graphView.ShowDemoLabel = value;
			}
		}

		public string DateLabelText1
		{
			get
			{
				return _graphView.DateLabelText1;
			}
			set
			{
				_graphView.DateLabelText1 = value;
			}
		}

		public string DateLabelText2
		{
			get
			{
				return _graphView.DateLabelText2;
			}
			set
			{
				_graphView.DateLabelText2 = value;
			}
		}


		/// <summary>
		/// UpdateRecordedCurves reads LiveCurveType and LiveCurveResolution again, so set them
		/// before pushing recorded data in.
		/// </summary>
		public FftPresentationMode LiveCurveType
		{
			get
			{
                return _graphView.LiveCurveType;
            }
			set
			{
                _graphView.LiveCurveType = value;
			}
        }

		public FftResolution LiveCurveResolution
		{
            get
            {
                return _graphView.LiveCurveResolution;
            }
            set
            {
                _graphView.LiveCurveResolution = value;
            }
        }

		public bool HideRecordedCurves
		{
			get
			{
				return _graphView.HideRecordedCurves;
			}
			set
			{
				_graphView.HideRecordedCurves = value;
			}
		}

		public bool ShowRecordedPeakCurves
		{
			get
			{
				return _graphView.ShowRecordedPeakCurves;
			}
			set
			{
				_graphView.ShowRecordedPeakCurves = value;
			}
		}

		public bool ShowRecordedAverageCurves
		{
			get
			{
				return _graphView.ShowRecordedAverageCurves;
			}
			set
			{
				_graphView.ShowRecordedAverageCurves = value;
			}
		}

		public bool DrawPredictedUclCurveLeft
		{
			get
			{
				return _graphView.DrawPredictedUclCurveLeft;
			}
			set
			{
				_graphView.DrawPredictedUclCurveLeft = value;
			}
		}

		public bool DrawPredictedUclCurveRight
		{
			get
			{
				return _graphView.DrawPredictedUclCurveRight;
			}
			set
			{
				_graphView.DrawPredictedUclCurveRight = value;
			}
		}

		public bool RecordedCurvesEnabled
		{
			get
			{
				return _graphView.RecordedCurvesEnabled;
			}
			set
			{
				_graphView.RecordedCurvesEnabled = value;
			}
		}

		public bool LiveCurvesEnabled
		{
			get
			{
				return _graphView.LiveCurvesEnabled;
			}
			set
			{
				_graphView.LiveCurvesEnabled = value;
			}
		}

		/// <summary>
		/// The index is kept by the hosted control; no bounds check happens here.
		/// </summary>
		public int RecordedCurveSelected
		{
			get
			{
                return _graphView.RecordedCurveSelected;
			}

			set
			{
                _graphView.RecordedCurveSelected = value;
            }
		}

		public int VuMeterReferenceLevel
		{
			get
			{
				return _graphView.VuMeterReferenceLevel;
			}
			set
			{
				_graphView.VuMeterReferenceLevel = value;
			}
		}

		/// <summary>
		/// The two audiograms have separate editable flags, each forwarded on its own.
		/// </summary>
		public bool Audiogram1Editable
		{
			get
			{
				return _graphView.Audiogram1Editable;
			}
			set
			{
				_graphView.Audiogram1Editable = value;
			}
		}

		public bool Audiogram2Editable
		{
			get
			{
				return _graphView.Audiogram2Editable;
			}
			set
			{
				_graphView.Audiogram2Editable = value;
			}
		}

		#endregion

        #region Event Handling

		public event AudiogramClickEventHandler AudiogramClick;

		public event AudiogramGraphPaintEventHandler Audiogram1PaintEvent;

		public event AudiogramGraphPaintEventHandler Audiogram2PaintEvent;


        #endregion

        #region IGraphView Explict Implementation

        /// <summary>
        /// The interface's layout members map onto the inherited Control properties, so code
        /// holding only an IGraphView still moves and sizes the panel; Bottom and Right stay
        /// read-only, as they are on Control.
        /// </summary>
        int IGraphView.Bottom
        {
            get => base.Bottom;
        }

        int IGraphView.Top
        {
            get => base.Top;
            set => base.Top = value;
        }

        int IGraphView.Left
        {
            get => base.Left;
            set => base.Left = value;
        }

        int IGraphView.Right
        {
            get => base.Right;
        }

        int IGraphView.TabIndex
        {
            get => base.TabIndex;
            set => base.TabIndex = value;
        }

        int IGraphView.Width
        {
            get => base.Width;
            set => base.Width = value;
        }

        int IGraphView.Height
        {
            get => base.Height;
            set => base.Height = value;
        }

        System.Drawing.Size IGraphView.Size
        {
            get => base.Size;
            set => base.Size = value;
        }

        string IGraphView.Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        System.Drawing.Point IGraphView.Location
        {
            get => base.Location;
            set => base.Location = value;
        }

        #endregion

        /// <summary>
        /// The graph operations from here on pass their arguments, including the ear side, to the
        /// hosted control unchanged.
        /// </summary>
        public void SelectRecordedCurve(int curveNumber, EarStates side)
        {
            _graphView.SelectRecordedCurve(curveNumber, side);
        }

        /// <summary>
        /// Adds the LiveCurveType and LiveCurveResolution currently set on the hosted control, so
        /// the caller supplies only the recorded data.
        /// </summary>
        public void UpdateRecordedCurves(IRecordedFftData speechMappingData)
        {
            _graphView.UpdateRecordedCurves(speechMappingData, LiveCurveType, LiveCurveResolution);
        }

        public void ResetZoom()
        {
            _graphView.ResetZoom();
        }

        public EarStates VirtualSide(EarStates side)
        {
            return _graphView.VirtualSide(side);
        }

        public void SetHeadlineText(string headlineText, EarStates side)
        {
            _graphView.SetHeadlineText(headlineText, side);
        }

        public void InvalidateAudiogramGraph(EarStates side)
        {
            _graphView.InvalidateAudiogramGraph(side);
        }

        public void ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType curveType, EarStates side, Action action)
        {
            _graphView.ZeroAudiogramCurve(zeroAudiogramCurve, curveType, side, action);
        }

        /// <summary>
        /// Each overlay update passes its draw flag straight through; the panel keeps no record of
        /// which overlays are switched on.
        /// </summary>
        public void UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, Color color, bool draw)
        {
            _graphView.UpdateNormalAudiogramOverlay(normalAudiogramCurve, color, draw);
        }

        public void UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw,
            EarStates side)
        {
            _graphView.UpdateUnusableAreaOverlay(curve, color, type, draw, side);
        }

        public void UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side)
        {
            _graphView.UpdateSeverityOverlay(curve, draw, side);
        }

        public void UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side)
        {
            _graphView.UpdateAxisPictures(pictures, draw, side);
        }

        public void UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw,
            EarStates side)
        {
            _graphView.UpdateSpeechBananaOverlay(curve, color, fillColor, draw, side);
        }

        public void UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, Color color, bool draw,
            EarStates side)
        {
            _graphView.UpdateSpeechLettersOverlay(speechLettersDefinition, color, draw, side);
        }

        /// <summary>
        /// The body is empty, so the paint pass that follows a resize does no layout work here; the
        /// docked host already follows the panel's size.
        /// </summary>
        public void ResizeGraphView()
        {
        }

        /// <summary>
        /// The parameterless form and the form taking a ViewMode are both handled wholly by the
        /// hosted control.
        /// </summary>
        public void InitializeAudiogramGraph()
        {
            _graphView.InitializeAudiogramGraph();
        }

        public void InitializeAudiogramGraphs(ViewMode viewMode)
        {
            _graphView.InitializeAudiogramGraphs(viewMode);
        }

        public void UpdateCurve(IDualAudiogramCurve curve, EarStates side, AudiogramCurveType type,
            bool colored, bool showSymbols, bool useReferenceAudiogram)
        {
            _graphView.UpdateCurve(curve, side, type, colored, showSymbols, useReferenceAudiogram);
        }

        /// <summary>
        /// The three live-curve updates hand each FFT curve, its colours, side and action to the
        /// hosted control without checking them.
        /// </summary>
        public void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates side, Action action)
        {
            _graphView.UpdateLiveFallingPeakCurve(curve, color, side, action);
        }

        public void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates side, Action action)
        {
            _graphView.UpdateLivePeakCurve(curve, color, side, action);
        }

        public void UpdateLiveAverageCurve(IFftCurve curve, Color color, Color barCurveColor, Color fillColor, EarStates side,
            Action action)
        {
            _graphView.UpdateLiveAverageCurve(curve, color, barCurveColor, fillColor, side, action);
        }

        /// <summary>
        /// No clamping is done here, so any volume value reaches the hosted control as given.
        /// </summary>
        public void UpdateVuMeter(float volume, EarStates side)
        {
            _graphView.UpdateVuMeter(volume, side);
        }

        public void ClearAllAudiogramCurves(EarStates side)
        {
            _graphView.ClearAllAudiogramCurves(side);
        }

        public void SafeEventCall(AudiogramClickEventHandler eh, AudiogramClickEventArgs args)
        {
        }
    }
}
