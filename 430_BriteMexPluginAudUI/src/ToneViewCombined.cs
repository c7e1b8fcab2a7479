/*
 * Shows the left and right tone audiograms together on one overlay graph, with a masking table, an
 * ABR threshold table and a conversion table below it, a multi-Weber strip above it, and user view
 * boxes in a right panel and a bottom panel. Both constructors end in Init. Init creates the Weber
 * control, the graph and the tables before InitializeComponent builds the panels, then
 * Init(options) places everything inside one DisableLayout(true)/DisableLayout(false) pair. Every
 * Resize runs LayoutView, which sizes the panels and then lays out the graph, tables and shadow.
 * Both ears share one graph and one masking/threshold table, so ear-specific lookups return the
 * same instance for Left and Right.
 */
namespace BriteMex.Plugin.Aud.UI {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using BriteMex.Data.Audiogram.Aud200_5;
    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Shows tone audiogram in a combined dynamic mode. 
    /// Used by AudView.
    /// </summary>
    public sealed class ToneViewCombined : ToneView {
        #region Global variables
        /// <summary>
        /// The single graph that draws both ears. It is created before InitializeComponent so its
        /// mouse and size events can be wired early, and it is disposed and set to null in Dispose.
        /// </summary>
        private AudiogramGraphOverlays _audiogramGraph;
        /// <summary>
        /// Selection shadow drawn behind the graph. SelectEar sets its Selected flag, and
        /// SetShadowBounds places it from the size that SetView computes.
        /// </summary>
        private AudiogramSelectShadow _audiogramShadow;
        /// <summary>
        /// Masking table, shown by ShowMaskingTableView. Its bounds are also copied onto
        /// _thresholdsTable, so the two share one slot under the graph.
        /// </summary>
        private MaskingTable _maskingTable;
        /// <summary>
        /// Threshold table used in the ABR view. Edits, focus and ear-toggle events from it are
        /// routed back into this view's handlers.
        /// </summary>
        private MaskingTable _thresholdsTable;
        /// <summary>
        /// Conversion table used in the ABR view. It is positioned below the threshold table only
        /// in manual entry.
        /// </summary>
        private MaskingTable _abrConversionTable;
        /// <summary>
        /// Extra pixels reserved under the graph in SetView and SetMultiWeberControlBounds, and
        /// also added to the shadow's width so the shadow reaches past the graph.
        /// </summary>
        private const int ShadowMargin = 15;
        /// <summary>
        /// Fixed height given to the masking table's bounds. The threshold table copies those
        /// bounds, so it gets the same height.
        /// </summary>
        private const int MaskingTableHeight = 90;
        /// <summary>
        /// Height of the conversion table when it is placed in manual entry.
        /// </summary>
        private const int AbrTableHeight = 70;
        /// <summary>
        /// Weber result strip hosted in _weberPanel. Its box positions are recomputed whenever the
        /// graph's size or frequency range changes.
        /// </summary>
        private MultiWeberControl _multiWeberControl;
        /// <summary>
        /// Panel docked at the top of _graphPanel that holds the Weber strip.
        /// </summary>
        private FlickerFreePanel _weberPanel;
        /// <summary>
        /// The panel containing the audiogram graph
        /// </summary>
        private FlickerFreePanel _audiogramGraphPanel;
        /// <summary>
        /// Graph plot size plus margins, computed in SetView and overwritten by
        /// SetMultiWeberControlBounds. SetShadowBounds reads it, so SetView must run first, as
        /// every Show* method does.
        /// </summary>
        private Size _newSize;
        /// <summary>
        /// Area available to the graph after extra height is reserved. It is set in SetView and
        /// later read by SetShadowBounds.
        /// </summary>
        private Rectangle _availablePanelForGraph;
        /// <summary>
        /// Component container, disposed with the control when it is not null.
        /// </summary>
        private IContainer _components;
        /// <summary>
        /// Outer panel holding the graph panel and the Weber panel. LayoutView resizes it to the
        /// space the box panels leave free.
        /// </summary>
        private FlickerFreePanel _graphPanel;
        /// <summary>
        /// Panel docked on the right that holds user view boxes. Its width is subtracted from the
        /// graph panel only when it holds controls.
        /// </summary>
        private FlickerFreePanel _vcPanel;
        /// <summary>
        /// Panel docked at the bottom that holds user view boxes. Its height is subtracted from the
        /// graph panel only when it holds controls.
        /// </summary>
        private FlickerFreePanel _hcPanel;
        #endregion

        #region Imports
        /// <summary>
        /// Win32 key query. The high bit (0x8000) of the result is set while the key is held down,
        /// and the mouse-move handler tests it for Shift.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor taking the separate options and settings
        /// </summary>
        /// <param name="symbolProvider">responsible for lending out audiogram symbols</param>
        /// <param name="boxContainer">Containing boxes</param>
        /// <param name="options">ToneViewOptions</param>
        /// <param name="generalMeasurementSettings">General measurement settings</param>
        /// <param name="measSetings">The tone measurement settings</param>
        /// <param name="audiometer">Current audiometer</param>
        /// <param name="testModality">TestModality</param>
        /// <param name="languageSpecificSettings"></param>
        /// <param name="generalOptions">General view options</param>
        public ToneViewCombined(IToneSymbolProvider symbolProvider, UserViewBoxContainerTone boxContainer, ILanguageSpecificSettings languageSpecificSettings, IToneViewOptions options, IGeneralMeasurementSettings generalMeasurementSettings, IToneMeasurementSettings measSetings, IAudioDevice audiometer, IToneTestModality testModality, IGeneralViewOptions generalOptions)
            : base(symbolProvider, boxContainer, options,  generalMeasurementSettings, measSetings, audiometer, testModality, true, generalOptions) {
            // Runs after the base constructor, so base state such as FrequencyRange and the symbol
            // options is already set up.
            Init(languageSpecificSettings, options, generalMeasurementSettings, testModality);
        }

