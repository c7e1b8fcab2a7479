namespace BriteMex.Plugin.Shared.Vsm.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.MeasureControls;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf;
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;
    using Point = System.Windows.Point;

    /// <summary>
    /// Interaction logic for AudGraph.xaml.
    /// Class with functionality for drawing the Aud Graph.
    /// </summary>
    public partial class AudGraph : MeasureControl
    {
        private const double MIN_HEIGHT = 220;
        private const double MIN_WIDTH = 220;
        private const int AXIS_MARGIN = 5;

        private readonly CommonGraphMembers commonGraphMembers;
        private SpeechMappingGraphViewModel ViewModel;

        private DoubleCollection _YAxisMajorTicks;
        private DoubleCollection _XAxisMinorTicks;
        private DoubleCollection _XAxisMajorTicks;

        private Thickness _axisThickness = new Thickness(20, 20, AXIS_MARGIN, AXIS_MARGIN);

        private EarStates selectedEar;
        private GraphType graphType;
        private bool _visible;
        private EarStates _enabledEar;
        private bool _isSelected = false;
        private string _dateLabelText;
        private int xAxisMin;
        private int xAxisMax;
        private int yAxisMin;
        private bool _showRecordedAverageCurves;
        private bool _showRecordedPeakCurves;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudGraph"/> class.
        /// </summary>
        public AudGraph()
        {
            this.InitializeComponent();
            this.commonGraphMembers = CommonGraphMembers.Instance;

            // The view model is also the DataContext, so XAML bindings and the drawing calls below
            // share one instance. It must exist before SetGraphForSPL, which writes the cross-line
            // and label shapes into it.
            this.DataContext = this.ViewModel = new SpeechMappingGraphViewModel();
            // The graph starts in SPL mode without going through the GraphType setter, so
            // graphType keeps its default and AddCartesianLine is not called here.
            this.SetGraphForSPL();

            this.Loaded += this.AudGraph_Loaded;
            // A starting width only; Graph_OnSizeChanged resizes the meter to the graph area once
            // layout has run.
            this.VuMeter.Width = 150;
        }

        /// <summary>
        /// Gets or sets the ear(s) to be displayed in the graph.
        /// </summary>
        public EarStates EnabledEar
        {
            get
            {
                return this._enabledEar;
            }

            set
            {
                this._enabledEar = value;
                // Border and title are refreshed only while the graph is selected;
                // SetGraphEarState returns at once otherwise, and then InializeSideLabel still
                // sets the title text with a black foreground.
                this.SetGraphEarState(this.EnabledEar);
                this.InializeSideLabel(this.EnabledEar);
            }
        }

        /// <summary>
        /// Gets or sets the selected ear in the GUI.
        /// </summary>
        public EarStates SelectedEar
        {
            get
            {
                return this.selectedEar;
            }

            set
            {
                // Reordering is skipped when the same ear is assigned again, so repeated
                // assignments cost nothing.
                if (this.selectedEar != value)
                {
                    this.selectedEar = value;
                    this.UpdateShapesOrder(this.selectedEar);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the graph shows HL or SPL.
        /// </summary>
        public GraphType GraphType
        {
            get
            {
                return this.graphType;
            }

            set
            {
                this.graphType = value;
                // Every assignment rebuilds the axes and re-adds the 0 dB line, even if the type
                // is unchanged.
                this.ResetGraphProperties(this.graphType);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the user may edit the HTL and UCL curves.
        /// </summary>
        public bool AudiogramEditable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to show the graph in the layout.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this._visible;
            }

            set
            {
                this._visible = value;
                this.Visibility = this._visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to snap the cursor to the grid lines (4).
        /// </summary>
        public bool SnapCursorToGrid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the graph area is to be displayed.
        /// </summary>
        public bool GraphAreaVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the bar curve should be filled or "flat".
        /// </summary>
        public bool FillBarCurves { get; set; }

        /// <summary>
        /// Gets or sets the text dispalyed as the date label in the graph.
        /// </summary>
        public string DateLabelText
        {
            get
            {
                return this._dateLabelText;
            }

            set
            {
                this._dateLabelText = value;
                this.UpdateDateLabel();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not show the rescorded Average Curve.
        /// </summary>
        public bool ShowRecordedAverageCurves
        {
            get
            {
                return this._showRecordedAverageCurves;
            }

            set
            {
                this._showRecordedAverageCurves = value;
                // The flag is stored either way, but the view model only hears of it while
                // recorded curves are enabled in the shared members.
                if (this.commonGraphMembers.RecordedCurvesEnabled)
                {
                    this.ViewModel.ShowHideRecordedAverageCurves(this._showRecordedAverageCurves);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not show the Recorded Peak Curves.
        /// </summary>
        public bool ShowRecordedPeakCurves
        {
            get
            {
                return this._showRecordedPeakCurves;
            }

            set
            {
                this._showRecordedPeakCurves = value;
                if (this.commonGraphMembers.RecordedCurvesEnabled)
                {
                    this.ViewModel.ShowHideRecordedPeakCurves(this._showRecordedPeakCurves);
                }
            }
        }

        /// <summary>
        /// Set the Aud Graph VUMeter visibility to show it inside of the graph.
        /// </summary>
        /// <param name="isVisible">true to show.</param>
        public void SetVUMeterVisibility(bool isVisible)
        {
            this.VuMeter.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///  Method for setting the audiometric graph in the HL mode.
        /// </summary>
        public void SetGraphForHL()
        {
            this.FittingModeText.Text = "HL";
            // In HL mode larger hearing losses are drawn lower on the graph, so the Y axis runs
            // top to bottom; SPL mode does not invert it.
            this.SpeechAudiogramGraph.IsYAxisInversed = true;
            // The top of the range sits 5 above the last major tick (120), leaving room for the
            // label row.
            this.SpeechAudiogramGraph.YAxisMax = 125;
            // These ticks are also used by the bar and pin curves, whose baseline is the smallest
            // tick, -10.
            this._YAxisMajorTicks = new DoubleCollection { -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 };

            // Must run after YAxisMax and the Y ticks are set, because it places the axis label
            // from YAxisMax and passes the Y ticks on.
            this.SetCommonGraphAxes();
        }

        /// <summary>
        ///  Method for setting the audiometric graph in the SPL mode.
        /// </summary>
        public void SetGraphForSPL()
        {
            this.FittingModeText.Text = "SPL";
            this.SpeechAudiogramGraph.IsYAxisInversed = false;
            // 145 leaves 5 above the last SPL tick (140).
            this.SpeechAudiogramGraph.YAxisMax = 145;
            this._YAxisMajorTicks = new DoubleCollection { -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140 };

            this.SetCommonGraphAxes();
        }

        /// <summary>
        /// Set border colour and thickness for the selected Graph.
        /// </summary>
        /// <param name="isSelected">flag indicating whether graph is selected.</param>
        public void ThisGraphSelected(bool isSelected)
        {
            this._isSelected = isSelected;
            if (isSelected)
            {
                // Only left and right have a colour here; for any other ear the previous border
                // brush is kept while the thickness still becomes 3.
                switch (this.SelectedEar)
                {
                    case EarStates.Left:
                        this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Blue;
                        break;
                    case EarStates.Right:
                        this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Red;
                        break;
                }

                this.SpeechAudiogramGraph.GraphBorderThickness = new Thickness(3);
            }
            else
            {
                this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Gray;
                this.SpeechAudiogramGraph.GraphBorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// Sets the border colour and thickness for the speech map Graph.
        /// </summary>
        /// <param name="thisEar">value indicating which ear the graph is for.</param>
        public void SetGraphEarState(EarStates thisEar)
        {
            // Unselected graphs keep the gray 1-pixel border set by ThisGraphSelected, so ear
            // changes do not recolour them.
            if (!this._isSelected)
            {
                return;
            }

            var Value = 1.0;
            switch (thisEar)
            {
                case EarStates.Left:
                    this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Blue;
                    Value = 3.0;
                    break;
                case EarStates.Right:
                    this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Red;
                    Value = 3.0;
                    break;
                default:
                    this.SpeechAudiogramGraph.GraphBorderBrush = Brushes.Gray;
                    Value = 1.0;
                    break;
            }

            this.SetEarTitle(thisEar, this._isSelected);
            this.SpeechAudiogramGraph.GraphBorderThickness = new Thickness(Value);
        }

        /// <summary>
        /// Show/hides the axis pictures.
        /// </summary>
        /// <param name="picturesDefinition">The pictures definition.</param>
        /// <param name="draw">flag indicating whether shapes should be drawn in graph.</param>
        public void ShowAxisPictures(ISymbolPoints picturesDefinition, bool draw)
        {
            if (draw)
            {
                this.ViewModel.ShowAxisPictures(picturesDefinition);
            }
            else
            {
                this.ViewModel.RemoveAxisPictures();
            }
        }

        /// <summary>
        /// Adds to and/or updates the curve at 0 dBHL (at the Aud Test) in the Speechmapping graph.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="curveType">Type of the curve.</param>
        /// <param name="side">The side. Possible values are <see cref="EarStates.Left"/> or <see cref="EarStates.Right" />.</param>
        /// <param name="action">If the curve should be added or removed.</param>
        public void ZeroAudiogramCurve(IToneAudiogramCurve curve, AudiogramCurveType curveType, EarStates side, Action action)
        {
            // Any other action value does nothing.
            if (action == Action.Add)
            {
                try
                {
                    this.ViewModel.AddZeroAudiogramCurve(curve);
                }
                catch (Exception)
                {
                    // The exception is rethrown unchanged, so callers see any failure from the
                    // view model.
                    throw;
                }
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemoveZeroAudiogramCurve();
            }
        }

        /// <summary>
        /// Adds(updates) or removes a normal audiogram curve into the graph.
        /// </summary>
        /// <param name="curve">The normal audiogram curve.</param>
        /// <param name="color">The color.</param>
        /// <param name="draw">If the curve should be drawn or not.</param>
        public void NormalAudiogramCurve(IToneAudiogramCurve curve, Color color, bool draw)
        {
            if (draw)
            {
                try
                {
                    // A NullReferenceException is swallowed because the curve data may not be
                    // ready yet; the next call with data draws it.
                    this.ViewModel.AddNormalAudiogramCurve(curve, color);
                }
                catch (NullReferenceException)
                {
                    // Ok, wait until curves has been defined
                }
            }
            else
            {
                this.ViewModel.RemoveNormalAudiogramCurve();
            }
        }

        /// <summary>
        /// Pass the interface to call UI method to draw the HTL and UCL Curves.
        /// </summary>
        /// <param name="curve">Dual Audiogram Curve for HTL and UCL.</param>
        /// <param name="side">Enum indcating which side the curve is for. Possible values are <see cref="EarStates.Left"/> or <see cref="EarStates.Right" />.</param>
        /// <param name="type">Indicates what type of curve (see <see cref="AudiogramCurveType"/> for options).</param>
        /// <param name="colored"> Shoud the curve be colored according to the side (red for HTL, turqouise for UCL).</param>
        /// <param name="showSymbols"> Should the symbols for visible points be shown or not. </param>
        /// <param name="action"> Determines wether the curve should be added or removed. </param>
        /// <param name="useReferenceAudiogram">If EQ 1 or EQ 2 audiogram is being used as reference values (used to decice curve symbols).</param>
        public void HtlUclCurve(IDualAudiogramCurve curve, EarStates side, AudiogramCurveType type, bool colored, bool showSymbols, Action action, bool useReferenceAudiogram)
        {
            this.DualAudiogramCurve(curve, colored, showSymbols, side, type, true, action == Action.Add ? Action.Add : Action.Remove);
        }

        public void RemoveHtlUclCurve()
        {
        }

        /// <summary>
        /// Draws unusable area curves.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="color">The color.</param>
        /// <param name="type">The type. Either <see cref="AudiogramCurveType.Hss"/> or <see cref="AudiogramCurveType.MaxOutput"/>.</param>
        /// <param name="draw"> flag indicating whether shapes should be drawn in graph. </param>
        public void UnusableArea(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw)
        {
            if (draw)
            {
                // An empty curve leaves any area already drawn in place rather than removing it.
                if (curve.Count <= 0)
                {
                    return;
                }

                try
                {
                    this.ViewModel.AddUnusableArea(curve, color, type);
                }
                catch (NullReferenceException)
                {
                }
            }
            else
            {
                // Removal is by type, so the Hss and MaxOutput areas can be shown and hidden
                // independently.
                this.ViewModel.RemoveUnusableArea(type);
            }
        }

        /// <summary>
        /// Draws the speech banana.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="color">The color.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="draw"> flag indicating whether shapes should be drawn in graph. </param>
        public void SpeechBanana(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw)
        {
            if (draw)
            {
                // As with the unusable area, an empty curve keeps whatever banana is already
                // shown.
                if (curve.Count <= 0)
                {
                    return;
                }

                try
                {
                    this.ViewModel.AddSpeechBanana(curve, color, fillColor);
                }
                catch (NullReferenceException)
                {
                    // Ok, wait until banana has been defined
                }
            }
            else
            {
                this.ViewModel.RemoveSpeechBanana();
            }
        }

        /// <summary>
        /// Draws the speech letters.
        /// </summary>
        /// <param name="speechLettersDefinition">The speech letters definition.</param>
        /// <param name="color">The color.</param>
        /// <param name="draw"> flag indicating whether shapes should be drawn in graph. </param>
        public void SpeechLetters(ISymbolPoints speechLettersDefinition, Color color, bool draw)
        {
            if (draw)
            {
                try
                {
                    // The graph width is passed so the view model can size the letters; before
                    // layout this may still be NaN.
                    this.ViewModel.AddSpeechLetters(speechLettersDefinition, color, this.SpeechAudiogramGraph.Width);
                }
                catch (NullReferenceException)
                {
                    // Ok, wait until letters have been defined
                }
            }
            else
            {
                this.ViewModel.RemoveSpeechLetters();
            }
        }

        /// <summary>
        /// Draws the Severity.
        /// </summary>
        /// <param name="curve">The curve including value for each frequency.</param>
        /// <param name="draw">flag indicating whether to draw Severity or not.</param>
        public void Severity(ISeverityBands curve, bool draw)
        {
            if (draw)
            {
                try
                {
                    // Each band becomes a closed polygon: the lower boundary left to right, then
                    // the upper boundary right to left. With lower points at 250, 500, 1000 and
                    // upper at 250, 500, 1000 the outline is 250, 500, 1000 (lower), 1000, 500,
                    // 250 (upper).
                    for (int severityBandIndex = 0; severityBandIndex < curve.Count; severityBandIndex++)
                    {
                        IList<ISymbol> severityCurve = new List<ISymbol>();
                        // A band with no lower boundary is skipped entirely, even if it has an
                        // upper boundary; its index is still passed for the next band.
                        if (curve[severityBandIndex].LowerBoundaryCurve.Count > 0)
                        {
                            ////// copy lowwer frequencies and then higher frequencies in opposite order(this should ensure that polygon will be drawn correctly on the plot)
                            int upperCurveValueStartingIndex = curve[severityBandIndex].LowerBoundaryCurve.Count;
                            for (int index = 0; index < curve[severityBandIndex].LowerBoundaryCurve.Count; index++)
                            {
                                // Levels arrive in tenths of a dB and are divided by 10 for the
                                // graph, e.g. 450 becomes 45. Integer division applies if Level is
                                // an integer type.
                                severityCurve.Insert(index, new SpeechMappingSymbol(curve[severityBandIndex].LowerBoundaryCurve[index].Frequency, curve[severityBandIndex].LowerBoundaryCurve[index].Level / 10, null));
                            }

                            // Inserting at a rising index after the lower points appends the upper
                            // points in reverse order.
                            for (int index = curve[severityBandIndex].UpperBoundaryCurve.Count - 1; index >= 0; index--)
                            {
                                severityCurve.Insert(upperCurveValueStartingIndex, new SpeechMappingSymbol(curve[severityBandIndex].UpperBoundaryCurve[index].Frequency, curve[severityBandIndex].UpperBoundaryCurve[index].Level / 10, null));
                                upperCurveValueStartingIndex++;
                            }

                            ////convert the severity Color structure to Color
                            this.ViewModel.AddSeverity(severityCurve, Color.FromArgb(curve[severityBandIndex].Color.A, curve[severityBandIndex].Color.R, curve[severityBandIndex].Color.G, curve[severityBandIndex].Color.B), severityBandIndex);
                        }
                    }

                    // The headline holds one symbol per band at the band's own frequency and
                    // level, drawn with the band's symbol.
                    IList<ISymbol> headlineCurve = new List<ISymbol>();
                    for (int index = 0; index < curve.Count; index++)
                    {
                        headlineCurve.Add(new SpeechMappingSymbol(curve[index].Frequency, curve[index].Level / 10, curve[index].SymbolDefinition));
                    }

                    this.ViewModel.AddSeverityHeadline(headlineCurve);
                }
                catch (NullReferenceException)
                {
                    // Ok, wait until data has been processed
                }
            }
            else
            {
                this.ViewModel.RemoveSeverity();
                this.ViewModel.RemoveSeverityHeadline();
            }
        }

        /// <summary>
        /// Method to handle recorded curves and live type curves.
        /// </summary>
        /// <param name="speechMappingData"> Speech mapping recorded data.</param>
        /// <param name="liveCurveType"> Live curve type. </param>
        /// <param name="liveCurveResolution"> Live curve resolution. </param>
        public void UpdateRecordedCurves(IRecordedFftData speechMappingData, FftPresentationMode liveCurveType, FftResolution liveCurveResolution)
        {
            // All recorded curves are cleared first, so this rebuilds them from the data; an empty
            // set clears the graph.
            this.ViewModel.ClearRecordedCurves();

            int numberOfRecordedPeaks = speechMappingData.Count;

            // draw all the Peak Curves
            for (int index = 0; index < numberOfRecordedPeaks; index++)
            {
                Color color = GetColor(speechMappingData, index);
                IFftCurveSet fftCurveSet = speechMappingData[index];
                // Only the enabled ear's curves are drawn; a set with no data or invalid data for
                // that ear is skipped but keeps its index, so colours and curve numbers stay tied
                // to the recording position.
                if (fftCurveSet[this.EnabledEar] != null)
                {
                    if (fftCurveSet[this.EnabledEar].Valid == true)
                    {
                        this.UpdateRecordedCurve(fftCurveSet[this.EnabledEar].PeakCurve, color, liveCurveType, liveCurveResolution, index, LayerType.LivePeakCurve);
                    }
                }
            }

            // draw all the Average Curves
            for (int index = 0; index < numberOfRecordedPeaks; index++)
            {
                Color color = GetColor(speechMappingData, index);
                IFftCurveSet fftCurveSet = speechMappingData[index];
                if (fftCurveSet[this.EnabledEar] != null)
                {
                    if (fftCurveSet[this.EnabledEar].Valid == true)
                    {
                        this.UpdateRecordedCurve(fftCurveSet[this.EnabledEar].AverageCurve, color, liveCurveType, liveCurveResolution, index, LayerType.LiveAverageCurve);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the live peak curve.
        /// <remarks> Wrapper method; users of AudGraph Type interface uses only this method to update the live peak curve. Whether it is recorded/live type is managed 
        /// as per the current presentation mode set (liveCurveType).</remarks>
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="color">The color.</param>
        /// <param name="ear">To choose left or right ear.</param>
        /// <param name="liveCurveType">The curve type.</param>
        /// <param name="liveCurveResolution">The curve resolution.</param>
        /// <param name="action">The action.</param>
        public void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates ear, FftPresentationMode liveCurveType, FftResolution liveCurveResolution, Action action)
        {
            // Removal ignores the presentation mode; it always removes the peak curve layer.
            if (action == Action.Remove)
            {
                this.ViewModel.RemoveLivePeakCurve();
            }
            else
            {
                if (liveCurveType == FftPresentationMode.Live)
                {
                    this.LiveSawtoothCurve(curve, color, liveCurveResolution, action, layerType: LayerType.LivePeakCurve);
                }
                else
                {
                    this.LiveStairCurve(curve, color, liveCurveResolution, action, layerType: LayerType.LivePeakCurve);
                }
            }
        }

        /// <summary>
        /// Updates the live average curve.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="curveColor">For SawtoothCurve type.</param>
        /// <param name="barCurveColor">For BarCurve type.</param>
        /// <param name="fillColor">For Barcurve type.</param>
        /// <param name="ear">To choose left or right ear.</param>
        /// <param name="liveCurveType">The curve type.</param>
        /// <param name="liveCurveResolution">The curve resolution.</param>
        /// <param name="action">The action.</param>
        public void UpdateLiveAverageCurve(IFftCurve curve, Color curveColor, Color barCurveColor, Color fillColor, EarStates ear, FftPresentationMode liveCurveType, FftResolution liveCurveResolution, Action action)
        {
            // Live mode shows the average as pins, other modes as filled bars.
            if (liveCurveType == FftPresentationMode.Live)
            {
                this.LivePinCurve(curve, curveColor, liveCurveResolution, action);
            }
            else
            {
                this.LiveBarCurve(curve, barCurveColor, fillColor, liveCurveResolution, action);
            }
        }

        /// <summary>
        /// Updates the live falling peak curve.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="color">The color.</param>
        /// <param name="ear">To choose left or right ear.</param>
        /// <param name="liveCurveType">The curve type.</param>
        /// <param name="liveCurveResolution">The curve resolution.</param>
        /// <param name="action">The action.</param>
        public void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates ear, FftPresentationMode liveCurveType, FftResolution liveCurveResolution, Action action)
        {
            if (liveCurveType == FftPresentationMode.Live)
            {
                // The falling peak uses its own layers so it does not replace the peak curve drawn
                // in the peak layers.
                this.LiveSawtoothCurve(curve, color, liveCurveResolution, action, layerType: LayerType.LiveSawtoothCurve);
            }
            else
            {
                this.LiveStairCurve(curve, color, liveCurveResolution, action, layerType: LayerType.LiveStairCurve);
            }
        }

        /// <summary>
        /// Updates a recorded curve and draw in the Aud Graph window.
        /// </summary>
        /// <param name="curve">Recorded curve to be drawn.</param>
        /// <param name="color">Color to fill in the curve.</param>
        /// <param name="liveCurveType">peak mode of the curve e.g. live saw tooth, bar, stairs etc.</param>
        /// <param name="liveCurveResolution"> Live curve resolution. </param>
        /// <param name="recordCurveCount">No of the curve being drawn.</param>
        /// <param name="layerType">Layer type for this curve in the viewmodel.</param>
        private void UpdateRecordedCurve(IFftCurve curve, Color color, FftPresentationMode liveCurveType, FftResolution liveCurveResolution, int recordCurveCount, LayerType layerType)
        {
            if (liveCurveType == FftPresentationMode.Live)
            {
                // Recorded curves always go in as additions with toRecord set, tagged with their
                // index in the recorded data.
                this.LiveSawtoothCurve(curve, color, liveCurveResolution, Action.Add, recordCurveCount, true, layerType);
            }
            else
            {
                this.LiveStairCurve(curve, color, liveCurveResolution, Action.Add, recordCurveCount, true, layerType);
            }
        }

        /// <summary>
        /// Method to handle the update request of the shapes for Live Stair curve and Falling Peak Stair Curve.
        /// </summary>
        /// <param name="curve">Input curve.</param>
        /// <param name="curveColor">Color fof updating the curve.</param>
        /// <param name="resolution">Resolution for drawing the curve(1/3rd Octave or Linear).</param>
        /// <param name="action"> Action for add/update or remvoe.</param>
        /// <param name="recordCurveCount"> Number of voice segment data for which the curve is belonging.</param>
        /// <param name="toRecord"> Flag indicating whether the curve has to put ready to record into a csv file.</param>
        /// <param name="layerType"> Layer for new curves.</param>
        private void LiveStairCurve(IFftCurve curve, Color curveColor, FftResolution resolution, Action action, int recordCurveCount = 0, bool toRecord = false, LayerType layerType = LayerType.LiveStairCurve)
        {
            if (action == Action.Add)
            {
                IFftCurve tempCurve;
                IList<ISymbol> symbols = new List<ISymbol>();

                // for linear resolution, new curve is created to use the stair shape, which needs two points for each frequency
                if (resolution == FftResolution.Linear)
                {
                    tempCurve = FFTConversions.FrequencyShifting(curve);
                }
                else
                {
                    tempCurve = FFTConversions.ThirdOctaveShiftedFftCurve(curve);
                }

                // Two points per source point: a horizontal run to the new frequency at the
                // previous level, then the rise to the new level. For levels 500 at 250 Hz and 600
                // at 500 Hz the points are (250,500), (500,500), (500,600).
                Point[] stairCurve = new Point[tempCurve.Length * 2];

                int pointIndex = 0;
                int index = 0;

                for (; index < tempCurve.Length; index++)
                {
                    // The first source point has no earlier level, so no horizontal point is made
                    // for it.
                    if (pointIndex > 0)
                    {
                        // In linear resolution points outside the 125–8000 Hz ticks are dropped;
                        // third-octave points are always kept.
                        if (resolution == FftResolution.ThirdOctave || (tempCurve[index].Frequency >= this._XAxisMinorTicks[0] && tempCurve[index].Frequency <= this._XAxisMinorTicks[this._XAxisMinorTicks.Count - 1]))
                        {
                            ////horizontal line for each point between uppper/lower boundaries this will be displayed if point lies between them
                            if (stairCurve[pointIndex - 1].Y != -32767)
                            {
                                stairCurve[pointIndex] = new Point(tempCurve[index].Frequency, stairCurve[pointIndex - 1].Y);
                            }
                            else
                            {
                                // float.MaxValue marks a point to drop when the symbols are built
                                // below.
                                stairCurve[pointIndex] = new Point(float.MaxValue, float.MaxValue);
                            }
                        }
                        else
                        {
                            stairCurve[pointIndex] = new Point(float.MaxValue, float.MaxValue);
                        }

                        pointIndex++;
                    }

                    // This keeps the last slot free for the closing point written after the loop.
                    if (pointIndex < stairCurve.Length - 1)
                    {
                        if (resolution == FftResolution.ThirdOctave || (tempCurve[index].Frequency >= this._XAxisMinorTicks[0] && tempCurve[index].Frequency <= this._XAxisMinorTicks[this._XAxisMinorTicks.Count - 1]))
                        {
                            if (tempCurve[index].Level != -32767)
                            {
                                stairCurve[pointIndex] = new Point(tempCurve[index].Frequency, tempCurve[index].Level);
                            }
                            else
                            {
                                stairCurve[pointIndex] = new Point(float.MaxValue, float.MaxValue);
                            }
                        }
                        else
                        {
                            stairCurve[pointIndex] = new Point(float.MaxValue, float.MaxValue);
                        }

                        pointIndex++;
                    }
                }

                // complete the line
                if (resolution == FftResolution.ThirdOctave)
                {
                    stairCurve[pointIndex] = new Point(this._XAxisMinorTicks.Max(), tempCurve[index - 1].Level);
                }
                else
                {
                    stairCurve[pointIndex] = new Point(float.MaxValue, float.MaxValue);
                }

                for (int i = 0; i < stairCurve.Length; i++)
                {
                    // Levels are in tenths of a dB and are scaled by 10 to graph units, e.g. 653
                    // becomes 65.3 if Y is a double.
                    if (stairCurve[i].X != float.MaxValue && stairCurve[i].Y != float.MaxValue)
                    {
                        symbols.Add(new SpeechMappingSymbol(stairCurve[i].X, stairCurve[i].Y / 10, null));
                    }
                }

                this.ViewModel.AddLiveStairCurve(symbols, curveColor, recordCurveCount, toRecord, layerType);
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemoveLiveStairCurve();
            }
        }

        /// <summary>
        /// Method to handle the update request of the shapes for Live Sawtooth curve and Falling Peak Sawtooth Curve.
        /// </summary>
        /// <param name="curve">Input curve.</param>
        /// <param name="curveColor">Color fof updating the curve.</param>
        /// <param name="resolution">Resolution for drawing the curve(1/3rd Octave or Linear).</param>
        /// <param name="action"> Action for add/update or remvoe.</param>
        /// <param name="recordCurveCount"> Number of voice segment data for which the curve is belonging.</param>
        /// <param name="toRecord"> Flag indicating whether the curve has to put ready to record into a csv file.</param>
        /// <param name="layerType"> Layer for new curves.</param>
        private void LiveSawtoothCurve(IFftCurve curve, Color curveColor, FftResolution resolution, Action action, int recordCurveCount = 0, bool toRecord = false, LayerType layerType = LayerType.LiveSawtoothCurve)
        {
            if (action == Action.Add)
            {
                IList<ISymbol> symbol = new List<ISymbol>();
                IFftCurve tempCurve;
                if (resolution == FftResolution.Linear)
                {
                    tempCurve = curve;
                }
                else
                {
                    // Linear curves are drawn at their raw frequencies; third-octave ones are
                    // first reduced to band values.
                    tempCurve = FFTConversions.ThirdOctaveFftCurve(curve);
                }

                Point[] sawToothCurve = new Point[tempCurve.Length];
                for (int i = 0; i < tempCurve.Length; i++)
                {
                    // Unlike the stair curve, points outside 125–8000 Hz are dropped here for both
                    // resolutions.
                    if (tempCurve[i].Frequency >= this._XAxisMinorTicks[0] && tempCurve[i].Frequency <= this._XAxisMinorTicks[this._XAxisMinorTicks.Count - 1])
                    {
                        if (tempCurve[i].Level != -32767)
                        {
                            sawToothCurve[i] = new Point(tempCurve[i].Frequency, tempCurve[i].Level);
                        }
                        else
                        {
                            sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                        }
                    }
                    else
                    {
                        sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                    }
                }

                for (int i = 0; i < sawToothCurve.Length; i++)
                {
                    // Only X is checked; missing levels and out-of-range points set both X and Y
                    // to the marker.
                    if (sawToothCurve[i].X != float.MaxValue)
                    {
                        symbol.Add(new SpeechMappingSymbol(sawToothCurve[i].X, sawToothCurve[i].Y / 10, null));
                    }
                }

                this.ViewModel.AddLiveSawtoothCurve(symbol, curveColor, recordCurveCount, toRecord, layerType);
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemoveLiveSawtoothCurve();
            }
        }

        /// <summary>
        /// Method to handle the update request of the shapes for Live Bar curve and Falling Average Bar Curve.
        /// <remarks>
        /// Note: There is no need of recordcount and recording acivities for Bar curve and Stcksymbols because they are not required 
        /// in the graph analysis.
        /// </remarks>
        /// </summary>
        /// <param name="curve">Input curve.</param>
        /// <param name="barCurveColor">Color fof updating the curve outline.</param>
        /// <param name="barCurveFillColor"> Colour fof updating the curve fill. </param>
        /// <param name="resolution">Resolution for drawing the curve(1/3rd Octave or Linear).</param>
        /// <param name="action"> Action for add/update or remvoe.</param>
        private void LiveBarCurve(IFftCurve curve, Color barCurveColor, Color barCurveFillColor, FftResolution resolution, Action action)
        {
            if (action == Action.Add)
            {
                IFftCurve tempCurve;
                IList<ISymbol> symbol = new List<ISymbol>();
                if (resolution == FftResolution.Linear)
                
                {
                    tempCurve = FFTConversions.FrequencyShifting(curve);
                }
                else
                {
                    tempCurve = FFTConversions.ThirdOctaveShiftedFftCurve(curve);
                }

                Point[] sawToothCurve = new Point[tempCurve.Length];

                for (int i = 0; i < tempCurve.Length; i++)
                {
                    // && binds tighter than ||, so third-octave points skip the frequency range
                    // check.
                    if (tempCurve[i].Frequency >= this._XAxisMinorTicks[0] && tempCurve[i].Frequency <= this._XAxisMinorTicks[this._XAxisMinorTicks.Count - 1] || resolution == FftResolution.ThirdOctave)
                    {
                        if (tempCurve[i].Level != -32767)
                        {
                            sawToothCurve[i] = new Point(tempCurve[i].Frequency, tempCurve[i].Level);
                        }
                        else
                        {
                            sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                        }
                    }
                    else
                    {
                        sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                    }
                }

                for (int i = 0; i < sawToothCurve.Length; i++)
                {
                    if (sawToothCurve[i].X != float.MaxValue)
                    {
                        // Unlike the stair and sawtooth curves, bar levels are passed without
                        // dividing by 10.
                        symbol.Add(new SpeechMappingSymbol(sawToothCurve[i].X, sawToothCurve[i].Y, null));
                    }
                }

                // Bars are drawn up from the lowest Y tick, -10 in both modes.
                double minY = this._YAxisMajorTicks.Min();
                this.ViewModel.AddLiveBarCurve(symbol, barCurveColor, barCurveFillColor, minY);
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemovLiveBarCurve();
            }
        }

        /// <summary>
        /// Method to handle the update request of the shapes for Live Pin curve and Falling Average Pin Curve.
        /// <remarks>
        /// Note: There is no need of recordcount and recording acivities for Pin curve. because they are not required in the graph analysis.
        /// </remarks>
        /// </summary>
        /// <param name="curve">Input curve.</param>
        /// <param name="color">Color fof updating the curve outline.</param>
        /// <param name="resolution">Resolution for drawing the curve(1/3rd Octave or Linear).</param>
        /// <param name="action"> Action for add/update or remvoe.</param>
        private void LivePinCurve(IFftCurve curve, Color color, FftResolution resolution, Action action)
        {
            if (action == Action.Add)
            {
                IFftCurve tempCurve;
                if (resolution == FftResolution.Linear)
                {
                    tempCurve = curve;
                }
                else
                {
                    tempCurve = FFTConversions.ThirdOctaveFftCurve(curve);
                }

                Point[] sawToothCurve = new Point[tempCurve.Length];
                for (int i = 0; i < tempCurve.Length; i++)
                {
                    if (tempCurve[i].Frequency >= this._XAxisMinorTicks[0] && tempCurve[i].Frequency <= this._XAxisMinorTicks[this._XAxisMinorTicks.Count - 1])
                    {
                        if (tempCurve[i].Level != -32767)
                        {
                            sawToothCurve[i] = new Point(tempCurve[i].Frequency, tempCurve[i].Level);
                        }
                        else
                        {
                            sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                        }
                    }
                    else
                    {
                        sawToothCurve[i] = new Point(float.MaxValue, float.MaxValue);
                    }
                }

                IList<ISymbol> symbol = new List<ISymbol>();
                foreach (Point value in sawToothCurve)
                {
                    if (!value.X.Equals(float.MaxValue))
                    {
                        // Pin levels, like bar levels, are not divided by 10.
                        symbol.Add(new SpeechMappingSymbol(value.X, value.Y, null));
                    }
                }

                double minY = this._YAxisMajorTicks.Min();
                this.ViewModel.AddLivePinCurve(symbol, color, minY);
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemoveLivePinCurve();
            }
        }

        /// <summary>
        /// Select a recorded curve.
        /// </summary>
        /// <param name="curveNumber">The curve to select.</param>
        /// <param name="side">The head side of the curve to select. Possible values are <see cref="EarStates.Left"/> or <see cref="EarStates.Right" />.</param>
        public void SelectRecordedCurve(int curveNumber, EarStates side)
        {
            // A selection for the other ear clears the selection rather than keeping the previous
            // one.
            if (this.SelectedEar == side || side == EarStates.Both)
            {
                this.ViewModel.SelectRecordedCurve(curveNumber);
            }
            else
            {
                this.ViewModel.ClearSelection();
            }
        }

        /// <summary>
        /// Draw the HTL and UCL Curves.
        /// <remarks>
        /// HTL curve is rexpresented by ellipses with red colour and UCL curve is represented by stars with blue colour. 
        /// For esrabilish how much messy data has been modified, we draw a line for the orignal input curve and another one for the fitting curve.
        /// Thedata points are connected from lower frequency to higher frequency and it has assumed that any user can enter the points in any order 
        /// for HTl and UCL curves. That is why frequency has been taken as indepedent variable to plot the curves.
        /// </remarks>
        /// </summary>
        /// <param name="curve">Dual Audiogram Curve for HTL and UCL.</param>
        /// <param name="colored"> Shoud the curve be colored according to the side (red for HTL, turqouise for UCL).</param>
        /// <param name="showSymbols"> Should the symbols for visible points be shown (points of the curve that are not derived by interpolation). </param>
        /// <param name="ear">Enum indcating which side the curve is for. Possible values are <see cref="EarStates.Left"/> or <see cref="EarStates.Right" />.</param>
        /// <param name="type">Indicates what type of curve (see <see cref="AudiogramCurveType"/> for options).</param>
        /// <param name="showExtrapolationCurve"> If the interpolated HTLUCL curve should be shown.</param>
        /// <param name="action"> Indicates if the curve is to be drawn or removed.</param>
        private void DualAudiogramCurve(IDualAudiogramCurve curve, bool colored, bool showSymbols, EarStates ear, AudiogramCurveType type, bool showExtrapolationCurve, Action action)
        {
            // Curves for an ear that is not shown are ignored, both for adding and removing.
            if (this.SelectedEar != ear && this.SelectedEar != EarStates.Both)
            {
                return;
            }

            if (curve == null)
            {
                return;
            }

            string symbolname;
            switch (type)
            {
                // Only HTL and UCL are drawn; any other type does nothing.
                default:
                    {
                        return;
                    }

                case AudiogramCurveType.Htl:
                    {
                        symbolname = ear == EarStates.Left ? "24.emf" : "65.emf";
                        if (showExtrapolationCurve)
                        {
                            this.AudiogramCurve(curve.FullCurve, null, colored, LayerType.AudiogramCurveHtl, symbolname, true, ear, action);
                        }

                        // Within the HTL and UCL cases the MaxOutput check is always true.
                        if (showSymbols && type != AudiogramCurveType.MaxOutput)
                        {
                            // The symbol pass passes !showExtrapolationCurve, so when the full
                            // curve is drawn the symbol layer gets no forced 8000 Hz point and
                            // stays transparent.
                            this.AudiogramCurve(curve.FullCurve, curve.VisibleCurve, colored, LayerType.AudiogramCurveHtl, symbolname, !showExtrapolationCurve, ear, action);
                        }

                        return;
                    }

                case AudiogramCurveType.Ucl:
                    {
                        symbolname = "141.emf";
                        if (showExtrapolationCurve)
                        {
                            this.AudiogramCurve(curve.FullCurve, null, colored, LayerType.AudiogramCurveUcl, symbolname, true, ear, action);
                        }

                        if (showSymbols && type != AudiogramCurveType.MaxOutput)
                        {
                            this.AudiogramCurve(curve.FullCurve, curve.VisibleCurve, colored, LayerType.AudiogramCurveUcl, symbolname, !showExtrapolationCurve, ear, action);
                        }

                        return;
                    }
            }
        }

        /// <summary>
        /// Draw or remove the full interpolated Dual Audiogram curve, with the option of overiding to only show the visible points of the curve.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="visibleCurve">The visible points of the curve.</param>
        /// <param name="colored">If the curve should be colored according to the curve type (red = HTL and turquoise = UCL).</param>
        /// <param name="type">The type of curve.</param>
        /// <param name="symbolname">The name of the symbol to use for this curve.</param>
        /// <param name="showExtrapolationCurve">If the interpolated HTLUCL curve should be shown.</param>
        /// <param name="ear">The side <see cref="EarStates.Left"/> or <see cref="EarStates.Right" />.</param>
        /// <param name="action">Add or remove curve.</param>
        private void AudiogramCurve(IToneAudiogramCurve curve, IToneAudiogramCurve visibleCurve, bool colored, LayerType type, string symbolname, bool showExtrapolationCurve, EarStates ear, Action action)
        {
            if (this.SelectedEar != ear && this.SelectedEar != EarStates.Both)
            {
                return;
            }

            if (action == Action.Add && curve != null && curve.Count > 0)
            {
                try
                {
                    int startIndex = 0;
                    bool find = true;
                    // Only points up to 8000 Hz are plotted, matching the highest X tick.
                    int numberOfPoints = this.NumberOfPointsUpToFrequency(curve, 8000);
                    bool findFrequency = this.FindFrequency(curve, 8000);

                    IList<ISymbol> onSpeechAudiogramGraph = new List<ISymbol>();

                    ////8000Hz should be included in the Array so if it is not we add an extra element
                    if (!findFrequency && showExtrapolationCurve)
                    {
                        numberOfPoints++;
                    }

                    Point[] points = new Point[numberOfPoints];
                    // The colour stays transparent when showExtrapolationCurve is false, so that
                    // pass adds only the symbols.
                    Color color = Colors.Transparent;
                    if (colored)
                    {
                        if (ear == EarStates.Left)
                        {
                            if (showExtrapolationCurve)
                            {
                                color = Colors.Blue;
                            }
                        }
                        else
                        {
                            if (showExtrapolationCurve)
                            {
                                color = Colors.Red;
                            }
                        }
                    }
                    else
                    {
                        if (showExtrapolationCurve)
                        {
                            color = Colors.Gray;
                        }
                    }

                    // Point slots follow curve indices, so this assumes points are sorted by
                    // frequency. Invisible points keep the default (0,0).
                    for (int i = 0; i < curve.Count; ++i)
                    {
                        if (curve[i].Frequency <= 8000)
                        {
                            if (curve[i].Visible)
                            {
                                points[i] = new Point(curve[i].Frequency, curve[i].Level);
                                find = true;
                            }
                        }
                        else
                        {
                            // startIndex records the first point above 8000 Hz; find is cleared so
                            // later points do not move it.
                            if (find)
                            {
                                startIndex = i;
                                find = false;
                            }
                        }
                    }

                    // !find is set only when a point above 8000 Hz exists, and startIndex is then
                    // at least 1 if any point is at or below 8000 Hz. The interpolated point fills
                    // the slot at startIndex, which is the extra slot added above.
                    if (!findFrequency && !find && showExtrapolationCurve)
                    {
                        int level = ToneAudiogramCurve.InterpolateLevel(8000, curve[startIndex - 1], curve[startIndex]);
                        points[startIndex] = new Point(8000, level);
                    }

                    ////in the first iteration we create collection of symbols which are later passed to view model
                    foreach (Point value in points)
                    {
                        if (visibleCurve != null)
                        {
                            // One symbol is added per visible point for every plotted point, so
                            // the list holds points × visible-count entries; the emf symbol goes
                            // only where frequency and level match exactly.
                            for (int i = 0; i < visibleCurve.Count; ++i)
                            {
                                if (visibleCurve[i].Frequency == value.X && visibleCurve[i].Level == value.Y)
                                {
                                    // Levels are divided by 10 to graph units, e.g. 350 becomes
                                    // 35.
                                    onSpeechAudiogramGraph.Add(new SpeechMappingSymbol(value.X, value.Y / 10, this.commonGraphMembers.EmfSymbolProvider.GetEmfSymbolVM(symbolname)));
                                }
                                else
                                {
                                    onSpeechAudiogramGraph.Add(new SpeechMappingSymbol(value.X, value.Y / 10, null));
                                }
                            }
                        }
                        else
                        {
                            onSpeechAudiogramGraph.Add(new SpeechMappingSymbol(value.X, value.Y / 10, null));
                        }
                    }

                    this.ViewModel.AddHtluclAudiogramCurve(onSpeechAudiogramGraph, type, color);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // Written to the console, then rethrown so callers still see the failure.
                    throw;
                }
            }
            else if (action == Action.Remove)
            {
                this.ViewModel.RemoveHtluclAudiogramCurve();
            }
        }

        /// <summary>
        /// Sets the headline text using the ear state eq to speech mapping.
        /// </summary>
        /// <param name="headlineText">new headline text passed in.</param>
        public void SetHeadlineText(string headlineText)
        {
        }

        /// <summary>
        /// Update VUMeter in the Audiometric graph for the intensity value.
        /// <remarks> value will be in dBSPL.</remarks>
        /// </summary>
        /// <param name="value">VU-meter value.</param>
        public void UpdateVUMeter(double value)
        {
            // Posted to the dispatcher so this can be called from a non-UI thread; the update runs
            // later and in call order.
            this.Dispatcher.BeginInvoke((System.Action)delegate { this.VuMeter.UpdateProgressBar(value); });
        }

        /// <summary>
        /// Informs AudGraph about measurement state change.
        /// </summary>
        public void MeasurementTypeChanged()
        {
            this.ViewModel.MeasurementTypeChanged();
        }

        /// <summary>
        /// Set the visibility of shapes based on FFTPresentation mode.
        /// </summary>
        /// <param name="newValue">new presentation mode selected.</param>
        public void PresentationModeChanged(FftPresentationMode newValue)
        {
            this.ViewModel.PresentationModeChanged(newValue);
        }

        private void UpdateShapesOrder(EarStates frontCurve)
        {
            this.ViewModel.UpdateShapesOrder(frontCurve);
        }

        private void ResetGraphProperties(GraphType type)
        {
            switch (type)
            {
                case GraphType.HL:
                    this.SetGraphForHL();
                    break;
                case GraphType.SPL:
                    this.SetGraphForSPL();
                    break;
                default:
                    this.SetGraphForSPL();
                    break;
            }
            // The 0 dB line is re-added after each mode switch.
            this.AddCartesianLine();
        }

        /// <summary>
        /// Method to call all functions which sets the audiometric graph in both SPL and In HL modes.
        /// </summary>
        private void SetCommonGraphAxes()
        {
            // The X range, 105 to 9500 Hz, is a little wider than the outer ticks, 125 and 8000.
            this.xAxisMin = 105;
            this.xAxisMax = 9500;
            // -15 leaves 5 below the lowest Y tick, -10.
            this.yAxisMin = -15;

            // Set minimum and maximum value of X axis.
            this.SpeechAudiogramGraph.XAxisMin = this.xAxisMin;
            this.SpeechAudiogramGraph.XAxisMax = this.xAxisMax;

            // Set the Value of y axis
            this.SpeechAudiogramGraph.YAxisMin = this.yAxisMin;

            _XAxisMinorTicks = new DoubleCollection { 125, 250, 500, 1000, 2000, 4000, 8000 };
            _XAxisMajorTicks = new DoubleCollection { 750, 1500, 3000, 6000, 10000 };

            this.SpeechAudiogramGraph.YAxisMajorTicks = this._YAxisMajorTicks;
            this.SpeechAudiogramGraph.XAxisMinorTicks = this._XAxisMinorTicks;
            this.SpeechAudiogramGraph.XAxisMajorTicks = this._XAxisMajorTicks;

            // The label sits 5 inside the edge away from the axes: 5 above the minimum (-10) in HL
            // mode, 5 below the maximum (140) in SPL mode. It reads GraphType, which still holds
            // the old value when the GraphType setter calls this.
            var labelTextYvalue = this.GraphType == GraphType.HL ?
                (this.yAxisMin + AXIS_MARGIN) :  this.SpeechAudiogramGraph.YAxisMax - AXIS_MARGIN;

            this.ViewModel.SetCrossLineShape();
            // The label starts 10 units right of the X minimum, at 115.
            this.ViewModel.SetLabelTextShape(this._XAxisMinorTicks, this._YAxisMajorTicks, this.xAxisMin + 10, (int)labelTextYvalue);
        }

        private void SetEarTitle(EarStates thisEar, bool isSelected)
        {
            if (isSelected)
            {
                switch (thisEar)
                {
                    case EarStates.Left:
                        this.EarTitleText.Foreground = Brushes.Blue;
                        break;
                    case EarStates.Right:
                        this.EarTitleText.Foreground = Brushes.Red;
                        break;
                    default:
                        this.EarTitleText.Foreground = Brushes.Gray;
                        break;
                }
            }
            else
            {
                this.EarTitleText.Foreground = Brushes.Black;
            }

            this.EarTitleText.Text = this.ViewModel.GetEarString(thisEar);
            // The brush is frozen after use; the brushes assigned here are the shared Brushes
            // instances, which are already frozen.
            this.EarTitleText.Foreground.Freeze();
        }

        private void InializeSideLabel(EarStates side)
        {
            this.SetEarTitle(side, this._isSelected);
        }

        private static Color GetColor(IRecordedFftData speechMappingData, int peakIndex)
        {
            // Copies the legend colour channels into a WPF colour for the curve at this recorded
            // index.
            return Color.FromArgb(speechMappingData[peakIndex].Legend.Color.A, speechMappingData[peakIndex].Legend.Color.R, speechMappingData[peakIndex].Legend.Color.G, speechMappingData[peakIndex].Legend.Color.B);
        }

        /// <summary>
        /// Method to check whether certain fre quency is there or not in the tone audiogram.
        /// </summary>
        /// <param name="curve"> Tone audiogram curve.</param>
        /// <param name="frequency"> Autiguency the need to be checked.</param>
        /// <returns> True if frequency is there in the tone audiogram, otherwise false.</returns>
        private bool FindFrequency(IToneAudiogramCurve curve, int frequency)
        {
            for (int i = 0; i < curve.Count; i++)
            {
                // Exact equality, so 8000 matches only if a point has exactly that frequency.
                if (curve[i].Frequency == frequency)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method to get the number of point up to certain level in the tone audiogram curve.
        /// </summary>
        /// <param name="curve"> Tone audiogram curve.</param>
        /// <param name="frequency"> Frequency value for which point to be calculated in the tone audiogram curve.</param>
        /// <returns>Number of frequency points corresponding to given frequnecy value.</returns>
        private int NumberOfPointsUpToFrequency(IToneAudiogramCurve curve, int frequency)
        {
            int points = 0;
            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency <= frequency)
                {
                    points++;
                }
            }

            return points;
        }

        /// <summary>
        /// Draws the speech audiogram 0 dBHL cartesian line on the speech mapping audiogrpah graph.
        /// </summary>
        private void AddCartesianLine()
        {
            ////horizontal Speech mapping  grid lines at 0 dBHL.
            IList<ISymbol> cartesianLine = new List<ISymbol>
                {
                    new SpeechMappingSymbol(this.xAxisMin, 0, null), new SpeechMappingSymbol(this.xAxisMax, 0, null)
                };

            this.ViewModel.AddCartesianLine(cartesianLine);
        }

        /// <summary>
        /// Method to add the date label string in the audiometric graph.
        /// </summary>
        private void UpdateDateLabel()
        {
            // Fixed place in graph units: 3000 Hz across and 138 up, near the top of the SPL range
            // (145).
            int yLine = 138;
            double x = 3000;

            IList<ISymbol> symbol = new List<ISymbol>
            {
                new SpeechMappingSymbol(x, yLine, this.DateLabelText)
            };

            this.ViewModel.AddDateLabel(symbol);
        }

        /// <summary>
        /// Given the graph height, return the width (which is scaled to the correct aspect ratio based on the type of graph presented).
        /// </summary>
        /// <param name="graphHeight">The graph height.</param>
        /// <returns>The base graph width.</returns>
        public int ToBaseGraphWidth(int graphHeight)
        {
            // Width = height × ratio, e.g. 400 × 0.79 = 316 in SPL mode.
            return (int)(graphHeight * GetAspectRatio());
        }

        /// <summary>
        /// Given the graph width, return the height (which is scaled to the correct aspect ratio based on the type of graph presented).
        /// </summary>
        /// <param name="graphWidth">The graph height.</param>
        /// <returns>The base graph height.</returns>
        public int ToBaseGraphHeight(int graphWidth)
        {
            // Height = width ÷ ratio, e.g. 316 ÷ 0.79 = 400.
            return (int)(graphWidth / GetAspectRatio());
        }

        public void OverrideGraphSize(double observedWidth, double observedHeight)
        {
        }

        public double GetAspectRatio()
        {
            // HL mode is nearly square (0.92); SPL mode is taller (0.79) for its extra 20 dB
            // range.
            if (this.GraphType == GraphType.HL)
            {
                return 0.92;
            }

            return 0.79;
        }

        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            double xMargin = 50;
            double yMargin = 40;

            Size size = new Size();
            double axisWidth =
                availableSize.Width - _axisThickness.Left - _axisThickness.Right - xMargin;
            double axisHeight =
                availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - yMargin;

            // Too little room after the margins gives an empty size.
            if (axisWidth < 0 || axisHeight < 0)
            {
                return size;
            }

            // If the space is wider than the ratio, height limits the size; otherwise width does.
            // For a 300 × 300 axis area and 0.79 the result is about 237 × 300 before the margins
            // are added back.
            if (axisWidth / axisHeight >= aspectRatio)
            {
                size.Width = axisHeight * aspectRatio;
                size.Height = axisHeight;
            }
            else
            {
                size.Height = axisWidth / aspectRatio;
                size.Width = axisWidth;
            }

            size.Height += yMargin;
            size.Width += xMargin;
            return size;
        }

        private void Graph_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Deferred so GraphAreaWidth reflects the new layout.
            this.Dispatcher.BeginInvoke(
                (System.Action)
                delegate
                {
                    // The VU meter is 40 narrower than the graph area; while that is not positive
                    // the previous width is kept.
                    var barWidth = this.SpeechAudiogramGraph.GraphAreaWidth - 40;
                    if (barWidth > 0)
                    {
                        this.VuMeter.Width = barWidth;
                    }
                });
        }

        private void AudGraph_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached on Loaded and removed on Unloaded; a later Loaded attaches
            // them again.
            this.SpeechAudiogramGraph.MouseMove += this.ToneGraph_MouseMove;
            this.SpeechAudiogramGraph.MouseLeave += this.ToneGraph_MouseLeave;
            this.SpeechAudiogramGraph.SizeChanged += this.ToneGraph_SizeChanged;
            this.SpeechAudiogramGraph.Unloaded += this.ToneGraph_Unloaded;

            this.SpeechAudiogramGraph.Cursor = System.Windows.Input.Cursors.Cross;
            this.UpdateLayerBounds();
        }

        private void ToneGraph_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SpeechAudiogramGraph.MouseMove -= this.ToneGraph_MouseMove;
            this.SpeechAudiogramGraph.MouseLeave -= this.ToneGraph_MouseLeave;
            this.SpeechAudiogramGraph.SizeChanged -= this.ToneGraph_SizeChanged;
            this.SpeechAudiogramGraph.Unloaded -= this.ToneGraph_Unloaded;
        }

        private void UpdateLayerBounds()
        {
            // Deferred so the bounds use YAxisMax after any pending mode or layout change.
            this.Dispatcher.BeginInvoke(
                (System.Action)
                delegate
                { this.ViewModel.SetGraphBounds(this.xAxisMin, this.xAxisMax, this.yAxisMin, this.SpeechAudiogramGraph.YAxisMax); });
        }

        private void ToneGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateLayerBounds();
        }

        private void ToneGraph_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.OnMouseLeave();
        }

        private void ToneGraph_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is relative to the plotting area, not to the whole control.
            Point position = e.GetPosition(this.SpeechAudiogramGraph.GraphArea);
            this.ViewModel.SetPosition(position);
        }

        /// <summary>
        /// Hides the recorded average and peak curves when the flag is set, and shows them again
        /// when it is cleared.
        /// </summary>
        /// <param name="hideCurves">flag for the recorded curves.</param>
        public void HideRecordedCurves(bool hideCurves)
        {
            this.ViewModel.ShowHideRecordedAverageCurves(!hideCurves);
            this.ViewModel.ShowHideRecordedPeakCurves(!hideCurves);
        }
    }
}
