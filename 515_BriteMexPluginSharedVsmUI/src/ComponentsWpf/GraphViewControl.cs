/*
 * Hosts two audiogram graphs, AudGraph1 and AudGraph2, inside one measurement control and routes
 * per-ear drawing, overlay and live FFT calls to one or both of them. VirtualSide turns a
 * requested ear into a graph choice: a Left result picks AudGraph1, and most single-target methods
 * send every other result to AudGraph2. Some settings live in the CommonGraphMembers instance and
 * are only passed through, while others are copied into both graphs. Changing DualGraphView
 * re-initializes both graphs, reapplies the current ear selection and then refreshes which graph
 * columns are visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorsaVel.MeasureControls;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    // Inside the namespace, so that the draw action is not taken for BriteMex.Plugin.Action.
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;

    public partial class GraphViewControl : NorsaVel.MeasureControls.MeasureControl
    {
        /// <summary>
        /// Defaults for a freshly built control: side-by-side layout, Phase1 ear mapping, both ears
        /// measured, bar presentation at normal resolution.
        /// </summary>
        private bool _graphAreaVisible;
        private bool _audiogram1Editable;
        private bool _audiogram2Editable;
        private GraphType _graphType = GraphType.Normal;
        private EarStates _measurementEar = EarStates.Both;
        private FftPresentationMode _liveCurveType = FftPresentationMode.Bars;
        private FftResolution _liveCurveResolution = FftResolution.Normal;
        private ViewMode _graphViewMode = ViewMode.SideBySide;
        private BinauralMode _dualGraphView = BinauralMode.Phase1;
        /// <summary>
        /// Taken once in the constructor; the pass-through properties below read and write this
        /// object directly and keep no local copy in the control.
        /// </summary>
        private readonly CommonGraphMembers commonGraphMembers;

        /// <summary>
        /// Gates UpdateVuMeter; it stays false until ShowVuMeters is set, so volume updates are
        /// dropped until then.
        /// </summary>
        private bool showVuMeters = false;

        public bool ShowPopup { get; set; } = true;

        /// <summary>
        /// InitializeComponent must run first, because it creates the XAML-named elements
        /// (AudGraph1, AudGraph2 and the column definitions) that every other member uses.
        /// </summary>
        public GraphViewControl()
        {
            InitializeComponent();

            commonGraphMembers = CommonGraphMembers.Instance;
        }

        #region (Functions)
        public void InitializeAudiogramGraph() { }

        /// <summary>
        /// Side-by-side places two graphs next to each other at the same height, so the
        /// single-graph width is doubled; e.g. if AudGraph1 returns 300 for a height, this returns
        /// 600.
        /// </summary>
        public int ToBaseGraphWidth(int graphHeight)
        {
            if (GraphViewMode == ViewMode.SideBySide)
            {
                return AudGraph1.ToBaseGraphWidth(graphHeight) * 2;
            }
            else
            {
                return AudGraph1.ToBaseGraphWidth(graphHeight);
            }
        }

        /// <summary>
        /// Inverse of ToBaseGraphWidth: in side-by-side the width is first split between the two
        /// graphs with integer division, so 601 is passed on as 300 and the odd pixel is dropped.
        /// </summary>
        public int ToBaseGraphHeight(int graphWidth)
        {
            if (GraphViewMode == ViewMode.SideBySide)
            {
                return AudGraph1.ToBaseGraphHeight(graphWidth / 2);
            }
            else
            {
                return AudGraph1.ToBaseGraphHeight(graphWidth);
            }
        }

        /// <summary>
        /// Stores the new outer size, then gives each graph its share; e.g. 800 by 400 side-by-side
        /// gives each graph 400 by 400, while Single gives each 800 by 400. Both graphs get the
        /// size whether or not they are visible.
        /// </summary>
        public void ResizeGraphView(double width, double height)
        {
            Width = width;
            Height = height;
            
            double graphWidth;

            if (GraphViewMode == ViewMode.SideBySide)
            {
                graphWidth = (Width / 2);
            }
            else
            {
                graphWidth = Width;
            }

            AudGraph1.OverrideGraphSize(graphWidth, Height);
            AudGraph2.OverrideGraphSize(graphWidth, Height);
        }

        /// <summary>
        /// Based on AudGraph1 alone; in side-by-side mode a graph ratio of 1.5 is returned as 0.75.
        /// </summary>
        public float GetGraphViewAspectRatio()
        {
            if (GraphViewMode == ViewMode.SideBySide)
            {
                return (float)AudGraph1.GetAspectRatio() / 2;
            }
            else
            {
                return (float)AudGraph1.GetAspectRatio();
            }
        }

        public void InvalidateAudiogramGraph(EarStates side) { }

        public int GraphWidth
        {
            get { return 0; }
        }

        /// <summary>
        /// Minimum total width: 200 per graph, doubled when both graphs sit side by side.
        /// </summary>
        public int MinimumGraphWidth
        {
            get
            {
                if (GraphViewMode == ViewMode.SideBySide)
                {
                    return 400;
                }
                else
                {
                    return 200;
                }
            }
        }

        private int hasMinimumWidth = 0;

        public int HasMinimumWidth
        {
            get { return hasMinimumWidth; }
        }


        public void ResetZoom() { }

        /// <summary>
        /// Phase1 keeps Left and Right as they are, and every other binaural mode swaps them. Both,
        /// Binaural and any other value pass through unchanged. So with a swapped mode, Right
        /// becomes Left and the call lands on AudGraph1.
        /// </summary>
        public EarStates VirtualSide(EarStates side)
        {
            switch (DualGraphView)
            {
                case BinauralMode.Phase1:
                    switch (side)
                    {
                        case EarStates.Right:
                            return EarStates.Right;
                        case EarStates.Left:
                            return EarStates.Left;
                    }
                    break;
                default:
                    switch (side)
                    {
                        case EarStates.Right:
                            return EarStates.Left;
                        case EarStates.Left:
                            return EarStates.Right;
                    }
                    break;
            }
            return side;
        }

        /// <summary>
        /// Only a Left virtual side reaches AudGraph1; Right, Both and Binaural all go to
        /// AudGraph2.
        /// </summary>
        public void SetHeadlineText(string headlineText, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.SetHeadlineText(headlineText);
            }
            else
            {
                AudGraph2.SetHeadlineText(headlineText);
            }
        }

        /// <summary>
        /// Each graph is tied to the ear VirtualSide gives it: in Phase1 AudGraph1 shows Left, and
        /// in any other mode AudGraph1 shows Right and AudGraph2 shows Left.
        /// </summary>
        public void InitializeAudiogramGraphs(ViewMode viewMode)
        {
            InitializeAudiogramGraph(AudGraph2, ShowPopup, VirtualSide(EarStates.Right), AudiogramCurveType.Air);
            InitializeAudiogramGraph(AudGraph1, ShowPopup, VirtualSide(EarStates.Left), AudiogramCurveType.Air);
        }

        public void UpdateVuMeter(float volume, EarStates side)
        {
            // Skips the update entirely when VU meters are hidden, so the volume value is
            // discarded.
            if (!showVuMeters)
            {
                return;
            }

            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.UpdateVUMeter(volume);
            }
            else
            {
                AudGraph2.UpdateVUMeter(volume);
            }
        }


        /// <summary>
        /// Clears without ear routing: both graphs get a null curve with Action.Clear for the given
        /// side, and only the Air and Uncomfortable curve types are cleared.
        /// </summary>
        public void ClearAllAudiogramCurves(EarStates side)
        {
            AudGraph1.HtlUclCurve(null, side, AudiogramCurveType.Air, false, false, Action.Clear, false);
            AudGraph1.HtlUclCurve(null, side, AudiogramCurveType.Uncomfortable, false, false, Action.Clear, false);
            AudGraph2.HtlUclCurve(null, side, AudiogramCurveType.Air, false, false, Action.Clear, false);
            AudGraph2.HtlUclCurve(null, side, AudiogramCurveType.Uncomfortable, false, false, Action.Clear, false);
        }

        /// <summary>
        /// Broadcast to both graphs with the side passed through unchanged; no VirtualSide routing
        /// is done here.
        /// </summary>
        public void SelectRecordedCurve(int curveNumber, EarStates side)
        {
            AudGraph1.SelectRecordedCurve(curveNumber, side);
            AudGraph2.SelectRecordedCurve(curveNumber, side);
        }

        /// <summary>
        /// The same recorded data and presentation settings go to both graphs.
        /// </summary>
        public void UpdateRecordedCurves(IRecordedFftData speechMappingData, FftPresentationMode liveCurveType, FftResolution liveCurveResolution)
        {
            AudGraph1.UpdateRecordedCurves(speechMappingData, liveCurveType, liveCurveResolution);
            AudGraph2.UpdateRecordedCurves(speechMappingData, liveCurveType, liveCurveResolution);
        }

        /// <summary>
        /// Routing uses the virtual side, but the graph still receives the physical side; the same
        /// pattern holds for the overlay and curve methods below.
        /// </summary>
        public void ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType curveType, EarStates side, Action action)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.ZeroAudiogramCurve(zeroAudiogramCurve, curveType, side, action);
            }
            else
            {
                AudGraph2.ZeroAudiogramCurve(zeroAudiogramCurve, curveType, side, action);
            }
        }

        /// <summary>
        /// The System.Drawing color is rebuilt channel by channel, alpha included, as a WPF color,
        /// and the overlay is drawn on both graphs regardless of ear.
        /// </summary>
        public void UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, System.Drawing.Color color, bool draw)
        {
            AudGraph1.NormalAudiogramCurve(normalAudiogramCurve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), draw);
            AudGraph2.NormalAudiogramCurve(normalAudiogramCurve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), draw);
        }

        /// <summary>
        /// Routed like the other single-target overlays: Left virtual side goes to AudGraph1,
        /// anything else to AudGraph2.
        /// </summary>
        public void UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, System.Drawing.Color color, AudiogramCurveType type, bool draw, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.UnusableArea(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), type, draw);
            }
            else
            {
                AudGraph2.UnusableArea(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), type, draw);
            }
        }

        /// <summary>
        /// Severity bands follow the same Left-versus-other routing; nothing is converted here.
        /// </summary>
        public void UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.Severity(curve, draw);
            }
            else
            {
                AudGraph2.Severity(curve, draw);
            }
        }

        /// <summary>
        /// Axis pictures are shown or hidden only on the graph chosen for the side.
        /// </summary>
        public void UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.ShowAxisPictures(pictures, draw);
            }
            else
            {
                AudGraph2.ShowAxisPictures(pictures, draw);
            }
        }

        /// <summary>
        /// Both the outline and fill colors are converted separately before routing.
        /// </summary>
        public void UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, System.Drawing.Color color, System.Drawing.Color fillColor, bool draw, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.SpeechBanana(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), System.Windows.Media.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B), draw);
            }
            else
            {
                AudGraph2.SpeechBanana(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), System.Windows.Media.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B), draw);
            }
        }

        public void UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, System.Drawing.Color color, bool draw, EarStates side)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.SpeechLetters(speechLettersDefinition, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), draw);
            }
            else
            {
                AudGraph2.SpeechLetters(speechLettersDefinition, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), draw);
            }
        }

        /// <summary>
        /// Always passes Action.Add with the requested curve type; removal goes through
        /// ClearAllAudiogramCurves instead.
        /// </summary>
        public void UpdateCurve(IDualAudiogramCurve curve, EarStates side, AudiogramCurveType type, bool colored, bool showSymbols, bool useReferenceAudiogram)
        {
            if (VirtualSide(side) == EarStates.Left)
            {
                AudGraph1.HtlUclCurve(curve, side, type, colored, showSymbols, Action.Add, useReferenceAudiogram);
            }
            else
            {
                AudGraph2.HtlUclCurve(curve, side, type, colored, showSymbols, Action.Add, useReferenceAudiogram);
            }
        }

        /// <summary>
        /// Unlike the single-target methods, Both reaches both graphs here, while Binaural or any
        /// other virtual side reaches neither. The current LiveCurveType and LiveCurveResolution
        /// are read on every call.
        /// </summary>
        public void UpdateLiveFallingPeakCurve(IFftCurve curve, System.Drawing.Color color, EarStates side, Action action)
        {
            if (VirtualSide(side) == EarStates.Left || VirtualSide(side) == EarStates.Both)
            {
                AudGraph1.UpdateLiveFallingPeakCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), side, LiveCurveType, LiveCurveResolution, action);
            }
            if (VirtualSide(side) == EarStates.Right || VirtualSide(side) == EarStates.Both)
            {
                AudGraph2.UpdateLiveFallingPeakCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), side, LiveCurveType, LiveCurveResolution, action);
            }
        }

        /// <summary>
        /// Same two-graph routing as the falling-peak curve; VirtualSide is evaluated again for
        /// each test but gives the same result.
        /// </summary>
        public void UpdateLivePeakCurve(IFftCurve curve, System.Drawing.Color color, EarStates side, Action action)
        {
            if (VirtualSide(side) == EarStates.Left || VirtualSide(side) == EarStates.Both)
            {
                AudGraph1.UpdateLivePeakCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), side, LiveCurveType, LiveCurveResolution, action);
            }
            if (VirtualSide(side) == EarStates.Right || VirtualSide(side) == EarStates.Both)
            {
                AudGraph2.UpdateLivePeakCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), side, LiveCurveType, LiveCurveResolution, action);
            }
        }

        /// <summary>
        /// Three colors are converted per graph: line, bar curve and fill.
        /// </summary>
        public void UpdateLiveAverageCurve(IFftCurve curve, System.Drawing.Color color, System.Drawing.Color barCurveColor, System.Drawing.Color fillColor, EarStates side, Action action)
        {
            if (VirtualSide(side) == EarStates.Left || VirtualSide(side) == EarStates.Both)
            {
                AudGraph1.UpdateLiveAverageCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), System.Windows.Media.Color.FromArgb(barCurveColor.A, barCurveColor.R, barCurveColor.G, barCurveColor.B), System.Windows.Media.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B), side, LiveCurveType, LiveCurveResolution, action);
            }
            if (VirtualSide(side) == EarStates.Right || VirtualSide(side) == EarStates.Both)
            {
                AudGraph2.UpdateLiveAverageCurve(curve, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), System.Windows.Media.Color.FromArgb(barCurveColor.A, barCurveColor.R, barCurveColor.G, barCurveColor.B), System.Windows.Media.Color.FromArgb(fillColor.A, fillColor.R, fillColor.G, fillColor.B), side, LiveCurveType, LiveCurveResolution, action);
            }
        }
        #endregion


        #region (Properties)
        public bool Zoomable { get; set; }

        public bool GraphAreaVisible
        {
            get { return _graphAreaVisible; }
            set { _graphAreaVisible = value; }
        }

        public EarStates MeasurementEar
        {
            get { return _measurementEar; }
            set { _measurementEar = value; }
        }

        /// <summary>
        /// After both graphs take the new type, the current Width and Height are reapplied through
        /// ResizeGraphView so the graphs get their sizes again.
        /// </summary>
        public GraphType GraphType
        {
            get { return _graphType; }
            set
            {
                _graphType = value;
                AudGraph1.GraphType = AudGraph2.GraphType = value;
                ResizeGraphView(Width, Height);
            }
        }

        /// <summary>
        /// Pushed to both graphs immediately, whereas a LiveCurveResolution change only takes
        /// effect on the next live-curve update call.
        /// </summary>
        public FftPresentationMode LiveCurveType
        {
            get { return _liveCurveType; }
            set
            {
                _liveCurveType = value;
                AudGraph1.PresentationModeChanged(value);
                AudGraph2.PresentationModeChanged(value);
            }
        }

        public FftResolution LiveCurveResolution
        {
            get { return _liveCurveResolution; }
            set { _liveCurveResolution = value; }
        }

        public int VuMeterReferenceLevel { get; set; }

        /// <summary>
        /// Affects AudGraph1 only; Audiogram2Editable controls AudGraph2.
        /// </summary>
        public bool Audiogram1Editable
        {
            get { return _audiogram1Editable; }
            set
            {
                _audiogram1Editable = value;
                AudGraph1.AudiogramEditable = value;
            }
        }

        public bool Audiogram2Editable
        {
            get { return _audiogram2Editable; }
            set
            {
                _audiogram2Editable = value;
                AudGraph2.AudiogramEditable = value;
            }
        }

        public int GraphLeft
        {
            get { return 0; }
        }

        /// <summary>
        /// Only visibility and column widths are refreshed here; graph sizes follow the new mode
        /// only when ResizeGraphView is next called.
        /// </summary>
        public ViewMode GraphViewMode
        {
            get { return _graphViewMode; }
            set
            {
                _graphViewMode = value;
                SetGraphVisibility(MeasurementEar);
            }
        }

        /// <summary>
        /// Order matters: the graphs are first re-initialized with the new ear mapping, then the
        /// current ear is reapplied, and that step ends by refreshing visibility.
        /// </summary>
        public BinauralMode DualGraphView
        {
            get { return _dualGraphView; }
            set
            {
                _dualGraphView = value;
                InitializeAudiogramGraphs(GraphViewMode);
                UpdateEarSelection(MeasurementEar);
            }
        }

        public bool SnapCursorToGrid
        {
            get { return commonGraphMembers.SnapCursorToGrid; }
            set { commonGraphMembers.SnapCursorToGrid = value; }
        }

        /// <summary>
        /// Write-only: stores the ear, then applies it to both graphs through UpdateEarSelection.
        /// </summary>
        public EarStates EarSelection
        {
            set
            {
                MeasurementEar = value;
                UpdateEarSelection(MeasurementEar);
            }
        }

        /// <summary>
        /// Stores the flag that gates UpdateVuMeter and shows or hides the meters on both graphs.
        /// </summary>
        public bool ShowVuMeters
        {
            get { return showVuMeters; }
            set
            {
                showVuMeters = value;
                InitializeVuMeters(showVuMeters);
            }
        }

        public bool DrawPredictedUclCurveLeft
        {
            get { return commonGraphMembers.DrawPredictedUclCurveLeft; }
            set { commonGraphMembers.DrawPredictedUclCurveLeft = value; }
        }

        public bool DrawPredictedUclCurveRight
        {
            get { return commonGraphMembers.DrawPredictedUclCurveRight; }
            set { commonGraphMembers.DrawPredictedUclCurveRight = value; }
        }

        /// <summary>
        /// The graph showing the measured ear gets the value. The other graph is only ever
        /// un-hidden: e.g. Phase1, Right, true hides on AudGraph2 only, while false un-hides on
        /// both. Binaural matches neither switch, so it never hides.
        /// </summary>
        public bool HideRecordedCurves
        {
            get { return commonGraphMembers.HideRecordedCurves; }
            set
            {
                commonGraphMembers.HideRecordedCurves = value;
                switch (VirtualSide(MeasurementEar))
                {
                    case EarStates.Left:
                    case EarStates.Both:
                        AudGraph1.HideRecordedCurves(value);
                        break;
                    default:
                        if (!value)
                        {
                            AudGraph1.HideRecordedCurves(value);
                        }
                        break;
                }

                switch (VirtualSide(MeasurementEar))
                {
                    case EarStates.Right:
                    case EarStates.Both:
                        AudGraph2.HideRecordedCurves(value);
                        break;
                    default:
                        if (!value)
                        {
                            AudGraph2.HideRecordedCurves(value);
                        }
                        break;
                }
            }
        }

        public int RecordedCurveSelected
        {
            get { return commonGraphMembers.RecordedCurveSelected; }
            set
            {
                commonGraphMembers.RecordedCurveSelected = value;
            }
        }

        /// <summary>
        /// Reads AudGraph1 alone, relying on the setter keeping both graphs equal.
        /// </summary>
        public bool ShowRecordedPeakCurves
        {
            get { return AudGraph1.ShowRecordedPeakCurves; }
            set
            {
                AudGraph1.ShowRecordedPeakCurves = value;
                AudGraph2.ShowRecordedPeakCurves = value;
            }
        }

        public bool ShowRecordedAverageCurves
        {
            get { return AudGraph1.ShowRecordedAverageCurves; }
            set
            {
                AudGraph1.ShowRecordedAverageCurves = value;
                AudGraph2.ShowRecordedAverageCurves = value;
            }
        }

        public System.Drawing.Color GraphBackgroundColor
        {
            get { return commonGraphMembers.GraphBackgroundColor; }
            set { commonGraphMembers.GraphBackgroundColor = value; }
        }

        public System.Drawing.Color DemoLabelColor
        {
            get { return commonGraphMembers.DemoLabelColor; }
            set { commonGraphMembers.DemoLabelColor = value; }
        }

        public System.Drawing.Color DemoPeriodLabelColor
        {
            get { return commonGraphMembers.DemoPeriodLabelColor; }
            set { commonGraphMembers.DemoPeriodLabelColor = value; }
        }

        public bool ShowDemoLabel
        {
            get { return commonGraphMembers.ShowDemoLabel; }
            set { commonGraphMembers.ShowDemoLabel = value; }
        }

        public int RemainingTrialPeriod
        {
            get { return commonGraphMembers.RemainingTrialPeriod; }
            set { commonGraphMembers.RemainingTrialPeriod = value; }
        }

        public bool RecordedCurvesEnabled
        {
            get { return commonGraphMembers.RecordedCurvesEnabled; }
            set { commonGraphMembers.RecordedCurvesEnabled = value; }
        }

        public bool LiveCurvesEnabled
        {
            get { return commonGraphMembers.LiveCurvesEnabled; }
            set { commonGraphMembers.LiveCurvesEnabled = value; }
        }

        /// <summary>
        /// The type is stored in the shared object before both graphs are told it changed.
        /// </summary>
        public MeasurementSubType MeasurementType
        {
            get { return commonGraphMembers.MeasurementType; }
            set
            {
                commonGraphMembers.MeasurementType = value;
                AudGraph1.MeasurementTypeChanged();
                AudGraph2.MeasurementTypeChanged();
            }
        }

        /// <summary>
        /// Each date label belongs to one graph and does not go through ear routing.
        /// </summary>
        public string DateLabelText1
        {
            get { return AudGraph1.DateLabelText; }
            set { AudGraph1.DateLabelText = value; }
        }

        public string DateLabelText2
        {
            get { return AudGraph2.DateLabelText; }
            set { AudGraph2.DateLabelText = value; }
        }
        #endregion


        /// <summary>
        /// Applies the same visibility to the meters of both graphs.
        /// </summary>
        private void InitializeVuMeters(bool isVisible)
        {
            AudGraph1.SetVUMeterVisibility(isVisible);
            AudGraph2.SetVUMeterVisibility(isVisible);
        }

        /// <summary>
        /// Decides from MeasurementEar through VirtualSide. In Single mode, Left shows AudGraph1 in
        /// a star column and collapses the other column to Auto, and Right does the reverse. Both
        /// or Binaural leave visibility and widths unchanged. The other modes show both graphs with
        /// equal star columns.
        /// </summary>
        private void SetGraphVisibility(EarStates viewEar)
        {
            if (GraphViewMode == ViewMode.Single)
            {
                switch (VirtualSide(MeasurementEar))
                {
                    case EarStates.Left:
                        if (!AudGraph1.Visible)
                        {
                            AudGraph1.Visible = true;
                        }
                        if (AudGraph2.Visible)
                        {
                            AudGraph2.Visible = false;
                        }
                        ColumnDefinition_SpeechMapping_LeftAudGraph.Width = new GridLength(1, GridUnitType.Star);
                        ColumnDefinition_SpeechMapping_RightAudGraph.Width = GridLength.Auto;
                        break;
                    case EarStates.Right:
                        if (AudGraph1.Visible)
                        {
                            AudGraph1.Visible = false;
                        }
                        if (!AudGraph2.Visible)
                        {
                            AudGraph2.Visible = true;
                        }
                        ColumnDefinition_SpeechMapping_LeftAudGraph.Width = GridLength.Auto;
                        ColumnDefinition_SpeechMapping_RightAudGraph.Width = new GridLength(1, GridUnitType.Star);
                        break;
                }
            }
            else
            {
                if (!AudGraph1.Visible)
                {
                    AudGraph1.Visible = true;
                }
                if (!AudGraph2.Visible)
                {
                    AudGraph2.Visible = true;
                }
                ColumnDefinition_SpeechMapping_LeftAudGraph.Width = new GridLength(1, GridUnitType.Star);
                ColumnDefinition_SpeechMapping_RightAudGraph.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Sets the enabled and selected ear to the given value, turns on bar filling, makes the
        /// graph area visible and copies the shared snap-to-grid setting into the graph.
        /// </summary>
        private void InitializeAudiogramGraph(AudGraph audiogramGraph, bool showPopup, EarStates earState, AudiogramCurveType audiogramCurveType)
        {
            audiogramGraph.EnabledEar = earState;
            audiogramGraph.SelectedEar = earState;
            audiogramGraph.FillBarCurves = true;
            audiogramGraph.SnapCursorToGrid = SnapCursorToGrid;
            audiogramGraph.GraphAreaVisible = true;
        }

        /// <summary>
        /// For Both, each graph gets its mapped ear; e.g. in a swapped mode AudGraph1 gets Right.
        /// For a single ear, only the routed graph gets the physical side, and the other keeps its
        /// old ear but is deselected. Binaural matches neither branch, so both graphs are
        /// deselected. Visibility is refreshed last.
        /// </summary>
        private void UpdateEarSelection(EarStates side)
        {
            bool enabledLeft = false;
            bool enabledRight = false;

            if (VirtualSide(side) == EarStates.Left || VirtualSide(side) == EarStates.Both)
            {
                EarStates selection;
                if (side == EarStates.Both)
                {
                    selection = VirtualSide(EarStates.Left);
                }
                else
                {
                    selection = side;
                }
                AudGraph1.EnabledEar = selection;
                AudGraph1.SelectedEar = selection;
                enabledLeft = true;
            }
            if (VirtualSide(side) == EarStates.Right || VirtualSide(side) == EarStates.Both)
            {
                EarStates selection;
                if (side == EarStates.Both)
                {
                    selection = VirtualSide(EarStates.Right);
                }
                else
                {
                    selection = side;
                }
                AudGraph2.EnabledEar = selection;
                AudGraph2.SelectedEar = selection;
                enabledRight = true;
            }
            if (VirtualSide(side) == EarStates.Binaural)
            {
                enabledLeft = false;
                enabledRight = false;
            }
            AudGraph1.SetSelection(enabledLeft);
            AudGraph2.SetSelection(enabledRight);

            SetGraphVisibility(MeasurementEar);
        }
    }
}
