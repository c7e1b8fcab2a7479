/*
 * Provides a measure control that exposes an input-output graph, plus static helpers to build,
 * rescale, caption and fill such graphs. The graph's output axis comes from the configured output
 * SPL range. CreateIOGraph and ReInitializeIOGraph pass the same constants 50, 90, 10 and 5 with
 * the range bounds, so they must be changed together.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BriteMex.Drivers.AuricalHit;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.WpfGraph;


namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// Interaction logic for IOGraph.xaml
    /// </summary>
    public partial class IOGraph : MeasureControl.MeasureControl
    {
        /// <summary>
        /// This stays null until GraphElement is read.
        /// </summary>
        XyGraphFixedRatio ioGraph;

        public IOGraph()
        {
            InitializeComponent();
        }

        public UIElement GraphElement
        {
            get
            {
                // Each read builds a new graph and replaces the stored one, so after two reads
                // IoGraph refers to the second graph.
                ioGraph = IOGraphHelper.CreateIOGraph(Config.Instance.StdTmViewOptions
                                                            .IoOutSplRange);
                ioGraph.HorizontalAlignment = HorizontalAlignment.Left;
                ioGraph.VerticalAlignment = VerticalAlignment.Top;
                return ioGraph;
            }
        }

        public XyGraphFixedRatio IoGraph
        {
            get
            {
                return ioGraph;
            }
        }
    }

    public static class IOGraphHelper
    {
      // Create a new io input-output graph
      public static XyGraphFixedRatio CreateIOGraph(LevelRange60 levelRange)
      {
        var minOut = Converter.MinOfRange(levelRange);
        var maxOut = Converter.MaxOfRange(levelRange);
        return new XyGraphFixedRatio(StringResource.IoKneePoint, 50.0, 90.0, minOut, maxOut, 10.0, 5.0){XUnit = StringResource.dB, YUnit = StringResource.dBSpl};
      }
      
      // Update the frequency in graph caption string
      public static void UpdateFrequency(XyGraphFixedRatio graph, List<InputOutputMeasurement> ioMeasList)
      {
        // An empty list falls back to the configured standard frequency converted to Hz; otherwise
        // the first measurement's frequency is used and any others are ignored.
        var frq = (ioMeasList.Count == 0) 
                ? Converter.StandardIoFrequencyToHz(Config.Instance.StdTmMeasSettings.InputOutputParameters.Frequency) 
                : ioMeasList[0].SignalFreq; 
        graph.Caption = string.Format(StringResource.IoAtHz, frq);  
      }
      
      // Re-initialize IO-graph with new level range
      public static void ReInitializeIOGraph(XyGraphFixedRatio graph, LevelRange60 levelRange)
      {
        var minOut = Converter.MinOfRange(levelRange);
        var maxOut = Converter.MaxOfRange(levelRange);
        graph.ReInitialize(50.0, 90.0, minOut, maxOut, 10.0, 5.0);
      }      
      
      // Display io-matic measurement
      public static void DisplayGraph(XyGraphFixedRatio graph, List<InputOutputMeasurement> ioMeasList)
      {
          // With no measurements, the graph still receives an empty sequence.
          IEnumerable<SymbolPoint> points = new List<SymbolPoint>();
          if (ioMeasList.Count > 0)
          {
              // Only the first measurement is plotted, with Input as x and Output as y. Cast
              // throws if a curve element is not an InputOutputPoint, and the query runs lazily
              // when the graph enumerates it.
              points = ioMeasList[0].Curve.Cast<InputOutputPoint>()
                                .Select(iop => new SymbolPoint(iop.Input, iop.Output));
          }
          graph.DisplayGraph(points);
      }       
      
    }
}
