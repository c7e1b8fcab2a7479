/*
 * Holds the state of an audiogram drawing control, which is a MeasureFormControl that can also be
 * printed. The state covers layout constants and relative font sizes, pens built from the shared
 * left, right and inactive colors, point symbols and polyline shapes for audiogram, simulator and
 * zero curves, overlay shapes, live and recorded FFT curves, and selection and mouse flags. The
 * constructor subscribes to VisibleChanged and then builds the designer components while resizing
 * is suppressed. Dispose releases the designer container and every symbol collected in
 * linePointSymbols, and only then calls the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
	public partial class AudiogramGraph : MeasureFormControl, IPrintable
	{
		#region Events

		/// <summary>
		/// Both events use the AudiogramClickEventHandler delegate, so a single handler method with
		/// that signature can be attached to either event.
		/// </summary>
		public event AudiogramClickEventHandler AudiogramClick;
		public event AudiogramClickEventHandler AudiogramPointSelected;
		#endregion

		/// <summary>
		/// Designer container. Dispose releases it only when disposing is true and the container is
		/// not null.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Because it is readonly, only a field initializer or a constructor can set it. The
		/// constructor reads it first, to decide whether to trace its own call.
		/// </summary>
		private readonly bool debugOn;
		/// <summary>
		/// Set to true only while InitializeComponent runs, around the designer setup. If
		/// InitializeComponent throws, the flag stays true, because no try/finally resets it.
		/// </summary>
		private bool suppressResizing;

		// ContextMenu
		private MenuItem mnuDeleteCurve;
		private MenuItem mnuDeletePoint;

		private bool initialized;

		// Defaults
		private const int db10 = 10;
		/// <summary>
		/// The HL and SPL lower levels are kept as separate constants even though both are -100, so
		/// one can change without the other.
		/// </summary>
		private const int levelLowHl = -100;
		private const int levelLowSpl = -100;
		/// <summary>
		/// Six octaves above 125 is 125 × 2^6 = 8000. The upper frequency is held in the
		/// non-constant frequencyHigh field.
		/// </summary>
		private const int frequencyLow = 125;
		private const int numberOfXaxisOctaves = 6;

		// Graph layout
		private const int graphWidthDefault = 500;
		private const int graphOuterMarginDefault = 30;
		private const int lowGraphWidth = 180;
		private const int lowGraphHeight = 220;
		private const int minimumGraphHeight = 140;

		private const float relativeSpeechLetterFontSize = 0.028571429f; // 20/700
		private const float relativeAxisPictureSize = 0.04f; // 24/600 for 20pt * 2/3 * 4/5 = 24/600
		/// <summary>
		/// A mutable PointF whose starting x of 125 matches labelCoordinatesPositionLeft. The two
		/// constants that follow it can therefore be used to reset or offset the position.
		/// </summary>
		private PointF labelCoordinatesPosition = new PointF(125F, 90F);
		private const float labelCoordinatesPositionTopOffset = 75F;
		private const float labelCoordinatesPositionLeft = 125F;
		/// <summary>
		/// These label positions are plain instance fields rather than constants, so each control
		/// can reassign them. The demo period label starts 90 units below the demo label (740 −
		/// 650), at the same horizontal position of 1000.
		/// </summary>
		private int demoLabelHorizontalPosition = 1000;
		private int demoLabelVerticalPosition = 650;
		private int demoPeriodLabelHorizontalPosition = 1000;
		private int demoPeriodLabelVerticalPosition = 740;
		private int dateLabelHorizontalPosition = 0;
		/// <summary>
		/// The average label shares the horizontal position of 1000 with the demo labels. It is
		/// placed by a vertical offset of 150 rather than by an absolute position.
		/// </summary>
		private int averageLabelHorizontalPosition = 1000;
		private int averageLabelVerticalOffset = 150;
		private const float relativeDemoLabelFontSize = 0.071428575f; // 50/700
		private const float relativeDemoPeriodLabelFontSize = 0.023809524f; // 50/2100
		private const float relativeHeadlineFontSize = 0.033333335f; // 20/600
		private const float relativeAverageLabelFontSize = 0.02631579f; // 20/760
		
		/// <summary>
		/// Inner margin shared as the default. The four margin fields that follow are unset floats,
		/// so they start at 0 until assigned.
		/// </summary>
		private const int graphInnerMarginsDefault = 7;
		private float baseGraphXAxisMaximumMargin;
		private float baseGraphXAxisMinimumMargin;
		private float baseGraphYAxisMaximumMargin;
		private float baseGraphYAxisMinimumMargin;
		/// <summary>
		/// Dark gray text color, RGB 64, 64, 64, held per instance.
		/// </summary>
		private Color graphText = Color.FromArgb(64, 64, 64);
		private int minimumGraphWidth;
		/// <summary>
		/// Mouse state flags. Each starts false and is changed only by code that handles the mouse
		/// or the context menu.
		/// </summary>
		private bool isMouseDown;
		private bool contextMenu1Popup;
		private bool mouseMoved;

		// Colors: dBStartLevel, colorLeft, colorRight and colorInactive are declared with their
		// start values in AudiogramGraph.Properties.cs.
		/// <summary>
		/// These pens copy the static colors when the instance is built, so assigning colorLeft,
		/// colorRight or colorInactive later leaves existing pens unchanged.
		/// </summary>
		private Pen penPinCurve = new Pen(colorInactive, 1);
		private Pen penBarCurve = new Pen(colorInactive, 1);

		private Pen penBlue1 = new Pen(colorLeft, 1);
		private Pen penRed1 = new Pen(colorRight, 1);

		private Pen penBlue2 = new Pen(colorLeft, 2);
		private Pen penRed2 = new Pen(colorRight, 2);

		private Pen penBlue05 = new Pen(colorLeft, 0.5f);
		private Pen penRed05 = new Pen(colorRight, 0.5f);

		private Pen penGray05 = new Pen(colorInactive, 0.5f);
		private Pen penGray1 = new Pen(colorInactive, 1);

		private Pen penLightGray05 = new Pen(Color.LightGray, 0.5f);
		private Pen penDotLightGray05 = new Pen(Color.LightGray, 0.5f);
		private Pen penTransparent = new Pen(Color.Transparent, 0);

		private Pen penLeftCurve = new Pen(colorLeft, 1);
		private Pen penLeftCurveSelected = new Pen(colorLeft, 2);
		private Pen penRightCurve = new Pen(colorRight, 1);
		private Pen penRightCurveSelected = new Pen(colorRight, 2);
		private Pen penCurveDisabled = new Pen(colorInactive, 1);

		/// <summary>
		/// Color is a value type, so these border colors also capture the static colors as they
		/// were when this instance was built. The effect matches the existing note on the pens.
		/// </summary>
		private Color graphBorderColorLeft = colorLeft;
		private Color graphBorderColorRight = colorRight;
		private Color graphBorderColorNormal = colorInactive;

		/// <summary>
		/// Sets the length of both recorded curve arrays below to 12. Their slots start as null.
		/// </summary>
		private const int maxNumberOfRecordedCurves = 12;
		/// <summary>
		/// Computed with Math.Sqrt, so it cannot be const. It has no access modifier, so it
		/// defaults to private. 32 / √500 ≈ 32 / 22.36 ≈ 1.431.
		/// </summary>
		float relativeAudiogramSymbolSize = 32 / (float) Math.Sqrt(500);
		private int currentYaxisLabelFrequency = 2;
		private int currentXaxisLabelFrequency = 2;
		/// <summary>
		/// Stored as a float even though it starts at the whole number 13. Divisions that use it
		/// therefore give fractional steps without a cast.
		/// </summary>
		private float numberOfYaxisSteps = 13;

		// LinePointSymbols
		private LinePointSymbol audiogramLinePointSymbolLeftHtl;
		private LinePointSymbol audiogramLinePointSymbolLeftPredictedAidedHtl;
		private LinePointSymbol audiogramLinePointSymbolRightHtl;
		private LinePointSymbol audiogramLinePointSymbolRightPredictedAidedHtl;
		private LinePointSymbol audiogramLinePointSymbolLeftUcl;
		private LinePointSymbol audiogramLinePointSymbolRightUcl;
		private LinePointSymbol audiogramLinePointSymbolLeftPredictedUcl;
		private LinePointSymbol audiogramLinePointSymbolRightPredictedUcl;

		/// <summary>
		/// Each private property passes its backing field through with no checks, so null can be
		/// stored and read back.
		/// </summary>
		private LinePointSymbol AudiogramLinePointSymbolLeftHtl
		{
			get => audiogramLinePointSymbolLeftHtl;
			set => audiogramLinePointSymbolLeftHtl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftPredictedAidedHtl
		{
			get => audiogramLinePointSymbolLeftPredictedAidedHtl;
			set => audiogramLinePointSymbolLeftPredictedAidedHtl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightHtl
		{
			get => audiogramLinePointSymbolRightHtl;
			set => audiogramLinePointSymbolRightHtl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightPredictedAidedHtl
		{
			get => audiogramLinePointSymbolRightPredictedAidedHtl;
			set => audiogramLinePointSymbolRightPredictedAidedHtl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftUcl
		{
			get => audiogramLinePointSymbolLeftUcl;
			set => audiogramLinePointSymbolLeftUcl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightUcl
		{
			get => audiogramLinePointSymbolRightUcl;
			set => audiogramLinePointSymbolRightUcl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftPredictedUcl
		{
			get => audiogramLinePointSymbolLeftPredictedUcl;
			set => audiogramLinePointSymbolLeftPredictedUcl = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightPredictedUcl
		{
			get => audiogramLinePointSymbolRightPredictedUcl;
			set => audiogramLinePointSymbolRightPredictedUcl = value;
		}

		/// <summary>
		/// A second set of the same eight audiogram symbols, kept apart from the set above. The two
		/// sets can therefore hold different symbol objects for each curve.
		/// </summary>
		private LinePointSymbol audiogramLinePointSymbolLeftHtlColor;
		private LinePointSymbol audiogramLinePointSymbolLeftPredictedAidedHtlColor;
		private LinePointSymbol audiogramLinePointSymbolRightHtlColor;
		private LinePointSymbol audiogramLinePointSymbolRightPredictedAidedHtlColor;
		private LinePointSymbol audiogramLinePointSymbolLeftUclColor;
		private LinePointSymbol audiogramLinePointSymbolRightUclColor;
		private LinePointSymbol audiogramLinePointSymbolLeftPredictedUclColor;
		private LinePointSymbol audiogramLinePointSymbolRightPredictedUclColor;

		/// <summary>
		/// Same pass-through pattern as the first group, with no validation on set.
		/// </summary>
		private LinePointSymbol AudiogramLinePointSymbolLeftHtlColor
		{
			get => audiogramLinePointSymbolLeftHtlColor;
			set => audiogramLinePointSymbolLeftHtlColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftPredictedAidedHtlColor
		{
			get => audiogramLinePointSymbolLeftPredictedAidedHtlColor;
			set => audiogramLinePointSymbolLeftPredictedAidedHtlColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightHtlColor
		{
			get => audiogramLinePointSymbolRightHtlColor;
			set => audiogramLinePointSymbolRightHtlColor = value;
		}

		private LinePointSymbol AudiogramLinePointSymbolRightPredictedAidedHtlColor
		{
			get => audiogramLinePointSymbolRightPredictedAidedHtlColor;
			set => audiogramLinePointSymbolRightPredictedAidedHtlColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftUclColor
		{
			get => audiogramLinePointSymbolLeftUclColor;
			set => audiogramLinePointSymbolLeftUclColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightUclColor
		{
			get => audiogramLinePointSymbolRightUclColor;
			set => audiogramLinePointSymbolRightUclColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolLeftPredictedUclColor
		{
			get => audiogramLinePointSymbolLeftPredictedUclColor;
			set => audiogramLinePointSymbolLeftPredictedUclColor = value;
		}
		private LinePointSymbol AudiogramLinePointSymbolRightPredictedUclColor
		{
			get => audiogramLinePointSymbolRightPredictedUclColor;
			set => audiogramLinePointSymbolRightPredictedUclColor = value;
		}

		/// <summary>
		/// The simulator symbols mirror the audiogram symbols one to one, so the two kinds of curve
		/// can be styled separately.
		/// </summary>
		private LinePointSymbol simulatorLinePointSymbolLeftHtl;
		private LinePointSymbol simulatorLinePointSymbolLeftPredictedAidedHtl;
		private LinePointSymbol simulatorLinePointSymbolRightHtl;
		private LinePointSymbol simulatorLinePointSymbolRightPredictedAidedHtl;
		private LinePointSymbol simulatorLinePointSymbolLeftUcl;
		private LinePointSymbol simulatorLinePointSymbolRightUcl;
		private LinePointSymbol simulatorLinePointSymbolLeftPredictedUcl;
		private LinePointSymbol simulatorLinePointSymbolRightPredictedUcl;
		
		/// <summary>
		/// Pass-through accessors. A null assignment is stored as it is.
		/// </summary>
		private LinePointSymbol SimulatorLinePointSymbolLeftHtl
		{
			get => simulatorLinePointSymbolLeftHtl;
			set => simulatorLinePointSymbolLeftHtl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftPredictedAidedHtl
		{
			get => simulatorLinePointSymbolLeftPredictedAidedHtl;
			set => simulatorLinePointSymbolLeftPredictedAidedHtl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightHtl
		{
			get => simulatorLinePointSymbolRightHtl;
			set => simulatorLinePointSymbolRightHtl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightPredictedAidedHtl
		{
			get => simulatorLinePointSymbolRightPredictedAidedHtl;
			set => simulatorLinePointSymbolRightPredictedAidedHtl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftUcl
		{
			get => simulatorLinePointSymbolLeftUcl;
			set => simulatorLinePointSymbolLeftUcl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightUcl
		{
			get => simulatorLinePointSymbolRightUcl;
			set => simulatorLinePointSymbolRightUcl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftPredictedUcl
		{
			get => simulatorLinePointSymbolLeftPredictedUcl;
			set => simulatorLinePointSymbolLeftPredictedUcl = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightPredictedUcl
		{
			get => simulatorLinePointSymbolRightPredictedUcl;
			set => simulatorLinePointSymbolRightPredictedUcl = value;
		}

		/// <summary>
		/// The color variants of the simulator symbols complete the fourth group of eight.
		/// </summary>
		private LinePointSymbol simulatorLinePointSymbolLeftHtlColor;
		private LinePointSymbol simulatorLinePointSymbolLeftPredictedAidedHtlColor;
		private LinePointSymbol simulatorLinePointSymbolRightHtlColor;
		private LinePointSymbol simulatorLinePointSymbolRightPredictedAidedHtlColor;
		private LinePointSymbol simulatorLinePointSymbolLeftUclColor;
		private LinePointSymbol simulatorLinePointSymbolRightUclColor;
		private LinePointSymbol simulatorLinePointSymbolLeftPredictedUclColor;
		private LinePointSymbol simulatorLinePointSymbolRightPredictedUclColor;
		/// <summary>
		/// Pass-through accessors, like the other symbol groups.
		/// </summary>
		private LinePointSymbol SimulatorLinePointSymbolLeftHtlColor
		{
			get => simulatorLinePointSymbolLeftHtlColor;
			set => simulatorLinePointSymbolLeftHtlColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftPredictedAidedHtlColor
		{
			get => simulatorLinePointSymbolLeftPredictedAidedHtlColor;
			set => simulatorLinePointSymbolLeftPredictedAidedHtlColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightHtlColor
		{
			get => simulatorLinePointSymbolRightHtlColor;
			set => simulatorLinePointSymbolRightHtlColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightPredictedAidedHtlColor
		{
			get => simulatorLinePointSymbolRightPredictedAidedHtlColor;
			set => simulatorLinePointSymbolRightPredictedAidedHtlColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftUclColor
		{
			get => simulatorLinePointSymbolLeftUclColor;
			set => simulatorLinePointSymbolLeftUclColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightUclColor
		{
			get => simulatorLinePointSymbolRightUclColor;
			set => simulatorLinePointSymbolRightUclColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolLeftPredictedUclColor
		{
			get => simulatorLinePointSymbolLeftPredictedUclColor;
			set => simulatorLinePointSymbolLeftPredictedUclColor = value;
		}
		private LinePointSymbol SimulatorLinePointSymbolRightPredictedUclColor
		{
			get => simulatorLinePointSymbolRightPredictedUclColor;
			set => simulatorLinePointSymbolRightPredictedUclColor = value;
		}

		/// <summary>
		/// Both widths start at 2, so a selected border looks the same as an unselected one until
		/// either field is changed.
		/// </summary>
		private int borderWidthUnSelected = 2;
		private int borderWidthSelected = 2;
		/// <summary>
		/// Starts at 125, the same value as frequencyLow.
		/// </summary>
		private int selectedFrequencyTick = 125;
		/// <summary>
		/// A field initializer can read dBStartLevel only because it is a constant or static
		/// member. C# does not let instance field initializers read other instance fields.
		/// </summary>
		private int selectedLevelTick = dBStartLevel;

		private BaseGraph.BaseGraph baseGraph1;
		private PictureBox[] axisPictureBoxes;
		private TickMark verticalCrossLine;
		private TickMark horizontalCrossLine;
		/// <summary>
		/// These flags record whether the matching cross line has been set. Code can then check the
		/// flag instead of testing the TickMark for null.
		/// </summary>
		private bool verticalCrossLineSet;
		private bool horizontalCrossLineSet;

		private Timer repaintTimer;

		/// <summary>
		/// The overlay lists and shapes are created at construction, so they start empty rather
		/// than null.
		/// </summary>
		private List<TextShape> speechLetters = new List<TextShape>();
		private List<TextShape> severityOverlayHeadlines = new List<TextShape>();
		private List<PolyLineShape> overlayPictures = new List<PolyLineShape>();
		private FillPolygonShape unheardAreaOverlayHtl = new FillPolygonShape();
		private FillPolygonShape unheardAreaOverlayUcl = new FillPolygonShape();
		private FillPolygonShape speechBananaOverlayShape = new FillPolygonShape();
		private FillRectangleShape barCurveFillShape = new FillRectangleShape();
		private PolyLineShape speechBananaOverlayFrameShape = new PolyLineShape();
		private List<FillPolygonShape> severityOverlayShapes = new List<FillPolygonShape>();

		private bool snapCursorToGrid = true;
		private bool audiogramEditable = true;
		private bool showPopup;

		/// <summary>
		/// The background and demo label colors all start as red. The average label starts as gray.
		/// </summary>
		private Color graphBackgroundColor = Color.Red;
		private Color demoLabelColor = Color.Red;
		private Color demoPeriodLabelColor = Color.Red;
		private Color averageLabelColor = Color.Gray;
		private bool showDemoLabel = true;
		private bool showCross = true;
		private string dateLabelText = "";

		/// <summary>
		/// The audiogram curve set has HTL, predicted UCL and UCL shapes for each ear. The
		/// simulator set below also adds predicted aided HTL shapes.
		/// </summary>
		DualPolyLineShape audiogramCurveHtlLeft = new DualPolyLineShape();
		DualPolyLineShape audiogramCurveHtlRight = new DualPolyLineShape();
		DualPolyLineShape audiogramCurvePredictedUclLeft = new DualPolyLineShape();
		DualPolyLineShape audiogramCurvePredictedUclRight = new DualPolyLineShape();
		DualPolyLineShape audiogramCurveUclLeft = new DualPolyLineShape();
		DualPolyLineShape audiogramCurveUclRight = new DualPolyLineShape();

		DualPolyLineShape simulatorCurveHtlLeft = new DualPolyLineShape();
		DualPolyLineShape simulatorCurveHtlRight = new DualPolyLineShape();
		DualPolyLineShape simulatorCurvePredictedAidedHtlLeft = new DualPolyLineShape();
		DualPolyLineShape simulatorCurvePredictedAidedHtlRight = new DualPolyLineShape();
		DualPolyLineShape simulatorCurvePredictedUclLeft = new DualPolyLineShape();
		DualPolyLineShape simulatorCurvePredictedUclRight = new DualPolyLineShape();
		DualPolyLineShape simulatorCurveUclLeft = new DualPolyLineShape();
		DualPolyLineShape simulatorCurveUclRight = new DualPolyLineShape();

		/// <summary>
		/// The normal HTL reference curve is a single PolyLineShape. The zero curves are
		/// DualPolyLineShape, like the measured curves.
		/// </summary>
		PolyLineShape normalAudiogramCurveHtl = new PolyLineShape();
		DualPolyLineShape zeroAudiogramCurveHtl = new DualPolyLineShape();
		DualPolyLineShape zeroAudiogramCurveUcl = new DualPolyLineShape();

		private LinePointSymbol zeroAudiogramLinePointSymbolLeftHtlColor;
		private LinePointSymbol zeroAudiogramLinePointSymbolRightHtlColor;
		private LinePointSymbol zeroAudiogramLinePointSymbolLeftUclColor;
		private LinePointSymbol zeroAudiogramLinePointSymbolRightUclColor;

		private PolyLineShape liveAverageStairCurve = new PolyLineShape();
		private PolyLineShape livePeakStairCurve = new PolyLineShape();
		private PolyLineShape liveFallingPeakStairCurve = new PolyLineShape();
		/// <summary>
		/// Both arrays have 12 slots, and every slot is null until a curve is stored in it.
		/// </summary>
		private PolyLineShape[] recordedPeakCurves = new PolyLineShape[maxNumberOfRecordedCurves];
		private PolyLineShape[] recordedAverageCurves = new PolyLineShape[maxNumberOfRecordedCurves];

		/// <summary>
		/// These text shapes are not created here, so each one stays null until it is assigned.
		/// </summary>
		private UnzoomedTextShape labelCoordinates;

		private UnzoomedTextShape demoLabel, demoPeriodLabel, averageLabel, dateLabel;
		private MeasurementSubType measurementType;

		/// <summary>
		/// The three enable flags for live, overlay and recorded curves start false.
		/// </summary>
		private bool liveCurvesEnabled, overlaysEnabled, recordedCurvesEnabled;
		private EarStates enabledEar;
		private GraphType graphType;
		private bool drawPredictedUclCurves;
		private bool normalAudiogramOverlay, speechBananaOverlay, speechLettersOverlay, unheardAreaOverlay;
		private bool selectedPointDeletable;

		/// <summary>
		/// Each control builds its own converter, using the ANSI389 conversion type.
		/// </summary>
		private FftHlSplConversion hlSplconverter = new FftHlSplConversion(HlSplConversionType.ANSI389);
		private bool selected;
		private EarStates selectedEar;
		private AudiogramCurveType selectedCurveType;

		private FftPresentationMode liveCurveType;
		private FftResolution liveCurveResolution;

		private PinPointShape liveAveragePinCurve;
		/// <summary>
		/// Starts at 0. When used as an index into the recorded arrays, it must stay below 12.
		/// </summary>
		private int recordedCurveSelected = 0;
		private bool showRecordedPeakCurves;
		private bool showRecordedAverageCurves;
		private bool hideRecordedCurves;
		private bool fillBarCurves;
		private int remainingTrialPeriod;
		private bool highlight1KTickmark;
		private bool graphAreaVisible;
		private bool showAverageLabel;

        /// <summary>
        /// Non-generic Hashtables store keys and values as object, so reading from them needs a
        /// cast, and looking up a missing key returns null.
        /// </summary>
        private System.Collections.Hashtable xHysteresisLowTable = new System.Collections.Hashtable();
        private System.Collections.Hashtable xHysteresisHighTable = new System.Collections.Hashtable();

		#region Properties

		private int frequencyHigh;
		internal ContextMenu contextMenu1;

		#endregion

		#region UI ready functions

		/// <summary>
		/// Dispose releases every symbol in this list. Adding a symbol here hands its disposal to
		/// the control.
		/// </summary>
		private List<LinePointSymbol> linePointSymbols = new List<LinePointSymbol>();

		#endregion

		#region Constructor

		/// <summary>
		/// Builds the control. Tracing happens only when debugOn is true.
		/// </summary>
		public AudiogramGraph()
		{
			if (debugOn)
			{
				OdsTrace.Instance.WriteInfo("[AudiogramGraph] AudiogramGraph() Constructor called");
			}

			// The handler is attached before InitializeComponent, so a visibility change raised
			// during designer setup already reaches AudiogramGraph_VisibleChanged.
			this.VisibleChanged += new EventHandler(AudiogramGraph_VisibleChanged);

			// The flag brackets InitializeComponent, so resizing stays suppressed while the
			// designer sets sizes and properties.
			suppressResizing = true;
			InitializeComponent();
			suppressResizing = false;
		}

		#endregion

		#region IDisposable implementation

		/// <summary>
		/// Follows the standard Dispose(bool) pattern. Managed components are released only when
		/// disposing is true, and the base class is disposed last.
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			if( disposing ) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			// This loop runs whether disposing is true or false, so the symbols in
			// linePointSymbols are released on both paths.
			foreach (LinePointSymbol linePointSymbol in linePointSymbols)
			{
				linePointSymbol.Dispose();
			}
            
			// Called after the symbols are released, so base cleanup runs once this control's own
			// resources are gone.
			base.Dispose(disposing);
		}

		#endregion
    }
}