        /// <summary>
        /// Constructor taking the audiometer configuration
        /// </summary>
        /// <param name="symbolProvider">responsible for lending out audiogram symbols</param>
        /// <param name="boxContainer">Containing boxes</param>
        /// <param name="config">The configuration of the audiometer</param>
        /// <param name="audiometer">Current audiometer</param>
        /// <param name="testModality">TestModality</param>
        /// <param name="languageSpecificSettings"></param>
        public ToneViewCombined(IToneSymbolProvider symbolProvider, UserViewBoxContainerTone boxContainer, ILanguageSpecificSettings languageSpecificSettings, IConfiguration config, IAudioDevice audiometer, IToneTestModality testModality)
            : base(symbolProvider, boxContainer, config, audiometer, testModality, true) {
            // Same setup as the other constructor, with options and measurement settings taken
            // from the configuration.
            Init(languageSpecificSettings, config.ToneViewOptions, config.GeneralMeasurementSettings, testModality);
        }

        /// <summary>
        /// The order matters. The Weber control, graph and tables must exist before
        /// InitializeComponent, and Init(options) reads _graphPanel and _weberPanel, which only
        /// InitializeComponent creates. After that the frequency range, parent handler, first
        /// layout and central shape are applied.
        /// </summary>
        private void Init(ILanguageSpecificSettings languageSpecificSettings, IToneViewOptions options, IGeneralMeasurementSettings generalMeasurementSettings, IToneTestModality testModality) {
            // Records that the combined tone view was opened.
            TrackingAnalyst.Instance.TrackFeature("AudView.Tone Combined");

            InitalizeMultiWeberControl();
            IntialObjectCreations(languageSpecificSettings);

            InitializeComponent();
            Init(options);


            // The modality's range is applied only when it defines a ToneView. The assignment goes
            // through the overriding setter, which re-lays out the tables if the range differs.
            if (testModality.ToneView != null)
                FrequencyRange = testModality.FrequencyRange;
            ParentChanged += ToneViewCombined_ParentChanged;
            // Calls the resize handler directly so the first layout happens without waiting for a
            // Resize event; the handler ignores its arguments.
            ToneViewCombined_Resize(this, null);
            // Adds or removes the central shape to match the current ABR mode.
            UpdateGraph_EHL_andOtherStuff(generalMeasurementSettings.ManualEntryType);
        }

        /// <summary>
        /// The Weber control is created and its result event subscribed here. PlaceGraphs later
        /// adds it to _weberPanel.
        /// </summary>
        private void InitalizeMultiWeberControl() {
            _multiWeberControl = new MultiWeberControl();
            _multiWeberControl.Name = "multiWeberControl";
            _multiWeberControl.ResultAboutToBeChangedEvent += MultiWeberControl_OnResultAboutToBeChanged;
        }

        /// <summary>
        /// Intial objects creations for components that need to be allocated on forehand.
        /// This is done because it should be possible to setup events in constructor.
        /// </summary>
        private void IntialObjectCreations(ILanguageSpecificSettings languageSpecificSettings) {
            // Symbol size is a percentage of the combined base size; for example, a
            // RelativeSymbolSize of 150 gives 1.5 × SymbolSizeCombined. UpdateSymbolHeight uses
            // the same formula.
            SymbolHeight = ToneShape.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize / 100f;
            _audiogramGraph = new AudiogramGraphOverlays(languageSpecificSettings);
            _audiogramGraph.SymbolHeight = SymbolHeight;
            // MouseDown, not MouseClick, drives the click handler, so it fires on press rather
            // than on release.
            _audiogramGraph.MouseDown += audiogramGraph_MouseClick;
            _audiogramGraph.MouseDoubleClick += audiogramGraph_MouseDoubleClick;
            _audiogramGraph.MouseMove += audiogramGraph_MouseMove;
            _audiogramGraph.MouseLeave += audiogramGraph_MouseLeave;
            _audiogramGraph.ClientSizeChanged += audiogramGraph_ClientSizeChanged;
            // The masking table is built against the shared graph with the frequency range current
            // at construction; later range changes reach it through UpdateMaskingTables.
            _maskingTable = new MaskingTable(_audiogramGraph, GraphViewMode.Threshold, FrequencyRange);
            _thresholdsTable = new MaskingTable(_audiogramGraph, GraphViewMode.Threshold, true);
            // A changed threshold in the table flows to UpdateThreshHoldsValue, which writes it
            // back into the table field and passes it to the base.
            _thresholdsTable.TresholdChanged += thresholdsTable_TresholdChanged;
            _thresholdsTable.TresholdTableGotFocus += thresholdsTable_TresholdTableGotFocus;
            // Toggle and change events share one handler, which acts only on Left or Right.
            _thresholdsTable.ToggleMeasurementEar += thresholdsTable_ChangeMeasurementEar;
            _thresholdsTable.ChangeMeasurementEar += thresholdsTable_ChangeMeasurementEar;
            // Conversion-mode table. ShowABRViev shows it together with the threshold table.
            _abrConversionTable = new MaskingTable(_audiogramGraph, GraphViewMode.Conversion, FrequencyRange);
            _audiogramShadow = new AudiogramSelectShadow();
        }

        /// <summary>
        /// Needs InitializeComponent to have run, because it reads _graphPanel.BackColor and
        /// subscribes to _weberPanel.Resize.
        /// </summary>
        private void Init(IToneViewOptions iToneViewOptions) {
            SuspendLayout();
            // The Font scale mode with a 6×13 base lets the control rescale with the system font.
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ResumeLayout();

            // The graph takes the panel's background colour so it blends into the panel.
            _audiogramGraph.BackColor = _graphPanel.BackColor;

            // Gives the masking table the same left and right insets as the graph.
            _maskingTable.RightMargin = _audiogramGraph.Margin.Right;
            _maskingTable.LeftMargin = _audiogramGraph.Margin.Left;
            UpdateMaskingTableTitle();

            _weberPanel.Resize += WeberPanel_OnResize;
            // The multi-Weber strip is used only when the options select the extended Weber test.
            IsMultiWeberChosenInOptions = iToneViewOptions.SpecialTests.Weber.Equals(WeberSelection.Extended);
            UpdateMultiWeberControl_Enabled();
            // Must be set before PlaceGraphs, which uses it for the masking table's initial
            // visibility.
            ShowMaskingLevel = iToneViewOptions.ShowMaskingLevel;

            // Adding the controls and filling the tables happens while layout is suspended, so the
            // panel is laid out once at the DisableLayout(false) call. UpdateMaskingTables
            // receives no audiogram data here.
            DisableLayout(true);
            PlaceGraphs();
            UpdateMaskingTables(null, null);
            _audiogramGraph.TopRightText = string.Empty;
            DisableLayout(false);
        }
        #endregion
        
