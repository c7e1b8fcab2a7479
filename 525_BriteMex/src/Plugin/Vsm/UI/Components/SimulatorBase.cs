/*
 * Abstract WinForms user control that hosts a VsmView graph area together with a toolbar, a
 * context menu tree and a control panel created on first use, and turns user actions on them into
 * public events for the hosting plugin to handle. The constructor builds the designer controls,
 * creates the VsmView and its IGraphView, wires menu items and graph events to private relay
 * handlers, assigns menu merge orders and loads the toolbar icons. Most ITestModalityUI members
 * forward directly to iGraphView or vsmView. View state (graph type, view mode, dual graph layout,
 * measurement ear) is kept in fields and mirrored into menu check marks and toolbar buttons.
 * Subclasses supply the control panel and decide which view mode buttons are enabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using BriteMex.Diagnostics;
using BriteMex.GuiTools;

using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Utility;


namespace BriteMex.Plugin.Vsm.UI.Components
{
	// Inside the namespace: BriteMex.Plugin.Action (101) would otherwise win over a file-level alias.
	using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;

	/// <summary>
	/// Base user control for the simulators.
	/// It contains a VsmView with the audiogram graphs, a toolbar, a control panel and a menu.
	/// </summary>
	public abstract class SimulatorBase : UserControlWithMouseWheelHandling, ITestModalityUI, IPrintable
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Every trace call guarded by this flag is skipped while it stays false. Nothing in the
		/// class assigns it after this initializer, so verbose tracing is switched on only by
		/// changing this value.
		/// </summary>
		private bool debugOn = false; // Output debug (verbose) trace via PluginTrace to VSM plugin trace file

		/// <summary>
		/// Each overlay selection event carries the requested on/off state in
		/// EventArgs&lt;bool&gt;. It is raised both when the graph area reports a change and when
		/// the matching View|Overlays menu item is clicked; in the menu case the value is the
		/// inverse of that item's current Checked flag.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> PicturesSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of Speech Banana has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> SpeechBananaSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of Speech Letters has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> SpeechLettersSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of the severity overlay has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> SeveritySelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of the normal audiogram overlay has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> NormalAudiogramSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of the unusable area overlay has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> UnusableAreaSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of Personal Speech Banana has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> PersonalSpeechBananaSelection_Changed;
		/// <summary>
		/// Fired when the viewing selection of Visible Speech has changed.
		/// </summary>
		public event System.EventHandler<EventArgs<bool>> VisibleSpeechSelection_Changed;

		/// <summary>
		/// Fired when the Default Overlay Settings menu item in the View|Overlays menu was clicked.
		/// This default configuration is a public class property in IGraphView.
		/// </summary>
		public event System.EventHandler DefaultOverlaySettings_Click;

		/// <summary>
		/// Fired when any overlay selection has changed.
		/// </summary>
		public event System.EventHandler OverlaySelectionChanged;

		/// <summary>
		/// Certain mouse operations on the audiogram curves triggers this event.  
		/// Examples of the different operations:
		/// - This event is triggered when a new point is added to the curve with a left click using.
		/// - The event is triggered when user has selected the Gennie|Delete Selected Point menu item.
		/// - The event is triggered when a right click on the curve occurs on a point on the curve.
		/// - The event is triggered when a point is dragged on the curve.
		/// </summary>
		public event AudiogramClickEventHandler AudiogramClick;

		/// <summary>
		/// Fired when audiogram graph 1 is painted.
		/// </summary>
		public event AudiogramGraphPaintEventHandler Audiogram1PaintEvent;

		/// <summary>
		/// Fired when audiogram graph 2 is painted.
		/// </summary>
		public event AudiogramGraphPaintEventHandler Audiogram2PaintEvent;

		/// <summary>
		/// Root of the menu tree handed out by the Menu property. Its five top-level items use
		/// MenuMerge.MergeItems and the merge orders set in the constructor, so a host that merges
		/// this menu into its own places them by MergeOrder.
		/// </summary>
		internal ContextMenu simulatorContextMenu;
		private MenuItem simulatorMnuEdit;
		internal MenuItem simulatorMnuView;
		private MenuItem simulatorMnuTools;
		private MenuItem simulatorMnuMeasurement;
		/// <summary>
		/// Internal access lets other classes in this assembly show, hide or wire these Edit items.
		/// Of the Edit menu, only Reload Audiogram gets a Click handler in this class.
		/// </summary>
		internal MenuItem simulatorMnuEditDeleteSelectedCurve;
		internal MenuItem simulatorMnuEditDeleteSelectedPoint;
		internal MenuItem simulatorMnuEditDeleteAllCurves;
		private MenuItem simulatorMnuEditSeparator1;
		internal MenuItem simulatorMnuEditHearingThresholdLevel;
		internal MenuItem simulatorMnuEditUncomfortableLevel;
		private MenuItem simulatorMnuEditSeparator2;
		internal MenuItem simulatorMnuEditRecordedDate;
		internal MenuItem simulatorMnuEditReloadAudiogram;
		private MenuItem simulatorMnuEditSeparator3;
		private MenuItem simulatorMnuHelp;
		internal MenuItem simulatorMnuViewOverlaysPictures;
		internal MenuItem simulatorMnuViewOverlaysSpeechBanana;
		internal MenuItem simulatorMnuViewOverlaysSpeechLetters;
		internal MenuItem simulatorMnuViewOverlaysSeverity;     
		internal MenuItem simulatorMnuViewOverlaysNormalAudiogram;
		internal MenuItem simulatorMnuViewOverlaysUnusableArea;
		internal MenuItem simulatorMnuViewOverlaysPersonalSpeechBanana;
		internal MenuItem simulatorMnuViewOverlaysVisibleSpeech;
		internal MenuItem simulatorMnuViewOverlaysDefault;
		/// <summary>
		/// Public measurement and calibration items can be enabled, checked or hidden from outside
		/// the assembly. Clicks on them reach subscribers only through the Mnu*_Click events raised
		/// by the private handlers.
		/// </summary>
		public MenuItem simulatorMnuMeasurementStart;
		internal MenuItem simulatorMnuMeasurementStop;
		public MenuItem simulatorMnuMeasurementRecord;
		public MenuItem simulatorMnuMeasurementRepeat;
		public MenuItem simulatorMnuMeasurementSimulate;
		public MenuItem simulatorMnuMeasurementResetPeakHold;
		private MenuItem simulatorMnuViewOverlaysSeparator1;
		private MenuItem simulatorMnuMeasurementSeparator1;
		private MenuItem simulatorMnuMeasurementSeparator2;
		public MenuItem simulatorMnuMeasurementFile;
		public MenuItem simulatorMnuMeasurementCdPlayer;
		public MenuItem simulatorMnuMeasurementLive;
		public MenuItem simulatorMnuMeasurementRecording;
		internal MenuItem simulatorMnuViewShowText;
		public MenuItem simulatorMnuMeasurementTalkOver;
		internal MenuItem simulatorMnuToolsStop;
		internal MenuItem simulatorMnuToolsManageDevices;
		public MenuItem simulatorMnuToolsCalibration;
		public MenuItem simulatorMnuToolsCalibrationTube;
		public MenuItem simulatorMnuToolsCalibrationSpeakerSystem;
		public MenuItem simulatorMnuToolsCalibrationHeadphones;
		public MenuItem simulatorMnuToolsCalibrationReferenceMicrophone;
		internal MenuItem simulatorMnuHelpAboutDevice;
		internal MenuItem simulatorMnuViewHL;
		internal MenuItem simulatorMnuViewSPL;
		internal MenuItem simulatorMnuViewLeft;
		internal MenuItem simulatorMnuViewRight;
		internal MenuItem simulatorMnuViewLeftRight;
		internal MenuItem simulatorMnuViewLegends;
		internal MenuItem simulatorMnuViewOnTopWindow;
		internal MenuItem simulatorMnuViewOverlays;
		private MenuItem simulatorMnuViewSeparator1;
		private MenuItem simulatorMnuViewSeparator2;
		private MenuItem simulatorMnuViewSeparator3;
		private MenuItem simulatorMnuEditSeparator0;
		internal MenuItem simulatorMnuViewSeparator0;
		private MenuItem simulatorMnuMeasurementSeparator0;
		private Label speechLettersLabel;
		private ToolStripButton hlSplToolBarButton;
		private ToolStripSeparator toolStripSeparator1;
		internal ToolStripButton viewLeftToolBarButton;
		internal ToolStripButton viewBothToolBarButton;
		internal ToolStripButton viewRightToolBarButton;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton reloadAudiogramToolBarButton;
		private ToolStripButton textToReadToolBarButton;
		/// <summary>
		/// ToolStripEx with ClickThrough enabled, returned by the ToolBar property. Its button
		/// images come from imgToolbar, which LoadToolbarIcons attaches at runtime rather than the
		/// designer code.
		/// </summary>
		internal ToolStripEx toolBar1;
		/// <summary>
		/// Built in LoadToolbarIcons. Every ImageIndex assigned in UpdateToolbarButtonImages is a
		/// position in this list, so the load order there and the indexes there must change
		/// together.
		/// </summary>
		private ImageList imgToolbar;
		private MenuItem simulatorMnuMeasurementSeparator3;
		internal MenuItem simulatorMnuMeasurementReferenceAudiogram;
		private MenuItem simulatorMnuMeasurementSeparator4;
		private MenuItem simulatorMnuViewSeparator4;
		/// <summary>
		/// Private backing field used only by the SingleSpeaker property, so setting it has no
		/// other effect inside this class. outputSelection below works the same way for
		/// OutputSelection.
		/// </summary>
		private bool singleSpeaker;
		private OutputSelection outputSelection;
		/// <summary>
		/// Set once in the constructor to the runtime type name in brackets plus a space, for
		/// example "[BriteMex.Plugin.Vsm.UI.Components.SomeSimulator] " for a subclass named
		/// SomeSimulator. It is prepended to every trace line this class writes.
		/// </summary>
		internal string testModalityString; // Used for debug support (current test modality)
		/// <summary>
		/// Assigned only in the constructor and returned by CurrentTestModality. Being readonly
		/// keeps it fixed for the lifetime of the control.
		/// </summary>
		private readonly VsmTypes.TestModality currentTestModality; // Current Test Modality
		protected VsmView vsmView;
		/// <summary>
		/// UpdateToolbarButtonImages reads this to choose the HL/SPL menu check marks and the
		/// toggle button image. The toolbar click handler reads it to decide whether to raise
		/// MnuViewSPL_Click or MnuViewHL_Click. Only the GraphType setter changes it.
		/// </summary>
		private GraphType currentGraphType = GraphType.HL; // SPL or HL
		/// <summary>
		/// Only the GraphViewMode setter changes this. UpdateToolbarButtonImages, DualGraphView and
		/// the MeasurementEar setter read it to decide which view menu items and toolbar buttons
		/// are checked.
		/// </summary>
		private ViewMode currentViewMode = ViewMode.Binaural;// Must match the current menu selections in Gennie.cs!
		/// <summary>
		/// With LeftRight the left toolbar button shows the left ear. Any other value makes
		/// UpdateToolbarButtonImages swap the images, tooltips and tags of the left and right
		/// buttons, so the button positions follow the graph order.
		/// </summary>
		private BinauralMode currentDualGraphView = BinauralMode.LeftRight;
		/// <summary>
		/// Cached copy of the last value sent to iGraphView; the getter returns this copy rather
		/// than asking the graph view. liveCurveResolution below is handled the same way.
		/// </summary>
		private FftPresentationMode liveCurveType;
		private FftResolution liveCurveResolution;
		/// <summary>
		/// Taken from the constructor and copied into iGraphView.ShowPopup once by
		/// InitializeVsmView. Nothing in this class changes it afterwards.
		/// </summary>
		private bool showPopup;
		/// <summary>
		/// Written by both the EarSelection and MeasurementEar setters. The MeasurementEar getter
		/// reads iGraphView instead of this field, while UpdateToolbarButtonImages and
		/// DualGraphView read this field.
		/// </summary>
		private EarStates measurementEar = EarStates.Left; // Current Left/Right tab (measurement) - When in binaural mode it states which ear has focus
		/// <summary>
		/// Assigned in the constructor and left for subclasses and the assembly to read; no member
		/// of this class consults it.
		/// </summary>
		protected internal bool isLicensed; // Limiting features in un-licensed versions
		/// <summary>
		/// Defaults to all three ear states. The ValidEarstates setter replaces it and immediately
		/// asks the subclass to recompute which view mode buttons are enabled.
		/// </summary>
		internal EarStates validEarstates = EarStates.Left | EarStates.Right | EarStates.Both;
		/// <summary>
		/// Same object that vsmView.GetGraphView() returned, cast once in the constructor. Dispose
		/// sets it to null, so the forwarding members must not be used after the control has been
		/// disposed.
		/// </summary>
		public IGraphView iGraphView;

		/// <summary>
		/// Stays null until the ControlPanel property is first read, which creates it through
		/// CreateControlPanel.
		/// </summary>
		private ControlPanel controlPanel = null; // Control Panel
		/// <summary>
		/// Subclass factory for the control panel. The ControlPanel getter calls it at most once
		/// per instance and adds the result to components, so the panel is disposed together with
		/// this control.
		/// </summary>
		protected internal abstract ControlPanel CreateControlPanel();

		/// <summary>
		/// Sets the enabled state of the view mode toolbar buttons.
		/// </summary>
		public abstract void SetViewModeToolbarButtonEnabledState();

		/// <summary>
		/// The steps below depend on their order. InitializeComponent must create the menu items
		/// before they are touched, vsmView and iGraphView must exist before InitializeVsmView and
		/// the event wiring, and the toolbar image list must be loaded before
		/// UpdateToolbarButtonImages assigns image indexes.
		/// </summary>
		public SimulatorBase(bool showPopup, VsmTypes.TestModality testModality, bool isLicensed, bool isStandalone)
		{
			currentTestModality = testModality;
			this.showPopup = showPopup;
			this.isLicensed = isLicensed;

			// GetType() returns the runtime subclass, so traces name the concrete simulator rather
			// than SimulatorBase.
			testModalityString = "[" + this.GetType().ToString() + "] ";

			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "SimulatorBase() Constructor called");

			InitializeComponent();

			// show reference audiogram menu item only if VSM is deployed.
			simulatorMnuMeasurementReferenceAudiogram.Visible = !isStandalone;
			// The separator just above Reference Audiogram follows that item's visibility. A
			// standalone build therefore hides both, and the Measurement menu does not end in a
			// bare separator.
			simulatorMnuMeasurementSeparator4.Visible = simulatorMnuMeasurementReferenceAudiogram.Visible;

			// DPI scaling is switched on against a 96 DPI base after the designer code, so
			// WinForms scales child controls by current DPI divided by 96; on a 144 DPI display,
			// for example, the factor is 1.5. The suspend and resume pair applies the change in a
			// single layout pass.
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ResumeLayout();

			// InitializeComponent never assigns components, so the container is created here. It
			// then owns vsmView and, later, the control panel, and Dispose releases them together.
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			vsmView = new VsmView();
			components.Add(vsmView);
			// The cast throws InvalidCastException if the object from GetGraphView does not
			// implement IGraphView. Every forwarding member below goes through this reference.
			iGraphView = (IGraphView)vsmView.GetGraphView();

			// Needs iGraphView from the lines above, because it writes graph properties and
			// subscribes to the click and paint events on it.
			InitializeVsmView();

			// Initialize Audiogram 1 (created after binaural to be able to pass the thread handle)
			iGraphView.InitializeAudiogramGraph();

			//
			// TestBoard
			//
			this.Controls.Add(vsmView);

			// Add Event Listeners
			if (debugOn)
				OdsTrace.Instance.WriteVerbose(testModalityString + "Adding Event listeners...");

			//
			// Gennie Tab (Context)MenuItems Event Listeners
			//
			simulatorMnuEditReloadAudiogram.Click += new System.EventHandler(this.simulatorMnuEditReloadAudiogram_Click);

			//
			// View Tab (Context)MenuItems Event Listeners
			//
			simulatorMnuViewHL.Click += new System.EventHandler(this.simulatorMnuViewHL_Click);
			// Each menu handler wired here forwards through SafeEventHandler.SafeEventCall to the
			// matching public Mnu*_Click event. A menu click therefore has an effect only when the
			// host has subscribed to that event.
			simulatorMnuViewSPL.Click += new System.EventHandler(this.simulatorMnuViewSPL_Click);
			simulatorMnuViewLeft.Click += new System.EventHandler(this.simulatorMnuViewLeft_Click);
			simulatorMnuViewRight.Click += new System.EventHandler(this.simulatorMnuViewRight_Click);
			simulatorMnuViewLeftRight.Click += new System.EventHandler(this.simulatorMnuViewLeftRight_Click);
			// Overlay sub menu
			simulatorMnuViewOverlaysPictures.Click += new System.EventHandler(this.simulatorMnuViewOverlaysPictures_Click);
			// Overlay menu clicks do not change vsmView or the check marks themselves. Their
			// handlers raise the selection events with the inverted checked state, and the check
			// mark changes only when the host writes the matching overlay property.
			simulatorMnuViewOverlaysSpeechBanana.Click += new System.EventHandler(this.simulatorMnuViewOverlaysSpeechBanana_Click);
			simulatorMnuViewOverlaysSpeechLetters.Click += new System.EventHandler(this.simulatorMnuViewOverlaysSpeechLetters_Click);
			simulatorMnuViewOverlaysSeverity.Click += new System.EventHandler(this.simulatorMnuViewOverlaysSeverity_Click);
			simulatorMnuViewOverlaysNormalAudiogram.Click += new System.EventHandler(this.simulatorMnuViewOverlaysNormalAudiogram_Click);
			simulatorMnuViewOverlaysUnusableArea.Click += new System.EventHandler(this.simulatorMnuViewOverlaysUnusableArea_Click);
			simulatorMnuViewOverlaysPersonalSpeechBanana.Click += new System.EventHandler(this.simulatorMnuViewOverlaysPersonalSpeechBanana_Click);
			simulatorMnuViewOverlaysVisibleSpeech.Click += new System.EventHandler(this.simulatorMnuViewOverlaysVisibleSpeech_Click);
			simulatorMnuViewOverlaysDefault.Click += new System.EventHandler(this.simulatorMnuViewOverlaysDefault_Click);
			// Other View menu items
			simulatorMnuViewShowText.Click += new System.EventHandler(this.simulatorMnuViewShowText_Click);

			//
			// Measurement Tab (Context)MenuItems Event Listeners
			//
			simulatorMnuMeasurementStart.Click += new System.EventHandler(this.simulatorMnuMeasurementStart_Click);
			// The ControlPanel getter wires the control panel's Stop button to this same handler,
			// so both raise MnuMeasurementStop_Click.
			simulatorMnuMeasurementStop.Click += new System.EventHandler(this.simulatorMnuMeasurementStop_Click);
			simulatorMnuMeasurementRecord.Click += new System.EventHandler(this.simulatorMnuMeasurementRecord_Click);
			simulatorMnuMeasurementRepeat.Click += new System.EventHandler(this.simulatorMnuMeasurementRepeat_Click);
			simulatorMnuMeasurementSimulate.Click += new System.EventHandler(this.simulatorMnuMeasurementSimulate_Click);
			simulatorMnuMeasurementResetPeakHold.Click += new System.EventHandler(this.simulatorMnuMeasurementResetPeakHold_Click);
			simulatorMnuMeasurementFile.Click += new System.EventHandler(this.simulatorMnuMeasurementFile_Click);
			simulatorMnuMeasurementCdPlayer.Click += new System.EventHandler(this.simulatorMnuMeasurementCdPlayer_Click);
			simulatorMnuMeasurementLive.Click += new System.EventHandler(this.simulatorMnuMeasurementLive_Click);
			simulatorMnuMeasurementRecording.Click += new System.EventHandler(this.simulatorMnuMeasurementRecording_Click);
			simulatorMnuMeasurementTalkOver.Click += new System.EventHandler(this.simulatorMnuMeasurementTalkOver_Click);
			simulatorMnuMeasurementReferenceAudiogram.Click += new System.EventHandler(this.simulatorMnuMeasurementReferenceAudiogram_Click);

			//
			// Tools Tab (Context)MenuItems Event Listeners
			//
			simulatorMnuToolsCalibrationHeadphones.Click += new System.EventHandler(this.simulatorMnuToolsCalibrationHeadphones_Click);
			// Of the four Calibration sub-items, only headphones and speaker system get Click
			// handlers in this class.
			simulatorMnuToolsCalibrationSpeakerSystem.Click += new System.EventHandler(this.simulatorMnuToolsCalibrationSpeakerSystem_Click);
			//
			// Help Tab (Context) Help Event Listeners
			//
			simulatorMnuHelpAboutDevice.Click += new System.EventHandler(this.simulatorMnuHelpAboutDevice_Click);


			//
			// Wire Event Listeners for the graph area's menu items
			//
			vsmView.PicturesSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_PicturesSelection_Changed);
			// Overlay changes made inside the graph area are relayed to this control's own events
			// with a fresh EventArgs<bool> and this control as sender, so subscribers never see
			// vsmView as the sender.
			vsmView.SpeechBananaSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_SpeechBananaSelection_Changed);
			vsmView.SpeechLettersSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_SpeechLettersSelection_Changed);
			vsmView.SeveritySelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_SeveritySelection_Changed);
			vsmView.NormalAudiogramSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_NormalAudiogramSelection_Changed);
			vsmView.PersonalSpeechBananaSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_PersonalSpeechBananaSelection_Changed);
			vsmView.UnusableAreaSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_UnusableAreaSelection_Changed);
			vsmView.VisibleSpeechSelection_Changed += new System.EventHandler<EventArgs<bool>>(this.iGraphView_VisibleSpeechSelection_Changed);
			vsmView.DefaultOverlaySettings_Click += new System.EventHandler(this.iGraphView_DefaultOverlaySettings_Click);
			// These two are relayed only when someone has subscribed, because their handlers check
			// the events for null first.
			vsmView.OverlaySelectionChanged += new System.EventHandler(this.iGraphView_OverlaySelectionChanged);

			// Set context menu order
			simulatorMnuEdit.MergeOrder = 25;
			// Top-level merge orders are spaced by 25 and match the values in InitializeComponent.
			// With MergeItems, a host menu with order 60 would sort between View (50) and
			// Measurement (75).
			simulatorMnuView.MergeOrder = 50;
			simulatorMnuMeasurement.MergeOrder = 75;
			simulatorMnuTools.MergeOrder = 100;
			simulatorMnuHelp.MergeOrder = 125;

			// Post-fix (Set Menu Item Order)
			simulatorMnuEditSeparator0.MergeOrder = 500;
			// Edit items are numbered up from 500 in display order: 500 separator, 501 delete
			// point, 502 delete curve and so on to 510 reload audiogram. Host items in the same
			// merged menu with lower orders, such as 100, sort before this block.
			simulatorMnuEditDeleteSelectedPoint.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 1;
			simulatorMnuEditDeleteSelectedCurve.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 2;
			simulatorMnuEditDeleteAllCurves.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 3;
			simulatorMnuEditSeparator1.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 4;
			simulatorMnuEditHearingThresholdLevel.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 5;
			simulatorMnuEditUncomfortableLevel.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 6;
			simulatorMnuEditSeparator2.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 7;
			simulatorMnuEditRecordedDate.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 8;
			simulatorMnuEditSeparator3.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 9;
			simulatorMnuEditReloadAudiogram.MergeOrder = simulatorMnuEditSeparator0.MergeOrder + 10;

			// The View block runs from 500 to 511 here and continues with 512 and 513 after the
			// Overlays sub-menu, keeping the same relative order as the designer Index values.
			simulatorMnuViewSeparator0.MergeOrder = 500;
			simulatorMnuViewHL.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 1;
			simulatorMnuViewSPL.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 2;
			simulatorMnuViewSeparator1.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 3;
			simulatorMnuViewLeft.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 4;
			simulatorMnuViewRight.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 5;
			simulatorMnuViewLeftRight.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 6;
			simulatorMnuViewSeparator2.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 7;
			simulatorMnuViewLegends.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 8;
			simulatorMnuViewOnTopWindow.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 9;
			simulatorMnuViewSeparator3.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 10;
			simulatorMnuViewOverlays.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 11;

			// The Overlays sub-menu has its own numbering from 25 to 34, because merge order only
			// compares siblings within one menu level.
			simulatorMnuViewOverlaysPictures.MergeOrder = 25;
			simulatorMnuViewOverlaysSeverity.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 1;
			simulatorMnuViewOverlaysUnusableArea.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 2;
			simulatorMnuViewOverlaysVisibleSpeech.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 3;
			simulatorMnuViewOverlaysSpeechBanana.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 4;
			simulatorMnuViewOverlaysSpeechLetters.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 5;
			simulatorMnuViewOverlaysPersonalSpeechBanana.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 6;
			simulatorMnuViewOverlaysNormalAudiogram.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 7;
			simulatorMnuViewOverlaysSeparator1.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 8;
			simulatorMnuViewOverlaysDefault.MergeOrder = simulatorMnuViewOverlaysPictures.MergeOrder + 9;

			simulatorMnuViewSeparator4.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 12;
			simulatorMnuViewShowText.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 13;

			// Measurement items run from 500 to 520 but skip 514 and 516 to 518, so Talk Over is
			// 515, the last separator 519 and Reference Audiogram 520. Host items with those free
			// numbers would merge into the gaps.
			simulatorMnuMeasurementSeparator0.MergeOrder = 500;
			simulatorMnuMeasurementStart.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 1;
			simulatorMnuMeasurementStop.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 2;
			simulatorMnuMeasurementRecord.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 3;
			simulatorMnuMeasurementSeparator1.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 4;
			simulatorMnuMeasurementSimulate.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 5;
			simulatorMnuMeasurementResetPeakHold.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 6;
			simulatorMnuMeasurementSeparator2.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 7;
			simulatorMnuMeasurementRepeat.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 8;
			simulatorMnuMeasurementSeparator3.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 9;
			simulatorMnuMeasurementFile.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 10;
			simulatorMnuMeasurementCdPlayer.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 11;
			simulatorMnuMeasurementLive.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 12;
			simulatorMnuMeasurementRecording.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 13;
			simulatorMnuMeasurementTalkOver.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 15;
			simulatorMnuMeasurementSeparator4.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 19;
			simulatorMnuMeasurementReferenceAudiogram.MergeOrder = simulatorMnuMeasurementSeparator0.MergeOrder + 20;

			// Tools Tab (Context)MenuItems
			simulatorMnuToolsStop.MergeOrder = 30;
			simulatorMnuToolsManageDevices.MergeOrder = 500;
			simulatorMnuToolsCalibration.MergeOrder = simulatorMnuToolsManageDevices.MergeOrder + 1;
			// Calibration sub-items restart at 25 to 28 for the same per-level reason as the
			// Overlays sub-menu.
			simulatorMnuToolsCalibrationTube.MergeOrder = 25;
			simulatorMnuToolsCalibrationSpeakerSystem.MergeOrder = simulatorMnuToolsCalibrationTube.MergeOrder + 1;
			simulatorMnuToolsCalibrationHeadphones.MergeOrder = simulatorMnuToolsCalibrationTube.MergeOrder + 2;
			simulatorMnuToolsCalibrationReferenceMicrophone.MergeOrder = simulatorMnuToolsCalibrationTube.MergeOrder + 3;

			// Help Tab (Context)MenuItems
			simulatorMnuHelpAboutDevice.MergeOrder = 500;
			//
			// Load the toolbar icons
			//
			vsmView.ResizeGraphView();

			// The image list must be attached before the next call, because
			// UpdateToolbarButtonImages assigns ImageIndex values 0 to 6 that refer into it.
			LoadToolbarIcons(toolBar1);
			// This call ends in UpdateViewToolbarButtons, which calls the abstract
			// SetViewModeToolbarButtonEnabledState. That override therefore runs before the
			// subclass constructor body, so it must not rely on fields that body sets.
			UpdateToolbarButtonImages();
		}

		/// <summary>
		/// This method is called in all TestModes when they are shown/hidden
		/// </summary>
		/// <param name="ea"></param>
		public void Draw(PaintEventArgs ea)
		{
		}

		/// <summary>
		/// Returns the control showing the simulator view.
		/// </summary>
		public Control FormView
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Returns the GUI object containing the control panel.
		/// </summary>
		public Control ControlPanel
		{
			get
			{
				// The first access creates the panel and later accesses return the same instance,
				// so the Stop_Click subscription below is added exactly once.
				if (controlPanel == null)
				{
					controlPanel = CreateControlPanel();
					// Registering the panel with components means Dispose(true) disposes it along
					// with vsmView.
					components.Add(controlPanel);
					// Control panel Stop goes to the same handler as the Measurement|Stop menu
					// item, so subscribers to MnuMeasurementStop_Click see both.
					controlPanel.Stop_Click += new System.EventHandler(simulatorMnuMeasurementStop_Click);
				}

				return controlPanel;
			}
		}

		/// <summary>
		/// Returns a collection of statusbar panels that should be added to the
		/// main application.
		/// </summary>
		/// <returns>The statusbar panels to add.</returns>
		public StatusBarPanel[] GetStatusBarPanels()
		{
			// A null array means no panels; callers of GetStatusBarPanels must accept null rather
			// than an empty array.
			return null;//No statusbar panels to add
		}

		/// <summary>
		/// Returns the GUI object containing the menus.
		/// </summary>
		public Menu Menu
		{
			get
			{
				return simulatorContextMenu;
			}
		}

		/// <summary>
		/// Returns the GUI object containing the toolbars.
		/// </summary>
		public ToolStrip ToolBar
		{
			get
			{
				return toolBar1;
			}
		}

		#region Component Designer Generated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Child objects are released only when disposing is true; on the finalizer path only
			// base.Dispose runs.
			if (disposing)
			{
				// Call Dispose on IGraphView
				if (vsmView != null)
				{
					vsmView.Dispose();
					vsmView = null;
				}
				// Because iGraphView is cleared together with vsmView, every member that forwards
				// to the graph view throws NullReferenceException after disposal.
				iGraphView = null;

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorBase));
			this.speechLettersLabel = new System.Windows.Forms.Label();
			this.simulatorContextMenu = new System.Windows.Forms.ContextMenu();
			this.simulatorMnuEdit = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditSeparator0 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditDeleteSelectedPoint = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditDeleteSelectedCurve = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditDeleteAllCurves = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditSeparator1 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditHearingThresholdLevel = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditUncomfortableLevel = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditSeparator2 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditRecordedDate = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditSeparator3 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuEditReloadAudiogram = new System.Windows.Forms.MenuItem();
			this.simulatorMnuView = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSeparator0 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewHL = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSPL = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSeparator1 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewLeft = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewRight = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewLeftRight = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSeparator2 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewLegends = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOnTopWindow = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSeparator3 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlays = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysPictures = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysSeverity = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysUnusableArea = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysVisibleSpeech = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysSpeechBanana = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysSpeechLetters = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysPersonalSpeechBanana = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysNormalAudiogram = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysSeparator1 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewOverlaysDefault = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewSeparator4 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuViewShowText = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurement = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSeparator0 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementStart = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementStop = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementRecord = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSeparator1 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSimulate = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementResetPeakHold = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSeparator2 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementRepeat = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSeparator3 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementFile = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementCdPlayer = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementLive = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementRecording = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementTalkOver = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementSeparator4 = new System.Windows.Forms.MenuItem();
			this.simulatorMnuMeasurementReferenceAudiogram = new System.Windows.Forms.MenuItem();
			this.simulatorMnuTools = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsStop = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsManageDevices = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsCalibration = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsCalibrationTube = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsCalibrationSpeakerSystem = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsCalibrationHeadphones = new System.Windows.Forms.MenuItem();
			this.simulatorMnuToolsCalibrationReferenceMicrophone = new System.Windows.Forms.MenuItem();
			this.simulatorMnuHelp = new System.Windows.Forms.MenuItem();
			this.simulatorMnuHelpAboutDevice = new System.Windows.Forms.MenuItem();
			this.hlSplToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.viewLeftToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.viewBothToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.viewRightToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.reloadAudiogramToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.textToReadToolBarButton = new System.Windows.Forms.ToolStripButton();
			this.toolBar1 = new BriteMex.Utility.ToolStripEx();
			this.toolBar1.SuspendLayout();
			this.SuspendLayout();
			// 
			// speechLettersLabel
			// 
			resources.ApplyResources(this.speechLettersLabel, "speechLettersLabel");
			this.speechLettersLabel.Name = "speechLettersLabel";
			// 
			// simulatorContextMenu
			// 
			this.simulatorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuEdit,
            this.simulatorMnuView,
            this.simulatorMnuMeasurement,
            this.simulatorMnuTools,
            this.simulatorMnuHelp});
			// 
			// simulatorMnuEdit
			// 
			this.simulatorMnuEdit.Index = 0;
			this.simulatorMnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuEditSeparator0,
            this.simulatorMnuEditDeleteSelectedPoint,
            this.simulatorMnuEditDeleteSelectedCurve,
            this.simulatorMnuEditDeleteAllCurves,
            this.simulatorMnuEditSeparator1,
            this.simulatorMnuEditHearingThresholdLevel,
            this.simulatorMnuEditUncomfortableLevel,
            this.simulatorMnuEditSeparator2,
            this.simulatorMnuEditRecordedDate,
            this.simulatorMnuEditSeparator3,
            this.simulatorMnuEditReloadAudiogram});
			this.simulatorMnuEdit.MergeOrder = 25;
			this.simulatorMnuEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEdit, "simulatorMnuEdit");
			// 
			// simulatorMnuEditSeparator0
			// 
			this.simulatorMnuEditSeparator0.Index = 0;
			this.simulatorMnuEditSeparator0.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditSeparator0, "simulatorMnuEditSeparator0");
			// 
			// simulatorMnuEditDeleteSelectedPoint
			// 
			this.simulatorMnuEditDeleteSelectedPoint.Index = 1;
			this.simulatorMnuEditDeleteSelectedPoint.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditDeleteSelectedPoint, "simulatorMnuEditDeleteSelectedPoint");
			// 
			// simulatorMnuEditDeleteSelectedCurve
			// 
			this.simulatorMnuEditDeleteSelectedCurve.Index = 2;
			this.simulatorMnuEditDeleteSelectedCurve.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditDeleteSelectedCurve, "simulatorMnuEditDeleteSelectedCurve");
			// 
			// simulatorMnuEditDeleteAllCurves
			// 
			this.simulatorMnuEditDeleteAllCurves.Index = 3;
			this.simulatorMnuEditDeleteAllCurves.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditDeleteAllCurves, "simulatorMnuEditDeleteAllCurves");
			// 
			// simulatorMnuEditSeparator1
			// 
			this.simulatorMnuEditSeparator1.Index = 4;
			this.simulatorMnuEditSeparator1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditSeparator1, "simulatorMnuEditSeparator1");
			// 
			// simulatorMnuEditHearingThresholdLevel
			// 
			this.simulatorMnuEditHearingThresholdLevel.Index = 5;
			this.simulatorMnuEditHearingThresholdLevel.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditHearingThresholdLevel, "simulatorMnuEditHearingThresholdLevel");
			// 
			// simulatorMnuEditUncomfortableLevel
			// 
			this.simulatorMnuEditUncomfortableLevel.Index = 6;
			this.simulatorMnuEditUncomfortableLevel.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditUncomfortableLevel, "simulatorMnuEditUncomfortableLevel");
			// 
			// simulatorMnuEditSeparator2
			// 
			this.simulatorMnuEditSeparator2.Index = 7;
			this.simulatorMnuEditSeparator2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditSeparator2, "simulatorMnuEditSeparator2");
			// 
			// simulatorMnuEditRecordedDate
			// 
			this.simulatorMnuEditRecordedDate.Index = 8;
			this.simulatorMnuEditRecordedDate.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditRecordedDate, "simulatorMnuEditRecordedDate");
			// 
			// simulatorMnuEditSeparator3
			// 
			this.simulatorMnuEditSeparator3.Index = 9;
			this.simulatorMnuEditSeparator3.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditSeparator3, "simulatorMnuEditSeparator3");
			// 
			// simulatorMnuEditReloadAudiogram
			// 
			this.simulatorMnuEditReloadAudiogram.Index = 10;
			this.simulatorMnuEditReloadAudiogram.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuEditReloadAudiogram, "simulatorMnuEditReloadAudiogram");
			// 
			// simulatorMnuView
			// 
			this.simulatorMnuView.Index = 1;
			this.simulatorMnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuViewSeparator0,
            this.simulatorMnuViewHL,
            this.simulatorMnuViewSPL,
            this.simulatorMnuViewSeparator1,
            this.simulatorMnuViewLeft,
            this.simulatorMnuViewRight,
            this.simulatorMnuViewLeftRight,
            this.simulatorMnuViewSeparator2,
            this.simulatorMnuViewLegends,
            this.simulatorMnuViewOnTopWindow,
            this.simulatorMnuViewSeparator3,
            this.simulatorMnuViewOverlays,
            this.simulatorMnuViewSeparator4,
            this.simulatorMnuViewShowText});
			this.simulatorMnuView.MergeOrder = 50;
			this.simulatorMnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuView, "simulatorMnuView");
			// 
			// simulatorMnuViewSeparator0
			// 
			this.simulatorMnuViewSeparator0.Index = 0;
			this.simulatorMnuViewSeparator0.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSeparator0, "simulatorMnuViewSeparator0");
			// 
			// simulatorMnuViewHL
			// 
			this.simulatorMnuViewHL.Index = 1;
			this.simulatorMnuViewHL.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewHL, "simulatorMnuViewHL");
			// 
			// simulatorMnuViewSPL
			// 
			this.simulatorMnuViewSPL.Index = 2;
			this.simulatorMnuViewSPL.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSPL, "simulatorMnuViewSPL");
			// 
			// simulatorMnuViewSeparator1
			// 
			this.simulatorMnuViewSeparator1.Index = 3;
			this.simulatorMnuViewSeparator1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSeparator1, "simulatorMnuViewSeparator1");
			// 
			// simulatorMnuViewLeft
			// 
			this.simulatorMnuViewLeft.Index = 4;
			this.simulatorMnuViewLeft.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewLeft, "simulatorMnuViewLeft");
			// 
			// simulatorMnuViewRight
			// 
			this.simulatorMnuViewRight.Index = 5;
			this.simulatorMnuViewRight.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewRight, "simulatorMnuViewRight");
			// 
			// simulatorMnuViewLeftRight
			// 
			this.simulatorMnuViewLeftRight.Index = 6;
			this.simulatorMnuViewLeftRight.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewLeftRight, "simulatorMnuViewLeftRight");
			// 
			// simulatorMnuViewSeparator2
			// 
			this.simulatorMnuViewSeparator2.Index = 7;
			this.simulatorMnuViewSeparator2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSeparator2, "simulatorMnuViewSeparator2");
			// 
			// simulatorMnuViewLegends
			// 
			this.simulatorMnuViewLegends.Index = 8;
			this.simulatorMnuViewLegends.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewLegends, "simulatorMnuViewLegends");
			// 
			// simulatorMnuViewOnTopWindow
			// 
			this.simulatorMnuViewOnTopWindow.Index = 9;
			this.simulatorMnuViewOnTopWindow.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOnTopWindow, "simulatorMnuViewOnTopWindow");
			// 
			// simulatorMnuViewSeparator3
			// 
			this.simulatorMnuViewSeparator3.Index = 10;
			this.simulatorMnuViewSeparator3.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSeparator3, "simulatorMnuViewSeparator3");
			// 
			// simulatorMnuViewOverlays
			// 
			this.simulatorMnuViewOverlays.Index = 11;
			this.simulatorMnuViewOverlays.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuViewOverlaysPictures,
            this.simulatorMnuViewOverlaysSeverity,
            this.simulatorMnuViewOverlaysUnusableArea,
            this.simulatorMnuViewOverlaysVisibleSpeech,
            this.simulatorMnuViewOverlaysSpeechBanana,
            this.simulatorMnuViewOverlaysSpeechLetters,
            this.simulatorMnuViewOverlaysPersonalSpeechBanana,
            this.simulatorMnuViewOverlaysNormalAudiogram,
            this.simulatorMnuViewOverlaysSeparator1,
            this.simulatorMnuViewOverlaysDefault});
			this.simulatorMnuViewOverlays.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlays, "simulatorMnuViewOverlays");
			// 
			// simulatorMnuViewOverlaysPictures
			// 
			this.simulatorMnuViewOverlaysPictures.Index = 0;
			this.simulatorMnuViewOverlaysPictures.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysPictures, "simulatorMnuViewOverlaysPictures");
			// 
			// simulatorMnuViewOverlaysSeverity
			// 
			this.simulatorMnuViewOverlaysSeverity.Index = 1;
			this.simulatorMnuViewOverlaysSeverity.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysSeverity, "simulatorMnuViewOverlaysSeverity");
			// 
			// simulatorMnuViewOverlaysUnusableArea
			// 
			this.simulatorMnuViewOverlaysUnusableArea.Index = 2;
			this.simulatorMnuViewOverlaysUnusableArea.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysUnusableArea, "simulatorMnuViewOverlaysUnusableArea");
			// 
			// simulatorMnuViewOverlaysVisibleSpeech
			// 
			this.simulatorMnuViewOverlaysVisibleSpeech.Index = 3;
			this.simulatorMnuViewOverlaysVisibleSpeech.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysVisibleSpeech, "simulatorMnuViewOverlaysVisibleSpeech");
			// 
			// simulatorMnuViewOverlaysSpeechBanana
			// 
			this.simulatorMnuViewOverlaysSpeechBanana.Index = 4;
			this.simulatorMnuViewOverlaysSpeechBanana.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysSpeechBanana, "simulatorMnuViewOverlaysSpeechBanana");
			// 
			// simulatorMnuViewOverlaysSpeechLetters
			// 
			this.simulatorMnuViewOverlaysSpeechLetters.Index = 5;
			this.simulatorMnuViewOverlaysSpeechLetters.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysSpeechLetters, "simulatorMnuViewOverlaysSpeechLetters");
			// 
			// simulatorMnuViewOverlaysPersonalSpeechBanana
			// 
			this.simulatorMnuViewOverlaysPersonalSpeechBanana.Index = 6;
			this.simulatorMnuViewOverlaysPersonalSpeechBanana.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysPersonalSpeechBanana, "simulatorMnuViewOverlaysPersonalSpeechBanana");
			// 
			// simulatorMnuViewOverlaysNormalAudiogram
			// 
			this.simulatorMnuViewOverlaysNormalAudiogram.Index = 7;
			this.simulatorMnuViewOverlaysNormalAudiogram.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysNormalAudiogram, "simulatorMnuViewOverlaysNormalAudiogram");
			// 
			// simulatorMnuViewOverlaysSeparator1
			// 
			this.simulatorMnuViewOverlaysSeparator1.Index = 8;
			this.simulatorMnuViewOverlaysSeparator1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysSeparator1, "simulatorMnuViewOverlaysSeparator1");
			// 
			// simulatorMnuViewOverlaysDefault
			// 
			this.simulatorMnuViewOverlaysDefault.Index = 9;
			this.simulatorMnuViewOverlaysDefault.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewOverlaysDefault, "simulatorMnuViewOverlaysDefault");
			// 
			// simulatorMnuViewSeparator4
			// 
			this.simulatorMnuViewSeparator4.Index = 12;
			this.simulatorMnuViewSeparator4.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewSeparator4, "simulatorMnuViewSeparator4");
			// 
			// simulatorMnuViewShowText
			// 
			this.simulatorMnuViewShowText.Index = 13;
			this.simulatorMnuViewShowText.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuViewShowText, "simulatorMnuViewShowText");
			// 
			// simulatorMnuMeasurement
			// 
			this.simulatorMnuMeasurement.Index = 2;
			this.simulatorMnuMeasurement.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuMeasurementSeparator0,
            this.simulatorMnuMeasurementStart,
            this.simulatorMnuMeasurementStop,
            this.simulatorMnuMeasurementRecord,
            this.simulatorMnuMeasurementSeparator1,
            this.simulatorMnuMeasurementSimulate,
            this.simulatorMnuMeasurementResetPeakHold,
            this.simulatorMnuMeasurementSeparator2,
            this.simulatorMnuMeasurementRepeat,
            this.simulatorMnuMeasurementSeparator3,
            this.simulatorMnuMeasurementFile,
            this.simulatorMnuMeasurementCdPlayer,
            this.simulatorMnuMeasurementLive,
            this.simulatorMnuMeasurementRecording,
            this.simulatorMnuMeasurementTalkOver,
            this.simulatorMnuMeasurementSeparator4,
            this.simulatorMnuMeasurementReferenceAudiogram});
			this.simulatorMnuMeasurement.MergeOrder = 75;
			this.simulatorMnuMeasurement.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuMeasurement, "simulatorMnuMeasurement");
			// 
			// simulatorMnuMeasurementSeparator0
			// 
			this.simulatorMnuMeasurementSeparator0.Index = 0;
			this.simulatorMnuMeasurementSeparator0.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuMeasurementSeparator0, "simulatorMnuMeasurementSeparator0");
			// 
			// simulatorMnuMeasurementStart
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementStart, "simulatorMnuMeasurementStart");
			this.simulatorMnuMeasurementStart.Index = 1;
			this.simulatorMnuMeasurementStart.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementStop
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementStop, "simulatorMnuMeasurementStop");
			this.simulatorMnuMeasurementStop.Index = 2;
			this.simulatorMnuMeasurementStop.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementRecord
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementRecord, "simulatorMnuMeasurementRecord");
			this.simulatorMnuMeasurementRecord.Index = 3;
			this.simulatorMnuMeasurementRecord.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementSeparator1
			// 
			this.simulatorMnuMeasurementSeparator1.Index = 4;
			this.simulatorMnuMeasurementSeparator1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuMeasurementSeparator1, "simulatorMnuMeasurementSeparator1");
			// 
			// simulatorMnuMeasurementSimulate
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementSimulate, "simulatorMnuMeasurementSimulate");
			this.simulatorMnuMeasurementSimulate.Index = 5;
			this.simulatorMnuMeasurementSimulate.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementResetPeakHold
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementResetPeakHold, "simulatorMnuMeasurementResetPeakHold");
			this.simulatorMnuMeasurementResetPeakHold.Index = 6;
			this.simulatorMnuMeasurementResetPeakHold.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementSeparator2
			// 
			this.simulatorMnuMeasurementSeparator2.Index = 7;
			this.simulatorMnuMeasurementSeparator2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuMeasurementSeparator2, "simulatorMnuMeasurementSeparator2");
			// 
			// simulatorMnuMeasurementRepeat
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementRepeat, "simulatorMnuMeasurementRepeat");
			this.simulatorMnuMeasurementRepeat.Index = 8;
			this.simulatorMnuMeasurementRepeat.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementSeparator3
			// 
			this.simulatorMnuMeasurementSeparator3.Index = 9;
			resources.ApplyResources(this.simulatorMnuMeasurementSeparator3, "simulatorMnuMeasurementSeparator3");
			// 
			// simulatorMnuMeasurementFile
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementFile, "simulatorMnuMeasurementFile");
			this.simulatorMnuMeasurementFile.Index = 10;
			this.simulatorMnuMeasurementFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementCdPlayer
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementCdPlayer, "simulatorMnuMeasurementCdPlayer");
			this.simulatorMnuMeasurementCdPlayer.Index = 11;
			this.simulatorMnuMeasurementCdPlayer.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementLive
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementLive, "simulatorMnuMeasurementLive");
			this.simulatorMnuMeasurementLive.Index = 12;
			this.simulatorMnuMeasurementLive.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementRecording
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementRecording, "simulatorMnuMeasurementRecording");
			this.simulatorMnuMeasurementRecording.Index = 13;
			this.simulatorMnuMeasurementRecording.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementTalkOver
			// 
			resources.ApplyResources(this.simulatorMnuMeasurementTalkOver, "simulatorMnuMeasurementTalkOver");
			this.simulatorMnuMeasurementTalkOver.Index = 14;
			this.simulatorMnuMeasurementTalkOver.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			// 
			// simulatorMnuMeasurementSeparator4
			// 
			this.simulatorMnuMeasurementSeparator4.Index = 15;
			resources.ApplyResources(this.simulatorMnuMeasurementSeparator4, "simulatorMnuMeasurementSeparator4");
			// 
			// simulatorMnuMeasurementReferenceAudiogram
			// 
			this.simulatorMnuMeasurementReferenceAudiogram.Index = 16;
			this.simulatorMnuMeasurementReferenceAudiogram.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuMeasurementReferenceAudiogram, "simulatorMnuMeasurementReferenceAudiogram");
			// 
			// simulatorMnuTools
			// 
			this.simulatorMnuTools.Index = 3;
			this.simulatorMnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuToolsStop,
            this.simulatorMnuToolsManageDevices,
            this.simulatorMnuToolsCalibration});
			this.simulatorMnuTools.MergeOrder = 100;
			this.simulatorMnuTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuTools, "simulatorMnuTools");
			// 
			// simulatorMnuToolsStop
			// 
			this.simulatorMnuToolsStop.Index = 0;
			this.simulatorMnuToolsStop.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsStop, "simulatorMnuToolsStop");
			// 
			// simulatorMnuToolsManageDevices
			// 
			this.simulatorMnuToolsManageDevices.Index = 1;
			this.simulatorMnuToolsManageDevices.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsManageDevices, "simulatorMnuToolsManageDevices");
			// 
			// simulatorMnuToolsCalibration
			// 
			this.simulatorMnuToolsCalibration.Index = 2;
			this.simulatorMnuToolsCalibration.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuToolsCalibrationTube,
            this.simulatorMnuToolsCalibrationSpeakerSystem,
            this.simulatorMnuToolsCalibrationHeadphones,
            this.simulatorMnuToolsCalibrationReferenceMicrophone});
			this.simulatorMnuToolsCalibration.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsCalibration, "simulatorMnuToolsCalibration");
			// 
			// simulatorMnuToolsCalibrationTube
			// 
			this.simulatorMnuToolsCalibrationTube.Index = 0;
			this.simulatorMnuToolsCalibrationTube.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsCalibrationTube, "simulatorMnuToolsCalibrationTube");
			// 
			// simulatorMnuToolsCalibrationSpeakerSystem
			// 
			this.simulatorMnuToolsCalibrationSpeakerSystem.Index = 1;
			this.simulatorMnuToolsCalibrationSpeakerSystem.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsCalibrationSpeakerSystem, "simulatorMnuToolsCalibrationSpeakerSystem");
			// 
			// simulatorMnuToolsCalibrationHeadphones
			// 
			this.simulatorMnuToolsCalibrationHeadphones.Index = 2;
			this.simulatorMnuToolsCalibrationHeadphones.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsCalibrationHeadphones, "simulatorMnuToolsCalibrationHeadphones");
			// 
			// simulatorMnuToolsCalibrationReferenceMicrophone
			// 
			this.simulatorMnuToolsCalibrationReferenceMicrophone.Index = 3;
			this.simulatorMnuToolsCalibrationReferenceMicrophone.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuToolsCalibrationReferenceMicrophone, "simulatorMnuToolsCalibrationReferenceMicrophone");
			// 
			// simulatorMnuHelp
			// 
			this.simulatorMnuHelp.Index = 4;
			this.simulatorMnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.simulatorMnuHelpAboutDevice});
			this.simulatorMnuHelp.MergeOrder = 125;
			this.simulatorMnuHelp.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuHelp, "simulatorMnuHelp");
			// 
			// simulatorMnuHelpAboutDevice
			// 
			this.simulatorMnuHelpAboutDevice.Index = 0;
			this.simulatorMnuHelpAboutDevice.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.simulatorMnuHelpAboutDevice, "simulatorMnuHelpAboutDevice");
			// 
			// hlSplToolBarButton
			// 
			this.hlSplToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.hlSplToolBarButton.Name = "hlSplToolBarButton";
			resources.ApplyResources(this.hlSplToolBarButton, "hlSplToolBarButton");
			this.hlSplToolBarButton.Tag = "hlSplToolBarButton";
			this.hlSplToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// viewLeftToolBarButton
			// 
			this.viewLeftToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.viewLeftToolBarButton.Name = "viewLeftToolBarButton";
			resources.ApplyResources(this.viewLeftToolBarButton, "viewLeftToolBarButton");
			this.viewLeftToolBarButton.Tag = "... created at runtime";
			this.viewLeftToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// viewBothToolBarButton
			// 
			this.viewBothToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.viewBothToolBarButton.Name = "viewBothToolBarButton";
			resources.ApplyResources(this.viewBothToolBarButton, "viewBothToolBarButton");
			this.viewBothToolBarButton.Tag = "viewBothToolBarButton";
			this.viewBothToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// viewRightToolBarButton
			// 
			this.viewRightToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.viewRightToolBarButton.Name = "viewRightToolBarButton";
			resources.ApplyResources(this.viewRightToolBarButton, "viewRightToolBarButton");
			this.viewRightToolBarButton.Tag = "... created at runtime";
			this.viewRightToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// reloadAudiogramToolBarButton
			// 
			this.reloadAudiogramToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.reloadAudiogramToolBarButton.Name = "reloadAudiogramToolBarButton";
			resources.ApplyResources(this.reloadAudiogramToolBarButton, "reloadAudiogramToolBarButton");
			this.reloadAudiogramToolBarButton.Tag = "reloadAudiogramToolBarButton";
			this.reloadAudiogramToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// textToReadToolBarButton
			// 
			this.textToReadToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.textToReadToolBarButton.Name = "textToReadToolBarButton";
			resources.ApplyResources(this.textToReadToolBarButton, "textToReadToolBarButton");
			this.textToReadToolBarButton.Tag = "textToReadToolBarButton";
			this.textToReadToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
			// 
			// toolBar1
			// 
			this.toolBar1.ClickThrough = true;
			this.toolBar1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolBar1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hlSplToolBarButton,
            this.toolStripSeparator1,
            this.viewLeftToolBarButton,
            this.viewBothToolBarButton,
            this.viewRightToolBarButton,
            this.toolStripSeparator2,
            this.reloadAudiogramToolBarButton,
            this.textToReadToolBarButton});
			resources.ApplyResources(this.toolBar1, "toolBar1");
			this.toolBar1.Name = "toolBar1";
			// 
			// SimulatorBase
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.speechLettersLabel);
			this.Name = "SimulatorBase";
			resources.ApplyResources(this, "$this");
			this.toolBar1.ResumeLayout(false);
			this.toolBar1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		#region /* New Control Initialization */

		/// <summary>
		/// Applies the initial state of the graph area before it is added to Controls. The
		/// constructor calls this right after iGraphView is assigned, and InitializeAudiogramGraph
		/// runs only after it has finished.
		/// </summary>
		private void InitializeVsmView()
		{
			// Set Official Background Color
			vsmView.BackColor = System.Drawing.SystemColors.Window;
			vsmView.Name = "iGraphView";
			vsmView.TabIndex = 2;
			// Fill docking sizes vsmView with this control. The graph content itself is laid out
			// again by the ResizeGraphView calls in the constructor and in the toolbar code.
			vsmView.Dock = DockStyle.Fill;

			// Initialize overlay selections 
			vsmView.NormalAudiogram = false;
			// Overlay flags are written to vsmView directly rather than through this class's
			// overlay properties, so the View|Overlays check marks are not changed here.
			vsmView.Pictures = false;
			// The predicted UCL overlays have no menu item and no selection event in this class;
			// only the PredictedUclLeft and PredictedUclRight properties change them.
			vsmView.PredictedUclLeft = false;
			vsmView.PredictedUclRight = false;
			vsmView.Severity = false;
			vsmView.SpeechBanana = false;
			vsmView.SpeechLetters = false;
			vsmView.UnusableArea = false;
			vsmView.VisibleSpeech = false;

			// Initialize property values in vsmView
			iGraphView.Audiogram1Editable = true;
			iGraphView.Audiogram2Editable = true;
			iGraphView.SnapCursorToGrid = true;
			iGraphView.ShowPopup = showPopup;
			// measurementEar still holds its field default of Left at this point, because no
			// setter has run yet.
			iGraphView.MeasurementEar = measurementEar;
			iGraphView.RecordedCurveSelected = 0;
			// Recorded curves start hidden and disabled while live curves are enabled, with
			// recorded curve index 0 preselected.
			iGraphView.ShowRecordedAverageCurves = false;
			iGraphView.ShowRecordedPeakCurves = false;
			iGraphView.ShowVuMeters = false;
			iGraphView.LiveCurvesEnabled = true;
			iGraphView.RecordedCurvesEnabled = false;

			// Wire Newly Created AudiogramClick Event in VsmView to Plugin (in SimulatorBase)
			iGraphView.AudiogramClick += new AudiogramClickEventHandler(iGraphView_AudiogramClick);

			// Paint events are relayed through the private handlers below. Those handlers invoke
			// subscribers directly rather than through SafeEventCall, so exceptions from paint
			// subscribers reach the graph view.
			iGraphView.Audiogram1PaintEvent += new AudiogramGraphPaintEventHandler(iGraphView_Audiogram1PaintEvent);
			iGraphView.Audiogram2PaintEvent += new AudiogramGraphPaintEventHandler(iGraphView_Audiogram2PaintEvent);
		}

		#endregion /* End New Control Initialization */

		#region toolBar and Toolbar Icon Handling


		/// <summary>
		/// Clears all three view buttons, then checks those whose runtime Tag equals buttonTag.
		/// When the dual graph view is not LeftRight, the tags are swapped, so asking for
		/// "viewLeftToolBarButton" checks the right-hand button, which then shows the left ear.
		/// </summary>
		private void UpdateViewToolbarButtons(string buttonTag)
		{
			viewLeftToolBarButton.Checked = false;
			viewBothToolBarButton.Checked = false;
			viewRightToolBarButton.Checked = false;

			// Tag is compared as a string. UpdateToolbarButtonImages replaces the designer
			// placeholder tags of the left and right buttons before this method is first reached,
			// so the comparison sees real tag names.
			if (viewLeftToolBarButton.Tag.ToString() == buttonTag)
				viewLeftToolBarButton.Checked = true;
			if (viewBothToolBarButton.Tag.ToString() == buttonTag)
				viewBothToolBarButton.Checked = true;
			if (viewRightToolBarButton.Tag.ToString() == buttonTag)
				viewRightToolBarButton.Checked = true;

			// Enabled state is recomputed after every check change, so a subclass can disable
			// buttons depending on which one is checked.
			SetViewModeToolbarButtonEnabledState();

			// The graph area is laid out again after each view change.
			vsmView.ResizeGraphView();
		}

		/// <summary>
		/// Rebuilds all toolbar images, tooltips and tags from currentDualGraphView and
		/// currentGraphType, then reapplies the check state from currentViewMode and
		/// measurementEar. It can therefore be called after any of these change.
		/// </summary>
		public void UpdateToolbarButtonImages()
		{
			// In the LeftRight layout the left button shows image 0 (left ear) and the right
			// button image 1 (right ear); the middle button always shows image 2.
			if (currentDualGraphView == BinauralMode.LeftRight)
			{
				this.viewLeftToolBarButton.ImageIndex = 0;
				this.viewLeftToolBarButton.ToolTipText = OdsResourceManager.Instance.GetString("strShowAudiogramForLeftEar");
				this.viewLeftToolBarButton.Tag = "viewLeftToolBarButton"; // There are two buttons with the same tag - to be able to toggle in between the two!
				this.viewBothToolBarButton.ImageIndex = 2;
				this.viewRightToolBarButton.ImageIndex = 1;
				this.viewRightToolBarButton.ToolTipText = OdsResourceManager.Instance.GetString("strShowAudiogramForRightEar");
				this.viewRightToolBarButton.Tag = "viewRightToolBarButton"; // There are two buttons with the same tag - to be able to toggle in between the two!
			}
			else
			{
				// Other layouts swap both image and tag. The left-hand button shows image 1 and
				// carries "viewRightToolBarButton", so clicking it raises MnuViewRight_Click
				// through the tag dispatch.
				this.viewLeftToolBarButton.ImageIndex = 1;
				this.viewLeftToolBarButton.ToolTipText = OdsResourceManager.Instance.GetString("strShowAudiogramForRightEar");
				this.viewLeftToolBarButton.Tag = "viewRightToolBarButton"; // There are two buttons with the same tag - to be able to toggle in between the two!
				this.viewBothToolBarButton.ImageIndex = 2;
				this.viewRightToolBarButton.ImageIndex = 0;
				this.viewRightToolBarButton.ToolTipText = OdsResourceManager.Instance.GetString("strShowAudiogramForLeftEar");
				this.viewRightToolBarButton.Tag = "viewLeftToolBarButton";
			}

			// The button image shows the current scale, image 4 for SPL and 3 for HL. The menu
			// check marks are set in pairs, so exactly one of HL and SPL is checked.
			if (currentGraphType == GraphType.SPL)
			{
				this.simulatorMnuViewHL.Checked = false;
				this.simulatorMnuViewSPL.Checked = true;
				this.hlSplToolBarButton.ImageIndex = 4;
			}
			else
			{
				this.simulatorMnuViewHL.Checked = true;
				this.simulatorMnuViewSPL.Checked = false;
				this.hlSplToolBarButton.ImageIndex = 3;
			}

			// The reload and text-to-read images never change; they are simply reassigned on every
			// call along with the others.
			this.reloadAudiogramToolBarButton.ImageIndex = 5;
			this.textToReadToolBarButton.ImageIndex = 6;

			// Update Left/Right/Binaural buttons...
			UpdateViewModeToolbarButtons(currentViewMode, measurementEar);
		}

		/// <summary>
		/// Creates a new 24x24 list on each call and attaches it to the given toolbar; the
		/// constructor calls it once.
		/// </summary>
		private void LoadToolbarIcons(ToolStrip toolBar)
		{
			imgToolbar = new ImageList();

			imgToolbar.ImageSize = new Size(24, 24);
			// 32-bit depth keeps the PNG alpha channel and matches the toolbar's 24x24
			// ImageScalingSize.
			imgToolbar.ColorDepth = ColorDepth.Depth32Bit;

			toolBar.ImageList = imgToolbar;

			// The trailing numbers are the image indexes used by UpdateToolbarButtonImages. They
			// depend only on call order, so inserting an image shifts every later index.
			LoadImage(imgToolbar, @"res.common_left_24x24.png");            // Res 0
			LoadImage(imgToolbar, @"res.common_right_24x24.png");           // 1
			LoadImage(imgToolbar, @"res.common_both_24x24.png");            // 2
			LoadImage(imgToolbar, @"res.common_hl_24x24.png");              // 3
			LoadImage(imgToolbar, @"res.common_spl_24x24.png");             // 4
			LoadImage(imgToolbar, @"res.sim_reloadaudiogram_24x24.png");    // 5
			LoadImage(imgToolbar, @"res.smap_text-to-read_24x24.png");      // 6
			LoadImage(imgToolbar, @"res.common_paa_24x24.png");             // 7
		}

		private int LoadImage(ImageList imageList, string resourceName)
		{
			// Bitmap(Type, string) reads a manifest resource named by the type's namespace plus
			// this name. Because this.GetType() is the runtime subclass, the lookup uses the
			// subclass's assembly and namespace, and a missing resource throws ArgumentException.
			Bitmap bitmap = new Bitmap(this.GetType(), resourceName);
			imageList.Images.Add(bitmap);
			// Returns the index just added, for example 0 for the first image loaded into an empty
			// list.
			return imageList.Images.Count - 1;
		}

		/// <summary>
		/// Handles clicks on the toolbar buttons, identified by their tag.
		/// </summary>
		private void hlSplToolBarButton_Click(object sender, System.EventArgs e)
		{
			// All six buttons wired to this handler are ToolStripButtons, and the toolbar
			// separators have no handler, so the cast holds.
			ToolStripButton button = (ToolStripButton)sender;

			// Dispatch uses Tag, not Name, so the left and right buttons act on the ear given by
			// their current, possibly swapped, tag. A tag not listed here is ignored.
			switch (button.Tag.ToString())
			{
				case "viewLeftToolBarButton":
					SafeEventHandler.SafeEventCall(MnuViewLeft_Click, this);
					break;
				case "viewRightToolBarButton":
					SafeEventHandler.SafeEventCall(MnuViewRight_Click, this);
					break;
				case "viewBothToolBarButton":
					SafeEventHandler.SafeEventCall(MnuViewLeftRight_Click, this);
					break;
				case "reloadAudiogramToolBarButton":
					SafeEventHandler.SafeEventCall(MnuEditReloadAudiogram_Click, this);
					break;
				case "hlSplToolBarButton":
					// Clearing Checked keeps this button from staying shown as pressed.
					button.Checked = false;
					// The handler only requests the opposite scale. currentGraphType and the
					// button image change when the host writes GraphType, which calls
					// UpdateToolbarButtonImages.
					if (currentGraphType == GraphType.HL)
						SafeEventHandler.SafeEventCall(MnuViewSPL_Click, this);
					else
						SafeEventHandler.SafeEventCall(MnuViewHL_Click, this);
					vsmView.ResizeGraphView();
					break;
				case "textToReadToolBarButton":
					// Clearing Checked keeps this button from staying shown as pressed; the text
					// display itself is left to MnuViewShowText_Click subscribers.
					button.Checked = false;
					SafeEventHandler.SafeEventCall(MnuViewShowText_Click, this);
					break;
			}
		}
		#endregion /* end toolBar Toolbar Icon Handling */


		#region ITestModalityUI Members

		/// <summary>
		/// Safe event call that automatically checks for null and catches any exceptions thrown by the subscribers.
		/// </summary>
		/// <param name="eh">The event handler to raise</param>
		/// <param name="args">The event args passed to the event handler</param>
		public void SafeEventCall(EarSelectionEventHandler eh, EarSelectionEventArgs args)
		{
			// Shows a busy cursor while handlers run. Unlike the other two overloads, this one
			// resets to Cursors.Default in finally instead of restoring the cursor that was set
			// before the call.
			this.Cursor = Cursors.AppStarting;

			try
			{
				// With no subscribers nothing is traced or called, but the cursor still changes
				// and is reset.
				if (eh != null)
				{
					// eh.Method names the last handler of a multicast delegate, so with several
					// subscribers the BEGIN and END lines name only that one.
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
					// GetIndent returns a disposable scope that indents trace lines written by the
					// handlers. Leaving the using block removes the indent even if a handler
					// throws.
					using (OdsTrace.Instance.GetIndent())
					{
						eh(this, args);
					}
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
				}
			}
			catch (Exception exception)
			{
				// An exception from a handler is logged and shown in a dialog but not rethrown, so
				// the caller continues. Subscribers later in the invocation list are not called.
				OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
				ExceptionHandler.ShowExceptionDialog(exception, this, true, null);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		public void SafeEventCall(AudiogramClickEventHandler eh,
								  AudiogramClickEventArgs args)
		{
			// Storing the previous cursor lets nested calls restore whatever cursor was set
			// before, not just the default.
			Cursor stored_cursor = this.Cursor;
			this.Cursor = Cursors.AppStarting;

			try
			{
				if (eh != null)
				{
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
					using (OdsTrace.Instance.GetIndent())
					{
						eh(this, args);
					}
					OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
				}
			}
			catch (Exception exception)
			{
				OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
				ExceptionHandler.ShowExceptionDialog(exception, this, true, null);
			}
			finally
			{
				this.Cursor = stored_cursor;
			}
		}

		/// <summary>
		/// Same pattern for paint events, with the PaintEventArgs passed through unchanged.
		/// </summary>
		public void SafeEventCall(AudiogramGraphPaintEventHandler eh, PaintEventArgs pe)
		{
			Cursor stored_cursor = this.Cursor;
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
			catch (Exception exception)
			{
				OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
				ExceptionHandler.ShowExceptionDialog(exception, this, true, null);
			}
			finally
			{
				this.Cursor = stored_cursor;
			}
		}

		/// <summary>
		/// Sets the headline text above the actual audiogram graph (i.e. an audiogram title string).
		/// </summary>
		public void SetHeadlineText(string headlineText, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "SetHeadlineText: " + headlineText.ToString() + ", " + side.ToString());

			// Forwarded unchanged; debugOn only adds a trace line before the call.
			iGraphView.SetHeadlineText(headlineText, side);
		}

		/// <summary>
		/// Updates the state of view mode, left and right tab selection, when changes have occured.
		/// </summary>
		public void UpdateViewModeToolbarButtons(ViewMode viewMode, EarStates ear)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateViewModeToolbarButtons: " + viewMode.ToString() + ", " + ear.ToString());

			// Binaural mode checks the combined item and the middle button regardless of ear.
			if (viewMode == ViewMode.Binaural)
			{
				this.simulatorMnuViewLeftRight.Checked = true;
				this.simulatorMnuViewLeft.Checked = false;
				this.simulatorMnuViewRight.Checked = false;
				this.UpdateViewToolbarButtons("viewBothToolBarButton");

			}
			else
			{
				this.simulatorMnuViewLeftRight.Checked = false;

				// Monaural mode with a single ear checks that ear's menu item and the button whose
				// tag names that ear.
				if (ear == EarStates.Left)
				{
					this.simulatorMnuViewLeft.Checked = true;
					this.simulatorMnuViewRight.Checked = false;
					this.UpdateViewToolbarButtons("viewLeftToolBarButton");
				}
				else if (ear == EarStates.Right)
				{
					this.simulatorMnuViewLeft.Checked = false;
					this.simulatorMnuViewRight.Checked = true;
					this.UpdateViewToolbarButtons("viewRightToolBarButton");
				}
				else // state must be both
				{
					// With EarStates.Both in monaural mode the previously checked side is kept:
					// the left tag is used if the Left item was checked, otherwise the right tag.
					// Neither side's menu check mark is changed.
					if (simulatorMnuViewLeft.Checked) // was left but still both...?
						this.UpdateViewToolbarButtons("viewLeftToolBarButton"); // ...then update the left
					else
						this.UpdateViewToolbarButtons("viewRightToolBarButton"); // ...else update the right but still Ear.Both
				}
			}
		}

		/// <summary>
		/// Schedules repaint of the audiogram graph control.
		/// </summary>
		public void InvalidateAudiogramGraph(EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "InvalidateAudiogramGraph: " + side.ToString());

			iGraphView.InvalidateAudiogramGraph(side);
		}

		/// <summary>
		/// Clears all curves of the given type and side in the audiogram graph.
		/// </summary>
		/// <param name="zeroAudiogramCurve">An audiogram curve of the given type, used to populate the responses with zeros.</param>
		/// <param name="type">The type of curve to clear.</param>
		/// <param name="side">The side of curve to clear.</param>
		/// <param name="action">The action to perform, Set or Clear</param>
		public void ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType type, EarStates side, Action action)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "ZeroAudiogramCurve: " + type.ToString() + ", " + side.ToString() + ", " + action.ToString());

			iGraphView.ZeroAudiogramCurve(zeroAudiogramCurve, type, side, action);
		}

		/// <summary>
		/// Updates the normal audiogram overlay curve, which shows the area between the 10 and 90 percentiles of the normal hearing population.
		/// </summary>
		public void UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, Color color, bool draw)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateNormalAudiogramOverlay: " + draw.ToString());

			iGraphView.UpdateNormalAudiogramOverlay(normalAudiogramCurve, color, draw);
		}
		/// <summary>
		/// Updates the unusable area overlay curve, which shows the unusable area or the intensity area of this side, defined by the given curve definition in the db file.
		/// </summary>
		public void UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateUnusableAreaOverlay: " + type.ToString() + ", " + draw.ToString() + ", " + side.ToString());

			iGraphView.UpdateUnusableAreaOverlay(curve, color, type, draw, side);
		}

		/// <summary>
		/// Updates the severity overlay curves, which shows some hearing loss severity bands, defined by the given curves, which gets vertical positioning defined by the configuration curve.
		/// </summary>
		public void UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateSeverityOverlay: " + draw.ToString() + ", " + side.ToString());

			iGraphView.UpdateSeverityOverlay(curve, draw, side);
		}

		/// <summary>
		/// Updates the pictures overlay, which shows recommended axis-bitmaps.
		/// </summary>
		public void UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateAxisPictures: " + draw.ToString() + ", " + side.ToString());

			iGraphView.UpdateAxisPictures(pictures, draw, side);
		}

		/// <summary>
		/// Updates the speech banana overlay, which shows the area below the speech banana curve.
		/// </summary>
		public void UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateSpeechBananaOverlay: " + draw.ToString() + ", " + side.ToString());

			iGraphView.UpdateSpeechBananaOverlay(curve, color, fillColor, draw, side);
		}

		/// <summary>
		/// Updates the speech letters overlay, which shows speech letters on the audiogram graph.
		/// </summary>
		public void UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, Color color, bool draw, EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateSpeechLettersOverlay: " + draw.ToString() + ", " + side.ToString());

			iGraphView.UpdateSpeechLettersOverlay(speechLettersDefinition, color, draw, side);
		}

		/// <summary>
		/// Initializes the audiogram graphs, or the binaural audioigram graph.
		/// </summary>
		public void InitializeAudiogramGraphs(ViewMode viewMode)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateSpeechLettersOverlay: " + viewMode.ToString());

			iGraphView.InitializeAudiogramGraphs(viewMode);
		}

		/// <summary>
		/// Updates a dual audiogram curve (SP and HL at the same time)  - method overload to allow providing testmodality
		/// </summary>
		public void UpdateCurve(IDualAudiogramCurve curve, VsmTypes.TestModality tm, EarStates side, AudiogramCurveType type, bool colored, bool showSymbols, bool useReferenceAudiogram)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "UpdateCurve: " + tm.ToString() + ", " + side.ToString() + ", " + type.ToString() + ", " + colored.ToString() + ", " + showSymbols.ToString());

			iGraphView.UpdateCurve(curve, side, type, colored, showSymbols, useReferenceAudiogram);
		}

		/// <summary>
		/// Removes the live falling peak curve.
		/// </summary>
		public void RemoveLiveFallingPeakCurve(EarStates side)
		{
			// Removal reuses the graph view method that UpdateLiveFallingPeakCurve calls, passing
			// no curve, Color.Transparent and Action.Clear.
			iGraphView.UpdateLiveFallingPeakCurve(null, Color.Transparent, side, Action.Clear);
		}
		/// <summary>
		/// Sets or updates the live falling peak curve (peak meter dots).
		/// </summary>
		public void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates side, Action action)
		{
			iGraphView.UpdateLiveFallingPeakCurve(curve, color, side, action);
		}

		/// <summary>
		/// Removes the live peak curve.
		/// </summary>
		public void RemoveLivePeakCurve(EarStates side)
		{
			// Same clear pattern as RemoveLiveFallingPeakCurve, applied to the live peak curve.
			iGraphView.UpdateLivePeakCurve(null, Color.Transparent, side, Action.Clear);
		}
		/// <summary>
		/// Sets or updates the live peak curve (live max hold curve).
		/// </summary>
		public void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates side, Action action)
		{
			iGraphView.UpdateLivePeakCurve(curve, color, side, action);
		}

		/// <summary>
		/// Removes the live average curve.
		/// </summary>
		public void RemoveLiveAverageCurve(EarStates side)
		{
			// Same clear pattern again; all three colors are transparent because the average curve
			// takes a line, bar and fill color.
			iGraphView.UpdateLiveAverageCurve(null, Color.Transparent, Color.Transparent, Color.Transparent, side, Action.Clear);
		}
		/// <summary>
		/// Sets or updates the live average curve (live frequency analyzer curve).
		/// </summary>
		public void UpdateLiveAverageCurve(IFftCurve curve, Color curveColor, Color barCurveColor, Color fillColor, EarStates side, Action action)
		{
			iGraphView.UpdateLiveAverageCurve(curve, curveColor, barCurveColor, fillColor, side, action);
		}

		/// <summary>
		/// Updates the VU meter graph.
		/// Not yet supported in VSM 3.75
		/// </summary>
		public void UpdateVuMeter(float volume, EarStates side)
		{
			// does nothing, as this control does not support the vu meter.
		}

		/// <summary>
		/// Gets/Sets whether or not to output output sounds to the single speaker.
		/// </summary>
		public bool SingleSpeaker
		{
			set
			{
				singleSpeaker = value;
			}
			get
			{
				return singleSpeaker;
			}
		}

		/// <summary>
		/// Gets or Sets whether or not to output output sounds to the left (LEFT | MONO mode), right (RIGHT mode) or both (BOTH mode) speakers.
		/// </summary>
		public BriteMex.Plugin.Shared.Vsm.Types.OutputSelection OutputSelection
		{
			set
			{
				outputSelection = value;
			}
			get
			{
				return outputSelection;
			}
		}

		/// <summary>
		/// Called when the output selection has changed; refreshes the enabled state of the view mode toolbar buttons.
		/// </summary>
		public void OutputSelectionChanged(ViewMode viewMode, EarStates ear)
		{
			// Only the enabled state is refreshed here; menu check marks and button tags are left
			// as they are.
			SetViewModeToolbarButtonEnabledState();
		}


		/// <summary>
		/// Clears all audiogram curves for this side.
		/// </summary>
		public void ClearAllAudiogramCurves(EarStates side)
		{
			if (debugOn)
				OdsTrace.Instance.WriteInfo(testModalityString + "ClearAllAudiogramCurves: " + side.ToString());

			iGraphView.ClearAllAudiogramCurves(side);
		}

		/// <summary>
		/// Reset the zoom factor of the graph.
		/// </summary>
		public void ResetZoom()
		{
			iGraphView.ResetZoom();
		}

		#endregion // ITestModalityUI Members

		#region /* Event handlers for custom events in VSMSimulation.cs */
		public event System.EventHandler MnuEditReloadAudiogram_Click;
		private void simulatorMnuEditReloadAudiogram_Click(object sender, System.EventArgs e)
		{
			// Raises MnuEditReloadAudiogram_Click with the menu's EventArgs. The reload toolbar
			// button and curve deletions in the graph area raise the same event.
			SafeEventHandler.SafeEventCall(MnuEditReloadAudiogram_Click, e, this);
		}

		/// <summary>
		/// Fired when the user selects the View/Show Text menu item.
		/// </summary>
		public event System.EventHandler MnuViewShowText_Click;
		private void simulatorMnuViewShowText_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewShowText_Click, e, this);
		}

		/// <summary>
		/// Fired when the user selects Help/About device menu item.
		/// </summary>
		public event System.EventHandler MnuHelpAboutDevice_Click;
		private void simulatorMnuHelpAboutDevice_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuHelpAboutDevice_Click, this);
		}

		/// <summary>
		/// Fired when the user has clicked in the audiogram graph.
		/// </summary>
		private void iGraphView_AudiogramClick(object sender, AudiogramClickEventArgs e)
		{
			// draw the focus to the AudiogramGraph, so that the user can move selector with arrow keys.
			((Control)iGraphView).Focus();

			// Deleting curves reloads the audiogram
			if (e.operation == BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramCurveOperation.DeleteSingleCurve || e.operation == BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramCurveOperation.DeleteAllCurves)
			{
				// Curve deletions in the graph are turned into a reload request instead of an
				// AudiogramClick, so AudiogramClick subscribers never receive DeleteSingleCurve or
				// DeleteAllCurves.
				SafeEventHandler.SafeEventCall(MnuEditReloadAudiogram_Click, this);
			}
			else
			{
				// Copies ear, curve type, frequency, level and operation into new args and raises
				// them through the AudiogramClick overload of SafeEventCall, which shows a dialog
				// if a subscriber throws.
				SafeEventCall(AudiogramClick, new AudiogramClickEventArgs(e.ear, e.curveType, e.frequency, e.level, e.operation));
			}
		}

		private void iGraphView_Audiogram1PaintEvent(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
			// Relays the paint with this control as sender; the PaintEventArgs, including its
			// Graphics, are passed through unchanged.
			if (Audiogram1PaintEvent != null)
			{
				Audiogram1PaintEvent(this, pe);
			}
		}

		private void iGraphView_Audiogram2PaintEvent(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
			if (Audiogram2PaintEvent != null)
			{
				Audiogram2PaintEvent(this, pe);
			}
		}

		private void iGraphView_PicturesSelection_Changed(object sender, EventArgs<bool> e)
		{
			// Each selection handler copies only Value into new args. It serves both the
			// graph-area event and the menu click handlers further below.
			SafeEventHandler.SafeEventCall(PicturesSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_SpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(SpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_SpeechLettersSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(SpeechLettersSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_SeveritySelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(SeveritySelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_NormalAudiogramSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(NormalAudiogramSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_PersonalSpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(PersonalSpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_UnusableAreaSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(UnusableAreaSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_VisibleSpeechSelection_Changed(object sender, EventArgs<bool> e)
		{
			SafeEventHandler.SafeEventCall(VisibleSpeechSelection_Changed, new EventArgs<bool>(e.Value), this);
		}

		private void iGraphView_DefaultOverlaySettings_Click(object sender, System.EventArgs e)
		{
			// Raised only when there are subscribers; the original EventArgs are passed on.
			if (DefaultOverlaySettings_Click != null)
			{
				SafeEventHandler.SafeEventCall(DefaultOverlaySettings_Click, e, this);
			}
		}

		private void iGraphView_OverlaySelectionChanged(object sender, System.EventArgs e)
		{
			if (OverlaySelectionChanged != null)
			{
				SafeEventHandler.SafeEventCall(OverlaySelectionChanged, e, this);
			}
		}

		public event System.EventHandler MnuViewHL_Click;
		private void simulatorMnuViewHL_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewHL_Click, e, this);
		}

		public event System.EventHandler MnuViewSPL_Click;
		private void simulatorMnuViewSPL_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewSPL_Click, e, this);
		}

		public event System.EventHandler MnuViewLeft_Click;
		private void simulatorMnuViewLeft_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewLeft_Click, e, this);
		}

		public event System.EventHandler MnuViewRight_Click;
		private void simulatorMnuViewRight_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewRight_Click, e, this);
		}

		public event System.EventHandler MnuViewLeftRight_Click;
		private void simulatorMnuViewLeftRight_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewLeftRight_Click, e, this);
		}

		/// <summary>
		/// Fired when user toggle the pictures overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysPictures_Click(object sender, System.EventArgs e)
		{
			// Requests the opposite of the current check mark, so an unchecked item sends true.
			// The item stays unchecked until the host sets Pictures, whose setter updates Checked.
			iGraphView_PicturesSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysPictures.Checked));
		}

		/// <summary>
		/// Fired when user toggle the speech banana overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysSpeechBanana_Click(object sender, System.EventArgs e)
		{
			// Same inversion as the Pictures item; the SpeechBanana setter updates Checked.
			iGraphView_SpeechBananaSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysSpeechBanana.Checked));
		}

		/// <summary>
		/// Fired when user toggle the speech letters overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysSpeechLetters_Click(object sender, System.EventArgs e)
		{
			iGraphView_SpeechLettersSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysSpeechLetters.Checked));
		}

		/// <summary>
		/// Fired when user toggle the severity overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysSeverity_Click(object sender, System.EventArgs e)
		{
			iGraphView_SeveritySelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysSeverity.Checked));
		}

		/// <summary>
		/// Fired when user toggle the normal audiogram overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysNormalAudiogram_Click(object sender, System.EventArgs e)
		{
			iGraphView_NormalAudiogramSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysNormalAudiogram.Checked));
		}

		/// <summary>
		/// Fired when user toggle the unusable area overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysUnusableArea_Click(object sender, System.EventArgs e)
		{
			iGraphView_UnusableAreaSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysUnusableArea.Checked));
		}

		/// <summary>
		/// Fired when user toggle the personal speech banana overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysPersonalSpeechBanana_Click(object sender, System.EventArgs e)
		{
			iGraphView_PersonalSpeechBananaSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysPersonalSpeechBanana.Checked));
		}

		/// <summary>
		/// Fired when user toggle the vizible speech overlay selection menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysVisibleSpeech_Click(object sender, System.EventArgs e)
		{
			iGraphView_VisibleSpeechSelection_Changed(this, new EventArgs<bool>(!this.simulatorMnuViewOverlaysVisibleSpeech.Checked));
		}

		/// <summary>
		/// Fired whenever the user clicks on the Default overlay settings sub menu item.
		/// </summary>
		private void simulatorMnuViewOverlaysDefault_Click(object sender, System.EventArgs e)
		{
			// The menu's Default item and the graph area's default overlay command share one
			// handler and raise the same event.
			iGraphView_DefaultOverlaySettings_Click(this, e);
		}

		public event System.EventHandler MnuMeasurementStart_Click;
		private void simulatorMnuMeasurementStart_Click(object sender, System.EventArgs e)
		{
			// Measurement menu clicks are relayed one to one to the matching public events; this
			// class does not start or stop anything itself.
			SafeEventHandler.SafeEventCall(MnuMeasurementStart_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementStop_Click;
		private void simulatorMnuMeasurementStop_Click(object sender, System.EventArgs e)
		{
			// Also the target of the control panel's Stop_Click subscription made in the
			// ControlPanel getter.
			SafeEventHandler.SafeEventCall(MnuMeasurementStop_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementRecord_Click;
		private void simulatorMnuMeasurementRecord_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementRecord_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementRepeat_Click;
		private void simulatorMnuMeasurementRepeat_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementRepeat_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementSimulate_Click;
		private void simulatorMnuMeasurementSimulate_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementSimulate_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementResetPeakHold_Click;
		private void simulatorMnuMeasurementResetPeakHold_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementResetPeakHold_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementFile_Click;
		private void simulatorMnuMeasurementFile_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementFile_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementCdPlayer_Click;
		private void simulatorMnuMeasurementCdPlayer_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementCdPlayer_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementLive_Click;
		private void simulatorMnuMeasurementLive_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementLive_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementRecording_Click;
		private void simulatorMnuMeasurementRecording_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementRecording_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementTalkOver_Click;
		private void simulatorMnuMeasurementTalkOver_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementTalkOver_Click, e, this);
		}

		public event System.EventHandler MnuMeasurementReferenceAudiogram_Click;
		private void simulatorMnuMeasurementReferenceAudiogram_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuMeasurementReferenceAudiogram_Click, e, this);
		}

		public event System.EventHandler MnuToolsCalibrationHeadphones_Click;
		private void simulatorMnuToolsCalibrationHeadphones_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuToolsCalibrationHeadphones_Click, e, this);
		}

		public event System.EventHandler MnuToolsCalibrationSpeakerSystem_Click;
		private void simulatorMnuToolsCalibrationSpeakerSystem_Click(object sender, System.EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuToolsCalibrationSpeakerSystem_Click, e, this);
		}

		#endregion

		#region IControlPlugin Members...

		/// <summary>
		/// Returns the GUI object containing the control panel.
		/// </summary>
		public IControlPanel GetControlPanel()
		{
			// Reading ControlPanel creates the panel on first use. The cast throws
			// InvalidCastException if the subclass's panel does not implement IControlPanel.
			return (IControlPanel)ControlPanel;
		}

		#endregion

		public event System.EventHandler EarSelectionChange;

		private void Simulation_EarSelectionChange(Object sender, EarSelectionEventArgs e)
		{
			SafeEventHandler.SafeEventCall(EarSelectionChange, e, this);
		}

		/// <summary>
		/// redirect functionality for the earsel change
		/// </summary>
		public EarStates EarSelection
		{
			set
			{
				// Write-only: updates the field and the graph view's ear selection but, unlike
				// MeasurementEar, leaves the view menu check marks alone.
				measurementEar = value;
				iGraphView.EarSelection = measurementEar;
			}
		}

		/// <summary>
		/// Indicates whether the graph area is visible.
		/// </summary>
		[Category("Layout"), Description("Get or set the GraphAreaVisible property (the Graph area will become invisible).")]
		public bool GraphAreaVisible
		{
			get
			{
				return iGraphView.GraphAreaVisible;
			}
			set
			{
				iGraphView.GraphAreaVisible = value;
			}
		}

		/// <summary>
		/// Indicates the current test modality.
		/// </summary>
		[Category("Misc"), Description("Get current Test Modality.")]
		public VsmTypes.TestModality CurrentTestModality
		{
			get
			{
				return currentTestModality;
			}
		}

		/// <summary>
		/// Indicates the Measurement ear.
		/// </summary>
		[Category("Misc"), Description("Get or set Measurement ear.")]
		public EarStates MeasurementEar
		{
			get
			{
				// Reads from the graph view, so it returns what the graph view holds even if that
				// differs from the measurementEar field.
				return iGraphView.MeasurementEar;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "MeasurementEar set(): " + value.ToString());

				measurementEar = value;

				// The field and the graph view are updated before the menus, so the checks below
				// see the new ear.
				iGraphView.MeasurementEar = measurementEar;

				// In binaural mode the combined item stays checked. In monaural mode Left or Right
				// moves the check mark, while EarStates.Both leaves both items unchanged.
				if (currentViewMode != ViewMode.Binaural)
				{
					if (currentViewMode == ViewMode.Monural && measurementEar == EarStates.Left)
					{
						this.simulatorMnuViewLeft.Checked = true;
						this.simulatorMnuViewRight.Checked = false;
					}
					else if (currentViewMode == ViewMode.Monural && measurementEar == EarStates.Right)
					{
						this.simulatorMnuViewLeft.Checked = false;
						this.simulatorMnuViewRight.Checked = true;
					}
				}
			}
		}

		/// <summary>
		/// Indicates the View Mode.
		/// </summary>
		[Category("Misc"), Description("Get or set View Mode (Monaural, Binaural).")]
		public ViewMode GraphViewMode
		{
			get
			{
				return currentViewMode;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "GraphViewMode set(): " + value.ToString());

				// Only the field and the graph view change here. Menu check marks and toolbar
				// buttons follow on the next UpdateViewModeToolbarButtons or
				// UpdateToolbarButtonImages call.
				currentViewMode = value;

				iGraphView.GraphViewMode = currentViewMode;
			}
		}

		/// <summary>
		/// Indicates the Dual Graph View mode.
		/// </summary>
		[Category("Misc"), Description("Get or set Dual Graph View mode (Left+Right, Right+Left).")]
		public BinauralMode DualGraphView
		{
			get
			{
				return currentDualGraphView;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "DualGraphView set(): " + value.ToString());

				// Writing the same value does nothing, so toolbar images and tags are rebuilt only
				// on a real layout change.
				if (currentDualGraphView != value)
				{
					currentDualGraphView = value;

					iGraphView.DualGraphView = currentDualGraphView;

					UpdateToolbarButtonImages();

					UpdateViewModeToolbarButtons(currentViewMode, measurementEar);
				}
			}
		}

		/// <summary>
		/// Indicates the Graph Type.
		/// </summary>
		[Category("Misc"), Description("Set Graph Type (SPL/HL).")]
		public GraphType GraphType
		{
			get
			{
				return currentGraphType;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "GraphType set(): " + value.ToString());

				// There is no equality check, so setting the current value still rebuilds the
				// toolbar images. The field is updated first because UpdateToolbarButtonImages
				// reads it.
				currentGraphType = value;

				UpdateToolbarButtonImages();

				iGraphView.GraphType = currentGraphType;
			}
		}
		/// <summary>
		/// Indicates the Live Curve Type.
		/// </summary>
		[Category("Behavior"), Description("Set the Live Curve type property (Bars, Pins).")]
		public FftPresentationMode LiveCurveType
		{
			get
			{
				return liveCurveType;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "LiveCurveType set(): " + value.ToString());

				liveCurveType = value;
				iGraphView.LiveCurveType = liveCurveType; // Send property setting forward to IGraphView
			}
		}
		/// <summary>
		/// Indicates the Live Curve Resolution.
		/// </summary>
		[Category("Behavior"), Description("Set the Live Curve resolution property (3 or 24 pins per octave).")]
		public FftResolution LiveCurveResolution
		{
			get
			{
				return liveCurveResolution;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "LiveCurveResolution set(): " + value.ToString());

				liveCurveResolution = value;
				iGraphView.LiveCurveResolution = liveCurveResolution; // Send property setting forward to IGraphView
			}
		}

		/// <summary>
		/// Indicates the Audiogram 1 (Left Audiogram) Editable property.
		/// </summary>
		[Category("Misc"), Description("Get or Set Audiogram 1 Editable property.")]
		public bool Audiogram1Editable
		{
			get
			{
				return iGraphView.Audiogram1Editable;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "Audiogram1Editable set(): " + value.ToString());

				iGraphView.Audiogram1Editable = value;
			}
		}

		/// <summary>
		/// Indicates the Audiogram 2 (Right Audiogram) Editable property.
		/// </summary>
		[Category("Misc"), Description("Get or Set Audiogram 2 Editable property.")]
		public bool Audiogram2Editable
		{
			get
			{
				return iGraphView.Audiogram2Editable;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "Audiogram2Editable set(): " + value.ToString());

				iGraphView.Audiogram2Editable = value;
			}
		}

		/// <summary>
		/// The pictures overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Pictures on the axes of the audiogram graph.")]
		public bool Pictures
		{
			get
			{
				// Overlay getters read vsmView. The overlay setters are the only code in this
				// class that changes the overlay menu check marks, which keeps them equal to the
				// vsmView flags.
				return vsmView.Pictures;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "Pictures set(): " + value.ToString());

				vsmView.Pictures = value;
				// Setting Checked after vsmView keeps the next menu click's inversion correct:
				// after Pictures = true, a click requests false.
				this.simulatorMnuViewOverlaysPictures.Checked = value;
			}
		}

		/// <summary>
		/// The speech banana overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Speech Banana overlay in the audiogram graph.")]
		public bool SpeechBanana
		{
			get
			{
				return vsmView.SpeechBanana;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "SpeechBanana set(): " + value.ToString());

				vsmView.SpeechBanana = value;
				this.simulatorMnuViewOverlaysSpeechBanana.Checked = value;
			}
		}

		/// <summary>
		/// The speech letters overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Speech Letters overlay in the audiogram graph.")]
		public bool SpeechLetters
		{
			get
			{
				return vsmView.SpeechLetters;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "SpeechLetters set(): " + value.ToString());

				vsmView.SpeechLetters = value;
				this.simulatorMnuViewOverlaysSpeechLetters.Checked = value;
			}
		}

		/// <summary>
		/// The severity overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Severity overlay in the audiogram graph.")]
		public bool Severity
		{
			get
			{
				return vsmView.Severity;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "Severity set(): " + value.ToString());

				vsmView.Severity = value;
				this.simulatorMnuViewOverlaysSeverity.Checked = value;
			}
		}

		/// <summary>
		/// The normal audiogram overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Normal Audiogram overlay in the audiogram graph.")]
		public bool NormalAudiogram
		{
			get
			{
				return vsmView.NormalAudiogram;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "NormalAudiogram set(): " + value.ToString());

				vsmView.NormalAudiogram = value;
				this.simulatorMnuViewOverlaysNormalAudiogram.Checked = value;
			}
		}

		/// <summary>
		/// The unusable area overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Unusable Area overlay in the audiogram graph.")]
		public bool UnusableArea
		{
			get
			{
				return vsmView.UnusableArea;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "UnusableArea set(): " + value.ToString());

				vsmView.UnusableArea = value;
				this.simulatorMnuViewOverlaysUnusableArea.Checked = value;
			}
		}

		/// <summary>
		/// The personal speech banana overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Personal Speech Banana overlay in the audiogram graph.")]
		public bool PersonalSpeechBanana
		{
			get
			{
				return vsmView.PersonalSpeechBanana;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "PersonalSpeechBanana set(): " + value.ToString());

				vsmView.PersonalSpeechBanana = value;
				this.simulatorMnuViewOverlaysPersonalSpeechBanana.Checked = value;
			}
		}

		/// <summary>
		/// The predicted UCL overlay selection property for the left side audiogram.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Predicted UCL overlay in the Left side audiogram graph.")]
		public bool PredictedUclLeft
		{
			get
			{
				return vsmView.PredictedUclLeft;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "PredictedUclLeft set(): " + value.ToString());

				// No menu item is updated, because the predicted UCL overlays have none.
				vsmView.PredictedUclLeft = value;
			}
		}

		/// <summary>
		/// The predicted UCL overlay selection property for the right side audiogram.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Predicted UCL overlay in the Right side audiogram graph.")]
		public bool PredictedUclRight
		{
			get
			{
				return vsmView.PredictedUclRight;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "PredictedUclRight set(): " + value.ToString());

				vsmView.PredictedUclRight = value;
			}
		}

		/// <summary>
		/// The visible speech overlay selection property.
		/// </summary>
		[Category("OverlaySelections"), Description("Show Visible Speech overlay in the audiogram graph.")]
		public bool VisibleSpeech
		{
			get
			{
				return vsmView.VisibleSpeech;
			}
			set
			{
				if (debugOn)
					OdsTrace.Instance.WriteInfo(testModalityString + "VisibleSpeech set(): " + value.ToString());

				vsmView.VisibleSpeech = value;
				this.simulatorMnuViewOverlaysVisibleSpeech.Checked = value;
			}
		}

		/// <summary>
		/// The Background color of the graph area.
		/// </summary>
		[Category("Layout"), Description("Get or set the Background color of the graph area.")]
		public Color GraphBackgroundColor
		{
			get
			{
				return iGraphView.GraphBackgroundColor;
			}
			set
			{
				iGraphView.GraphBackgroundColor = value;
			}
		}

		/// <summary>
		/// The DemoLabelColor Label ForeColor.
		/// </summary>
		[Category("Layout"), Description("Get or set the ForeColor of the Demo Label Label.")]
		public Color DemoLabelColor
		{
			get
			{
				return iGraphView.DemoLabelColor;
			}
			set
			{
				iGraphView.DemoLabelColor = value;
			}
		}

		/// <summary>
		/// The DemoPeriodLabelColor Label ForeColor.
		/// </summary>
		[Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
		public Color DemoPeriodLabelColor
		{
			get
			{
				return iGraphView.DemoPeriodLabelColor;
			}
			set
			{
				iGraphView.DemoPeriodLabelColor = value;
			}
		}

		/// <summary>
		/// The ShowDemoLabel option (used for licensing).
		/// </summary>
		[Category("Misc"), Description("Get or set the ShowDemoLabel option (this is used for licensing).")]
		public bool ShowDemoLabel
		{
			get
			{
				return iGraphView.ShowDemoLabel;
			}
			set
			{
				iGraphView.ShowDemoLabel = value;
			}
		}

		/// <summary>
		/// The Reminding Trial Period option (used for licensing).
		/// </summary>
		[Category("Misc"), Description("Get or set the remaining trial period (this is used for licensing).")]
		public int RemainingTrialPeriod
		{
			get
			{
				return iGraphView.RemainingTrialPeriod;
			}
			set
			{
				iGraphView.RemainingTrialPeriod = value;
			}
		}

		/// <summary>
		/// The Valid ear states option; added for BMhs01135, used in enabling buttons in droptone only.
		/// </summary>
		[Category("Misc"), Description("Get or set the valid ear states for this test modality (must be Set before Get!).")]
		public EarStates ValidEarstates
		{
			get
			{
				return validEarstates;
			}
			set
			{
				// Stored first so that the subclass's SetViewModeToolbarButtonEnabledState, called
				// next, can read the new set of ear states.
				validEarstates = value;

				SetViewModeToolbarButtonEnabledState();
			}
		}

		/// <summary>
		/// The Zoomable property on both audiogram graphs.
		/// </summary>
		[Category("Layout"), Description("Get or set the Zoomable property on both audiogram graphs.")]
		public bool Zoomable
		{
			get
			{
				return iGraphView.Zoomable;
			}
			set
			{
				// Forwarded unchanged; ResetZoom resets the current zoom factor separately.
				iGraphView.Zoomable = value;
			}
		}
	}
}
