/*
 * Shows a tone audiogram as two side-by-side graphs, one per ear. Each graph has its own masking,
 * threshold and ABR conversion tables, a selection shadow and a Weber strip above it. Construction
 * creates these child controls, wires their events and adds them to the designer panels. On every
 * resize, LayoutView sizes the two screen halves, and SetView and SetShadowBounds then place each
 * graph, its tables and its shadow. The binaural mode decides which ear's graph panel sits in the
 * left half of the screen, and so which shadow lights up for a selected ear. Most layout work sits
 * between DisableLayout(true) and DisableLayout(false), so the suspends and resumes are batched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Implements the base ToneView hooks (graph lookup, shape routing, table layout, ambient noise
    /// status) for a pair of graphs instead of a single combined graph.
    /// </summary>
    public sealed class ToneViewSplit : ToneView, IToneView, IView
    {
        /// <summary>
        /// Weber control paired with _weberPanelRight; PlaceGraphs may attach this pair to either
        /// graph panel, depending on the binaural mode.
        /// </summary>
        private MultiWeberControl _multiWeberControlRight;
        private FlickerFreePanel _weberPanelRight;
        private FlickerFreePanel _audiogramGraphPanelRight;

        private MultiWeberControl _multiWeberControlLeft;
        private FlickerFreePanel _weberPanelLeft;
        private FlickerFreePanel _audiogramGraphPanelLeft;

        /// <summary>
        /// GetGraph maps EarStates.Left and EarStates.Right to these two graphs. SetView keeps both
        /// at identical bounds, so code that needs geometry may read either one.
        /// </summary>
        private AudiogramGraphOverlays _audiogramGraphLeft;
        private AudiogramGraphOverlays _audiogramGraphRight;

        /// <summary>
        /// Masking and threshold tables of the same side get the same rectangle in SetView, and
        /// only one kind is made visible at a time by the Show*View methods.
        /// </summary>
        private MaskingTable _maskingTableLeft;
        private MaskingTable _maskingTableRight;

        private MaskingTable _thresholdsTableLeft;
        private MaskingTable _thresholdsTableRight;

        /// <summary>
        /// Placed directly below the threshold table of the same side. SetView repositions them
        /// only while ManualEntry is true.
        /// </summary>
        private MaskingTable _abrConversionTableLeft;
        private MaskingTable _abrConversionTableRight;

        /// <summary>
        /// Overwritten in Init from the plugin configuration, so this initial value only holds
        /// during construction.
        /// </summary>
        private BinauralMode _binauralMode = BinauralMode.BothEars;

        private AudiogramSelectShadow _audiogramShadowLeft;
        private AudiogramSelectShadow _audiogramShadowRight;

        private const BinauralMode BinauralModeDefault = BinauralMode.BothEars;
        /// <summary>
        /// Subtracted three times in the height calculations (3 + 3 + 3 = 9 pixels), matching the
        /// three gaps named in GetAvailableHeight.
        /// </summary>
        private const int MarginBorder = 3;
        /// <summary>
        /// Extra width added to the selection shadow beyond the graph width, so the shadow shows to
        /// the side of the graph.
        /// </summary>
        private const int ShadowMargin = 15;
        /// <summary>
        /// ShowMaskingTableView scales this by DpiScalingFactorY for the reserved space, while
        /// SetView uses the unscaled value as the table height.
        /// </summary>
        private const int MaskingTableHeight = 70;
        private const int AbrTableHeight = 70;
        /// <summary>
        /// Last frequency reported by either threshold table. When routing switches ears,
        /// SetRoutingOnThresholdTable focuses the other table's edit box at this frequency, so
        /// editing continues at the same column.
        /// </summary>
        private float _activeFrequency;

        /// <summary>
        /// Builds the view from explicitly supplied settings objects and then runs the shared Init.
        /// </summary>
        public ToneViewSplit(
                            IToneSymbolProvider symbolProvider,
                            UserViewBoxContainerTone boxContainer,
                            ILanguageSpecificSettings languageSpecificSettings,
                            IToneViewOptions options,
                            IGeneralMeasurementSettings generalMeasurementSettings,
                            IToneMeasurementSettings measSetings,
                            IAudioDevice audiometer,
                            IToneTestModality testModality,
                            IGeneralViewOptions generalOptions)

            : base(symbolProvider, boxContainer, options, generalMeasurementSettings, measSetings, audiometer, testModality, false, generalOptions)
        {
            Init(languageSpecificSettings, generalMeasurementSettings, testModality);
        }

        /// <summary>
        /// Builds the view from a configuration object. The general measurement settings for Init
        /// are read from that configuration.
        /// </summary>
        public ToneViewSplit(
                            IToneSymbolProvider symbolProvider,
                            UserViewBoxContainerTone boxContainer,
                            ILanguageSpecificSettings languageSpecificSettings,
                            IConfiguration config,
                            IAudioDevice audiometer,
                            IToneTestModality testModality)
            : base(symbolProvider, boxContainer, config, audiometer, testModality, false)
        {
            Init(languageSpecificSettings, config.GeneralMeasurementSettings, testModality);
        }

        /// <summary>
        /// The order matters. The Weber controls, graphs and tables are created first,
        /// InitializeComponent then creates the panels, and Init() places the first group inside
        /// the panels. Init() subscribes to _weberPanelLeft.Resize, so it needs the panels to exist
        /// already.
        /// </summary>
        private void Init(ILanguageSpecificSettings languageSpecificSettings, IGeneralMeasurementSettings generalMeasurementSettings, IToneTestModality testModality)
        {
            BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudView.Tone Split");
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;

            InitializeMultiWeberControls();
            InitialObjectCreations(languageSpecificSettings);
            InitializeComponent();
            Init();

            // The frequency range is only copied when the modality supplies a tone view. The
            // FrequencyRange setter returns early when the range is unchanged.
            if (testModality.ToneView != null)
                FrequencyRange = testModality.FrequencyRange;

            //Stupid resizing to make it work
            ToneViewSplit_Resize(this, null);

            // Adds or removes the Central shape on both graphs according to whether ABR mode is
            // active.
            UpdateGraph_EHL_andOtherStuff(generalMeasurementSettings.ManualEntryType);
            ResumeLayout();
            // Matches the SuspendLayout calls made on this control and its children.
            // ResumeLayout(true) inside DisableLayout performs the pending layout.
            DisableLayout(false);
        }

        /// <summary>
        /// After the base handling, a double-click forces a fresh layout pass.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            PerformLayout();
        }

        /// <summary>
        /// Both Weber controls report to the same ResultAboutToBeChanged handler, so that handler
        /// does not know which side raised the event unless it inspects the sender.
        /// </summary>
        private void InitializeMultiWeberControls()
        {
            _multiWeberControlLeft = new MultiWeberControl();
            _multiWeberControlLeft.Name = "multiWeberControlLeft";
            _multiWeberControlLeft.ResultAboutToBeChangedEvent += MultiWeberControl_OnResultAboutToBeChanged;

            _multiWeberControlRight = new MultiWeberControl();
            _multiWeberControlRight.Name = "multiWeberControlRight";
            _multiWeberControlRight.ResultAboutToBeChangedEvent += MultiWeberControl_OnResultAboutToBeChanged;
        }

        /// <summary>
        /// Creates both graphs and their tables with identical settings, apart from side, colour
        /// and label. Symbol size is SymbolSizeSplit scaled by the percentage RelativeSymbolSize,
        /// so a setting of 150 gives 1.5 times SymbolSizeSplit. The tables are built against the
        /// FrequencyRange current at this point, before Init applies the modality's range.
        /// </summary>
        private void InitialObjectCreations(ILanguageSpecificSettings languageSpecificSettings)
        {
            SymbolHeight = ToneShape.SymbolSizeSplit * GeneralViewOptions.Instance.RelativeSymbolSize / 100f;

            _audiogramGraphLeft = new AudiogramGraphOverlays(languageSpecificSettings);
            _audiogramGraphRight = new AudiogramGraphOverlays(languageSpecificSettings);

            _audiogramGraphLeft.DisplaySide = EarStates.Left;
            _audiogramGraphRight.DisplaySide = EarStates.Right;

            _audiogramGraphLeft.SymbolHeight = _audiogramGraphRight.SymbolHeight = SymbolHeight;

            // The click handlers are shared by both graphs. The move and leave handlers are per
            // side, because each one draws the cursor cross on its own graph.
            _audiogramGraphLeft.MouseDown += audiogramGraph_MouseClick;
            _audiogramGraphLeft.MouseDoubleClick += audiogramGraph_MouseDoubleClick;

            _audiogramGraphRight.MouseDown += audiogramGraph_MouseClick;
            _audiogramGraphRight.MouseDoubleClick += audiogramGraph_MouseDoubleClick;

            _audiogramGraphLeft.MouseMove += LeftAudiogramGraph_MouseMove;
            _audiogramGraphRight.MouseMove += RightAudiogramGraph_MouseMove;

            _audiogramGraphLeft.MouseLeave += audiogramGraphLeft_MouseLeave;
            _audiogramGraphRight.MouseLeave += audiogramGraphRight_MouseLeave;

            _audiogramGraphLeft.ClientSizeChanged += audiogramGraphLeftOrRight_ClientSizeChanged;
            _audiogramGraphRight.ClientSizeChanged += audiogramGraphLeftOrRight_ClientSizeChanged;

            _audiogramGraphLeft.Combined = _audiogramGraphRight.Combined = false;
            // The pen colour marks which ear a graph belongs to, using the same LeftColor and
            // RightColor as the cursor cross.
            _audiogramGraphLeft.BottomLeftBorderPen = new Pen(LeftColor, 1.1f);
            _audiogramGraphRight.BottomLeftBorderPen = new Pen(RightColor, 1.1f);

            _audiogramGraphLeft.Anchor = AnchorStyles.None;
            _audiogramGraphRight.Anchor = AnchorStyles.None;

            _audiogramGraphLeft.TopRightText = "     " + StringResource.EarL;
            _audiogramGraphRight.TopRightText = "     " + StringResource.EarR;

            _audiogramShadowLeft = new AudiogramSelectShadow();
            _audiogramShadowRight = new AudiogramSelectShadow();

            _audiogramShadowLeft.Anchor = AnchorStyles.None;
            _audiogramShadowRight.Anchor = AnchorStyles.None;


            // Masking and ABR conversion tables follow the frequency range. Threshold tables use
            // the overload with a boolean instead, and only they raise the editing events wired
            // below.
            _maskingTableLeft = new MaskingTable(_audiogramGraphLeft, GraphViewMode.Split, FrequencyRange);
            _maskingTableRight = new MaskingTable(_audiogramGraphRight, GraphViewMode.Split, FrequencyRange);

            _thresholdsTableLeft = new MaskingTable(_audiogramGraphLeft, GraphViewMode.Split, true);
            _thresholdsTableLeft.TresholdChanged += thresholdsTableLeft_TresholdChanged;
            _thresholdsTableLeft.TresholdTableGotFocus += thresholdsTableLeft_TresholdTableGotFocus;
            _thresholdsTableLeft.TabToNextControl += thresholdsTableLeft_TabToNextControl;
            _thresholdsTableLeft.ActiveFrequencyChanged += thresholdsTableLeft_ActiveFrequencyChanged;
            _thresholdsTableLeft.ToggleMeasurementEar += thresholdsTableLeft_ToggleMeasurementEar;
            // ChangeMeasurementEar goes to one shared handler for both tables. The other threshold
            // events each have a per-side handler, so each side knows which table to hide and
            // which ear to route to.
            _thresholdsTableLeft.ChangeMeasurementEar += thresholdsTable_ChangeMeasurementEar;

            _thresholdsTableRight = new MaskingTable(_audiogramGraphRight, GraphViewMode.Split, true);
            _thresholdsTableRight.TresholdChanged += thresholdsTableRight_TresholdChanged;
            _thresholdsTableRight.TresholdTableGotFocus += thresholdsTableRight_TresholdTableGotFocus;
            _thresholdsTableRight.TabToNextControl += thresholdsTableRight_TabToNextControl;
            _thresholdsTableRight.ActiveFrequencyChanged += thresholdsTableRight_ActiveFrequencyChanged;
            _thresholdsTableRight.ToggleMeasurementEar += thresholdsTableRight_ToggleMeasurementEar;
            _thresholdsTableRight.ChangeMeasurementEar += thresholdsTable_ChangeMeasurementEar;

            _abrConversionTableLeft = new MaskingTable(_audiogramGraphLeft, GraphViewMode.Split, FrequencyRange);
            _abrConversionTableRight = new MaskingTable(_audiogramGraphRight, GraphViewMode.Split, FrequencyRange);
        }


        /// <summary>
        /// Second stage of setup, which runs after InitializeComponent. Controls added earlier to a
        /// panel sit higher in its z-order, so the threshold tables start above the ABR tables, the
        /// graph and the masking tables. ShowABRViev later brings the ABR tables to the front.
        /// </summary>
        private void Init()
        {
            _audiogramGraphLeft.BackColor = leftPanel.BackColor;
            _audiogramGraphRight.BackColor = rightPanel.BackColor;

            _multiWeberControlRight.SuspendLayout();
            _multiWeberControlLeft.SuspendLayout();

            _multiWeberControlRight.AutoScaleDimensions = new SizeF(6F, 13F);
            _multiWeberControlRight.AutoScaleMode = AutoScaleMode.Font;

            _multiWeberControlLeft.AutoScaleDimensions = new SizeF(6F, 13F);
            _multiWeberControlLeft.AutoScaleMode = AutoScaleMode.Font;

            _multiWeberControlLeft.ResumeLayout();
            _multiWeberControlRight.ResumeLayout();

            _weberPanelLeft.Resize += WeberPanel_OnResize;
            _weberPanelRight.Resize += WeberPanel_OnResize;

            // Enables or disables the Weber controls once they exist; the same method is also
            // public for later refreshes.
            UpdateMultiWeberControl_Enabled();

            _audiogramGraphPanelLeft.ParentChanged += AudiogramGraphPanel_ParentChanged;
            _audiogramGraphPanelRight.ParentChanged += AudiogramGraphPanel_ParentChanged;

            _audiogramGraphPanelLeft.Controls.Add(_thresholdsTableLeft);
            _audiogramGraphPanelRight.Controls.Add(_thresholdsTableRight);

            _audiogramGraphPanelLeft.Controls.Add(_abrConversionTableLeft);
            _audiogramGraphPanelRight.Controls.Add(_abrConversionTableRight);

            _audiogramGraphPanelLeft.Controls.Add(_audiogramGraphLeft);
            _audiogramGraphPanelRight.Controls.Add(_audiogramGraphRight);

            _audiogramGraphPanelLeft.Controls.Add(_maskingTableLeft);
            _audiogramGraphPanelRight.Controls.Add(_maskingTableRight);

            _weberPanelRight.Controls.Add(_multiWeberControlRight);
            _weberPanelLeft.Controls.Add(_multiWeberControlLeft);

            UpdateMaskingTableTitle();

            // Converts the configuration flag to a binaural mode. PlaceGraphs, the tab handlers
            // and the shadow selection all depend on this value.
            _binauralMode = BriteMex.Plugin.Aud.EnumUtil.Bool2BinauralMode(Configuration.PluginConfiguration.LookPatientInTheEye);
            // Masking levels are hidden when no view options are available.
            ShowMaskingLevel = ViewOptions != null ? ViewOptions.ShowMaskingLevel : false;
            // Placing the graphs and filling the masking tables both happen with layout suspended,
            // so the panels lay out once at the end. UpdateMaskingTables is given no audiogram
            // data here.
            DisableLayout(true);
            PlaceGraphs();
            UpdateMaskingTables(null, null);
            DisableLayout(false);
        }

        /// <summary>
        /// Only a concrete ear changes routing. Both, None and any other value are ignored.
        /// </summary>
        private void thresholdsTable_ChangeMeasurementEar(object sender, EventArgs<EarStates> e)
        {
            var earState = e.Value;

            if (earState == EarStates.Left || earState == EarStates.Right)
            {
                ChangeRouting(e.Value);
            }
        }

        /// <summary>
        /// A toggle from one table always routes to the opposite ear: left goes to right, and right
        /// goes to left.
        /// </summary>
        private void thresholdsTableLeft_ToggleMeasurementEar(object sender, EventArgs<EarStates> e)
        {
            ChangeRouting(EarStates.Right);
        }

        private void thresholdsTableRight_ToggleMeasurementEar(object sender, EventArgs<EarStates> e)
        {
            ChangeRouting(EarStates.Left);
        }

        /// <summary>
        /// Both tables write the same field, so the table that reported last decides the frequency
        /// used after an ear switch.
        /// </summary>
        private void thresholdsTableLeft_ActiveFrequencyChanged(object sender, EventArgs<float> e)
        {
            _activeFrequency = e.Value;
        }

        private void thresholdsTableRight_ActiveFrequencyChanged(object sender, EventArgs<float> e)
        {
            _activeFrequency = e.Value;
        }

        /// <summary>
        /// Hides and deactivates the edit box of the ear being left. It then puts the caret in the
        /// newly routed ear's table at _activeFrequency, so only one upper edit box is visible
        /// across both tables.
        /// </summary>
        protected override void SetRoutingOnThresholdTable(EarStates earState)
        {
            if (earState == EarStates.Right)
            {
                _thresholdsTableLeft.UpperTableTextBoxVisible = false;
                _thresholdsTableLeft.UpperTable_Deactivate();
                _thresholdsTableRight.SetFocusToUpperEditBox(_activeFrequency);
            }
            else if (earState == EarStates.Left)
            {
                _thresholdsTableRight.UpperTableTextBoxVisible = false;
                _thresholdsTableRight.UpperTable_Deactivate();
                _thresholdsTableLeft.SetFocusToUpperEditBox(_activeFrequency);
            }
        }

        /// <summary>
        /// Moves keyboard focus across the screen boundary. In BothEars mode PlaceGraphs puts the
        /// right ear on the screen's left, so tabbing back past the start of the left-ear table (on
        /// the screen's right) lands at the end of the right-ear table. In LookAtTheLeftPatientsEye
        /// mode the left ear is on the screen's left, so leaving its end enters the right-ear table
        /// at its start. Any other combination leaves focus where it is.
        /// </summary>
        private void thresholdsTableLeft_TabToNextControl(object sender, EventArgs<ThresholdTablePosition> e)
        {
            if (_binauralMode == BinauralMode.BothEars && e.Value == ThresholdTablePosition.Start)
            {
                _thresholdsTableLeft.UpperTableTextBoxVisible = false;
                _thresholdsTableRight.SetFocusToUpperEditBox(ThresholdTablePosition.End);
            }
            else if (_binauralMode == BinauralMode.LookAtTheLeftPatientsEye && e.Value == ThresholdTablePosition.End)
            {
                _thresholdsTableLeft.UpperTableTextBoxVisible = false;
                _thresholdsTableRight.SetFocusToUpperEditBox(ThresholdTablePosition.Start);
            }
        }
        /// <summary>
        /// Mirror of the left handler. In BothEars mode, leaving the end of the right-ear table
        /// (screen left) enters the left-ear table at its start. In LookAtTheLeftPatientsEye mode,
        /// leaving the start goes to the left-ear table's end.
        /// </summary>
        private void thresholdsTableRight_TabToNextControl(object sender, EventArgs<ThresholdTablePosition> e)
        {
            if (_binauralMode == BinauralMode.BothEars && e.Value == ThresholdTablePosition.End)
            {
                _thresholdsTableRight.UpperTableTextBoxVisible = false;
                _thresholdsTableLeft.SetFocusToUpperEditBox(ThresholdTablePosition.Start);
            }
            else if (_binauralMode == BinauralMode.LookAtTheLeftPatientsEye && e.Value == ThresholdTablePosition.Start)
            {
                _thresholdsTableRight.UpperTableTextBoxVisible = false;
                _thresholdsTableLeft.SetFocusToUpperEditBox(ThresholdTablePosition.End);
            }
        }

        /// <summary>
        /// When a table gains focus, the other table's edit box is hidden and measurement is routed
        /// to the focused table's ear.
        /// </summary>
        private void thresholdsTableRight_TresholdTableGotFocus(object sender, EventArgs<EarStates> e)
        {
            _thresholdsTableLeft.UpperTableTextBoxVisible = false;

            ChangeRouting(EarStates.Right);
        }

        private void thresholdsTableLeft_TresholdTableGotFocus(object sender, EventArgs<EarStates> e)
        {
            _thresholdsTableRight.UpperTableTextBoxVisible = false;

            ChangeRouting(EarStates.Left);
        }

        /// <summary>
        /// A NaN value clears the cell (null). Otherwise the value and the frequency are truncated
        /// to int for display, so 42.7 shows as 42, while UpdateThreshHoldsValue still receives the
        /// unrounded float.
        /// </summary>
        private void thresholdsTableRight_TresholdChanged(object sender, ThresholdValue e)
        {
            _thresholdsTableRight.UpdateValueField((int)e.Freq, float.IsNaN(e.Value) ? (int?)null : (int)e.Value, EarStates.Right);
            UpdateThreshHoldsValue(e.Value, e.Freq, EarStates.Right);
        }

        private void thresholdsTableLeft_TresholdChanged(object sender, ThresholdValue e)
        {
            _thresholdsTableLeft.UpdateValueField((int)e.Freq, float.IsNaN(e.Value) ? (int?)null : (int)e.Value, EarStates.Left);
            UpdateThreshHoldsValue(e.Value, e.Freq, EarStates.Left);
        }

        #region IToneView Members

        /// <summary>
        /// Reapplies the configuration through the base class and then lays out again, because
        /// settings may change the space the view needs.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            LayoutView();
        }

        /// <summary>
        /// Recomputes the split-view symbol size and only updates the graphs when it actually
        /// changed. Assigning ToneAudiograms to itself makes its setter run again with the new
        /// height.
        /// </summary>
        protected override void UpdateSymbolHeight()
        {
            var sizeBeforeChange = SymbolHeight;
            SymbolHeight = ToneShape.SymbolSizeSplit * BriteMex.Plugin.Aud.Data.Configuration.GeneralViewOptions.Instance.RelativeSymbolSize / 100f;
            // Speed up current in view if not needed.
            if (sizeBeforeChange != SymbolHeight)
            {
                _audiogramGraphLeft.SymbolHeight = _audiogramGraphRight.SymbolHeight = SymbolHeight;
                ToneAudiograms = ToneAudiograms;
            }
        }

        /// <summary>
        /// In ABR mode both graphs show the Central shape. ExistsInGraph keeps it from being added
        /// twice, and otherwise it is removed. Both graphs are invalidated either way so the change
        /// is repainted.
        /// </summary>
        protected override void UpdateGraph_EHL_andOtherStuff(BriteMex.Data.Audiogram.Aud200_5.ManualEntryType entrytype)
        {
            if (IsInABRmode)
            {
                if (!ExistsInGraph(_audiogramGraphLeft))
                {
                    _audiogramGraphLeft.Shapes.Add(Central);
                    SetGraphBackgroundTextFont(_audiogramGraphLeft);
                }
                if (!ExistsInGraph(_audiogramGraphRight))
                {
                    _audiogramGraphRight.Shapes.Add(Central);
                    SetGraphBackgroundTextFont(_audiogramGraphRight);
                }
            }
            else
            {
                if (ExistsInGraph(_audiogramGraphLeft))
                    _audiogramGraphLeft.Shapes.Remove(Central);
                if (ExistsInGraph(_audiogramGraphRight))
                    _audiogramGraphRight.Shapes.Remove(Central);
            }
            _audiogramGraphLeft.Invalidate();
            _audiogramGraphRight.Invalidate();
        }

        /// <summary>
        /// The height is the smaller of the space left vertically and the height implied by half
        /// the width times the aspect ratio. Example: client 852x477, SouthEast boxes 68 high gives
        /// 477 - 68 - 9 = 400. The width gives (852 - 0) / 2 = 426, and 426 * 0.8 = 340.8 rounds to
        /// 341, so the result is 341.
        /// </summary>
        protected override int GetAvailableHeight(BoxPlacement boxPlacement, Size clientSize, Size maxBoxSize, float aspectRatio)
        {
            var hsPanelMaxBoxHeight = boxPlacement.Equals(BoxPlacement.SouthEast) ? maxBoxSize.Height : 0;
            var hHeight = clientSize.Height - hsPanelMaxBoxHeight - MarginBorder - MarginBorder - MarginBorder; // MarginBorder: space under output level, top of graph, and space below graphs
            var potentialHeight = (int)Math.Round(GetAvailableWidthPanels(boxPlacement, clientSize, maxBoxSize) * aspectRatio); // Math.Round in order not to get different values last minute on same operation
            return Math.Min(potentialHeight, hHeight);
        }

        /// <summary>
        /// Only NorthEast box placement takes width away from the graphs. The rest is split in two
        /// with integer division, so an odd width loses one pixel.
        /// </summary>
        protected override int GetAvailableWidthPanels(BoxPlacement boxPlacement, Size clientSize, Size maxBoxSize)
        {
            var hsPanelMaxBoxWidth = boxPlacement.Equals(BoxPlacement.NorthEast) ? maxBoxSize.Width : 0;
            var maxWidth = (clientSize.Width - hsPanelMaxBoxWidth) / 2; // Two Audiogramgraphpanels.
            return maxWidth;
        }

        private void ToneViewSplit_Resize(object sender, EventArgs e)
        {
            LayoutView();
        }

        /// <summary>
        /// Applies the layout in this order: Weber space, symbol size, box placement, the sizes of
        /// the two halves, table insertion and fonts. UpdateView then runs with the final sizes.
        /// </summary>
        protected override void LayoutView()
        {
            DisableLayout(true);
            // Dock horizontal multiweber control
            // : to atleast one bottom corner
            // : bottommost of horizontal or vertical, otherwise top of attenuation output level
            // Dock unused multi weber control.

            AllocateSpaceToWeberPanel(_audiogramGraphPanelRight, _weberPanelRight, _multiWeberControlRight);
            AllocateSpaceToWeberPanel(_audiogramGraphPanelLeft, _weberPanelLeft, _multiWeberControlLeft);

            if (_audiogramGraphLeft.SymbolHeight != SymbolHeight)
            {
                _audiogramGraphLeft.SymbolHeight = SymbolHeight;
            }
            if (_audiogramGraphRight.SymbolHeight != SymbolHeight)
            {
                _audiogramGraphRight.SymbolHeight = SymbolHeight;
            }

            // The left graph's aspect ratio stands for both graphs, since SetView gives them
            // identical bounds.
            var boxPlacement = chooseBoxPlacement(ClientSize, _audiogramGraphLeft.AspectRatio);
            displayLowerRightCorner(boxPlacement, hsPanel, vsPanel);
            BoxContainer.UpdateUserViewBoxPositions(ref hsPanel, ref vsPanel, boxPlacement, ClientSize, false);

            var panelsHeight = 0; //Space for HS/VS boxes.
            var panelsWidth = 0; //Space for VS boxes.
            // Example: Height 477 with the box panel holding boxes 68 high gives 477 - 68 - 9 =
            // 400 for each half. Without boxes it gives 468.
            if (hsPanel.Controls.Count > 0)
                panelsHeight = Height - hsPanel.Height - MarginBorder - MarginBorder - MarginBorder; //Space for Boxes+a bit more
            else
                panelsHeight = Height - MarginBorder - MarginBorder - MarginBorder; //Space for a bit more
            // Sizes are only assigned when they differ, so no extra layout or repaint is triggered
            // when nothing changed.
            if (leftPanel.Height != panelsHeight || rightPanel.Height != panelsHeight)
                leftPanel.Height = rightPanel.Height = panelsHeight;

            // Example: Width 852 with a 59-wide side box panel gives (852 - 59) / 2 = 396 per
            // half. Without side boxes each half gets 426.
            if (vsPanel.Controls.Count > 0)
                panelsWidth = (Width - vsPanel.Width) / 2; //Space for Boxes
            else
                panelsWidth = Width / 2; //Space for Boxes
            if (leftPanel.Width != panelsWidth || rightPanel.Width != panelsWidth)
                leftPanel.Width = rightPanel.Width = panelsWidth;
            // The right half starts where the left half's width ends. This assumes the left half
            // stays at x = 0.
            if (rightPanel.Left != leftPanel.Width)
                rightPanel.Left = leftPanel.Width;

            InsertTables();
            UpdateMaskingTableTitle();
            SetGraphFont(_audiogramGraphRight);
            SetGraphFont(_audiogramGraphLeft);

            SetGraphBackgroundTextFont(_audiogramGraphRight);
            SetGraphBackgroundTextFont(_audiogramGraphLeft);

            // Runs after the panel sizes are final, because UpdateView depends on the space now
            // available.
            UpdateView(); // Update again since the available space might have changed and a checkup is needed
            DisableLayout(false);

            // The Weber box positions come from the left graph's frequency axis. Both controls
            // share them because the graphs have identical bounds.
            if (IsMultiWeberToBeDisplayed())
            {
                _multiWeberControlRight.HorizontalBoxPositions = _multiWeberControlLeft.HorizontalBoxPositions = GetHorizontalPositionsForWeber(_audiogramGraphLeft);
            }
        }

        /// <summary>
        /// Plain audiogram: all tables are hidden and no extra height is reserved below the graph
        /// or the shadow.
        /// </summary>
        protected override void ShowStandardView()
        {
            _maskingTableLeft.Visible = _maskingTableRight.Visible = false;

            _thresholdsTableLeft.Visible = _thresholdsTableRight.Visible = false;
            _abrConversionTableLeft.Visible = _abrConversionTableRight.Visible = false;
            SetView(0);
            SetShadowBounds(0);
        }

        /// <summary>
        /// Threshold and ABR tables show only when showNotEraAudiogramText is false. The space
        /// below the graph is the sum of both table heights, and it is reserved whether or not they
        /// are visible.
        /// </summary>
        protected override void ShowABRViev(bool showNotEraAudiogramText)
        {
            _maskingTableLeft.Visible = _maskingTableRight.Visible = false;

            _abrConversionTableLeft.Visible = _abrConversionTableRight.Visible = !showNotEraAudiogramText;
            _thresholdsTableLeft.Visible = _thresholdsTableRight.Visible = !showNotEraAudiogramText;
            _thresholdsTableLeft.ShowTickMarks = _thresholdsTableRight.ShowTickMarks = false;
            _abrConversionTableLeft.BringToFront();
            _abrConversionTableRight.BringToFront();
            SetView(_abrConversionTableLeft.Height + _thresholdsTableLeft.Height);
            SetShadowBounds(_abrConversionTableLeft.Height + _thresholdsTableLeft.Height);
        }

        /// <summary>
        /// Shows only the masking tables, with tick marks. The reserved height is DPI scaled and
        /// truncated by the int cast: 70 * 1.25 = 87.5 becomes 87.
        /// </summary>
        protected override void ShowMaskingTableView()
        {
            _thresholdsTableLeft.Visible = _thresholdsTableRight.Visible = false;
            _abrConversionTableLeft.Visible = _abrConversionTableRight.Visible = false;

            _maskingTableLeft.Visible = _maskingTableRight.Visible = true;
            _maskingTableLeft.ShowTickMarks = _maskingTableRight.ShowTickMarks = true;

            var height = (int)(MaskingTableHeight * DpiScalingFactorY);
            SetView(height);
            SetShadowBounds(height);
        }

        /// <summary>
        /// Uses availablePanelForGraph and newSize as last written during SetView, so it must run
        /// after SetView. The shadow is centred horizontally, ends at the graph's bottom and grows
        /// by extraHeight to cover the tables. The right shadow copies the left bounds.
        /// </summary>
        private void SetShadowBounds(int extraHeight)
        {
            // Draw shadow
            var shadowBounds = new Rectangle((availablePanelForGraph.Width - newSize.Width) / 2,
                _audiogramGraphLeft.Height - newSize.Height,
                newSize.Width + ShadowMargin,
                newSize.Height + extraHeight + 8); // Don't know why 8 is needed
            if (shadowBounds != _audiogramShadowLeft.Bounds)
                _audiogramShadowLeft.Bounds = shadowBounds;

            if (_audiogramShadowRight.Bounds != _audiogramShadowLeft.Bounds)
                _audiogramShadowRight.Bounds = _audiogramShadowLeft.Bounds;
        }

        /// <summary>
        /// Reserves extraHeight + 10 pixels below the graph area and sizes the left graph as graph
        /// bounds plus margins. The bounds start at the origin and grow by half the spare space, so
        /// a bottom-right aligned graph ends up centred. Example: area 400x360 and size 300x240
        /// give bounds 350x300.
        /// </summary>
        private void SetView(int extraHeight)
        {
            availablePanelForGraph = GetAvailablePanelForGraph(_audiogramGraphPanelLeft, extraHeight + 10);
            var graphRectangle = _audiogramGraphLeft.GetGraphBounds(availablePanelForGraph);

            if (_audiogramGraphLeft.GraphAlignment != DataGridViewContentAlignment.BottomRight)
                _audiogramGraphLeft.GraphAlignment = DataGridViewContentAlignment.BottomRight;
            if (_audiogramGraphRight.GraphAlignment != DataGridViewContentAlignment.BottomRight)
                _audiogramGraphRight.GraphAlignment = DataGridViewContentAlignment.BottomRight;

            newSize = new Size(graphRectangle.Width + _audiogramGraphLeft.Margin.Left + _audiogramGraphLeft.Margin.Right,
            graphRectangle.Height + _audiogramGraphLeft.Margin.Top + _audiogramGraphLeft.Margin.Bottom);

            var graphBounds = new Rectangle(0,
                                    0,
                                    newSize.Width + (availablePanelForGraph.Width - newSize.Width) / 2,
                                    newSize.Height + (availablePanelForGraph.Height - newSize.Height) / 2);
            // Trims surplus height so the bounds keep the graph's aspect ratio. Example: 350 wide
            // at 0.75 is 262.5, and 300 - 262.5 = 37.5 rounds to 38, leaving 262. A negative
            // difference is clamped to 0, so the height only shrinks.
            var diffHeight = (int)Math.Round(graphBounds.Height - graphBounds.Width * _audiogramGraphLeft.AspectRatio);
            if (diffHeight < 0)
                diffHeight = 0;
            graphBounds.Height -= diffHeight;
            if (_audiogramGraphLeft.Bounds != graphBounds)
                _audiogramGraphLeft.Bounds = graphBounds;
            if (_audiogramGraphRight.Bounds != _audiogramGraphLeft.Bounds)
                _audiogramGraphRight.Bounds = _audiogramGraphLeft.Bounds;

            // A temporary AudiogramGraph with the current frequency range measures the plot
            // geometry used to place the tables. The using block disposes it even if table drawing
            // throws.
            using (var dummyGraph = new AudiogramGraph())
            {
                dummyGraph.FrequencyRange = FrequencyRange;

                graphRectangle = dummyGraph.GetGraphBounds(availablePanelForGraph);
                newSize = new Size(graphRectangle.Width + dummyGraph.Margin.Left + dummyGraph.Margin.Right,
                         graphRectangle.Height + dummyGraph.Margin.Top + dummyGraph.Margin.Bottom);

                dummyGraph.Bounds = new Rectangle(0,
                                        0,
                                        newSize.Width + (availablePanelForGraph.Width - newSize.Width) / 2,
                                        newSize.Height + (availablePanelForGraph.Height - newSize.Height) / 2);

                // Extra pixels added to the table widths so the tables line up with this view's
                // graph.
                var padding = 10; //I don't still remember why this is needed, but else the marking and threshold tables will be misaligned on this view.

                // The table's top sits at the measuring graph's height minus the trimmed
                // diffHeight, so it starts right under the shortened real graph.
                var maskingTableBounds = new Rectangle((availablePanelForGraph.Width - newSize.Width) / 2,
                                        dummyGraph.Height - diffHeight,
                                        graphRectangle.Width + dummyGraph.Margin.Right + padding,
                                        MaskingTableHeight);
                if (_maskingTableLeft.Bounds != maskingTableBounds)
                    _maskingTableLeft.Bounds = maskingTableBounds;
                if (_maskingTableRight.Bounds != _maskingTableLeft.Bounds)
                    _maskingTableRight.Bounds = _maskingTableLeft.Bounds;

                if (_thresholdsTableLeft.Bounds != _maskingTableLeft.Bounds)
                    _thresholdsTableLeft.Bounds = _maskingTableLeft.Bounds; //same place as the manual masking
                if (_thresholdsTableRight.Bounds != _thresholdsTableLeft.Bounds)
                    _thresholdsTableRight.Bounds = _thresholdsTableLeft.Bounds; //same place as the manual masking

                // The ABR conversion tables are positioned and drawn only for manual entry. They
                // go one threshold-table height below the threshold table.
                if (ManualEntry)
                {
                    var abrConversionTableBounds = new Rectangle((availablePanelForGraph.Width - newSize.Width) / 2,
                                            dummyGraph.Height - diffHeight + _thresholdsTableLeft.Height,
                                            graphRectangle.Width + dummyGraph.Margin.Right + padding,
                                            AbrTableHeight);
                    if (_abrConversionTableLeft.Bounds != abrConversionTableBounds)
                        _abrConversionTableLeft.Bounds = abrConversionTableBounds;
                    if (_abrConversionTableRight.Bounds != abrConversionTableBounds)
                        _abrConversionTableRight.Bounds = abrConversionTableBounds;

                    _abrConversionTableLeft.Draw(dummyGraph, FrequencyRange);
                    _abrConversionTableRight.Draw(dummyGraph, FrequencyRange);
                }

                // Only visible tables are redrawn against the measuring graph, so hidden tables
                // keep their old content until they are shown.
                if (_maskingTableRight.Visible)
                    _maskingTableRight.Draw(dummyGraph, FrequencyRange);

                if (_maskingTableLeft.Visible)
                    _maskingTableLeft.Draw(dummyGraph, FrequencyRange);

                if (_thresholdsTableLeft.Visible)
                    _thresholdsTableLeft.Draw(dummyGraph, FrequencyRange); //same place as the manual masking

                if (_thresholdsTableRight.Visible)
                    _thresholdsTableRight.Draw(dummyGraph, FrequencyRange); //same place as the manual masking

                // Both graphs are visible at the end of every layout pass, whatever GraphVisible
                // set before.
                if (!_audiogramGraphLeft.Visible)
                    _audiogramGraphLeft.Visible = true;

                if (!_audiogramGraphRight.Visible)
                    _audiogramGraphRight.Visible = true;
            }
            // Weber bounds depend on the same reserved height, so they are recalculated here when
            // the Weber strip is shown.
            if (IsMultiWeberToBeDisplayed())
            {
                SetMultiWeberControlBounds(extraHeight);
            }
        }

        /// <summary>
        /// When a graph panel is attached to a half, it takes that half's width. When it is
        /// detached (no parent), nothing changes.
        /// </summary>
        private void AudiogramGraphPanel_ParentChanged(object sender, EventArgs e)
        {
            FlickerFreePanel container = (FlickerFreePanel)sender;
            if (container.Parent == null)
                return;
            container.Width = container.Parent.Width;
        }

        /// <summary>
        /// Both Weber controls are cleared and refilled from the same curve, so they always show
        /// identical results whichever ear panel each one sits above.
        /// </summary>
        protected override void WeberAudiogramChanged()
        {
            //Clear both controls and re-build their content
            _multiWeberControlRight.Clear();
            _multiWeberControlLeft.Clear();
            foreach (var kv in WeberAudiogram.Curve)
            {
                var point = kv.Value;
                _multiWeberControlLeft.SetSingleFrequency(point.Freq.Value, point.Result.Value);
                _multiWeberControlRight.SetSingleFrequency(point.Freq.Value, point.Result.Value);
            }
        }
        /// <summary>
        /// Repeats SetView's measurement with a temporary graph and the same reserved height, then
        /// places both Weber controls at y = 0 inside their panels. It shifts them by
        /// MultiWeberControlXoffset and gives them MULTI_WEBER_CONTROL_HEIGHT. It also overwrites
        /// the shared newSize field.
        /// </summary>
        private void SetMultiWeberControlBounds(int extraHeight)
        {
            var availablePanelForMultiWeberControl = GetAvailablePanelForGraph(_audiogramGraphPanelLeft, extraHeight + 10);
            var dummyMultiWeberControl = new AudiogramGraph();
            dummyMultiWeberControl.FrequencyRange = FrequencyRange;

            var multiWeberControlRectangle = dummyMultiWeberControl.GetGraphBounds(availablePanelForMultiWeberControl);
            newSize = new Size(multiWeberControlRectangle.Width + dummyMultiWeberControl.Margin.Left + dummyMultiWeberControl.Margin.Right,
            multiWeberControlRectangle.Height + dummyMultiWeberControl.Margin.Top + dummyMultiWeberControl.Margin.Bottom);

            dummyMultiWeberControl.Bounds = new Rectangle(0, 0,
                newSize.Width + (availablePanelForMultiWeberControl.Width - newSize.Width) / 2,
                newSize.Height + (availablePanelForMultiWeberControl.Height - newSize.Height) / 2);

            var multiWeberControlBounds = new Rectangle(
                (availablePanelForMultiWeberControl.Width - newSize.Width) / 2 + MultiWeberControlXoffset, 0,
                multiWeberControlRectangle.Width + dummyMultiWeberControl.Margin.Right,
                MULTI_WEBER_CONTROL_HEIGHT);

            _multiWeberControlLeft.Bounds = _multiWeberControlRight.Bounds = multiWeberControlBounds;

            dummyMultiWeberControl.Dispose();
        }

        #endregion

        #region IToneViewSplit Members

        /// <summary>
        /// Both controls always share one enabled state.
        /// </summary>
        public override void UpdateMultiWeberControl_Enabled()
        {
            _multiWeberControlLeft.Enabled = _multiWeberControlRight.Enabled = IsMultiWeberControlToBeEnabled();
        }
        #endregion

        /// <summary>
        /// Detaches the mouse handlers first, so no event reaches a disposed graph. It then
        /// disposes the graphs, masking tables and shadows, and nulls each field so the checks skip
        /// it on a repeated call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_audiogramGraphLeft != null)
                {
                    _audiogramGraphLeft.MouseDown -= audiogramGraph_MouseClick;
                    _audiogramGraphLeft.MouseDoubleClick -= audiogramGraph_MouseDoubleClick;
                    _audiogramGraphLeft.MouseMove -= LeftAudiogramGraph_MouseMove;
                    _audiogramGraphLeft.MouseLeave -= audiogramGraphLeft_MouseLeave;
                }
                if (_audiogramGraphRight != null)
                {
                    _audiogramGraphRight.MouseDown -= audiogramGraph_MouseClick;
                    _audiogramGraphRight.MouseDoubleClick -= audiogramGraph_MouseDoubleClick;
                    _audiogramGraphRight.MouseMove -= RightAudiogramGraph_MouseMove;
                    _audiogramGraphRight.MouseLeave -= audiogramGraphRight_MouseLeave;
                }
                if (_audiogramGraphLeft != null)
                {
                    _audiogramGraphLeft.Dispose();
                    _audiogramGraphLeft = null;
                }
                if (_audiogramGraphRight != null)
                {
                    _audiogramGraphRight.Dispose();
                    _audiogramGraphRight = null;
                }
                if (_maskingTableLeft != null)
                {
                    _maskingTableLeft.Dispose();
                    _maskingTableLeft = null;
                }
                if (_maskingTableRight != null)
                {
                    _maskingTableRight.Dispose();
                    _maskingTableRight = null;
                }
                if (_audiogramShadowLeft != null)
                {
                    _audiogramShadowLeft.Dispose();
                    _audiogramShadowLeft = null;
                }
                if (_audiogramShadowRight != null)
                {
                    _audiogramShadowRight.Dispose();
                    _audiogramShadowRight = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds both halves from scratch. In LookAtTheLeftPatientsEye mode the left-ear panel
        /// goes into the left half; otherwise the panels are swapped. In both branches
        /// _audiogramShadowLeft ends up in whichever panel is on the screen's left, which the
        /// SelectedEar setter relies on.
        /// </summary>
        private void PlaceGraphs()
        {
            leftPanel.Controls.Clear();
            rightPanel.Controls.Clear();

            if (!leftPanel.Visible)
                leftPanel.Visible = true;
            if (!rightPanel.Visible)
                rightPanel.Visible = true;

            if (_binauralMode == BinauralMode.LookAtTheLeftPatientsEye)
            {
                leftPanel.Controls.Add(_audiogramGraphPanelLeft);
                rightPanel.Controls.Add(_audiogramGraphPanelRight);

                AllocateSpaceToWeberPanel(_audiogramGraphPanelLeft, _weberPanelLeft, _multiWeberControlLeft);
                AllocateSpaceToWeberPanel(_audiogramGraphPanelRight, _weberPanelRight, _multiWeberControlRight);

                _audiogramGraphPanelLeft.Controls.Add(_audiogramShadowLeft);
                _audiogramGraphPanelRight.Controls.Add(_audiogramShadowRight);
            }
            else
            {
                leftPanel.Controls.Add(_audiogramGraphPanelRight);
                rightPanel.Controls.Add(_audiogramGraphPanelLeft);
                // In the swapped layout each Weber panel is paired with the opposite ear's graph
                // panel, so each strip stays in the same screen half it belongs to.
                AllocateSpaceToWeberPanel(_audiogramGraphPanelLeft, _weberPanelRight, _multiWeberControlRight);
                AllocateSpaceToWeberPanel(_audiogramGraphPanelRight, _weberPanelLeft, _multiWeberControlLeft);

                _audiogramGraphPanelLeft.Controls.Add(_audiogramShadowRight);
                _audiogramGraphPanelRight.Controls.Add(_audiogramShadowLeft);
            }
            if (!_audiogramGraphLeft.Visible)
                _audiogramGraphLeft.Visible = true;
            if (!_audiogramGraphRight.Visible)
                _audiogramGraphRight.Visible = true;
            if (!_audiogramShadowLeft.Visible)
                _audiogramShadowLeft.Visible = true;
            if (!_audiogramShadowRight.Visible)
                _audiogramShadowRight.Visible = true;
            // Masking table visibility follows ShowMaskingLevel every time graphs are placed.
            _maskingTableLeft.Visible = _maskingTableRight.Visible = ShowMaskingLevel;
        }

        /// <summary>
        /// Shows or hides the graphs and shadows. Masking tables follow only while masking levels
        /// are on, and threshold and ABR tables are left unchanged.
        /// </summary>
        public override void GraphVisible(bool visible)
        {
            SuspendLayout();
            _audiogramGraphLeft.Visible = visible;
            _audiogramGraphRight.Visible = visible;
            if (ShowMaskingLevel)
            {
                _maskingTableLeft.Visible = visible;
                _maskingTableRight.Visible = visible;
            }
            _audiogramShadowLeft.Visible = visible;
            _audiogramShadowRight.Visible = visible;
            ResumeLayout();
        }

        /// <summary>
        /// Acts only when the ear actually changes. Because _audiogramShadowLeft always sits in the
        /// left screen half, selecting the left ear lights that shadow only in
        /// LookAtTheLeftPatientsEye mode; otherwise the right-half shadow lights. Both lights both
        /// shadows, and any other value clears them.
        /// </summary>
        public override EarStates SelectedEar
        {
            get => base.SelectedEar;
            set
            {
                if (base.SelectedEar != value)
                {
                    base.SelectedEar = value;
                    switch (value)
                    {
                        case EarStates.Left:
                            _audiogramShadowLeft.Selected = (_binauralMode == BinauralMode.LookAtTheLeftPatientsEye);
                            _audiogramShadowRight.Selected = (_binauralMode != BinauralMode.LookAtTheLeftPatientsEye);
                            break;
                        case EarStates.Right:
                            _audiogramShadowLeft.Selected = (_binauralMode != BinauralMode.LookAtTheLeftPatientsEye);
                            _audiogramShadowRight.Selected = (_binauralMode == BinauralMode.LookAtTheLeftPatientsEye);
                            break;
                        case EarStates.Both:
                            _audiogramShadowLeft.Selected = true;
                            _audiogramShadowRight.Selected = true;
                            break;
                        default:
                            _audiogramShadowLeft.Selected = false;
                            _audiogramShadowRight.Selected = false;
                            break;
                    }
                    _audiogramShadowLeft.Invalidate(false);
                    _audiogramShadowRight.Invalidate(false);
                }
            }
        }


        /// <summary>
        /// Suspends this control and then its children, and resumes in roughly the reverse order.
        /// The children finish before the final ResumeLayout(true), which performs one combined
        /// layout. Each true call needs a matching false call.
        /// </summary>
        private void DisableLayout(bool disable)
        {
            if (disable)
            {
                SuspendLayout();

                _audiogramGraphLeft.SuspendLayout();
                _audiogramGraphRight.SuspendLayout();
                _maskingTableLeft.SuspendLayout();
                _maskingTableRight.SuspendLayout();

                _audiogramGraphPanelLeft.SuspendLayout();
                _weberPanelLeft.SuspendLayout();
                _audiogramGraphPanelRight.SuspendLayout();
                _weberPanelRight.SuspendLayout();
            }
            else
            {
                _audiogramGraphPanelRight.ResumeLayout();
                _weberPanelRight.ResumeLayout();
                _audiogramGraphPanelLeft.ResumeLayout();
                _weberPanelLeft.ResumeLayout();

                _maskingTableRight.ResumeLayout();
                _maskingTableLeft.ResumeLayout();
                _audiogramGraphRight.ResumeLayout();
                _audiogramGraphLeft.ResumeLayout();

                ResumeLayout(true);
            }
        }

        #region ToneView Abstract Methods Implementing

        /// <summary>
        /// Both, None or any other value throws ArgumentOutOfRangeException, because the split view
        /// has no combined graph.
        /// </summary>
        public override AudiogramGraph GetGraph(EarStates side)
        {
            if (side == EarStates.Left) return _audiogramGraphLeft;
            else if (side == EarStates.Right) return _audiogramGraphRight;

            throw new ArgumentOutOfRangeException("side", "Must be left or right");
        }
        protected override MaskingTable GetTable(EarStates side)
        {
            return null; //not used, but needed to be implemented
        }

        /// <summary>
        /// Same left/right mapping as GetGraph, returning the ear colour instead and throwing for
        /// any other side.
        /// </summary>
        private Color GetColor(EarStates side)
        {
            if (side == EarStates.Left)
                return LeftColor;
            else if (side == EarStates.Right)
                return RightColor;

            throw new ArgumentOutOfRangeException("side", "Must be left or right");
        }

        /// <summary>
        /// Without an explicit ear, the side comes from the shape's first signal output. An output
        /// in leftSignals draws on the left graph and one in rightSignals draws on the right; an
        /// output in neither list is not drawn. With an explicit ear, Both draws on both graphs.
        /// </summary>
        internal override void UpdateShape(ToneShape shape, EarStates? ear)
        {
            if (ear == null)
            {
                var outputSignal = shape.MeasCond.SignalOutput1;
                if (Array.IndexOf(leftSignals, outputSignal) >= 0)
                {
                    UpdateShape(shape, _audiogramGraphLeft.Shapes);
                }
                if (Array.IndexOf(rightSignals, outputSignal) >= 0)
                {
                    UpdateShape(shape, _audiogramGraphRight.Shapes);
                }
            }
            else
            {
                if (ear == EarStates.Left || ear == EarStates.Both)
                    UpdateShape(shape, _audiogramGraphLeft.Shapes);
                if (ear == EarStates.Right || ear == EarStates.Both)
                    UpdateShape(shape, _audiogramGraphRight.Shapes);
            }
        }

        /// <summary>
        /// Removes all shapes from both graphs, then InsertTables runs again so the tables stay in
        /// place after clearing.
        /// </summary>
        public override void ClearAudiogram()
        {		// Clear shapes and update audiogram graphs
            ClearGraph(_audiogramGraphLeft.Shapes);
            ClearGraph(_audiogramGraphRight.Shapes);
            InsertTables();
        }

        /// <summary>
        /// Repaints both graphs directly once a batch of shape updates has finished.
        /// </summary>
        protected override void UpdateShapesComplete()
        {
            _audiogramGraphLeft.PerformExplicitPaint();
            _audiogramGraphRight.PerformExplicitPaint();
        }

        /// <summary>
        /// Builds a MaskingTableUpdater for each side's three tables from the same updater info,
        /// and asks each one to refresh its titles.
        /// </summary>
        protected override void UpdateMaskingTableTitle()
        {
            var updaterInfo = GetMaskingTableUpdaterInfo();
            var maskingTableUpdaterLeft = new MaskingTableUpdater(_maskingTableLeft, _abrConversionTableLeft, _thresholdsTableLeft, updaterInfo, LeftRightBoth.Left);
            maskingTableUpdaterLeft.UpdateMaskingTableTitle();

            var maskingTableUpdaterRight = new MaskingTableUpdater(_maskingTableRight, _abrConversionTableRight, _thresholdsTableRight, updaterInfo, LeftRightBoth.Left);
            maskingTableUpdaterRight.UpdateMaskingTableTitle();
        }

        /// <summary>
        /// Each side's updater receives both ears' data and its own LeftRightBoth value, from which
        /// it picks its part.
        /// </summary>
        protected override void UpdateMaskingTables(IToneAudiogram leftData, IToneAudiogram rightData)
        {
			var updaterInfo = GetMaskingTableUpdaterInfo();
            var maskingTableUpdaterLeft = new MaskingTableUpdater(_maskingTableLeft, _abrConversionTableLeft,  _thresholdsTableLeft, updaterInfo, LeftRightBoth.Left);
            maskingTableUpdaterLeft.UpdateMaskingTable(leftData, rightData);

            var maskingTableUpdaterRight = new MaskingTableUpdater(_maskingTableRight, _abrConversionTableRight, _thresholdsTableRight, updaterInfo, LeftRightBoth.Right);
            maskingTableUpdaterRight.UpdateMaskingTable(leftData, rightData);
        }

        /// <summary>
        /// Editability is passed only to the threshold tables; the ABR conversion tables keep their
        /// own state.
        /// </summary>
        protected override bool ERAConversionTableEditable
        {
            get
            {
                return eRAConversionTableEditable;
            }
            set
            {
                eRAConversionTableEditable = value;
                _thresholdsTableLeft.Editable = value;
                _thresholdsTableRight.Editable = value;
            }
        }

        /// <summary>
        /// Each threshold table is filled only from its own ear's audiogram.
        /// </summary>
        protected override void UpdateThresholdTables(IToneAudiogram leftData, IToneAudiogram rightData)
        {
            UpdateThresholdSide(leftData, _thresholdsTableLeft, EarStates.Left);
            UpdateThresholdSide(rightData, _thresholdsTableRight, EarStates.Right);
        }

        /// <summary>
        /// Enables or disables the threshold and ABR conversion tables together. Masking tables are
        /// not affected.
        /// </summary>
        protected override bool ABRTablesEnabled
        {
            get
            {
                return base.ABRTablesEnabled;
            }
            set
            {
                base.ABRTablesEnabled = value;
                _thresholdsTableLeft.Enabled = value;
                _thresholdsTableRight.Enabled = value;
                _abrConversionTableLeft.Enabled = value;
                _abrConversionTableRight.Enabled = value;
            }
        }

        /// <summary>
        /// Refreshes both conversion tables the same way through the base helper.
        /// </summary>
        protected override void UpdateConversionTable()
        {
            UpdateConversionTable(_abrConversionTableLeft);
            UpdateConversionTable(_abrConversionTableRight);
        }

        /// <summary>
        /// Each graph gets its own ear's threshold (HTL) and UCL audiograms to shade the unusable
        /// area.
        /// </summary>
        protected override void UpdateUnusableArea(IToneAudiogram leftHtl, IToneAudiogram rightHtl, IToneAudiogram leftUcl, IToneAudiogram rightUcl)
        {
            _audiogramGraphLeft.UpdateUnusableArea(leftHtl, leftUcl);
            _audiogramGraphRight.UpdateUnusableArea(rightHtl, rightUcl);
        }

        #endregion

        #region ToneViewSplit Implementation

        /// <summary>
        /// A changed mode re-places the graphs under suspended layout. The selected ear is then set
        /// to None through the base setter and restored, because the override ignores an unchanged
        /// value and would otherwise keep the shadows highlighted for the old mode.
        /// </summary>
        public override BinauralMode BinauralMode
        {
            get
            {
                return _binauralMode;
            }
            set
            {
                if (value != _binauralMode)
                {
                    _binauralMode = value;
                    DisableLayout(true);
                    PlaceGraphs();
                    DisableLayout(false);
                    EarStates storedSelected = SelectedEar;
                    base.SelectedEar = EarStates.None; // Force update of shadow.
                    SelectedEar = storedSelected;
                }
            }
        }
        #endregion

        #region IView Members

        /// <summary>
        /// An equal range returns at once. Otherwise, assigning ShowMaskingLevel to itself runs its
        /// setter again to redo the masking layout, the tables are updated, and the Weber positions
        /// are taken from the right graph (same bounds as the left). PerformLayout then runs one
        /// layout pass.
        /// </summary>
        public override FrequencyRange FrequencyRange
        {
            get { return base.FrequencyRange; }
            set
            {
                if (base.FrequencyRange.Equals(value))
                    return;

                base.FrequencyRange = value;
                ShowMaskingLevel = ShowMaskingLevel; // Update masking Layout
                UpdateMaskingTables();
                _multiWeberControlRight.HorizontalBoxPositions = _multiWeberControlLeft.HorizontalBoxPositions = GetHorizontalPositionsForWeber(_audiogramGraphRight);
                PerformLayout(); // In order to not burden the layouting manager
            }
        }

        #endregion


        /// <summary>
        /// Both graphs get the new overlay selection and are invalidated, so the change appears on
        /// the next paint.
        /// </summary>
        public override void UpdateOverlaysSelection(IOverlaySelection overlaySelection)
        {
            base.UpdateOverlaysSelection(overlaySelection);
            // No idea why two lines are needed here:Otherwise tests will fail! It works in release. (Also both works in Debug in FG)
            _audiogramGraphLeft.UpdateOverlays(overlaySelection);
            _audiogramGraphRight.UpdateOverlays(overlaySelection);
            _audiogramGraphLeft.Invalidate();
            _audiogramGraphRight.Invalidate();
        }

        #region IView Members


        /// <summary>
        /// True when Left, Right or Both reports a measurement. A missing key counts as not
        /// measured.
        /// </summary>
        internal override bool GetAmbientNoiseSymbolsVisibility(Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK)
        {
            return (ambientNoiseMeasured.ContainsKey(EarStates.Left) && ambientNoiseMeasured[EarStates.Left]) ||
                    (ambientNoiseMeasured.ContainsKey(EarStates.Right) && ambientNoiseMeasured[EarStates.Right]) ||
                    (ambientNoiseMeasured.ContainsKey(EarStates.Both) && ambientNoiseMeasured[EarStates.Both]);
        }

        /// <summary>
        /// A graph shows a status only if a curve exists for its ear or for Both. The status is
        /// true unless a present key for its ear or for Both reports "not measured" or "not all
        /// OK". Example: measured {Left: true}, all OK {Left: false} gives false on the left.
        /// ambientNoiseAllOK must contain every key present in ambientNoiseMeasured, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        internal override void ShowAccumulatedAmbientNoiseStatus(Dictionary<EarStates, bool> curveExists, Dictionary<EarStates, bool> ambientNoiseMeasured,
            Dictionary<EarStates, bool> ambientNoiseAllOK)
        {
            if ((curveExists.ContainsKey(EarStates.Left) && curveExists[EarStates.Left]) ||
                (curveExists.ContainsKey(EarStates.Both) && curveExists[EarStates.Both]))
            {
                _audiogramGraphLeft.ShowAccumulatedAmbientNoiseStatus(
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Left) || ambientNoiseMeasured[EarStates.Left]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Left) || ambientNoiseAllOK[EarStates.Left]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Both) || ambientNoiseMeasured[EarStates.Both]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Both) || ambientNoiseAllOK[EarStates.Both])
                    );
            }
            if ((curveExists.ContainsKey(EarStates.Right) && curveExists[EarStates.Right]) ||
                (curveExists.ContainsKey(EarStates.Both) && curveExists[EarStates.Both]))
            {
                _audiogramGraphRight.ShowAccumulatedAmbientNoiseStatus(
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Right) || ambientNoiseMeasured[EarStates.Right]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Right) || ambientNoiseAllOK[EarStates.Right]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Both) || ambientNoiseMeasured[EarStates.Both]) &&
                    (!ambientNoiseMeasured.ContainsKey(EarStates.Both) || ambientNoiseAllOK[EarStates.Both])
                    );
            }
            base.ShowAccumulatedAmbientNoiseStatus(curveExists, ambientNoiseMeasured, ambientNoiseAllOK);
        }

        /// <summary>
        /// Resets both graphs before the base class clears its own state.
        /// </summary>
        internal override void ClearAccumulatedAmbientNoiseStatus()
        {
            // Clear all accumulated status
            _audiogramGraphLeft.ShowAccumulatedAmbientNoiseStatus(false);
            _audiogramGraphRight.ShowAccumulatedAmbientNoiseStatus(false);
            base.ClearAccumulatedAmbientNoiseStatus();
        }

        #endregion

        /// <summary>
        /// After the base redraw, each graph refreshes its masking warning.
        /// </summary>
        public override void RedrawMasking(bool visible)
        {
            base.RedrawMasking(visible);
            _audiogramGraphLeft.RefreshMaskingWarning();
            _audiogramGraphRight.RefreshMaskingWarning();
        }

        /// <summary>
        /// Wired to Load in InitializeComponent and does nothing.
        /// </summary>
        private void ToneViewSplit_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Whichever graph was resized supplies the box positions for both Weber controls, since
        /// the two graphs share bounds.
        /// </summary>
        private void audiogramGraphLeftOrRight_ClientSizeChanged(object sender, EventArgs e)
        {
            var graph = (AudiogramGraph)sender;
            _multiWeberControlLeft.HorizontalBoxPositions = GetHorizontalPositionsForWeber(graph);
            _multiWeberControlRight.HorizontalBoxPositions = GetHorizontalPositionsForWeber(graph);
        }
        /// <summary>
        /// The cross cursor only appears when the audiometer is connected and can both store tone
        /// data and be controlled. Outside the plot rectangle the move is handled as a leave. The
        /// cross is black when the current output drives both ears and in the ear colour otherwise.
        /// </summary>
        private void LeftAudiogramGraph_MouseMove(object sender, MouseEventArgs e)
        {
            if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData || !Audiometer.DeviceCapabilities.CanBeControlled)
                return;

            if (!_audiogramGraphLeft.GetGraphBounds(_audiogramGraphLeft.ClientRectangle).Contains(e.Location))
            {
                // Cannot be told when control is unfocused. It is too late by the time we get this event.
                audiogramGraphLeft_MouseLeave(sender, e);
                return;
            }
            CtrlCursor.Hide(_audiogramGraphLeft);
            _audiogramGraphLeft.CrossColor = MeasCondHelper.GetSide(CurrentSignalOutput) == EarStates.Both ? Color.Black : LeftColor;
            _audiogramGraphLeft.CrossVisible = true;
            // ToGraph converts the mouse pixel position into graph coordinates for the cross.
            _audiogramGraphLeft.CrossPosition = _audiogramGraphLeft.ToGraph(e.Location);
            _audiogramGraphLeft.PerformExplicitPaint(); // Don't update other graphs.
        }
        /// <summary>
        /// Mirror of the left handler for the right graph: same audiometer checks and the same
        /// out-of-plot leave handling, with RightColor for a single-ear output.
        /// </summary>
        private void RightAudiogramGraph_MouseMove(object sender, MouseEventArgs e)
        {
            if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData || !Audiometer.DeviceCapabilities.CanBeControlled)
                return;

            if (!_audiogramGraphRight.GetGraphBounds(_audiogramGraphRight.ClientRectangle).Contains(e.Location))
            {
                // Cannot be told when control is unfocused. It is too late by the time we get this event.
                audiogramGraphRight_MouseLeave(sender, e);
                return;
            }
            CtrlCursor.Hide(_audiogramGraphRight);
            _audiogramGraphRight.CrossColor = MeasCondHelper.GetSide(CurrentSignalOutput) == EarStates.Both ? Color.Black : RightColor;
            _audiogramGraphRight.CrossVisible = true;
            _audiogramGraphRight.CrossPosition = _audiogramGraphRight.ToGraph(e.Location);
            _audiogramGraphRight.PerformExplicitPaint(); // Don't update other graphs.
        }


        /// <summary>
        /// Restores the system cursor and hides the cross. Only this graph is repainted.
        /// </summary>
        private void audiogramGraphLeft_MouseLeave(object sender, EventArgs e)
        {
            CtrlCursor.Show(_audiogramGraphLeft);
            _audiogramGraphLeft.CrossVisible = false;
            _audiogramGraphLeft.PerformExplicitPaint();
        }

        private void audiogramGraphRight_MouseLeave(object sender, EventArgs e)
        {
            CtrlCursor.Show(_audiogramGraphRight);
            _audiogramGraphRight.CrossVisible = false;
            _audiogramGraphRight.PerformExplicitPaint();
        }


        /// <summary>
        /// Designer layout. hsPanel is added last, so it docks first and takes the full 852-pixel
        /// width at the bottom. vsPanel then docks right in the remaining 477 - 68 = 409 pixels. In
        /// leftPanel the Weber panel docks to the top at 34 pixels and the graph panel fills 394 -
        /// 34 = 360. LayoutView and PlaceGraphs later replace these sizes and children.
        /// </summary>
        private void InitializeComponent()
        {
            this.leftPanel = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this._audiogramGraphPanelLeft = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this._weberPanelLeft = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this.rightPanel = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this._weberPanelRight = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this._audiogramGraphPanelRight = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this.hsPanel = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this.vsPanel = new BriteMex.Plugin.Aud.UI.FlickerFreePanel();
            this.leftPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.leftPanel.Controls.Add(this._audiogramGraphPanelLeft);
            this.leftPanel.Controls.Add(this._weberPanelLeft);
            this.leftPanel.Location = new System.Drawing.Point(0, 6);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(400, 394);
            this.leftPanel.TabIndex = 0;
            this.leftPanel.TabStop = true;
            // 
            // _audiogramGraphPanelLeft
            // 
            this._audiogramGraphPanelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this._audiogramGraphPanelLeft.Location = new System.Drawing.Point(0, 34);
            this._audiogramGraphPanelLeft.Name = "_audiogramGraphPanelLeft";
            this._audiogramGraphPanelLeft.Size = new System.Drawing.Size(400, 360);
            this._audiogramGraphPanelLeft.TabIndex = 0;
            this._audiogramGraphPanelLeft.TabStop = true;
            // 
            // _weberPanelLeft
            // 
            this._weberPanelLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this._weberPanelLeft.Location = new System.Drawing.Point(0, 0);
            this._weberPanelLeft.Name = "_weberPanelLeft";
            this._weberPanelLeft.Size = new System.Drawing.Size(400, 34);
            this._weberPanelLeft.TabIndex = 1;
            // 
            // rightPanel
            // 
            this.rightPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rightPanel.Controls.Add(this._weberPanelRight);
            this.rightPanel.Controls.Add(this._audiogramGraphPanelRight);
            this.rightPanel.Location = new System.Drawing.Point(408, 6);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(379, 394);
            this.rightPanel.TabIndex = 0;
            // 
            // _weberPanelRight
            // 
            this._weberPanelRight.Dock = System.Windows.Forms.DockStyle.Top;
            this._weberPanelRight.Location = new System.Drawing.Point(0, 0);
            this._weberPanelRight.Name = "_weberPanelRight";
            this._weberPanelRight.Size = new System.Drawing.Size(379, 34);
            this._weberPanelRight.TabIndex = 0;
            // 
            // _audiogramGraphPanelRight
            // 
            this._audiogramGraphPanelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this._audiogramGraphPanelRight.Location = new System.Drawing.Point(0, 0);
            this._audiogramGraphPanelRight.Name = "_audiogramGraphPanelRight";
            this._audiogramGraphPanelRight.Size = new System.Drawing.Size(379, 394);
            this._audiogramGraphPanelRight.TabIndex = 1;
            this._audiogramGraphPanelRight.TabStop = true;
            // 
            // hsPanel
            // 
            this.hsPanel.BackColor = System.Drawing.Color.Transparent;
            this.hsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hsPanel.Location = new System.Drawing.Point(0, 409);
            this.hsPanel.Name = "hsPanel";
            this.hsPanel.Size = new System.Drawing.Size(852, 68);
            this.hsPanel.TabIndex = 1;
            // 
            // vsPanel
            // 
            this.vsPanel.BackColor = System.Drawing.Color.Transparent;
            this.vsPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.vsPanel.Location = new System.Drawing.Point(793, 0);
            this.vsPanel.Name = "vsPanel";
            this.vsPanel.Size = new System.Drawing.Size(59, 409);
            this.vsPanel.TabIndex = 2;
            // 
            // ToneViewSplit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CompareAudiogramsMap = new int[0];
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.vsPanel);
            this.Controls.Add(this.hsPanel);
            this.Name = "ToneViewSplit";
            this.Size = new System.Drawing.Size(852, 477);
            this.Load += new System.EventHandler(this.ToneViewSplit_Load);
            this.Resize += new System.EventHandler(this.ToneViewSplit_Resize);
            this.leftPanel.ResumeLayout(false);
            this.rightPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Signal outputs that UpdateShape sends to the left graph when no ear is given.
        /// </summary>
        public static readonly TSignalOutput[] leftSignals = new TSignalOutput[] {
			TSignalOutput.TDHLeft, TSignalOutput.LeftMaskingNoise, TSignalOutput.InsertLeftLRA1, 
			TSignalOutput.ExtTDHLeft, TSignalOutput.ExtTDHLeftLRA1, 
			TSignalOutput.ABRLeft, TSignalOutput.ABRLeftMaskingNoise };

        /// <summary>
        /// Signal outputs that UpdateShape sends to the right graph when no ear is given. An output
        /// listed in both arrays would be drawn on both graphs.
        /// </summary>
        public static readonly TSignalOutput[] rightSignals = new TSignalOutput[] {
			TSignalOutput.TDHRight, TSignalOutput.RightMaskingNoise, TSignalOutput.InsertRightLRA1, 
			TSignalOutput.ExtTDHRight, TSignalOutput.ExtTDHRightLRA1,
			TSignalOutput.ABRRight, TSignalOutput.ABRRightMaskingNoise};

        /// <summary>
        /// The two screen halves. PlaceGraphs decides which ear's graph panel goes into each.
        /// </summary>
        private FlickerFreePanel leftPanel;
        private FlickerFreePanel rightPanel;
        /// <summary>
        /// Hold the user view boxes that BoxContainer positions: hsPanel along the bottom and
        /// vsPanel along the right edge.
        /// </summary>
        private FlickerFreePanel hsPanel;
        private FlickerFreePanel vsPanel;
        /// <summary>
        /// Geometry written by SetView (and SetMultiWeberControlBounds) and read afterwards by
        /// SetShadowBounds.
        /// </summary>
        private Rectangle availablePanelForGraph;
        private Size newSize;
    }
}