        /// <summary>
        /// This method is called when the configuration is uppdated from previos view.
        /// </summary>
        /// <param name="config">The configuration of the audiometer</param>
        public override void UpdateControl(IConfiguration config) {
            // Once the base has applied the new configuration, the conversion table is refreshed
            // and the whole view is laid out again.
            base.UpdateControl(config);
            UpdateConversionTable();
            LayoutView();
        }

        /// <summary>
        /// Updates the overlays to match the curves that should be visible
        /// </summary>
        /// <param name="overlaySelection">Which of the curves that should be visable</param>
        public override void UpdateOverlaysSelection(IOverlaySelection overlaySelection) {
            // After the base updates its selection, the graph overlays are switched and the graph
            // is invalidated so the change is painted.
            base.UpdateOverlaysSelection(overlaySelection);
            _audiogramGraph.UpdateOverlays(overlaySelection);
            _audiogramGraph.Invalidate();
        }
       
        /// <summary>
        /// True when any of Left, Right or Both is present and marked measured; a missing key
        /// counts as not measured. Example: {Left: false, Both: true} gives true.
        /// </summary>
        internal override bool GetAmbientNoiseSymbolsVisibility(Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK) {
            return (ambientNoiseMeasured.ContainsKey(EarStates.Left) && ambientNoiseMeasured[EarStates.Left] ||
                ambientNoiseMeasured.ContainsKey(EarStates.Right) && ambientNoiseMeasured[EarStates.Right] ||
                ambientNoiseMeasured.ContainsKey(EarStates.Both) && ambientNoiseMeasured[EarStates.Both]);
        }
        internal override void ShowAccumulatedAmbientNoiseStatus(Dictionary<EarStates, bool> curveExists, Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK) {
            // Each ear passes when its key is missing or its value is true in both dictionaries,
            // and the icon shows only if every ear passes. Empty dictionaries give true. Example:
            // Left measured true but Left all-OK false gives false.
            bool showIcon = (!ambientNoiseMeasured.ContainsKey(EarStates.Left) || ambientNoiseMeasured[EarStates.Left]) &&
                (!ambientNoiseAllOK.ContainsKey(EarStates.Left) || ambientNoiseAllOK[EarStates.Left]) &&
                (!ambientNoiseMeasured.ContainsKey(EarStates.Right) || ambientNoiseMeasured[EarStates.Right]) &&
                (!ambientNoiseAllOK.ContainsKey(EarStates.Right) || ambientNoiseAllOK[EarStates.Right]) &&
                (!ambientNoiseMeasured.ContainsKey(EarStates.Both) || ambientNoiseMeasured[EarStates.Both]) &&
                (!ambientNoiseAllOK.ContainsKey(EarStates.Both) || ambientNoiseAllOK[EarStates.Both]);
            // The graph's own icon is set first, then the base does its part of the status
            // handling.
            _audiogramGraph.ShowAccumulatedAmbientNoiseStatus(showIcon);
            base.ShowAccumulatedAmbientNoiseStatus(curveExists, ambientNoiseMeasured, ambientNoiseAllOK);
        }
        internal override void ClearAccumulatedAmbientNoiseStatus() {
            // Hides the graph's accumulated noise icon before the base clears its own state.
            _audiogramGraph.ShowAccumulatedAmbientNoiseStatus(false);
            base.ClearAccumulatedAmbientNoiseStatus();
        }

        /// <summary>
        /// Redraws the masking curves on the graph.
        /// </summary>
        /// <param name="visible">Visibility of the curves.</param>
        public override void RedrawMasking(bool visible) {
            base.RedrawMasking(visible);
            // After the base redraws the masking curves, the graph's masking warning is refreshed
            // to match.
            _audiogramGraph.RefreshMaskingWarning();
        }

        #region Properties
        /// <summary>
        /// The frequency range shown in the graph and tables
        /// </summary>
        public override FrequencyRange FrequencyRange {
            // Reads the base class's range unchanged.
            get { return base.FrequencyRange; }
            set {
                // An unchanged range returns at once and skips the relayout below.
                if(base.FrequencyRange.Equals(value))
                    return;
                    
                base.FrequencyRange = value;
                
                // ShowMaskingLevel is assigned to itself so its setter runs again under the new
                // range. If the value read back differs, the tables are reinserted and the graphs
                // placed again.
                bool lastShowMaskingLevel = ShowMaskingLevel;
                ShowMaskingLevel = ShowMaskingLevel;
                if(lastShowMaskingLevel != ShowMaskingLevel) {                    
                    InsertTables();
                }
                // Table and Weber updates happen while layout is suspended; PerformLayout then
                // applies them in one pass.
                DisableLayout(true);                
                if(lastShowMaskingLevel != ShowMaskingLevel)
                    PlaceGraphs();                
                UpdateMaskingTables();
                // Weber box positions follow the graph's frequency columns, which move when the
                // range changes.
                _multiWeberControl.HorizontalBoxPositions = GetHorizontalPositionsForWeber(_audiogramGraph);
                DisableLayout(false);
                PerformLayout();
            }
        }
        #endregion

        /// <summary>
        /// Calculates heigt depending on the location of the box and the boxsize 
        /// </summary>
        /// <param name="boxPlacementParam">Location of the box</param>
        /// <param name="clientSize">The size of the client</param>
        /// <param name="maxBoxSize">Orginal size of the box</param>
        /// <param name="aspectRatio">Height/Width</param>
        /// <returns>New box height</returns>
        protected override int GetAvailableHeight(BoxPlacement boxPlacementParam, Size clientSize, Size maxBoxSize, float aspectRatio) {
            // Only a South placement takes the box height out of the available height. Example:
            // client 800×600, box 200×100, South, aspect 0.75: width 800 × 0.75 = 600, capped at
            // 600 − 100 = 500, so 500 is returned.
            int heightOfSouthPanel = boxPlacementParam.Equals(BoxPlacement.South) ?
                                                maxBoxSize.Height :
                                                0;
            int availableHeight = clientSize.Height - heightOfSouthPanel;
            return Math.Min((int)Math.Round((GetAvailableWidthPanels(boxPlacementParam, clientSize, maxBoxSize) * aspectRatio)), availableHeight);
        }

