/*
 * Builds a Windows Forms graph control that plots hearing-measurement curves over a logarithmic
 * frequency axis, with a FrequencyWeightedBaseGraph child filling it and doing the actual drawing.
 * The constructor stores the configuration objects, sets up the base graph's axes, margins and
 * fonts, and hooks its mouse, resize, double-click and visibility events. It then builds the main
 * curve dictionary, the overlay and overlay-curve dictionaries, the text label shapes, the four
 * crosshair lines and the reference and target curves. The base graph is added to Controls last.
 * Dispose reverses this by disposing overlays, curves and layers, unhooking the same handlers, and
 * disposing the base graph.
 */
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    using Point = System.Drawing.Point;
    using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
    using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    using BriteMex.BaseGraph;
    using BriteMex.GuiTools;
    using BriteMex.MeasureControl;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

    using static System.Math;

    using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
    using Element = BriteMex.Plugin.Rem.Data.Configuration.Element;


    public partial class Graph : MeasureFormControl, BriteMex.Plugin.IPrintable
    {
        #region Graph Settings
        readonly Types.TestModality _testModality;
        int _minY = -32767;
        int center_cB = 550;
        int _maxY = -32767;
        private const int Center_Hz = 1118;
        private const int OuterMargin_px = 30;
        private const int HorizontalTickMarkCount = 12;
        private TickMarkCollection _verticalTickMark;
        private int _verticalTickMarkCount;
        private const float SpeechLetterFontSize = 9;
        private const float SeverityHeadlinesFontSize = 9;
        private const int TickMarkTextMargin_px = 3;
        private const int TargetLevelTextMargin_px = 2;
        private const float InnerMarginFraction = 0.03f;
        private const float TopLabel1VerticalFraction = 0.045f;
        private const float TopLabel2VerticalFraction = 0.12f;
        private int _topLabel1VerticalOffset_CB;
        private int _topLabel2VerticalOffset_CB;
        private const int MethodLabelHorizontalPosition = 1118;
        private const float AverageLabelVerticalFraction = 0.2f;
        private const int NumberOfLabels = 4;
        private int _averageLabelVerticalOffset_CB;
        CoordinateCross _coordinateCross;
        private bool _isOnTopMode;
        Overlays _overlays;
        LabelShapes _labelShapes;
        /// <summary>
        /// Main curves keyed by graph curve type, filled once in the constructor with Average,
        /// Delta, OnTarget and Recd. Dictionary.Add throws on a repeated key, so each type can be
        /// registered only once. Dispose disposes the values but leaves the entries in place.
        /// </summary>
        readonly Dictionary<Types.GraphCurveType, Curve> _curves = new Dictionary<Types.GraphCurveType, Curve>();
        #endregion Graph Settings

        Types.FeedbackDetectionBehavior _feedbackDetectionBehavior = Types.FeedbackDetectionBehavior.Automatic;

        #region Colors
        readonly Color averageLabelColor = Color.FromArgb(64, 64, 64);
        readonly Color noReugLabelColor = Color.Crimson;
        readonly Color noHtlLabelColor = Color.Red;
        readonly Color feedbackColor = Color.Black;
        #endregion Colors

        #region Pens
        readonly Pen zeroPen = new Pen(Color.Black, 1);
        readonly Pen gridPen = new Pen(Color.Silver, 1);
        /// <summary>
        /// Starts as a solid pen like gridPen; the constructor switches its DashStyle to Dot, so it
        /// is the dotted variant only once construction has run.
        /// </summary>
        readonly Pen dashedGridPen = new Pen(Color.Silver, 1);
        #endregion

        #region Delta View
        /// <summary>
        /// The constructor passes this placeholder text to the base graph's TopRightText and
        /// sideColor to its TitleColor, so they show until other code replaces them.
        /// </summary>
        string sideLabel = "Uninitialized!";
        Color sideColor = System.Drawing.Color.Red;
        float diffStartFrequency = 125;
        float diffStartLevel;
        #endregion

        Graph.ReferenceSpectrumPercentile SignalReferenceSpectrumPercentile;
        Graph.ReferenceSpectrumAverage SignalReferenceSpectrumLTASS;
        Graph.PredictedTarget PredictedTargetCurve;
        Graph.TargetAidedThreshold TargetAidedThresholdCurve;


        int previousBaseGraphHeight;

        /// <summary>
        /// Child drawing surface, docked to fill this control. Dispose sets it to null, and a null
        /// value there also makes any repeated Dispose call skip the teardown.
        /// </summary>
        FrequencyWeightedBaseGraph _baseGraph;
        readonly Graph.Layers _layers;
        int _suspendRedraw;

        /// <summary>
        /// Kept in fields so that Dispose removes the same delegate instances that the constructor
        /// added.
        /// </summary>
        private EventHandler onMouseLeave;
        private MouseEventHandler onMouseMove;

        IAsyncResult async;
        public event EventHandler<BriteMex.Plugin.EventArgs<Types.FeedbackActionRequest>> FeedBackActionRequest;
        /// <summary>
        /// Declared with new, so it hides Control.DoubleClick: code holding this object as a plain
        /// Control subscribes to the base event, not this one.
        /// </summary>
        public new event EventHandler DoubleClick;

        // Feedback
        FeedbackWarningShape _feedbackShape;
        /// <summary>
        /// Fully qualified because both System.Threading and System.Timers are imported and each
        /// defines a Timer type, so a bare Timer would be ambiguous.
        /// </summary>
        System.Timers.Timer feedback_twoSecondTimer;
        System.Timers.Timer feedback_halfSecondTimer;
        readonly List<FeedbackInfo> _feedbackInfo = new List<FeedbackInfo>();
        List<FeedbackInfo> _localFeedbackInfo = new List<FeedbackInfo>();
        bool _retainFeedbackInfo;
        bool _feedbackAsked;
        readonly GuiColors _guiColors;

        FittingDetailsSettings fittingDetails;
        IAudiogramCurveSet audiogramData;

        readonly SeverityBands _severityBands;

        TestType _testType;
        Types.FrequencyWeighting _frequencyWeighting;
        bool _toggled;
        bool mouseDown;

        System.Drawing.Drawing2D.DashStyle defaultPenDashStyle;
        /// <summary>
        /// Never assigned before the constructor uses it, so every curve and overlay built there
        /// receives its default value of 0. Because an int is passed by value, a later change to
        /// this field does not reach those objects.
        /// </summary>
        int broadbandCorrection_cB;
        bool deltaView;
        BriteMex.Plugin.Rem.DataTypes.Ear _ear;
        bool _miniature;
        ICommonView viewSettings;
        Types.FittingMode _fittingMode;
        #region Display Area

        ReadOnly _readOnlyConfiguration;
        #endregion Display Area

        /// <summary>
        /// Initializes a new instance of the Graph
        /// </summary>
        public Graph(
            Types.TestModality testModality,
            TestType testType,
            Ear ear,
            RemView remViewSettings,
            RemMeasurement remMeasurementSettings,
            ICommonView viewSettings,
            ReadOnly readOnlyConfiguration,
            IAudiogramCurveSet audiogramData,
            SeverityBands severityBands,
            FittingDetailsSettings fittingDetails,
            bool addCouplerResponseFromMs = false,
            string debugString = "No debug string")
            : base()
        {
            this.DebugString = debugString;
            this._readOnlyConfiguration = readOnlyConfiguration;
            // Reading GuiColors here makes a null readOnlyConfiguration throw before any child
            // object is built.
            this._guiColors = readOnlyConfiguration.GuiColors;
            this.audiogramData = audiogramData;
            this.fittingDetails = fittingDetails;
            this.viewSettings = viewSettings;
            this._severityBands = severityBands;
            this._ear = ear;
            this._testType = testType;
            this._testModality = testModality;

            this.Name = "Graph";

            // Created at this control's size at construction time; the Dock = Fill set below later
            // stretches it to the client area.
            _baseGraph = new FrequencyWeightedBaseGraph(this, 0, 0, Size.Width, Size.Height);

            // The layer set is built on the base graph and disposed in Dispose before the base
            // graph itself.
            _layers = new Graph.Layers(_baseGraph);
            
            dashedGridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            // Layout stays suspended while the base graph is configured. ResumeLayout(false) near
            // the end resumes it without forcing an immediate layout pass.
            this.SuspendLayout();

            var baseFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _baseGraph.Parent = this;
            _baseGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            _baseGraph.Font = baseFont;


            _baseGraph.ExplicitPaint = true;
            _baseGraph.WaitForVerticalBlank = false;
            // Padding takes left, top, right and bottom, so this gives 30 px on each side from
            // OuterMargin_px, 20 px at the top and 30 px at the bottom.
            _baseGraph.Margin = new System.Windows.Forms.Padding(Graph.OuterMargin_px, 20, Graph.OuterMargin_px, 30);
            _baseGraph.Name = "baseGraph";

            _baseGraph.Selected = false;
            _baseGraph.TabStop = false;
            _baseGraph.TickmarkTextMargin = Graph.TickMarkTextMargin_px;
            _baseGraph.Title = "";
            _baseGraph.TitleFont = new Font("Arial", 14);
            _baseGraph.TopRightText = sideLabel;
            _baseGraph.TopRightTextColor = SystemColors.ControlText;
            _baseGraph.TopRightTextFont = baseFont;
            _baseGraph.TitleColor = sideColor;

            _baseGraph.XAxis.Color = SystemColors.ControlText;
            _baseGraph.XAxis.Font = baseFont;
            _baseGraph.XAxis.Inverse = false;
            _baseGraph.XAxis.Logarithmic = true;
            // These two limits are replaced a few lines below by the widened range.
            _baseGraph.XAxis.Maximum = Graph.Max_Hz;
            _baseGraph.XAxis.Minimum = Graph.Min_Hz;
            _baseGraph.XAxis.Unit = "Hz";


            _baseGraph.YAxis.Color = SystemColors.ControlText;
            _baseGraph.YAxis.Font = baseFont;
            _baseGraph.YAxis.Inverse = true;
            _baseGraph.Zoomable = true;

            // Extend the X axis range by a small logarithmic margin on both sides
            double ratio = (double)Graph.Max_Hz / (double)Graph.Min_Hz;
            // On a log axis, dividing and multiplying by ratio^0.03 adds 3% of the axis span in
            // log units at each end. For example, if Max_Hz / Min_Hz were 64, g_ratio = 64^0.03 ≈
            // 1.133, so a minimum of 1000 would become about 883 and a maximum of 64000 about
            // 72500.
            double g_ratio = Math.Pow(ratio, Graph.InnerMarginFraction);
            _baseGraph.XAxis.Minimum = (float)((double)Graph.Min_Hz / g_ratio);
            _baseGraph.XAxis.Maximum = (float)((double)Graph.Max_Hz * g_ratio);

            // Stored so Dispose can unsubscribe exactly these instances. The other four base-graph
            // handlers are created anew on removal and rely on delegate equality instead.
            onMouseLeave = new System.EventHandler(this.baseGraph_MouseLeave);
            onMouseMove = new System.Windows.Forms.MouseEventHandler(this.baseGraph_MouseMove);

            // VisibleChanged is hooked on this control itself; the six remaining handlers go on
            // the child base graph. Dispose removes all seven.
            base.VisibleChanged += VisibleChanged;
            _baseGraph.MouseLeave += onMouseLeave;
            _baseGraph.MouseMove += onMouseMove;
            _baseGraph.MouseDown += new MouseEventHandler(this.baseGraph_MouseDown);
            _baseGraph.MouseUp += new MouseEventHandler(this.baseGraph_MouseUp);
            _baseGraph.DoubleClick += new EventHandler(baseGraph_DoubleClick);
            _baseGraph.Resize += new System.EventHandler(this.baseGraph_Resize);





            // Each curve gets the control's debug string plus a dot and its own name. With the
            // default argument, the Average curve gets "No debug string.Average".
            string baseDebugString = this.DebugString + ".";

            string averageCurveDebugString = baseDebugString + "Average";
            string DeltaDebugString = baseDebugString + "Delta";
            string OnTargetDebugString = baseDebugString + "OnTarget";
            string RecdDebugString = baseDebugString + "Recd";

            // Each main curve receives this graph as owner, the shared view settings and
            // broadbandCorrection_cB, which is still 0 here.
            _curves.Add(Types.GraphCurveType.Average, new Average(this, CurveShapeType.AverageCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB, averageCurveDebugString));
            _curves.Add(Types.GraphCurveType.Delta, new Delta(this, CurveShapeType.AverageCurve, remViewSettings, viewSettings, broadbandCorrection_cB, DeltaDebugString));
            _curves.Add(Types.GraphCurveType.OnTarget, new OnTarget(this, CurveShapeType.AverageCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB, OnTargetDebugString));
            _curves.Add(Types.GraphCurveType.Recd, new Recd(this, CurveShapeType.AverageCurve, remViewSettings, viewSettings, broadbandCorrection_cB, RecdDebugString));

            var languageSpecific = readOnlyConfiguration.LanguageSpecific;
            // Overlays that draw regions or annotations rather than measured curves all share the
            // NonCurve shape type, this graph's GUI colors and viewSettings. Several colors are
            // read from _guiColors by Element key.
            UnusableAreaOverlay unusableAreaOverlay = new UnusableAreaOverlay(this, CurveShapeType.NonCurve, audiogramData, ear, this._guiColors, viewSettings);
            ReferencedAudiogramOverlay referencedAudiogramOverlay = new ReferencedAudiogramOverlay(this, CurveShapeType.NonCurve, audiogramData, ear, this._guiColors, viewSettings);
            SeverityOverlay severityOverlay = new SeverityOverlay(this, CurveShapeType.NonCurve, severityBands, this._guiColors[Element.SeverityHeadline].TheColor, this.Font.FontFamily, this._guiColors, viewSettings);
            SpeechBananaOverlay speechBananaOverlay = new SpeechBananaOverlay(this, CurveShapeType.NonCurve, languageSpecific.SpeechBanana, this._guiColors[Element.SpeechBananaRegion].TheColor, this._guiColors[Element.SpeechBananaBorder].TheColor, this._guiColors, viewSettings);
            SpeechLettersOverlay speechLettersOverlay = new SpeechLettersOverlay(this, CurveShapeType.NonCurve, languageSpecific.SpeechLetters, this._guiColors[Element.SpeechLetter].TheColor, this.Font.FontFamily, this._guiColors, viewSettings);
            PicturesOverlay picturesOverlay = new PicturesOverlay(this, CurveShapeType.NonCurve, languageSpecific.Pictures, this._guiColors, viewSettings);
            TinnitusOverlay tinnitusOverlay = new TinnitusOverlay(this, CurveShapeType.NonCurve, audiogramData, ear, this._guiColors, viewSettings);

            // Maps each overlay kind to its IOverlay object. Dispose disposes every entry here and
            // then clears the dictionary.
            _overlays.Overlay = new Dictionary<Types.Overlays, IOverlay>
            {
                { Types.Overlays.UnusableArea, unusableAreaOverlay },
                { Types.Overlays.AudiogramReference, referencedAudiogramOverlay },
                { Types.Overlays.Severity, severityOverlay },
                { Types.Overlays.SpeechBanana, speechBananaOverlay },
                { Types.Overlays.SpeechLetters, speechLettersOverlay },
                { Types.Overlays.Pictures, picturesOverlay },
                { Types.Overlays.UsedREUG, new UsedReug(this, CurveShapeType.UsedReug, testType, remViewSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.MeasuredREURREUG, new MeasuredReurReug(this, CurveShapeType.MeasuredReur, remViewSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.MeasuredREORREOG, new MeasuredReorReog(this, CurveShapeType.MeasuredReorReog, remViewSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.MeasuredCouplerResponse, new MeasuredCouplerResponse(this, CurveShapeType.MeasuredCouplerResponse, remViewSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.CustomAverageRecd, new CustomAverageRecd(this, CurveShapeType.CustomAverageRecd, remViewSettings, remMeasurementSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.FittingRulePredictedRecd, new FittingRulePredictedRecd(this, CurveShapeType.FitingRulePredictedRecd, remViewSettings, remMeasurementSettings, this._guiColors, viewSettings, broadbandCorrection_cB) },
                { Types.Overlays.Tinnitus, tinnitusOverlay }
            };

            // The CouplerResponseFromMs key exists only when this flag is true. With the flag
            // false, a lookup through the indexer on that key throws KeyNotFoundException, so such
            // lookups must tolerate its absence.
            if(addCouplerResponseFromMs)
            {
                this._overlays.Overlay.Add(Types.Overlays.CouplerResponseFromMs, new CouplerResponseFromMs(this, CurveShapeType.MeasuredCouplerResponse, remViewSettings, this._guiColors, viewSettings, broadbandCorrection_cB));
            }

            // A separate dictionary for overlays that are full Curve objects (percentile, target,
            // target symbol, peak, reference and compression ratio), each with its own
            // CurveShapeType.
            _overlays.Curve = new Dictionary<Types.Overlays, Curve>
            {
                {
                    Types.Overlays.Percentile,
                    new Percentile(this, CurveShapeType.Percentile, testType, remViewSettings, viewSettings, broadbandCorrection_cB)
                },
                {Types.Overlays.Target, new Target(this, CurveShapeType.TargetCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB)},
                { Types.Overlays.TargetSymbol, new TargetSymbol(this, CurveShapeType.TargetCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB)},
                { Types.Overlays.Peak, new Peak(this, CurveShapeType.PeakCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB) },
                {
                    Types.Overlays.Reference,
                    new Reference(this, CurveShapeType.ReferenceCurve, testType, remViewSettings, viewSettings, broadbandCorrection_cB)
                },{
                    Types.Overlays.CompressionRatio,
                    new CompressionRatio(this, CurveShapeType.CompressionRatio, testType, remViewSettings, viewSettings, broadbandCorrection_cB)
                }
            };

            // Each label is an UnzoomedTextShape tagged NonCurve, so the shape tag marks none of
            // them as a curve.
            _labelShapes.Coordinates = new UnzoomedTextShape();
            _labelShapes.Coordinates.Tag = new ShapeTag(CurveShapeType.NonCurve);

            _labelShapes.OpenREM = new UnzoomedTextShape();
            _labelShapes.OpenREM.Tag = new ShapeTag(CurveShapeType.NonCurve);

            _labelShapes.StoredEQ = new UnzoomedTextShape();
            _labelShapes.StoredEQ.Tag = new ShapeTag(CurveShapeType.NonCurve);

            _labelShapes.NoREUG = new UnzoomedTextShape();
            _labelShapes.NoREUG.Tag = new ShapeTag(CurveShapeType.NonCurve);

            _labelShapes.NoRECD = new UnzoomedTextShape();
            _labelShapes.MonoProbeLeft = new UnzoomedTextShape();
            _labelShapes.MonoProbeRight = new UnzoomedTextShape();
            _labelShapes.NoRECD.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _labelShapes.MonoProbeLeft.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _labelShapes.MonoProbeRight.Tag = new ShapeTag(CurveShapeType.NonCurve);


            _labelShapes.NoAudiogram = new UnzoomedTextShape();
            _labelShapes.NoAudiogram.Tag = new ShapeTag(CurveShapeType.NonCurve);


            // The coordinate readout starts empty at Min_Hz and level 0. Unlike the status labels
            // it is Volatile, and it keeps the default horizontal Alignment.
            _labelShapes.Coordinates.Text = "";
            _labelShapes.Coordinates.Point = new Point(Graph.Min_Hz, 0);
            _labelShapes.Coordinates.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.Coordinates.Volatile = true;
            _labelShapes.Coordinates.LineAlignment = StringAlignment.Center;

            _labelShapes.StoredEQ.Text = StringResource.strStoredEQ;
            _labelShapes.StoredEQ.Point = new Point(Graph.Min_Hz, 0);
            _labelShapes.StoredEQ.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.StoredEQ.ForeColor = averageLabelColor;
            _labelShapes.StoredEQ.Volatile = false;
            _labelShapes.StoredEQ.Alignment = StringAlignment.Near;
            _labelShapes.StoredEQ.LineAlignment = StringAlignment.Center;

            _labelShapes.OpenREM.Text = StringResource.strOpenRem;
            _labelShapes.OpenREM.Point = new Point(Graph.Min_Hz, 0);
            _labelShapes.OpenREM.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.OpenREM.ForeColor = averageLabelColor;
            _labelShapes.OpenREM.Volatile = false;
            _labelShapes.OpenREM.Alignment = StringAlignment.Near;
            _labelShapes.OpenREM.LineAlignment = StringAlignment.Center;

            // The warning labels (NoREUG, NoRECD, both MonoProbe labels and NoAudiogram) are
            // centered on Center_Hz. StoredEQ and OpenREM instead start at Min_Hz with near
            // alignment.
            _labelShapes.NoREUG.Text = StringResource.strNoReug;
            _labelShapes.NoREUG.Point = new Point(Graph.Center_Hz, 0);
            _labelShapes.NoREUG.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.NoREUG.ForeColor = noReugLabelColor;
            _labelShapes.NoREUG.Volatile = false;
            _labelShapes.NoREUG.Alignment = StringAlignment.Center;
            _labelShapes.NoREUG.LineAlignment = StringAlignment.Center;

            _labelShapes.NoRECD.Text = StringResource.strNoRecd;
            _labelShapes.NoRECD.Point = new Point(Graph.Center_Hz, 0);
            _labelShapes.NoRECD.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.NoRECD.ForeColor = noReugLabelColor;
            _labelShapes.NoRECD.Volatile = false;
            _labelShapes.NoRECD.Alignment = StringAlignment.Center;
            _labelShapes.NoRECD.LineAlignment = StringAlignment.Center;



            // string.Format with no arguments returns the format string with doubled braces
            // collapsed to single ones; a lone brace in the resource text would throw
            // FormatException here.
            _labelShapes.MonoProbeLeft.Text = string.Format(StringResource.strMonoProbeLeft);
            _labelShapes.MonoProbeLeft.Point = new Point(Graph.Center_Hz, 0);
            _labelShapes.MonoProbeLeft.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.MonoProbeLeft.ForeColor = noReugLabelColor;
            _labelShapes.MonoProbeLeft.Volatile = false;
            _labelShapes.MonoProbeLeft.Alignment = StringAlignment.Center;
            _labelShapes.MonoProbeLeft.LineAlignment = StringAlignment.Center;



            _labelShapes.MonoProbeRight.Text = string.Format(StringResource.strMonoProbeRight);
            _labelShapes.MonoProbeRight.Point = new Point(Graph.Center_Hz, 0);
            _labelShapes.MonoProbeRight.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.MonoProbeRight.ForeColor = noReugLabelColor;
            _labelShapes.MonoProbeRight.Volatile = false;
            _labelShapes.MonoProbeRight.Alignment = StringAlignment.Center;
            _labelShapes.MonoProbeRight.LineAlignment = StringAlignment.Center;


            _labelShapes.NoAudiogram.Text = StringResource.strNoHTL;
            _labelShapes.NoAudiogram.Point = new Point(Graph.Center_Hz, 0);
            _labelShapes.NoAudiogram.Font = System.Windows.Forms.Control.DefaultFont;
            _labelShapes.NoAudiogram.ForeColor = noHtlLabelColor;
            _labelShapes.NoAudiogram.Volatile = false;
            _labelShapes.NoAudiogram.Alignment = StringAlignment.Center;
            _labelShapes.NoAudiogram.LineAlignment = StringAlignment.Center;

            SetHorizontalTickMarks();

            // Each crosshair line is a two-point polyline whose points both start at (0,0). All
            // four lines are Volatile, like the coordinate readout.
            _coordinateCross.horizontalLine = new UnweightedPolyLineShape();
            _coordinateCross.horizontalLine.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _coordinateCross.horizontalLine.Points.AddRange(new PointF[] { new PointF(), new PointF() });
            _coordinateCross.horizontalLine.Volatile = true;

            _coordinateCross.horizontalLineOrigin = new UnweightedPolyLineShape();
            _coordinateCross.horizontalLineOrigin.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _coordinateCross.horizontalLineOrigin.Points.AddRange(new PointF[] { new PointF(), new PointF() });
            _coordinateCross.horizontalLineOrigin.Volatile = true;

            _coordinateCross.verticalLine = new UnweightedPolyLineShape();
            _coordinateCross.verticalLine.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _coordinateCross.verticalLine.Points.AddRange(new PointF[] { new PointF(), new PointF() });
            _coordinateCross.verticalLine.Volatile = true;

            _coordinateCross.verticalLineOrigin = new UnweightedPolyLineShape();
            _coordinateCross.verticalLineOrigin.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _coordinateCross.verticalLineOrigin.Points.AddRange(new PointF[] { new PointF(), new PointF() });
            _coordinateCross.verticalLineOrigin.Volatile = true;

            this.ResumeLayout(false);
            // The control starts hidden.
            Visible = false;

            // The reference-spectrum and target curves are created after the overlays and also
            // receive a broadband correction of 0.
            SignalReferenceSpectrumPercentile = new ReferenceSpectrumPercentile(this, CurveShapeType.ReferencePercentile, viewSettings, remViewSettings, broadbandCorrection_cB);
            SignalReferenceSpectrumLTASS = new ReferenceSpectrumAverage(this, CurveShapeType.ReferenceAverageCurve, viewSettings, remViewSettings, broadbandCorrection_cB);
            // The predicted target is drawn dotted when the fitting rule is TargetAidedThreshold;
            // otherwise it uses the configured curve style. The TargetAidedThreshold curve below
            // always uses the configured style.
            PredictedTargetCurve = new PredictedTarget(this, CurveShapeType.ReferenceTargetCurve,
                fittingDetails.TargetRule.Rule == TargetRule.TargetAidedThreshold ? CurveStyle.Dotted : remViewSettings.CurveStyle, viewSettings, broadbandCorrection_cB);
            TargetAidedThresholdCurve = new TargetAidedThreshold(this, CurveShapeType.TargetAidedThreshold, remViewSettings.CurveStyle, viewSettings, broadbandCorrection_cB);

            // The base graph joins the control tree only after all its curves, overlays and shapes
            // exist.
            Controls.Add(_baseGraph);
        }

        public bool IsOnTopMode
        {
            get => _isOnTopMode;
            set => _isOnTopMode = value;
        }

        /// <summary>
        /// Tears down child objects only while _baseGraph is non-null, then always calls the base
        /// Dispose. Overlays are disposed first, then the main curves, then the layers, then the
        /// event handlers are removed, and the base graph is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_baseGraph != null)
            {
                _labelShapes.Coordinates = null;
                _labelShapes.OpenREM = null;
                _labelShapes.StoredEQ = null;

                // The overlay dictionary is checked for null because it is only assigned in the
                // constructor.
                if (_overlays.Overlay != null)
                {
                    foreach (var item in _overlays.Overlay)
                    {
                        // The indexer lookup returns the same object as item.Value, so entries
                        // whose value is null are skipped rather than dereferenced.
                        if (_overlays.Overlay[item.Key] != null)
                        {
                            item.Value.Dispose();
                        }
                    }
                    // Clearing after the loop matters, because changing a Dictionary while
                    // enumerating it makes the enumerator throw.
                    _overlays.Overlay.Clear();
                }

                if (_curves != null)
                {
                    foreach (var c in _curves.Values)
                    {
                        if (c != null)
                        {
                            c.Dispose();
                        }
                    }
                }

                if(_layers != null)
                {
                    _layers.Dispose();
                }
            

                // Removing a freshly created delegate works because delegates compare equal when
                // their target and method match, so each handler added in the constructor is
                // detached.
                base.VisibleChanged -= this.VisibleChanged;
                _baseGraph.MouseLeave -= onMouseLeave;
                _baseGraph.MouseMove -= onMouseMove;
                _baseGraph.MouseDown -= new MouseEventHandler(this.baseGraph_MouseDown);
                _baseGraph.MouseUp -= new MouseEventHandler(this.baseGraph_MouseUp);
                _baseGraph.DoubleClick -= new EventHandler(this.baseGraph_DoubleClick);
                _baseGraph.Resize -= new System.EventHandler(this.baseGraph_Resize);


                // The base graph is removed from Controls before it is disposed, so this control
                // no longer holds it as a child when it is torn down.
                Controls.Clear();
                _baseGraph.Dispose();
                // Nulling the reference makes a second Dispose call skip straight to the base
                // Dispose.
                _baseGraph = null;
            }

            // Runs on both paths, whether or not the teardown above took place.
            base.Dispose(disposing);
        }
    }
}
