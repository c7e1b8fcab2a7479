/*
 * Renders a TEOAE spectral response graph for printing. The host assigns Data and the view
 * options, passes attributes through SetAttributes, then calls InitializeControl, which builds a
 * TeSpectralResponseLineGraph, lays it out at the requested size and exposes it through PrintView.
 * SetupGraph picks the ear from the binaural flag, the graph location and the dual-graph view. It
 * then fetches that ear's curves from the matching action and applies colors and visibility from
 * the two view-option objects. Because SetupGraph reads all of that state, the setters must run
 * before InitializeControl.
 */
using System;
using System.Collections.Generic;
using System.Windows;   
using System.Windows.Controls;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class TeOaeGraph : Control, IGraphWpf, IGraphBase, IViewOptions, IViewOptionEx
    {
        private int numberOfCurves = 6;

        private string[] optionTypes = new string[] { "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter" };

        private IEnumerable<IAction> data;
        private Dictionary<int, TeSeOaeData> teOaeData;
        private Ear graphLocation;
        private bool binaural;

        private Te.TeSpectralResponseLineGraph graph;

        private Size graphSize = new Size();

        /// <summary>
        /// Returns the curve dictionary of the first action whose data type matches the ear
        /// (TEOAE_L for left, TEOAE_R for right), taking the Cloneable of a PluginMeasurementData
        /// first. If that first match carries no data, the result is null without looking at later
        /// actions; null is also returned when nothing matches. Data must not be null, and the data
        /// must be a CurveContainer&lt;TeSeOaeData&gt; or the cast throws.
        /// </summary>
        private Dictionary<int, TeSeOaeData> GetMeasurementData(Ear ear)
        {
            foreach (IAction action in Data)
            {
                ActionId actionId = action.ActionData.ActionId;
                switch ((NorsaVel.NoahDataTypeCodes.DataType)actionId.DataType)
                {
                    case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_L:
                        if (ear == Ear.Left)
                        {
                            PluginMeasurementData pluginMeasurementDataLeft = action.MeasurementData as PluginMeasurementData;
                            ICloneable teDataLeft = pluginMeasurementDataLeft == null ? action.MeasurementData : pluginMeasurementDataLeft.Cloneable;
                            if (teDataLeft != null)
                                return ((CurveContainer<TeSeOaeData>)teDataLeft).AllData;
                            return null;
                        }

                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_R:
                        if (ear == Ear.Right)
                        {
                            PluginMeasurementData pluginMeasurementDataRight = action.MeasurementData as PluginMeasurementData;
                            ICloneable teDataRight = pluginMeasurementDataRight == null ? action.MeasurementData : pluginMeasurementDataRight.Cloneable;
                            if (teDataRight != null)
                                return ((CurveContainer<TeSeOaeData>)teDataRight).AllData;
                            return null;
                        }

                        break;
                }
            }
            return null;
        }
        
        private void SetupGraph()
        {
            // Without the binaural flag, the graph location is used as is, whatever the dual-graph
            // view; with it, the RightLeft view swaps the ears.
            Ear earToPrint;
            // For binaural prints in the RightLeft view, each graph slot shows the opposite
            // ear, matching the ear swap in TeData and SOaeData.
            if (graphLocation == Ear.Right && binaural)
            {
                // This reads the oaeViewOptions field rather than the lazily created property, so
                // for binaural prints IViewOptionEx.ViewOptions has to be assigned beforehand.
                if (oaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Left;
                else earToPrint = Ear.Right;
            }
            else if (graphLocation == Ear.Left && binaural)
            {
                if (oaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Right;
                else earToPrint = Ear.Left;
            }
            else
                earToPrint = graphLocation;

            teOaeData = GetMeasurementData(earToPrint);
            Dictionary<int, SerializableColor> curveColorDictionary = new Dictionary<int, SerializableColor>();
            // Exactly numberOfCurves colors are copied, indices 0 to 5, so CurveColors must hold
            // at least six entries.
            for (int index = 0; index < numberOfCurves; index++)
                curveColorDictionary.Add(index, OaeViewOptions.CurveColors[index]);

            graph = new Te.TeSpectralResponseLineGraph();
            graph.Initialize(earToPrint, curveColorDictionary);
            graph.PrepareForPrinting();
            graph.SymbolSize = 7;
            // When no data is found, the graph is still built and laid out, only without curves.
            if (teOaeData != null)
                graph.UpdateGraph(teOaeData);
            bool[] curveVisibility;
            if (earToPrint == Ear.Left)
                curveVisibility = TeOaeViewOptions.CurveVisibilityLeft;
            else curveVisibility = TeOaeViewOptions.CurveVisibilityRight;
            graph.SetCurveVisibility(curveVisibility);
            graph.CurveFillOverlayVisible = TeOaeViewOptions.TeOverlaySelection.ShadedSpectralResponseCurves;
            graph.XMin = 0;
            graph.XMax = 5200;
            // The graph is not hosted in a window, so Measure and Arrange are called by hand to
            // give it a layout at graphSize before RefreshForPrinting. Until InitializeControl
            // runs, graphSize is 0 by 0.
            graph.Measure(graphSize);
            graph.Arrange(new Rect(graphSize));
            graph.RefreshForPrinting();
        }

        /// <summary>
        /// Walks the rows of an n-by-2 array, with column 0 as the key and column 1 as the value,
        /// and ignores any key other than Binaural and GraphLocation. A Binaural value that fails
        /// to parse sets binaural to false, and GraphLocation is parsed from the current row's
        /// value.
        /// </summary>
        private void SetValue(string[,] attributes)
        {
            string str = string.Empty;
            for (int index = 0; index < attributes.GetLength(0); index++)
            {
                str = attributes[index, 1];
                switch (attributes[index, 0])
                {
                    case "Binaural":
                        bool.TryParse(KeyValueProviderUtility.GetAttribute("Binaural", attributes), out binaural);
                        break;
                    case "GraphLocation":
                        KeyValueProviderUtility.GetAttribute("GraphLocation", attributes);
                        graphLocation = KeyValueProviderUtility.GetEnum<Ear>(str);
                        break;
                }
            }
        }

        #region IGraphWpf Members

        public IEnumerable<IAction> Data
        {
            get { return data; }
            set
            {
                if (data != value)
                    data = value;
            }
        }

        public void InitializeControl(double width, double height)
        {
            graphSize = new Size(width, height);
            SetupGraph();
        }

        public string OptionsType
        {
            get { return "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterTe"; }
        }

        Control IGraphWpf.PrintView
        {
            // Null until InitializeControl has run SetupGraph.
            get { return graph; }
        }
        
        public void SetAttributes(string[,] attributes)
        {
            SetValue(attributes);
        }

        #endregion

        private TeViewOptions teOaeViewOptions;
        private TeViewOptions TeOaeViewOptions
        {
            get
            {
                if (teOaeViewOptions == null)
                    teOaeViewOptions = new TeViewOptions();
                return teOaeViewOptions;
            }
        }

        #region IViewOptions Members

        object IViewOptions.ViewOptions
        {
            get
            {
                if (teOaeViewOptions == null)
                    teOaeViewOptions = new TeViewOptions();
                return teOaeViewOptions;
            }
            // A null value leaves the current options in place. An ICloneable value is stored as
            // its Clone() result, otherwise the object itself is kept, and anything that is not a
            // TeViewOptions throws on the cast.
            set
            {
                if (value == null)
                    return;
                ICloneable cloneable = value as ICloneable;
                if (cloneable == null)
                    teOaeViewOptions = (TeViewOptions)value;
                else teOaeViewOptions = (TeViewOptions)cloneable.Clone();
            }
        }

        OaeViewOptions oaeViewOptions;
        private OaeViewOptions OaeViewOptions
        {
            get
            {
                if (oaeViewOptions == null)
                    oaeViewOptions = new OaeViewOptions();
                return oaeViewOptions;
            }
        }

        string[] IViewOptionEx.OptionTypes
        {
            get { return optionTypes; }
        }

        object[] IViewOptionEx.ViewOptions
        {
            // Returns the field itself, which is still null if no options were assigned.
            get { return new object[] { oaeViewOptions }; }
            set
            {
                // Only the first element is used, and a null first element installs default
                // OaeViewOptions.
                if (value[0] == null)
                    oaeViewOptions = new OaeViewOptions();
                else oaeViewOptions = (OaeViewOptions)value[0];
            }
        }
        #endregion
    }
}