        /// <summary>
        /// Calculates available width for the boxes depending on the location of the box and the boxsize
        /// </summary>
        /// <param name="boxPlacementParam">Location of the box</param>
        /// <param name="clientSize">The size of the client</param>
        /// <param name="maxBoxSize">Orginal size of the box</param>
        /// <returns>Available width for the box</returns>
        protected override int GetAvailableWidthPanels(BoxPlacement boxPlacementParam, Size clientSize, Size maxBoxSize) {
            // Only an East placement takes the box width out of the client width. Example: client
            // width 800 with a 200-wide box placed East gives 600; any other placement gives 800.
            int widthOfEastPanel = boxPlacementParam.Equals(BoxPlacement.East) ?
                                            maxBoxSize.Width :
                                            0;
            return clientSize.Width - widthOfEastPanel;            
        }

        #region events
        /// <summary>
        /// Every resize recomputes the full layout.
        /// </summary>
        private void ToneViewCombined_Resize(object sender, EventArgs e) {
            LayoutView();
        }

        /// <summary>
        /// Order: suspend layout, size the Weber panel, sync the symbol height, choose where the
        /// boxes go, place the boxes, shrink the graph panel to what remains, rebuild tables, fonts
        /// and view, then resume. Weber box positions are taken after resuming, from the graph as
        /// laid out.
        /// </summary>
        protected override void LayoutView() {
            DisableLayout(true);
            AllocateSpaceToWeberPanel(_audiogramGraphPanel, _weberPanel, _multiWeberControl);

            if(_audiogramGraph.SymbolHeight != SymbolHeight)
                _audiogramGraph.SymbolHeight = SymbolHeight;

            // The box placement depends on the client size and on the graph's aspect ratio.
            BoxPlacement boxPlacement = chooseBoxPlacement(ClientSize, _audiogramGraph.AspectRatio);

            displayLowerRightCorner(boxPlacement, _hcPanel, _vcPanel);
            // The panels are passed by ref, so this call can replace the panel references held in
            // these fields.
            BoxContainer.UpdateUserViewBoxPositions(ref _hcPanel, ref _vcPanel, boxPlacement, ClientSize, false);

            //Set heigth and width for graph
            if(_hcPanel.Controls.Count > 0)
                _graphPanel.Height = Height - _hcPanel.Height;
            else
                _graphPanel.Height = Height;

            // The graph panel shrinks by a box panel's size only when that panel holds boxes.
            // Example: view width 894 with boxes in the 60-wide right panel gives a graph panel
            // 834 wide, while an empty right panel leaves 894. The bottom panel's height is
            // handled the same way.
            if(_vcPanel.Controls.Count > 0)
                _graphPanel.Width = Width - _vcPanel.Width;
            else
                _graphPanel.Width = Width;

            // The tables are reinserted and the fonts reapplied on every layout, so they follow
            // the new size.
            UpdateMaskingTableTitle();
            InsertTables();
            SetGraphFont(_audiogramGraph);
            SetGraphBackgroundTextFont(_audiogramGraph);
            UpdateView();
            DisableLayout(false);

            // Weber box positions are computed only when the multi-Weber strip is shown.
            if(IsMultiWeberToBeDisplayed()) {
                _multiWeberControl.HorizontalBoxPositions = GetHorizontalPositionsForWeber(_audiogramGraph);
            }
        }

        /// <summary>
        /// When the view is removed from its parent, the graph and shadow are hidden.
        /// </summary>
        private void ToneViewCombined_ParentChanged(object sender, EventArgs e) {
            if(Parent == null) {
                _audiogramGraph.Visible = false;
                _audiogramShadow.Visible = false;
            }
        }

        /// <summary>
        /// Both event kinds arrive here. Only a single ear changes the routing; Both or any other
        /// state is ignored.
        /// </summary>
        private void thresholdsTable_ChangeMeasurementEar(object sender, BriteMex.Plugin.EventArgs<BriteMex.Plugin.EarStates> e) {
            Debug.Assert(sender is MaskingTable);
            EarStates earStates = e.Value;
            if(earStates == EarStates.Left || earStates == EarStates.Right) {
                ChangeRouting(e.Value);
            }
        }

        /// <summary>
        /// Focusing the threshold table routes output to the table's ear, and unlike the handler
        /// above this one does not filter the ear state.
        /// </summary>
        private void thresholdsTable_TresholdTableGotFocus(object sender, BriteMex.Plugin.EventArgs<BriteMex.Plugin.EarStates> e) {
            ChangeRouting(e.Value);
        }

        /// <summary>
        /// Table edits reach the same path as measured thresholds.
        /// </summary>
        private void thresholdsTable_TresholdChanged(object sender, ThresholdValue e) {
            UpdateThreshHoldsValue(e.Value, e.Freq, e.EarState);
        }

        /// <summary>
        /// Only _audiogramGraph raises this event, so the sender cast holds. Weber box positions
        /// are recomputed whenever the graph's client size changes.
        /// </summary>
        private void audiogramGraph_ClientSizeChanged(object sender, EventArgs e) {
            AudiogramGraph graph = (AudiogramGraph)sender;
            _multiWeberControl.HorizontalBoxPositions = GetHorizontalPositionsForWeber(graph);
        }

        /// <summary>
        /// Restores the system cursor, hides the crosshair and repaints at once rather than waiting
        /// for invalidation. The mouse-move handler also calls this when the pointer leaves the
        /// plot area.
        /// </summary>
        private void audiogramGraph_MouseLeave(object sender, EventArgs e) {
            CtrlCursor.Show(_audiogramGraph);
            _audiogramGraph.CrossVisible = false;
            _audiogramGraph.PerformExplicitPaint();
        }

