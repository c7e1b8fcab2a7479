/*
 * Code-behind for the monaural SE view. It supplies its named XAML controls to the shared TeSe
 * view base, keeps the SOAE peak lists of the legend lines in step with a selection criterion, and
 * switches the grid between a full and a compact layout as its width crosses 900. Changes in the
 * criterion control are re-raised as this view's SeSelectionCriteriaChanged event, while
 * UpdateSoaeSelectCriteriaSilently pushes a value back in. Peak lists come either from the spectra
 * through MathUtil.CalculateSOAEPeaks or, when no noise spectrum exists, from the stored SoeaPeak
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.Se
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for SEView
    /// 
    /// </summary>
    public partial class SeViewMonaural : SeViewMonauralBase
    {
        public SeViewMonaural()
        {
            InitializeComponent();
            legendPanel.DataTab = new SeData();
            seSelectCriteria.SeSelectionCriteriaChanged += new EventHandler<EventArgs<double>>(seSelectCriteria_SeSelectionCriteriaChanged);
            Grid1.SizeChanged += new SizeChangedEventHandler(Grid1_SizeChanged);
            // Runs after the controls exist and the handlers are wired. It records the layout that
            // ReArrangelayout later restores through RestoreControlProperties.
            UpdatePropertyCache(Grid1);
        }

        /// <summary>
        /// Every size change is treated as a resize, so the layout switches only when the width
        /// crosses 900.
        /// </summary>
        void Grid1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReArrangelayout(true);
        }

        public override void Initialize(
            Ear ear,
            Dictionary<int, SerializableColor> localColorCollection,
            Commands commands,
            TemporalViewMode temporalViewMode,
            TemporalResponseGraph.YScale temporalGraphYScale)
        {
            // The spectral graph receives the ear and colours before the base Initialize runs.
            SpectralResponseGraph.Initialize(ear, localColorCollection);
            base.Initialize(ear, localColorCollection, commands, temporalViewMode, temporalGraphYScale);
        }


        protected override TeSeLegendPanel LegendPanel
        {
            get { return legendPanel; }
        }

        protected override ITeSeSpectralResponseGraph SpectralResponseGraph
        {
            get { return spectralResponseGraph; }
        }

        protected override TemporalResponseGraph TemporalResponseGraph
        {
            get { return temporalResponseGraph; }
        }

        protected override MeatalResponseFrequencyGraph MeatalResponseFrequencyGraph
        {
            get { return meatalResponseFrequencyGraph; }
        }


        protected override MeatalResponseTimeGraph MeatalResponseTimeGraph
        {
            get { return meatalResponseTimeGraph; }
        }

        #region JalveTroWR SOAE Calculation Settings --------------
        void seSelectCriteria_SeSelectionCriteriaChanged(object sender, EventArgs<double> e)
        {
            // Re-raises the control's value as this view's own event, using a new args object that
            // carries the same value.
            if (SeSelectionCriteriaChanged != null)
                SeSelectionCriteriaChanged.Invoke(this, new EventArgs<double>(e.Value));
        }
        #endregion--------------------------------------------

        #region JalveTroWR SOAE Calculation Settings --------------
        public event EventHandler<EventArgs<double>> SeSelectionCriteriaChanged;
        /// <summary>
        /// Applies a criterion value from outside. The value is stored for later peak calculations,
        /// passed to the graph, and used to rebuild and redraw the peaks of each legend line that
        /// has data. Last, it is written to the control through SetValueSilently.
        /// </summary>
        public void UpdateSoaeSelectCriteriaSilently(double value)
        {
            this.soaeSelectCriteria = value;
            spectralResponseGraph.SoaeSelectCriteria = value;
            // Counts every legend line, including null ones, so it always equals the line's
            // position in teSeLegendLines and the graph slot passed to AddPeaksOnGraph.
            int index = 0;
            foreach (TeSeLegendLineProperties properties in teSeLegendLines)
            {
                if (properties != null && properties.TeSeOaeData != null &&
                    properties.ContainsData)
                {
                    UpdatePeaksProperty(properties.TeSeOaeData, teSeLegendLines[index].Peaks);
                    spectralResponseGraph.AddPeaksOnGraph(index, properties.TeSeOaeData);
                }
                index++;
            }
            seSelectCriteria.SetValueSilently(value);
        }

        #endregion



        /// <summary>
        /// Holds 0 until UpdateSoaeSelectCriteriaSilently sets it; UpdatePeaksProperty passes it to
        /// CalculateSOAEPeaks.
        /// </summary>
        private double soaeSelectCriteria;
        public override void UpdateLegendLine(int curveId, int pointIndex,
            TeSeOaeData teSeOaeData, bool forcedCheckCurve = false)
        {
            // The curve's peak list is refreshed from the new data before the base updates the
            // rest of the legend line.
            UpdatePeaksProperty(teSeOaeData, teSeLegendLines[curveId].Peaks);
            base.UpdateLegendLine(curveId, pointIndex, teSeOaeData, forcedCheckCurve);
        }

        /// <summary>
        /// Handles three cases. Null data clears the list. Data with a noise spectrum recomputes
        /// the peaks from the spectra. Data with only SoeaPeak rebuilds the list from the stored
        /// peaks, skipping null entries. Data with neither leaves the list as it is.
        /// </summary>
        private void UpdatePeaksProperty(TeSeOaeData teSeOaeData, ObservableCollection<Peak> peaks)
        {
            if (teSeOaeData != null)
            {
                if (teSeOaeData.NoiseSpectrum != null)
                {
                    List<int> soaePeaks = MathUtil.CalculateSOAEPeaks(teSeOaeData, soaeSelectCriteria, 750, 4500);
                    // When the counts match, the existing Peak objects are updated in place. A
                    // changed count clears and refills the list, dropping any peak at frequency
                    // 449 or below.
                    if (soaePeaks.Count != peaks.Count)
                    {
                        peaks.Clear();
                        foreach (int peakIx in soaePeaks)
                        {
                            Peak peak = new Peak();
                            UpdatePeak(peak, teSeOaeData, peakIx);
                            // Don't draw peaks on base frequency
                            if (peak.Frequency > 449)
                                peaks.Add(peak);
                        }

                    }
                    else
                    {
                        int index = 0;
                        foreach (int peakIx in soaePeaks)
                        {
                            this.UpdatePeak(peaks[index++], teSeOaeData, peakIx);
                        }
                    }
                }
                else if (teSeOaeData.SoeaPeak != null)
                {
                    peaks.Clear();
                    int i = 1;
                    foreach (SePeak seSpec in teSeOaeData.SoeaPeak)
                    {
                        if (seSpec != null)
                        {
                            Peak localPeak = new Peak();
                            localPeak.Frequency = seSpec.Frequency;
                            localPeak.Level = seSpec.Level;
                            localPeak.Noise = seSpec.Noise;
                            localPeak.Snr = seSpec.Snr;
                            peaks.Add(localPeak);
                            i++;
                        }
                    }
                    return;
                }
            }
            else
            {
                peaks.Clear();
            }
        }

        private void UpdatePeak(Peak peak, TeSeOaeData teSeOaeData, int peakIx)
        {
            // Frequency is the bin index times the resolution, so index 80 at resolution 12.5
            // gives 1000. Snr is level minus noise, so level 5 and noise -10 give 15.
            peak.Frequency = peakIx * teSeOaeData.FrequencyResolution;
            peak.Level = teSeOaeData.SignalSpectrum[peakIx];
            peak.Noise = teSeOaeData.NoiseSpectrum[peakIx];
            peak.Snr = peak.Level - peak.Noise;
        }

        /// <summary>
        /// oldGridWidth holds the width at the last switch, so while resizing the layout changes
        /// only when that width crosses 900. For example, shrinking from 1000 to 850 goes compact
        /// and stores 850, a later 870 changes nothing, and 950 restores the cached layout. A call
        /// that is not a resize applies whichever layout the current width needs.
        /// </summary>
        protected override void ReArrangelayout(bool resizing)
        {
            if (ViewMode == ViewMode.Monaural)
            {
                if (oldGridWidth > 900.0 || !resizing)
                {
                    if (Grid1.ActualWidth <= 900.0)
                    {
                        meatalResponseFrequencyGraph.Visibility = System.Windows.Visibility.Hidden;
                        meatalResponseTimeGraph.Visibility = Visibility.Hidden;
                        ProbefitHeader.Visibility = Visibility.Hidden;
                        Grid.SetColumn(temporalResponseGraph, 0);
                        Grid.SetRow(temporalResponseGraph, 5);
                        Grid.SetRowSpan(spectralResponseGraph, 4);
                        foreach (UIElement element in Grid1.Children)
                        {
                            // Gives every child the full column span, so the controls that stay
                            // visible fill the whole grid width.
                            Grid.SetColumnSpan(element, Grid1.ColumnDefinitions.Count);
                        }
                        oldGridWidth = Grid1.ActualWidth;
                        CompactView = true;
                    }
                }
            }
            // The binaural view (FullScreen) always restores the cached layout, whatever the width.
            if (ViewMode == ViewMode.Binaural ||
                (oldGridWidth <= 900.0 || !resizing) &&
                Grid1.ActualWidth > 900.0)
            {
                RestoreControlProperties(Grid1);
                oldGridWidth = Grid1.ActualWidth;
                CompactView = false;
            }
        }
    
    }
}
