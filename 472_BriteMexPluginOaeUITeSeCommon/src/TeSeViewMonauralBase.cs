/*
 * Hosts the graphs and curve legend for one ear's TE/SE otoacoustic emission view, on a WPF
 * measurement control. A derived view supplies the legend panel and the four graphs (spectral,
 * temporal, meatal frequency, meatal time) by overriding the virtual properties, whose base
 * versions throw. Initialize must run first: it stores the ear, command executer and curve colour
 * map, wires the legend panel events, and builds the six legend lines that most other methods
 * index by curve id. Update calls then send curve data to the graphs and to the matching legend
 * line, and legend events are re-raised with the ear added. A separate snapshot cache records Grid
 * placement and visibility by Uid so layouts can be restored.
 */
#region using
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.MeasureControl;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using System.Windows.Controls;

#endregion

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Base for a view showing one ear's curves; derived classes must override the graph, legend
    /// panel and ReArrangelayout members before any method that touches them is called.
    /// </summary>
    public class TeSeViewMonauralBase<TGraph> : MeasureControl.MeasureControl
    {

        #region Protected/Private Members

        /// <summary>
        /// Ear this view shows, set by Initialize and attached to every forwarded legend event and
        /// legend line.
        /// </summary>
        private Ear ear;
        /// <summary>
        /// Command executer handed to each legend line and to the legend panel during Initialize.
        /// </summary>
        private Commands commands;
        /// <summary>
        /// Curve-id-to-colour map shared by reference with the temporal and meatal graphs;
        /// GetCurveColor and UpdateMeatalResponseGraph read it.
        /// </summary>
        private Dictionary<int, SerializableColor> localColorCollection;

        #endregion

        #region Public Members
        /// <summary>
        /// Six legend lines indexed by curve id 0..5, used as the control's DataContext; null until
        /// Initialize or UpdateAllLegendPanel creates them.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TeSeLegendLineProperties> teSeLegendLines
        {
            get;
            set;

        }

     
        #endregion

        #region Abstract Properties

        /// <summary>
        /// Legend panel from the derived view; the base getter throws, so the property must be
        /// overridden before Initialize.
        /// </summary>
        protected virtual TeSeLegendPanel LegendPanel
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The base getter throws, so ClearGraphs, Refresh, ResetZoom and the scale setters need an
        /// override that returns the spectral graph.
        /// </summary>
        protected virtual ITeSeSpectralResponseGraph SpectralResponseGraph
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        protected virtual TemporalResponseGraph TemporalResponseGraph
        {
            get
            {
                throw new NotImplementedException();
            }
        }


        protected virtual MeatalResponseFrequencyGraph MeatalResponseFrequencyGraph
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        protected virtual MeatalResponseTimeGraph MeatalResponseTimeGraph
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The snapshot caches are built here rather than in Initialize, so UpdatePropertyCache and
        /// RestoreControlProperties work even on a view that was never initialized.
        /// </summary>
        public TeSeViewMonauralBase()
        {
            this.columnProperties = new Dictionary<String, int>();
            this.colspanProperties = new Dictionary<String, int>();
            this.rowProperties = new Dictionary<String, int>();
            this.rowspanProperties = new Dictionary<String, int>();
            this.visibilityProperties = new Dictionary<String, System.Windows.Visibility>();
        }

        #endregion

        #region Public Initializers

        /// <summary>
        /// Fields are stored first because InitializeLegendPanel reads commands and
        /// localColorCollection. The legend lines must exist before LegendPanel.Initialize runs,
        /// and the panel's events are hooked before any line is shown.
        /// </summary>
        public virtual void Initialize(Ear ear,Dictionary<int, SerializableColor> localColorCollection, Commands commands, TemporalViewMode temporalViewMode, TemporalResponseGraph.YScale temporalGraphYScale)
        {
            this.commands = commands;
            this.localColorCollection = localColorCollection;
            this.ear = ear;

            this.LegendPanel.CurveSelected += new EventHandler<EventArgs<int>>(this.teSeLegendPanel_CurveSelected);
            this.LegendPanel.CheckedChanged += new EventHandler<EventArgs<int, bool>>(this.teSeLegendPanel_CurveVisibilityChanged);

            this.TemporalResponseGraph.Initialize(ear, localColorCollection, temporalViewMode, temporalGraphYScale);
            this.MeatalResponseFrequencyGraph.Initialize(ear, localColorCollection);
            // The meatal frequency graph hides its correlation display while the meatal time graph
            // shows it.
            this.MeatalResponseFrequencyGraph.CorrelationVisible = false;
            this.MeatalResponseTimeGraph.Initialize(ear, localColorCollection);
            this.MeatalResponseTimeGraph.CorrelationVisible = true;
            InitializeLegendPanel(ear);
            InitializeHistoricalDataPanel(ear);
            LegendPanel.Initialize(this.ear, this.commands);
        }
        
        /// <summary>
        /// Replaces any existing legend lines with six fresh ones, labelled "1" to "6" and coloured
        /// from the colour map, then binds them and selects the first line.
        /// </summary>
        private void InitializeLegendPanel(Ear ear)
        {

            this.teSeLegendLines = new System.Collections.ObjectModel.ObservableCollection<TeSeLegendLineProperties>();
            
            for (int idx = 0; idx < 6; idx++)
            {
                this.teSeLegendLines.Add(new TeSeLegendLineProperties());
                // Every line starts with CurveId 0; UpdateLegendLine later sets the real id, which
                // is also the line's index.
                this.teSeLegendLines[idx].CurveId = 0;
                this.teSeLegendLines[idx].ShowCurveId = (idx+1).ToString();
                this.teSeLegendLines[idx].Ear = ear;
                this.teSeLegendLines[idx].ChangedFont = FontWeights.Normal;
                this.teSeLegendLines[idx].Checked = false; 
                this.teSeLegendLines[idx].LegendColor = GetCurveColor(idx);
                this.teSeLegendLines[idx].TeSeOaeData = new TeSeOaeData();
                this.teSeLegendLines[idx].CommandExecuter = commands;
                // Text colour is chosen as black or white against the legend colour so the label
                // stays readable.
                this.teSeLegendLines[idx].ChangeForeground = ColorUtility.GetBlackOrWhite(this.teSeLegendLines[idx].LegendColor);
                SetHighlightedLegendLine(idx, false);
                this.teSeLegendLines[idx].CurveResult = String.Empty;
            }
            this.DataContext = this.teSeLegendLines;
            // The ear border takes the frame brush registered for this ear.
            this.LegendPanel.boEarColor.Background = GraphCommon.Instance.FrameBrush[ear];
            SetCurveIndexLegendData(0);
            this.LegendPanel.tabDPanelLegendData.Background = (Brush)this.GetCurveColor(0);
        }

        private void InitializeHistoricalDataPanel(Ear ear)
        {
        }

        #endregion Initializers


        #region setting names in the curve info panel

        public event EventHandler<EventArgs<Ear, int, bool>> CurveVisibilityChanged;
        internal event EventHandler<EventArgs<Ear, int>> CurveSelected;
        public event EventHandler<EventArgs<Ear, bool>> CurveFillVisibilityChanged;

 
        /// <summary>
        /// Re-raises the legend panel's fill-overlay toggle with this view's ear attached, so
        /// subscribers can tell left from right.
        /// </summary>
        internal void teSeLegendPanel_CurveFillVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (this.CurveFillVisibilityChanged != null)
            {
                this.CurveFillVisibilityChanged(this, new EventArgs<Ear, bool>(ear, e.Value));
            }
        }
        
        /// <summary>
        /// Value is the curve id and Value1 the new checked state. Both are forwarded unchanged
        /// with the ear added.
        /// </summary>
        internal void teSeLegendPanel_CurveVisibilityChanged(object sender, EventArgs<int,bool> e)
        {
            if (this.CurveVisibilityChanged != null)
            {
                this.CurveVisibilityChanged(this, new EventArgs<Ear, int, bool>(ear, e.Value, e.Value1));
            }
        }

        /// <summary>
        /// Forwards a curve chosen in the legend as (ear, curve id); the event is internal, so only
        /// the containing assembly can subscribe.
        /// </summary>
        internal void teSeLegendPanel_CurveSelected(object sender, EventArgs<int> e)
        {
            if (this.CurveSelected != null)
            {
                this.CurveSelected(this, new EventArgs<Ear, int>(ear, e.Value));
            }
        }

       
        /// <summary>
        /// Matching is by the line's CurveId, not by its position. The matched line only changes
        /// when its data has a measurement setup; its Checked state then follows selected and its
        /// colour tints the data tab. Every other line goes back to normal weight and
        /// unhighlighted, but its Checked state is left as it was.
        /// </summary>
        public void SetHighlightedLegendLine(int curveId, bool selected)
        {
            foreach (var line in this.teSeLegendLines)
            {
                if (line.CurveId == curveId && line.TeSeOaeData != null)
                {
                    if (line.TeSeOaeData.MeasurementSetup != null)
                    {
                        line.ChangedFont = FontWeights.Bold;

                        line.Highlighted = selected;

                        line.Checked = selected;

                        this.LegendPanel.tabDPanelLegendData.Background = line.LegendColor;
                    }
                }
                else
                {
                    line.ChangedFont = FontWeights.Normal;
                    
                    line.Highlighted = false;
                }
            }
            // DataContext is set again so the bindings pick up the changed lines.
            this.DataContext = teSeLegendLines;
        }

        /// <summary>
        /// A curveId of -1 leaves the current selection as it is. Any other value is used as an
        /// index, so it must lie in 0..5 or the list indexer throws.
        /// </summary>
        public void SetCurveIndexLegendData(int curveId)
        {
            if (curveId != -1)
            {
                this.DataContext = this.teSeLegendLines;
                this.LegendPanel.legendList.SelectedItem = teSeLegendLines[curveId];
                this.LegendPanel.legendListData.SelectedItem = teSeLegendLines[curveId];
            }
        }

        /// <summary>
        /// Clears the live content of all four graphs and resets the stored stimulus level to NaN.
        /// </summary>
        public void ClearGraphs()
        {
            this.SpectralResponseGraph.ClearGraph();
            this.TemporalResponseGraph.ClearGraph();
            this.MeatalResponseFrequencyGraph.ClearGraph();
            this.MeatalResponseTimeGraph.ClearGraph();
            stimulusLevel = double.NaN;
        }

        /// <summary>
        /// Only the spectral and temporal graphs hold historical curves here; the meatal graphs
        /// keep theirs until UpdateMeatalResponseGraphsHistorical runs again.
        /// </summary>
        public void ClearGraphsHistorical()
        {
            this.SpectralResponseGraph.ClearGraphHistorical();
            this.TemporalResponseGraph.ClearGraphHistorical(); 
        }

        public void UpdateSpectralResponseGraph(Dictionary<int, TeSeOaeData> teSeOaeData)
        {           
            this.SpectralResponseGraph.UpdateGraph(teSeOaeData);
        }

        public void UpdateTemporalResponseGraph(Dictionary<int, TeSeOaeData> teSeOaeData)
        {
            this.TemporalResponseGraph.UpdateGraph(teSeOaeData);                                           
        }

        public void UpdateSpectralResponseGraphHistorical(Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData)
        {
            this.SpectralResponseGraph.UpdateGraphHistorical(teSeOaeData);  
        } 

        public void UpdateSpectralResponseGraph(TeSeOaeData teSeOaeData, int curveId, bool liveCurve)
        {           
            this.SpectralResponseGraph.UpdateGraph(teSeOaeData, curveId, liveCurve);
        }

        public void UpdateTemporalResponseGraph(TeSeOaeData teSeOaeData, int curveId, bool liveCurve)
        {
            this.TemporalResponseGraph.DrawCurve(teSeOaeData, curveId, liveCurve);                          
        }

        /// <summary>
        /// Entries with a null value are skipped. The others are drawn as stored (non-live) meatal
        /// curves keyed by their curve id.
        /// </summary>
        public void UpdateMeatalResponseGraphs(Dictionary<int, TeSeOaeData> teSeOaeDatas)
        {
            foreach (var teSeOaeData in teSeOaeDatas)
                if (teSeOaeData.Value!= null)
                    this.UpdateMeatalResponseGraph(teSeOaeData.Key, teSeOaeData.Value.MeatalResponse, false);
          
        }

        private double stimulusLevel { get; set; }


        /// <summary>
        /// Multiplies each sample by 10^((85 - level) / 20), a dB gap turned into an amplitude
        /// factor, so curves taken at different stimulus levels are shown relative to 85. For
        /// example, level 85 gives factor 1, level 65 gives 10, and level 105 gives 0.1. A new
        /// array is returned and the input is left unchanged.
        /// </summary>
        private double[] CalculateTimeSpectrum(double[] timeSpectrum, double level)
        {          
            double[] timeSpectrumInLevel = new double[timeSpectrum.Length];
            for (int pointIx = 0; pointIx < timeSpectrum.Length; pointIx++)
                 timeSpectrumInLevel[pointIx] = Math.Pow(10, (85-level)/20)*timeSpectrum[pointIx];
 
            return timeSpectrumInLevel;
        }

        /// <summary>
        /// A null response clears the curve from both meatal graphs. Otherwise the colour map is
        /// passed only for stored curves with a real id, and the time graph gets the level-scaled
        /// spectrum, using TimeSpectrumEndLive for live curves and TimeSpectrum for stored ones.
        /// </summary>
        public void UpdateMeatalResponseGraph(int curveId, MeatalResponse meatalResponse, bool liveCurve)
        {           

            if (meatalResponse == null)
            {
                this.MeatalResponseFrequencyGraph.DrawCurve(curveId, null, liveCurve);
                this.MeatalResponseTimeGraph.DrawCurve(curveId, null, liveCurve);
            }
            else
            {
                var colors = curveId == -1 || liveCurve ? null : localColorCollection;
                this.MeatalResponseFrequencyGraph.DrawCurve(curveId, meatalResponse, liveCurve, colors);               
                this.MeatalResponseTimeGraph.DrawCurve(curveId, meatalResponse, liveCurve, colors, CalculateTimeSpectrum(liveCurve? meatalResponse.TimeSpectrumEndLive : meatalResponse.TimeSpectrum, meatalResponse.Stimuluslevel));
            }
        }

        /// <summary>
        /// Update Live Response Graphs
        /// (Set null if don't exsist)
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="meatalResponse"></param>
        public void UpdateLiveMeatalResponseGraph(int curveId, MeatalResponse meatalResponse)
        {
                 // The frequency graph is passed the response even when it is null; only the time
                 // graph needs the null case split, because the level scaling would dereference
                 // the response.
                 this.MeatalResponseFrequencyGraph.DrawCurve(curveId, meatalResponse, true);   
                
                if (meatalResponse != null)
                    this.MeatalResponseTimeGraph.DrawCurve(curveId, meatalResponse, true, null, CalculateTimeSpectrum(meatalResponse.TimeSpectrumEndLive, meatalResponse.Stimuluslevel)); 
                else
                    this.MeatalResponseTimeGraph.DrawCurve(curveId, meatalResponse, true, null, null);
        }
       
        /// <summary>
        /// Gathers the meatal response of each historical curve and gives both meatal graphs the
        /// same map. Every value must be non-null, because its MeatalResponse is read without a
        /// check.
        /// </summary>
        public void UpdateMeatalResponseGraphsHistorical(Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeDatas)
        {

            Dictionary<HistoricalCurveId, MeatalResponse> meatalResponses = new Dictionary<HistoricalCurveId, MeatalResponse>();

            foreach (var value in teSeOaeDatas)
            {
                meatalResponses.Add(value.Key, value.Value.MeatalResponse);
            }

            this.MeatalResponseFrequencyGraph.UpdateGraphHistorical(meatalResponses);
            this.MeatalResponseTimeGraph.UpdateGraphHistorical(meatalResponses);
        }

        /// <summary>
        /// Gives the same brush to all four graph borders.
        /// </summary>
        public void UpdateBorderStroke(Brush brush)
        {
            this.SpectralResponseGraph.UpdateBorderStroke(brush);          
            this.TemporalResponseGraph.UpdateBorderStroke(brush);           
            this.MeatalResponseFrequencyGraph.UpdateBorderStroke(brush);
            this.MeatalResponseTimeGraph.UpdateBorderStroke(brush);
        }

        /// <summary>
        /// Recolours one curve in all four graphs and in its legend line. curveId must be 0..5 for
        /// the legend step.
        /// </summary>
        public void UpdateCurveColor(int curveId, SerializableColor color)
        {
            this.SpectralResponseGraph.UpdateCurveColor(curveId, color);           
            this.MeatalResponseFrequencyGraph.UpdateCurveColor(curveId, color);
            this.MeatalResponseTimeGraph.UpdateCurveColor(curveId, color);
            this.TemporalResponseGraph.UpdateCurveColor(curveId, color);
            this.UpdateLegendCurveColor(curveId, color);
        }

        /// <summary>
        /// Set the legend list's enabled state
        /// </summary>
        /// <param name="enabled">true: enabled</param>
        public void SetLegendEnabledState(bool enabled)
        {            
            // Enables or disables both the legend list and the data list together.
            this.LegendPanel.legendList.IsEnabled = enabled;
            this.LegendPanel.legendListData.IsEnabled = enabled;
        }

        public void UpdateCurveComment(int curveId, string comment)
        {     
            this.teSeLegendLines[curveId].CurveComment = comment;
        }

        /// <summary>
        /// Enables or disables the legend line of the live curve; liveCurveId must be 0..5.
        /// </summary>
        public void ToggleMeasurementCurveOnLegendLine(int liveCurveId, bool isEnabled)
        {
            this.teSeLegendLines[liveCurveId].IsEnabled = isEnabled;
        }

        /// <summary> Selects the data tab item, or the legend tab item when isSelected is false.
        /// </summary>
        public void SelectLegendDataTabItem(bool isSelected)
        {
            // false selects the legend tab and returns. true selects the data tab.
            if (!isSelected)
            {
                this.LegendPanel.tbILegend.IsSelected = true;
                return;
            }         
            this.LegendPanel.tabData.IsSelected = isSelected;
        }

        /// <summary>
        /// The brush is built from the given colour's R, G and B, each cast to a byte, and is
        /// always opaque. The foreground contrast is taken from GetCurveColor, which reads the
        /// colour map for this id.
        /// </summary>
        public void UpdateLegendCurveColor(int curveId, SerializableColor color)
        {
            var brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B));
            this.teSeLegendLines[curveId].LegendColor = brush;
            this.teSeLegendLines[curveId].ChangeForeground = ColorUtility.GetBlackOrWhite(this.GetCurveColor(curveId));
        }
        

        /// <summary>
        /// Redraws all six legend lines from a curve-id-keyed data map, building the lines first if
        /// Initialize never ran. Ids missing from the map, or with null data, give an empty line.
        /// </summary>
        public void UpdateAllLegendPanel(Ear ear, Dictionary<int, TeSeOaeData> teSeOaeData)
        {
            if (this.teSeLegendLines == null)
                this.InitializeLegendPanel(ear);
            
            for (int idx = 0; idx < this.teSeLegendLines.Count; idx++)
            {
                TeSeOaeData tmpTeSeOaeData = null;

                if (teSeOaeData != null)
                {
                    // Dictionary keys are unique, so at most one entry matches idx.
                    foreach (var value in teSeOaeData)
                    {
                        if (value.Key == idx && value.Value != null)
                        {
                            tmpTeSeOaeData = value.Value;
                        }
                    }
                }
                    // The data tab is selected again on each pass. Comments are made read-only
                    // before UpdateLegendLine builds the tooltip, and -1 is passed as the point
                    // index.
                    this.SelectLegendDataTabItem(true);
                    this.UpdateCommentsToolTip(idx, this.CheckTimeStamp(tmpTeSeOaeData));
                    this.UpdateLegendLine(idx, -1, tmpTeSeOaeData);
            }
        }


        /// <summary>
        /// Returns true only for data whose timestamp falls on a day other than the local today;
        /// null data and data from today both give false. A measurement from yesterday gives true,
        /// so its comments become read-only.
        /// </summary>
        public bool CheckTimeStamp(TeSeOaeData tmpTeSeOaeData)
        {
            if (tmpTeSeOaeData != null)
            {
                if (tmpTeSeOaeData.Timestamp.Date == DateTime.Today)                    
                    return false;
                else
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Draws one curve in the spectral and temporal graphs, selects and updates its legend
        /// line, and sets comment read-only from the timestamp. For a live curve the legend line is
        /// force-checked. The meatal graphs are skipped for a live curve whose setup is an
        /// SeMeasurementSetup, and a live update refreshes only volatile content.
        /// </summary>
        public void UpdateViewOneCurve(Ear ear, TeSeOaeData teSeOaeData, int curveIndex, int pointIndex, bool liveCurve)
        {
            this.UpdateSpectralResponseGraph(teSeOaeData, curveIndex, liveCurve);
            this.UpdateTemporalResponseGraph(teSeOaeData, curveIndex, liveCurve);
            this.SetSelectedCurve(curveIndex, true);
            this.UpdateLegendLine(curveIndex, pointIndex, teSeOaeData, liveCurve);
            UpdateCommentsToolTip(curveIndex, this.CheckTimeStamp(teSeOaeData));

            if (teSeOaeData == null)
                this.UpdateMeatalResponseGraph(curveIndex, null, liveCurve);
            else
            if(!(teSeOaeData.MeasurementSetup is SeMeasurementSetup && liveCurve))
                this.UpdateMeatalResponseGraph(curveIndex, teSeOaeData.MeatalResponse, liveCurve);

            this.Refresh(liveCurve);
        }

        /// <summary>
        /// Highlights and checks the legend line, then selects it in both lists. The graphs are
        /// redrawn only when forceRefresh is set.
        /// </summary>
        public void SetSelectedCurve(int selectedCurveId, bool setCurveInForeground = true, bool forceRefresh = false)
        {
            this.SetHighlightedLegendLine(selectedCurveId, true);
            this.SetCurveIndexLegendData(selectedCurveId);

            if (forceRefresh)
                this.Refresh();
        }

        /// <summary>
        /// Marks a legend line's comments as read-only. UpdateLegendLine reads this flag when it
        /// builds the comments tooltip.
        /// </summary>
        public void UpdateCommentsToolTip(int curveId, bool isReadOnly)
        {
            this.teSeLegendLines[curveId].CommentsReadOnly = isReadOnly;
        }


     

        /// <summary>
        /// Rewrites every bound field of one legend line. Null data clears the line: unchecked,
        /// disabled, normal weight, empty texts. With data, Checked is kept from before unless
        /// forcedCheckCurve forces it on. IsEnabled is true only for non-forced lines that have
        /// data, so a live, force-checked line is checked but disabled.
        /// </summary>
        public virtual void  UpdateLegendLine(int curveId, int pointIndex, TeSeOaeData teSeOaeData, bool forcedCheckCurve = false)
        {
            int idx = curveId;
            this.teSeLegendLines[idx].CurveId = curveId;
            this.teSeLegendLines[idx].Checked = (teSeOaeData != null) && (forcedCheckCurve || this.teSeLegendLines[idx].Checked);
            this.teSeLegendLines[idx].TeSeOaeData = teSeOaeData;
            // An Unknown result shows as an empty string, not as converted enum text.
            this.teSeLegendLines[idx].CurveResult = teSeOaeData == null? string.Empty : teSeOaeData.TeSeResult == MeasurementResult.Unknown ? string.Empty : EnumTypeConverter.ConvertToString(teSeOaeData.TeSeResult);
            this.teSeLegendLines[idx].CurveMeasurementName = teSeOaeData == null ? string.Empty : teSeOaeData.MeasurementSetup == null ? string.Empty : teSeOaeData.MeasurementSetup.Title.ToString();
            this.teSeLegendLines[idx].ShowCurveId = (curveId + 1).ToString();
            this.teSeLegendLines[idx].ChangedFont = teSeOaeData == null ? FontWeights.Normal : FontWeights.Bold;
            // The line is highlighted only when its data has at least one plottable point or a
            // meatal frequency spectrum.
            this.teSeLegendLines[idx].Highlighted = ((teSeOaeData != null) && this.AnyPointsInCurve(teSeOaeData));
            this.teSeLegendLines[idx].LegendColor = GetCurveColor(idx);
            this.teSeLegendLines[idx].CurveComment = teSeOaeData == null ? string.Empty : teSeOaeData.Comment.ToString();
            this.teSeLegendLines[idx].IsEnabled = (forcedCheckCurve == false) && (teSeOaeData != null);
            this.teSeLegendLines[idx].ChangeForeground = ColorUtility.GetBlackOrWhite(this.GetCurveColor(idx));

            this.UpdateDataTab(teSeOaeData, curveId); //legend details ("Data" tab)
            // A read-only line always shows "Comments:" with the text. An editable line with no
            // comment shows the add-comment prompt formatted with its displayed number, e.g. "3"
            // for curve id 2.
            if (this.teSeLegendLines[curveId].CommentsReadOnly)
                this.teSeLegendLines[curveId].ShowCommentsToolTip = StringResources.strComments + ":\n\n" + teSeLegendLines[curveId].CurveComment;
            else
            this.teSeLegendLines[curveId].ShowCommentsToolTip = string.IsNullOrEmpty(this.teSeLegendLines[curveId].CurveComment) ? string.Format(StringResources.strAddCommentsTooltip, this.teSeLegendLines[curveId].ShowCurveId) : StringResources.strComments + ":\n\n" + teSeLegendLines[curveId].CurveComment;
            this.teSeLegendLines[idx].ShowDetailsToolTip = string.Format(StringResources.strShowDetailsTooltip, this.teSeLegendLines[idx].ShowCurveId);
            
            this.DataContext = this.teSeLegendLines;
        }
        /// <summary>
        /// Fills the data tab's accepted and rejected sweep counts and time from the data, or zeros
        /// all three when the data is null.
        /// </summary>
        private void UpdateDataTab(TeSeOaeData teSeOaeData, int curveId)
        {
            if (teSeOaeData != null)
            {
                this.teSeLegendLines[curveId].Accepted = teSeOaeData.AcceptedSweeps;
                this.teSeLegendLines[curveId].Rejected = teSeOaeData.RejectedSweeps;
                this.teSeLegendLines[curveId].Time = teSeOaeData.Time;
            }
            else
            {
                this.teSeLegendLines[curveId].Accepted = 0;
                this.teSeLegendLines[curveId].Rejected = 0;
                this.teSeLegendLines[curveId].Time = 0;
            }
        }

        /// <summary>
        /// Starts min and max at the first element, then lets only values above 1 widen the range.
        /// For {1000, 500, 8000} the result is "500 - 8000". An empty array throws on the first
        /// index, and number formatting follows the current culture.
        /// </summary>
        private static string GetMinimumAndMaximumValue(double[] frequencies)
        {
            double minValue = frequencies[0];
            double maxValue = frequencies[0];
            foreach (double frequency in frequencies)
            {
                if (frequency > 1)
	            {
		            if(frequency > maxValue)
                        maxValue = frequency;

                    if(frequency < minValue)
                        minValue = frequency;
	            }
            }
            return minValue.ToString() + " - " + maxValue.ToString();
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so an index counts when both SignalSpectrum and
        /// BufferA are non-NaN there. A non-empty meatal frequency spectrum also counts, but it is
        /// tested inside the loop, so only when SignalSpectrum has elements. BufferA must be at
        /// least as long as SignalSpectrum.
        /// </summary>
        private bool AnyPointsInCurve(TeSeOaeData teSeOaeData)
        {
            if (teSeOaeData != null)
                for (int i = 0; i < teSeOaeData.SignalSpectrum.Length; i++)
                    if (!double.IsNaN(teSeOaeData.SignalSpectrum[i]) && !double.IsNaN(teSeOaeData.BufferA[i]) || (teSeOaeData.MeatalResponse != null && teSeOaeData.MeatalResponse.FrequencySpectrum != null && teSeOaeData.MeatalResponse.FrequencySpectrum.Length > 0))
                        return true;


            return false;
        }

        /// <summary>
        /// Draws a stored (non-live) curve in the temporal graph only.
        /// </summary>
        public void DrawTemporalResponseGraph(TeSeOaeData teSeOaeData, int curveIx)
        {
            this.TemporalResponseGraph.DrawCurve(teSeOaeData, curveIx, false);            
        }

        public void InitializeTemporalScale()
        {
            this.TemporalResponseGraph.InitializeScale();            
        }

        public void DrawHistoricalTemporalResponseGraph(TeSeOaeData teSeOaeData, HistoricalCurveId curveId)
        {
        }

        /// <summary>
        /// Applies one visibility array to all four graphs, then mirrors it into the legend check
        /// boxes. The array may be shorter than six, but a longer one throws on the seventh legend
        /// line.
        /// </summary>
        public void SetCurveVisibility(bool[] curveVisibility)
        {           
            this.SpectralResponseGraph.SetCurveVisibility(curveVisibility);
            this.TemporalResponseGraph.SetCurvesAndOverlaysVisibility(curveVisibility);
            this.MeatalResponseFrequencyGraph.SetCurveVisibility(curveVisibility);
            this.MeatalResponseTimeGraph.SetCurveVisibility(curveVisibility);

            for (int i = 0; i < curveVisibility.Length; i++)
                this.teSeLegendLines[i].Checked = curveVisibility[i];            
        }

        public void SetHistoricalCurveVisibility(Dictionary<HistoricalCurveId, TeSeOaeData> visibleCurves)
        {
            this.SpectralResponseGraph.SetHistoricalCurveVisibility(visibleCurves);
        }

        /// <summary>
        /// The next curve to select comes from the spectral graph alone, ordered by z-order or by
        /// id as byZOrder says.
        /// </summary>
        public int GetNextSelectedCurve(bool byZOrder, bool reverse)
        {
            return this.SpectralResponseGraph.GetNextSelectedCurve(byZOrder, reverse);
        }

        /// <summary>
        /// If a derived view returns null for the spectral graph, the call does nothing. The meatal
        /// graphs get only the curve, not the point index.
        /// </summary>
        public void SetSelectedCurveAndPoint(int selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true)
        {
            if (this.SpectralResponseGraph != null)
            {
                this.SpectralResponseGraph.SetSelectedCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);
                this.MeatalResponseFrequencyGraph.SetSelectedCurveAndPoint(selectedCurveId, setCurveInForeground);
                this.MeatalResponseTimeGraph.SetSelectedCurveAndPoint(selectedCurveId, setCurveInForeground);
            }
        }

        public void SetSelectedHistoricalCurveAndPoint(HistoricalCurveId selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true)
        {
            if (this.SpectralResponseGraph != null)
            {
                this.SpectralResponseGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);
                this.MeatalResponseFrequencyGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, setCurveInForeground);
                this.MeatalResponseTimeGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, setCurveInForeground);
            }
        }

        /// <summary>
        /// With onlyVolatile true each graph is asked to redraw only its volatile (live) content;
        /// UpdateViewOneCurve passes its liveCurve flag here.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            this.SpectralResponseGraph.Refresh(onlyVolatile);
            this.TemporalResponseGraph.Refresh(onlyVolatile);
            this.MeatalResponseFrequencyGraph.Refresh(onlyVolatile);
            this.MeatalResponseTimeGraph.Refresh(onlyVolatile);
        }

        /// <summary>
        /// Resets zoom on all four graphs at once.
        /// </summary>
        public void ResetZoom()
        {
            this.SpectralResponseGraph.ResetZoom();
            this.TemporalResponseGraph.ResetZoom();
            this.MeatalResponseFrequencyGraph.ResetZoom();
            this.MeatalResponseTimeGraph.ResetZoom();
        }

        #endregion

        #region snapshot handling

        /// <summary>
        /// Snapshot caches keyed by element Uid. They hold the last recorded Grid column, column
        /// span, row, row span and Visibility of each element.
        /// </summary>
        protected Dictionary<String, int> columnProperties;
        protected Dictionary<String, int> colspanProperties;
        protected Dictionary<String, int> rowProperties;
        protected Dictionary<String, int> rowspanProperties;
        protected Dictionary<String, System.Windows.Visibility> visibilityProperties;

        /// <summary>
        /// Walks the visual tree below parent depth-first and records layout values for each
        /// UIElement with a non-empty Uid, overwriting earlier entries. A child that is not a
        /// UIElement is skipped along with its whole subtree. Elements that share a Uid share one
        /// entry, so the last one visited wins.
        /// </summary>
        public void UpdatePropertyCache(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                UIElement child = VisualTreeHelper.GetChild(parent, i) as UIElement;

                if (child != null)
                {      
                    if (child.Uid != string.Empty)	
                    {
                        if (this.columnProperties.ContainsKey(child.Uid) == false)                                                    
                            this.columnProperties.Add(child.Uid, Grid.GetColumn(child));
                        else
                            this.columnProperties[child.Uid] = Grid.GetColumn(child);

                        if (this.colspanProperties.ContainsKey(child.Uid) == false)                                                    
                            this.colspanProperties.Add(child.Uid, Grid.GetColumnSpan(child));
                        else
                            this.colspanProperties[child.Uid] = Grid.GetColumnSpan(child);

                        if (this.rowProperties.ContainsKey(child.Uid) == false)                                                    
                            this.rowProperties.Add(child.Uid, Grid.GetRow(child));
                        else
                            this.rowProperties[child.Uid] = Grid.GetRow(child);

                        if (this.rowspanProperties.ContainsKey(child.Uid) == false)                                                    
                            this.rowspanProperties.Add(child.Uid, Grid.GetRowSpan(child));
                        else
                            this.rowspanProperties[child.Uid] = Grid.GetRowSpan(child);

                        if (this.visibilityProperties.ContainsKey(child.Uid) == false)                                                    
                            this.visibilityProperties.Add(child.Uid, child.Visibility);
                        else
                            this.visibilityProperties[child.Uid] = child.Visibility;
                    }

                    UpdatePropertyCache(child);
                }
            }

        }
       
        protected double oldGridWidth;
        protected const double reArrangeTriggerWidth = 900.0;

        /// <summary>
        /// Walks the tree the same way as UpdatePropertyCache and writes back each cached value
        /// that exists for an element's Uid. Elements never cached keep their current layout, so
        /// UpdatePropertyCache must have run on the same tree first.
        /// </summary>
        public void RestoreControlProperties(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                UIElement child = VisualTreeHelper.GetChild(parent, i) as UIElement;

                if (child != null)
                {
                    if (child.Uid != string.Empty)
                    {
                        if (this.columnProperties.ContainsKey(child.Uid))
                            Grid.SetColumn(child, this.columnProperties[child.Uid]);

                        if (this.colspanProperties.ContainsKey(child.Uid))
                            Grid.SetColumnSpan(child, this.colspanProperties[child.Uid]);
 
                        if (this.rowProperties.ContainsKey(child.Uid))
                            Grid.SetRow(child, this.rowProperties[child.Uid]);
 
                        if (this.rowspanProperties.ContainsKey(child.Uid))
                            Grid.SetRowSpan(child, this.rowspanProperties[child.Uid]);
 
                        if (this.visibilityProperties.ContainsKey(child.Uid))
                            child.Visibility = this.visibilityProperties[child.Uid];

                    }

                    RestoreControlProperties(child);
                }
            }
        }

        #endregion

        #region Scale Setters

        /// <summary>
        /// Write-only scale setters that go only to the spectral graph; the other graphs keep their
        /// own scales.
        /// </summary>
        public double YMin
        {
            set
            {
                this.SpectralResponseGraph.YMin = value;
            }
        }

        public double YMax
        {
            set
            {
                this.SpectralResponseGraph.YMax = value;
            }
        }

        public double XMin
        {
            set
            {
                this.SpectralResponseGraph.XMin = value;
            }
        }

        public double XMax
        {
            set
            {
                this.SpectralResponseGraph.XMax = value;
            }
        }

        #endregion

        #region Setters

        /// <summary>
        /// Converts the mapped colour to an opaque WPF brush, dropping alpha. Any failure, such as
        /// an id missing from the map or no map before Initialize, is caught and gives black.
        /// </summary>
        public SolidColorBrush GetCurveColor(int curveId)
        {
            try
            {
                System.Drawing.Color drawingColor = localColorCollection[curveId];
                return new SolidColorBrush(System.Windows.Media.Color.FromRgb(drawingColor.R, drawingColor.G, drawingColor.B));
            }
            catch
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }

        /// <summary>
        /// Keeps the spectral graph's fill overlay and the legend panel's overlay toggle in step.
        /// </summary>
        public bool CurveFillOverlayVisible
        {
            set
            {
                this.SpectralResponseGraph.CurveFillOverlayVisible = value;
                this.LegendPanel.ShadedSpectralResponseCurveOverlay = value;
            }
        }

        /// <summary>
        /// Reads and writes the mode on the temporal graph directly; no copy is kept here.
        /// </summary>
        public TemporalViewMode TemporalViewMode
        {
            get
            {
                return this.TemporalResponseGraph.TemporalViewMode;
            }

            set
            {
                this.TemporalResponseGraph.TemporalViewMode = value;
            }
        }

        /// <summary>
        /// The value is kept here and also pushed to the legend panel on every set.
        /// </summary>
        public OaeDataType Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                this.LegendPanel.Id = this.id;
            }
        }

        /// <summary>
        /// Setting the same mode again does nothing. A new mode calls ReArrangelayout(false), which
        /// a derived view must override.
        /// </summary>
        public ViewMode ViewMode
        {
            get { return this.viewMode; }
            set
            {
                if (value != this.viewMode)
                {
                    this.viewMode = value;
                    this.ReArrangelayout(false); 
                }
            }
        }
       
        /// <summary>
        /// Only derived classes can set this, since the setter is protected.
        /// </summary>
        public bool CompactView
        {
            get { return this.compactView; }
            protected set { this.compactView = value; }
        }
        #endregion
        
        #region Re-Arrangers

        /// <summary>
        /// Derived views override this to rearrange their layout; resizing is false when called
        /// from the ViewMode setter. The base version throws.
        /// </summary>
        protected virtual void ReArrangelayout(bool resizing)
        {
            throw new NotImplementedException();
        }
        
        #endregion

        private OaeDataType id;
        private ViewMode viewMode;
        private bool compactView;
    }
}