        /// <summary>
        /// The crosshair appears only for a connected audiometer that can store tone data and can
        /// be controlled; otherwise the cursor is left as it is.
        /// </summary>
        private void audiogramGraph_MouseMove(object sender, MouseEventArgs e) {
            if(!Audiometer.Connected || !Audiometer.DeviceCapabilities.CanStoreToneData ||
                !Audiometer.DeviceCapabilities.CanBeControlled)
                return;

            // Positions inside the control but outside the plot area are treated as leaving the
            // graph.
            Rectangle graphRectangle = _audiogramGraph.GetGraphBounds(_audiogramGraph.ClientRectangle);
            if(!graphRectangle.Contains(e.Location)) {
                audiogramGraph_MouseLeave(sender, e);
                return;
            }

            // The side comes from the current signal output. With Shift held in dual-tone mode it
            // is swapped, and because the swap maps anything that is not Left to Left, Both also
            // becomes Left.
            EarStates side = MeasCondHelper.GetSide(CurrentSignalOutput);
            // The 0x8000 bit tests whether Shift is down at this moment, whatever the event
            // arguments say.
            if((GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0 && DualToneMode) {
                side = side == EarStates.Left ? EarStates.Right : EarStates.Left; // Swap side
            }
            CtrlCursor.Hide(_audiogramGraph);
            // The crosshair is black for Both, the right colour for Right, and the left colour
            // otherwise.
            _audiogramGraph.CrossColor = side == EarStates.Both ? Color.Black : side == EarStates.Right ? RightColor : LeftColor;
            _audiogramGraph.CrossVisible = true;
            // Converts the pixel location into graph coordinates before the crosshair is painted.
            _audiogramGraph.CrossPosition = _audiogramGraph.ToGraph(e.Location);
            _audiogramGraph.PerformExplicitPaint();
        }
        #endregion

        #region Show views
        /// <summary>
        /// Hides masking curves and will show the standard PTA values in the masking table
        /// </summary>
        protected override void ShowStandardView() {
            // All tables are hidden and no extra height is reserved below the graph.
            _thresholdsTable.Visible = false;
            _abrConversionTable.Visible = false;
            _maskingTable.Visible = false;

            SetView(0);
            SetShadowBounds(0);
        }

        /// <summary>
        /// Writes out information in UI for EPs measurement
        /// </summary>
        protected override void ShowABRViev(bool showNotEraAudiogramText) {
            // Both ABR tables are shown unless the not-ERA text is to be shown. Space for both is
            // reserved even when they are hidden.
            _maskingTable.Visible = false;
            _abrConversionTable.Visible = !showNotEraAudiogramText;
            _abrConversionTable.BorderStyle = BorderStyle.None;
            _thresholdsTable.BorderStyle = BorderStyle.None;  
            _thresholdsTable.Visible = !showNotEraAudiogramText;
            _thresholdsTable.ShowTickMarks = false;
            // The extra height is the sum of the threshold and conversion table heights. SetView
            // must run before SetShadowBounds because it computes _newSize.
            SetView(_thresholdsTable.Height + _abrConversionTable.Height);
            SetShadowBounds(_thresholdsTable.Height + _abrConversionTable.Height);
        }

        /// <summary>
        /// Shows the masking table
        /// </summary>
        protected override void ShowMaskingTableView() {
            // Only the masking table is shown, with tick marks, and its height is reserved below
            // the graph.
            _thresholdsTable.Visible = false;
            _abrConversionTable.Visible = false;
            _maskingTable.Visible = true;
            _maskingTable.ShowTickMarks = true;

            SetView(_maskingTable.Height);
            SetShadowBounds(_maskingTable.Height);
        }
        #endregion

        /// <summary>
        /// Recomputes the symbol size from the current relative size option, passes it to the graph
        /// and redraws the audiogram.
        /// </summary>
        protected override void UpdateSymbolHeight() {
            SymbolHeight = ToneShape.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize / 100f;
            _audiogramGraph.SymbolHeight = SymbolHeight;
            ToneAudiogramUpdated();
        }

        /// <summary>
        /// Toggles the visibility of the central level in the Graph
        /// depending on whether the view is in ABR mode.
        /// </summary>
        protected override void UpdateGraph_EHL_andOtherStuff(ManualEntryType entrytype) {
            // In ABR mode the Central shape is added once, with ExistsInGraph guarding against a
            // duplicate; outside ABR mode it is removed if present.
            if(IsInABRmode) {
                if(!ToneView.ExistsInGraph(_audiogramGraph)) {
                    _audiogramGraph.Shapes.Add(Central);
                    SetGraphBackgroundTextFont(_audiogramGraph);
                }
            } else {
                if(ToneView.ExistsInGraph(_audiogramGraph)) {
                    _audiogramGraph.Shapes.Remove(Central);
                }
            }
            _audiogramGraph.Invalidate();
        }

        /// <summary>
        /// Both ears share one graph; Both or any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public override AudiogramGraph GetGraph(EarStates side) {
            if(side == EarStates.Left)
                return _audiogramGraph;
            if(side == EarStates.Right)
                return _audiogramGraph;
            throw new ArgumentOutOfRangeException("side", "Must be left or right");
        }

        /// <summary>
        /// Gets the MaskingTable for a specified EarState
        /// </summary>
        /// <param name="side">Which masking table that should be fetched</param>
        /// <returns>Masking table for a specific ear state</returns>
        protected override MaskingTable GetTable(EarStates side) {
            // Both ears share one masking table; any other side throws
            // ArgumentOutOfRangeException.
            if(side == EarStates.Left)
                return _maskingTable;
            if(side == EarStates.Right)
                return _maskingTable;
            throw new ArgumentOutOfRangeException("side", "Must be left or right");
        }

        /// <summary>
        /// Update one specific shape
        /// EarStates parameter not used in ToneViewCombined
        /// </summary>
        /// <param name="shape">Shape to update</param>
        /// <param name="ear">Ear that is measured. Not used in ToneViewCombined</param>
        internal override void UpdateShape(ToneShape shape, EarStates? ear) {
            // The ear is ignored because every shape lives in the shared graph's collection.
            ToneView.UpdateShape(shape, _audiogramGraph.Shapes);
        }

        /// <summary>
        /// A new updater is built on each call from the current state, with all three tables and
        /// Both ears.
        /// </summary>
        protected override void UpdateMaskingTableTitle() {
            MaskingTableUpdaterInfo info = GetMaskingTableUpdaterInfo();
            MaskingTableUpdater mtUpdater = new MaskingTableUpdater(_maskingTable, _abrConversionTable, _thresholdsTable, info, LeftRightBoth.Both);
            mtUpdater.UpdateMaskingTableTitle();
        }

        /// <summary>
        /// Same construction as the title update, here filling the tables from the given
        /// audiograms, either of which may be null as in Init.
        /// </summary>
        protected override void UpdateMaskingTables(IToneAudiogram leftData, IToneAudiogram rightData) {
            MaskingTableUpdaterInfo info = GetMaskingTableUpdaterInfo();
            MaskingTableUpdater mtUpdater = new MaskingTableUpdater(_maskingTable, _abrConversionTable, _thresholdsTable, info, LeftRightBoth.Both);
            mtUpdater.UpdateMaskingTable(leftData, rightData);
        }

        /// <summary>
        /// Setting this value also makes the threshold table editable or read-only.
        /// </summary>
        protected override bool ERAConversionTableEditable {
            get { return eRAConversionTableEditable; }
            set {
                eRAConversionTableEditable = value;
                _thresholdsTable.Editable = value;
            }
        }

        /// <summary>
        /// Both ears are written into the same threshold table, and the ear state tells the updater
        /// which row to fill.
        /// </summary>
        protected override void UpdateThresholdTables(IToneAudiogram leftData, IToneAudiogram rightData) {    
            UpdateThresholdSide(leftData, _thresholdsTable, EarStates.Left);
            UpdateThresholdSide(rightData, _thresholdsTable, EarStates.Right);
        }

        protected override void SetRoutingOnThresholdTable(EarStates earState) {
           // The threshold table highlights or selects the given ear's routing.
           _thresholdsTable.SetRouting(earState);
        }

        /// <summary>
        /// Enabling the ABR tables also enables or disables both table controls.
        /// </summary>
        protected override bool ABRTablesEnabled {
            get { return base.ABRTablesEnabled; }
            set {
                base.ABRTablesEnabled = value;
                _thresholdsTable.Enabled = value;
                _abrConversionTable.Enabled = value;
            }
        }

        /// <summary>
        /// NaN clears the field by passing null. Value and frequency are truncated by the int cast;
        /// for example, 42.7 dB at 1000.0 Hz is stored as 42 at 1000.
        /// </summary>
        protected override void UpdateThreshHoldsValue(float value, float freq, EarStates earStates) {
            _thresholdsTable.UpdateValueField((int)freq, float.IsNaN(value) ? (int?)null : (int)value, earStates);
            base.UpdateThreshHoldsValue(value, freq, earStates);
        }

        /// <summary>
        /// The ABR conversion table is the only conversion table in this view.
        /// </summary>
        protected override void UpdateConversionTable() {
            UpdateConversionTable(_abrConversionTable);
        }

        /// <summary>
        /// The unusable area is drawn on the shared graph from both ears' HTL and UCL curves.
        /// </summary>
        protected override void UpdateUnusableArea(IToneAudiogram leftHtl, IToneAudiogram rightHtl,
             IToneAudiogram leftUcl, IToneAudiogram rightUcl) {
            _audiogramGraph.UpdateUnusableArea(leftHtl, rightHtl, leftUcl, rightUcl);
        }

        /// <summary>
        /// Repaints immediately once a batch of shape updates is done.
        /// </summary>
        protected override void UpdateShapesComplete() {
            _audiogramGraph.PerformExplicitPaint();
        }

        /// <summary>
        /// X centres the shadow in the available width and Y aligns it with the graph's bottom.
        /// Example: available width 700, _newSize 600×350, graph height 375, extra 90: bounds are
        /// (50, 25, 615, 450).
        /// </summary>
        private void SetShadowBounds(int extraHeight) {
            // Set shadow bounds
            Rectangle audiogramShadowBounds = new Rectangle((_availablePanelForGraph.Width - _newSize.Width) / 2,
                _audiogramGraph.Height - _newSize.Height, _newSize.Width + ShadowMargin, _newSize.Height + extraHeight + 10);
            if(_audiogramShadow.Bounds != audiogramShadowBounds)
                _audiogramShadow.Bounds = audiogramShadowBounds;
        }

        /// <summary>
        /// The graph's bounds start at the origin and extend to the centring offset, and
        /// bottom-right alignment pushes the plot to that corner. Example: available 700×400 with
        /// _newSize 600×350 gives graph bounds 0, 0, 650, 375.
        /// </summary>
        private void SetView(int extraHeight) {
            // Set bounds for: Graph, Masking table and shadow.
            _availablePanelForGraph = GetAvailablePanelForGraph(_audiogramGraphPanel, extraHeight + ShadowMargin);
            Rectangle graphBounds = _audiogramGraph.GetGraphBounds(_availablePanelForGraph);
            // Bottom-right alignment places the plot at the lower-right corner of the bounds
            // computed below.
            _audiogramGraph.GraphAlignment = DataGridViewContentAlignment.BottomRight;
            _newSize = new Size(graphBounds.Width + _audiogramGraph.Margin.Left + _audiogramGraph.Margin.Right,
                             graphBounds.Height + _audiogramGraph.Margin.Top + _audiogramGraph.Margin.Bottom);

            // X: graph move to the left, for transparant graphtext.
            // Y: graph moved to top.
            Rectangle newGraphBounds = new Rectangle(
                0,
                0,
                _newSize.Width + (_availablePanelForGraph.Width - _newSize.Width) / 2, 
                _newSize.Height + (_availablePanelForGraph.Height  - _newSize.Height) / 2);
            if(!_audiogramGraph.Bounds.Equals(newGraphBounds)) {
                _audiogramGraph.Bounds = newGraphBounds;
            }

            // A throwaway graph carrying the current frequency range is laid out on the same
            // rectangle, and the tables are positioned from its height and plot width. The using
            // block disposes it.
            using(AudiogramGraph tempGraph = new AudiogramGraph()) {
                tempGraph.FrequencyRange = FrequencyRange;
                graphBounds = tempGraph.GetGraphBounds(_availablePanelForGraph);
                _newSize = new Size(graphBounds.Width + tempGraph.Margin.Left + tempGraph.Margin.Right,
                                 graphBounds.Height + tempGraph.Margin.Top + tempGraph.Margin.Bottom);
                tempGraph.Bounds = new Rectangle(
                    0,
                    0,
                    _newSize.Width + (_availablePanelForGraph.Width - _newSize.Width) / 2,
                    _newSize.Height + (_availablePanelForGraph.Height - _newSize.Height) / 2);

                // The masking table sits just below the graph, indented by the centring offset,
                // and is as wide as the plot plus the right margin plus 10.
                Rectangle maskingTableBounds = new Rectangle((_availablePanelForGraph.Width - _newSize.Width) / 2,
                     tempGraph.Height, (graphBounds.Width + tempGraph.Margin.Right + 10), MaskingTableHeight);
                if(!_maskingTable.Bounds.Equals(maskingTableBounds))
                    _maskingTable.Bounds = maskingTableBounds;

                // The threshold table shares the masking table's slot; the Show* methods never
                // make both visible at once.
                if(!_thresholdsTable.Bounds.Equals(_maskingTable.Bounds))
                    _thresholdsTable.Bounds = _maskingTable.Bounds;

                // The conversion table is placed below the threshold table and drawn only in
                // manual entry.
                if(ManualEntry) {
                    _abrConversionTable.Bounds = new Rectangle((_availablePanelForGraph.Width - _newSize.Width) / 2,
                        tempGraph.Height + _thresholdsTable.Height, (graphBounds.Width + tempGraph.Margin.Right + 10), AbrTableHeight);
                    _abrConversionTable.Draw(tempGraph, base.FrequencyRange);
                }

                // Only visible tables are redrawn against the temporary graph.
                if(_maskingTable.Visible) {
                    _maskingTable.Draw(tempGraph, base.FrequencyRange);
                }
                if(_thresholdsTable.Visible) {
                    _thresholdsTable.Draw(tempGraph, base.FrequencyRange);
                }

            }

            // The Weber strip is positioned only when it is shown.
            if(IsMultiWeberToBeDisplayed()) {
                SetMultiWeberControlBounds(extraHeight);
            }
        }

        /// <summary>
        /// Uses the same geometry as SetView, shifted by the Weber X offset, with a fixed height at
        /// the top of the Weber panel. It overwrites _newSize with the same centred size.
        /// </summary>
        private void SetMultiWeberControlBounds(int extraHeight) {
            Rectangle availablePanelForGraph = GetAvailablePanelForGraph(_audiogramGraphPanel, extraHeight + ShadowMargin);
            using(AudiogramGraph tempGraph = new AudiogramGraph()) {
                tempGraph.FrequencyRange = FrequencyRange;
                Rectangle graphBounds = tempGraph.GetGraphBounds(availablePanelForGraph);
                _newSize = new Size(graphBounds.Width + tempGraph.Margin.Left + tempGraph.Margin.Right,
                                 graphBounds.Height + tempGraph.Margin.Top + tempGraph.Margin.Bottom);
                tempGraph.Bounds = new Rectangle(
                    0,
                    0,
                    _newSize.Width + (availablePanelForGraph.Width - _newSize.Width) / 2,
                    _newSize.Height + (availablePanelForGraph.Height - _newSize.Height) / 2);

                _multiWeberControl.Bounds = new Rectangle((availablePanelForGraph.Width - _newSize.Width) / 2 + MultiWeberControlXoffset, 0,
                    (graphBounds.Width + tempGraph.Margin.Right),
                    MULTI_WEBER_CONTROL_HEIGHT); 
            }
        }

        /// <summary>
        /// The strip is rebuilt from scratch on every change: cleared, then one box set for each
        /// point in the Weber curve.
        /// </summary>
        protected override void WeberAudiogramChanged() {
            _multiWeberControl.Clear();
            foreach(KeyValuePair<int, WeberPoint> de in WeberAudiogram.Curve) {
                WeberPoint weberPoint = de.Value;
                _multiWeberControl.SetSingleFrequency(weberPoint.Freq.Value, weberPoint.Result.Value);
            }
        }

        /// <summary>
        /// Enabled state comes from the base rule each time this is called.
        /// </summary>
        public override void UpdateMultiWeberControl_Enabled() {
            _multiWeberControl.Enabled = IsMultiWeberControlToBeEnabled();
        }

        /// <summary>
        /// Controls added first sit higher in the z-order, so the shadow, added last, stays behind
        /// the graph and tables.
        /// </summary>
        private void PlaceGraphs() {
            _graphPanel.Visible = true;
            _audiogramGraphPanel.Controls.Add(_audiogramGraph);
            _audiogramGraphPanel.Controls.Add(_thresholdsTable);
            _audiogramGraph.Visible = true;
            _audiogramGraphPanel.Controls.Add(_abrConversionTable);
            _abrConversionTable.Visible = true;
            _maskingTable.Visible = ShowMaskingLevel;
            _audiogramGraphPanel.Controls.Add(_maskingTable);

            // The Weber control gets the same font-based autoscaling as this view before it joins
            // the Weber panel.
            _multiWeberControl.SuspendLayout();
            _multiWeberControl.AutoScaleDimensions = new SizeF(6F, 13F);
            _multiWeberControl.AutoScaleMode = AutoScaleMode.Font;
            _multiWeberControl.ResumeLayout();
            _weberPanel.Controls.Add(_multiWeberControl);
            AllocateSpaceToWeberPanel(_audiogramGraphPanel, _weberPanel, _multiWeberControl);

            _audiogramGraphPanel.Controls.Add(_audiogramShadow);

        }

        /// <summary>
        /// Suspends this view and then its children, and resumes them in reverse order.
        /// SuspendLayout calls nest, so every DisableLayout(true) needs a matching
        /// DisableLayout(false), as in Init, the FrequencyRange setter and LayoutView. A null child
        /// is logged and skipped instead of throwing.
        /// </summary>
        private void DisableLayout(bool disable) {
            if(disable) {
                SuspendLayout();
                if(_maskingTable != null) // SHOULD NEVER BE NULL
                    _maskingTable.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: maskingTable is null");
                if(_audiogramGraphPanel != null) // SHOULD NEVER BE NULL
                    _audiogramGraphPanel.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: audiogramGraphPanel is null");
                if(_weberPanel != null) // SHOULD NEVER BE NULL
                    _weberPanel.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: weberPanel is null");
                if(_audiogramGraph != null) // SHOULD NEVER BE NULL
                    _audiogramGraph.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: audiogramGraph is null");
                if(_hcPanel != null) // SHOULD NEVER BE NULL
                    _hcPanel.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: hcPanel is null");
                if(_vcPanel != null) // SHOULD NEVER BE NULL
                    _vcPanel.SuspendLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (disable) says: vcPanel is null");
            } else {
                // Resumes the children innermost first; the view's own ResumeLayout() at the end
                // performs any pending layout.
                if(_vcPanel != null) // SHOULD NEVER BE NULL
                    _vcPanel.ResumeLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: vcPanel is null");
               if(_hcPanel != null) // SHOULD NEVER BE NULL
                    _hcPanel.ResumeLayout();
                else
                   OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: hcPanel is null");
                if(_audiogramGraph != null) // SHOULD NEVER BE NULL
                    _audiogramGraph.ResumeLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: audiogramGraph is null");
                if(_weberPanel != null) // SHOULD NEVER BE NULL
                   _weberPanel.ResumeLayout();
                else
                     OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: weberPanel is null");
                if(_audiogramGraphPanel != null) // SHOULD NEVER BE NULL
                   _audiogramGraphPanel.ResumeLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: audiogramGraphPanel is null");
                if(_maskingTable != null) // SHOULD NEVER BE NULL
                    _maskingTable.ResumeLayout();
                else
                    OdsTrace.Instance.WriteWarning("DisableLayout (!disable) says: maskingTable is null");
                ResumeLayout();
            }
        }
        #region Graph visible
        /// <summary>
        /// Used to enable or disable the audiogram chart and the audiogram navigation bar
        /// </summary>
        /// <param name="visible"></param>
        public override void GraphVisible(bool visible) {
            // Suspending layout while both visibilities change avoids two separate relayouts.
            SuspendLayout(); //Avoids some nasty flickering
            _audiogramGraph.Visible = visible;
            _audiogramShadow.Visible = visible;
            ResumeLayout();
        }
        #endregion

        #region SelectedEar
        /// <summary>
        /// The ear's visuals are updated only when the value actually changes.
        /// </summary>
        public override EarStates SelectedEar {
            get { return base.SelectedEar; }
            set {
                if(base.SelectedEar != value) {
                    base.SelectedEar = value;
                    SelectEar(value);
                }
            }
        }


        /// <summary>
        /// Any defined ear marks the graph as selected, with a black border pen and a selected
        /// shadow; any other value gives a light-gray pen and an unselected shadow. Each call
        /// creates a new Pen.
        /// </summary>
        private void SelectEar(EarStates ear) {

            switch(ear) {
                case EarStates.Left:
                    _audiogramGraph.BottomLeftBorderPen = new Pen(Color.Black, 1.1F);
                    _audiogramShadow.Selected = true;
                    break;
                case EarStates.Right:
                    _audiogramGraph.BottomLeftBorderPen = new Pen(Color.Black, 1.1F);
                    _audiogramShadow.Selected = true;
                    break;
                case EarStates.Both:
                    _audiogramGraph.BottomLeftBorderPen = new Pen(Color.Black, 1.1F);
                    _audiogramShadow.Selected = true;
                    break;
                default:
                    _audiogramGraph.BottomLeftBorderPen = new Pen(Color.LightGray, 1.1F);
                    _audiogramShadow.Selected = false;
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Removes every shape from the shared graph, then reinserts the tables so they reflect the
        /// empty audiogram.
        /// </summary>
        public override void ClearAudiogram() {
            ClearGraph(_audiogramGraph.Shapes);
            InsertTables();
        }

        /// <summary>
        /// The graph is disposed and its field set to null; the component container is disposed
        /// when present. The base then disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && _audiogramGraph != null) {
                _audiogramGraph.Dispose();
                _audiogramGraph = null;
            }
            if(disposing && (_components != null)) {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Designer stuff
        /// <summary>
        /// Builds the panel tree: _graphPanel holds the fill _audiogramGraphPanel and the
        /// top-docked _weberPanel, and the right and bottom box panels sit beside it. The fill
        /// panel is added first, so the top panel is docked first and the fill panel takes the
        /// rest. The Resize handler is attached here, and LayoutView is what later corrects these
        /// designer sizes.
        /// </summary>
        private void InitializeComponent() {
            _graphPanel = new FlickerFreePanel();
            _audiogramGraphPanel = new FlickerFreePanel();
            _weberPanel = new FlickerFreePanel();
            _vcPanel = new FlickerFreePanel();
            _hcPanel = new FlickerFreePanel();
            _graphPanel.SuspendLayout();
            SuspendLayout();

            _graphPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            _graphPanel.BackColor = SystemColors.Window;
            _graphPanel.Controls.Add(_audiogramGraphPanel);
            _graphPanel.Controls.Add(_weberPanel);
            _graphPanel.Location = new Point(0, 0);
            _graphPanel.Name = "_graphPanel";
            _graphPanel.Size = new Size(801, 455);
            _graphPanel.TabIndex = 3;
            _graphPanel.TabStop = true;

            // _audiogramGraphPanel
            _audiogramGraphPanel.Dock = DockStyle.Fill;
            _audiogramGraphPanel.Location = new Point(0, 34);
            _audiogramGraphPanel.Name = "_audiogramGraphPanel";
            _audiogramGraphPanel.Size = new Size(801, 421);
            _audiogramGraphPanel.TabIndex = 3;
            _audiogramGraphPanel.TabStop = true;

            // weberControlPanel itself
            _weberPanel.Dock = DockStyle.Top;
            _weberPanel.Location = new Point(0, 0);
            _weberPanel.Name = "_weberPanel";
            _weberPanel.Size = new Size(801, 34);
            _weberPanel.TabIndex = 4;

            // _vcPanel
            _vcPanel.BackColor = Color.Transparent;
            _vcPanel.Dock = DockStyle.Right;
            _vcPanel.Location = new Point(834, 0);
            _vcPanel.Name = "_vcPanel";
            _vcPanel.Size = new Size(60, 538);
            _vcPanel.TabIndex = 4;

            // _hcPanel
            _hcPanel.BackColor = Color.Transparent;
            _hcPanel.Dock = DockStyle.Bottom;
            _hcPanel.Location = new Point(0, 474);
            _hcPanel.Name = "_hcPanel";
            _hcPanel.Size = new Size(834, 64);
            _hcPanel.TabIndex = 5;

            // ToneViewCombined
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CompareAudiogramsMap = new int[0]; //circumvent NullReferenceException
            Controls.Add(_vcPanel);
            Controls.Add(_hcPanel);
            Controls.Add(_graphPanel);
            Name = "ToneViewCombined";
            Size = new Size(894, 538);
            Resize += ToneViewCombined_Resize;
            _graphPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
