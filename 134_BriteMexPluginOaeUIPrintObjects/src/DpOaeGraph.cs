namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using NorsaVel.BinarySerializer;
    using NorsaVel.NoahDataTypeCodes;
    using BriteMex.LowLevelUtility;
    using BriteMex.Utility;
    using Common.OaeConfiguration;
    using Common.Types;
    using UI.DpOae;
    using UI.DpIo;
    using UI.UiCommon;

    /// <summary>
    /// Print view of the DP-gram for one ear. SetAttributes and the view options must be set before
    /// InitializeControl, because the graph is built there from those values.
    /// </summary>
    public class DpOaeGraph : Control, IGraphWpf, IGraphBase, IViewOptions, IViewOptionEx, IDisposable 
    {
        /// <summary>
        /// The number of curves in use in the OAE plugin.
        /// </summary>
        private int numberOfCurves = 6;

        /// <summary>
        /// The raw measurement data.
        /// </summary>
        private IEnumerable<IAction> data;
    
        /// <summary>
        /// The curve data.
        /// </summary>
        private Dictionary<int, DpCurve> dpOaeData;

        /// <summary>
        /// The graph location.
        /// </summary>
        private Ear graphLocation;

        /// <summary>
        /// The binaural.
        /// </summary>
        private bool binaural;

        /// <summary>
        /// The graph.
        /// </summary>
        private DpGramGraph graph;

        /// <summary>
        /// The graph size.
        /// </summary>
        private Size graphSize;

        /// <summary>
        /// The server connection.
        /// </summary>
        private IConfigurationBase serverConnection;

        /// <summary>
        /// Local variable to hold onto the DP-gram view options.
        /// </summary>
        private DpOaeViewOptions dpOaeViewOptions;

        /// <summary>
        /// A local variable to hold onto the OAE view options.
        /// </summary>
        private OaeViewOptions oaeViewOptions;

        /// <summary>
        /// The types of view options.
        /// </summary>
        private string[] optionTypes = { "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter" };

        /// <summary>
        /// Returns the curves of the first action that matches the requested ear, or null.
        /// DPGram_L is read as the left ear and DPGram_R as the right ear. Data must not be
        /// null here.
        /// </summary>
        private Dictionary<int, DpCurve> GetMeasurementData(Ear ear) 
        {
            foreach (IAction action in this.Data) 
            {
                switch (action.ActionData.ActionId.DataType) 
                {
                    case DataType.DPGram_L:
                        if (ear == Ear.Left) 
                        {
                            var data = action.MeasurementData as PluginMeasurementData;
                            var obj = data == null ? action.MeasurementData as ICloneable : data.Cloneable;

                            // if returned with a Clone method
                            if (obj != null) 
                            {
                                // The clone must be a CurveContainer of DpCurve, otherwise this
                                // cast throws.
                                return ((CurveContainer<DpCurve>)obj).AllData;
                            }

                            // Returns at the first matching action even if it has no usable data;
                            // later actions of the same type are not searched.
                            return null;
                        }

                        break; // From switch... added because FxCOP.

                    case DataType.DPGram_R:
                        if (ear == Ear.Right) 
                        {
                            var dataFirst = action.MeasurementData as PluginMeasurementData;
                            var objFirst = dataFirst == null ? action.MeasurementData as ICloneable : dataFirst.Cloneable;

                            // if returned with a Clone method
                            if (objFirst != null) 
                            {
                                return ((CurveContainer<DpCurve>)objFirst).AllData;
                            }

                            return null;
                        }

                        break; // From Switch, added for FxCop
                }
            }

            // FxCop is not satisfied. Return <null> if not found
            return null;
        }

        /// <summary>
        /// The setup graph.
        /// </summary>
        private void SetupGraph() 
        {
            // Radio button... display left or right
            Ear dpoaeGraphLocation;

            // Do we display one graph or two graphs, depending on the view options.....
            if (this.graphLocation == Ear.Left && this.binaural) 
            {
                // In a binaural print with RightLeft order, the two graph positions are swapped,
                // so the left slot shows the right ear and the right slot shows the left ear.
                if (this.oaeViewOptions.DualGraphView == DualGraphView.RightLeft) 
                {
                    // Left IO requested and RightLeft given
                    dpoaeGraphLocation = Ear.Right;
                } 
                else 
                {
                    // Left IO and LeftRight
                    dpoaeGraphLocation = Ear.Left;
                }
            } 
            else if (this.graphLocation == Ear.Right && this.binaural) 
            {
                if (this.oaeViewOptions.DualGraphView == DualGraphView.RightLeft) 
                {
                    // Right IO with RightLeft
                    dpoaeGraphLocation = Ear.Left;
                } 
                else 
                {
                    // Right with LeftRight
                    dpoaeGraphLocation = Ear.Right;
                }
            } 
            else 
            {
                // A normal one-curve presentation
                dpoaeGraphLocation = this.graphLocation;
            }

            // The data, visibility and norm area below all use the mapped ear, not the raw
            // GraphLocation attribute.
            this.dpOaeData = this.GetMeasurementData(dpoaeGraphLocation);

            // Store the colors for transferal to the dpoaeGraph
            Dictionary<int, SerializableColor> curveColors = new Dictionary<int, SerializableColor>();

            // Copies the first numberOfCurves colours, so CurveColors must hold at least that many
            // entries.
            for (var index = 0; index < this.numberOfCurves; index++) 
            {
                curveColors.Add(index, this.oaeViewOptions.CurveColors[index]);
            }

            this.graph = new DpGramGraph();

            // Prepare the graph for data
            this.graph.Initialize(dpoaeGraphLocation, curveColors);
            // The print setup is done before the view options are applied, so the print settings
            // do not overwrite them.
            this.graph.PrepareForPrinting();

            // Use the view options held in the widget
            this.graph.DpPlotPosition = this.DpOaeViewOptions.DpPlotPosition;
            this.graph.PresentedDp = this.OaeViewOptions.PresentedDPs;
            this.graph.SymbolPresentation = this.OaeViewOptions.DpSymbolPresentation;

            // A small symbol size
            this.graph.SymbolSize = 7;

            // Without data the graph is still built and shows only axes and overlays.
            if (this.dpOaeData != null) 
            {
                this.graph.UpdateGraph(this.dpOaeData);
            }

            bool[] visible;

            // Visibility follows the ear shown, so it matches the data fetched for that ear.
            if (dpoaeGraphLocation == Ear.Left) 
            {
                visible = this.DpOaeViewOptions.CurveVisibilityLeft;
            } 
            else 
            {
                visible = this.DpOaeViewOptions.CurveVisibilityRight;
            }

            // Make visibility possible.....
            this.graph.SetCurveVisibility(visible);

            // View options to the graph from the widget
            this.graph.NormativeDataOverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.NormativeData;
            this.graph.L1L2OverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.L1L2;
            this.graph.NoiseFloorOverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.NoiseFloor;
            this.graph.InternalNoiseOverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.InternalNoiseLevel;
            this.graph.OneStandardDeviationOverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.OneStandardDeviation;
            this.graph.TwoStandardDeviationOverlayVisible = this.DpOaeViewOptions.DpOaeOverlaySelection.TwoStandardDeviation;

            // Go to the fixed scales defined by NAL
            if (this.DpOaeViewOptions.DpOaeOverlaySelection.L1L2) 
            {
                // With the L1/L2 overlay the scale is fixed: Y up to 80 and X from 310. Otherwise
                // the configured maximum and an X start of 400 are used.
                this.graph.YMax = 80;
                this.graph.XMin = 310;
            } 
            else 
            {
                // Values in dBSPL for the DP-gram display
                this.graph.YMax = this.DpOaeViewOptions.DpOutputScaleMaximum;
                this.graph.XMin = 400;
            }

            // The minimum always comes from the options, whichever branch set the maximum.
            this.graph.YMin = this.DpOaeViewOptions.DpOutputScaleMinimum;

            // A configuration is attached only if none exists. The client made here is owned by
            // this object and released in Dispose.
            if (this.DpOaeViewOptions.GetConfiguration() == null) 
            {
                if (this.serverConnection == null) 
                {
                    this.serverConnection = new UI.UiCommon.KernelConfigurationClient(this.GetType());
                }
                
                this.DpOaeViewOptions.SetConfiguration(this.serverConnection);
            }

            // Add norm-area if available and requested.....
            if (this.DpOaeViewOptions.AvailableNormaData.Count > 0) 
            {
                // If we have the needed data in the the PluginPreprocessors...
                Point[] normHighLow = NormativeHelper.GetNormArea(
                    dpoaeGraphLocation,
                    this.dpOaeData,
                    visible,
                    this.DpOaeViewOptions.AvailableNormaData.Find(t => t.Item1.Equals(this.DpOaeViewOptions.NormData))?.Item2,
                    double.NaN,
                    double.NaN);

                // The norm area is computed from the same ear, data and visibility as the curves,
                // so the overlay lines up with what is shown.
                this.graph.UpdateNormArea(normHighLow);
            }

            // To set the draft mode
            this.graph.Measure(this.graphSize);
            // Layout runs at the size given to InitializeControl before the print refresh.
            this.graph.Arrange(new Rect(this.graphSize));
            this.graph.RefreshForPrinting();
        }

        /// <summary>
        /// Set the view options for this widget
        /// </summary>
        /// <param name="attributes">Print attributes</param>
        private void SetValue(string[,] attributes) 
        {
            var strVal = string.Empty;

            for (var index = 0; index < attributes.GetLength(0); index++) 
            {
                strVal = attributes[index, 1];
                var strKey = attributes[index, 0];

                switch (strKey) 
                {
                    case "Binaural":
                        // If the value does not parse, TryParse sets binaural to false and a
                        // single graph is shown.
                        bool.TryParse(KeyValueProviderUtility.GetAttribute("Binaural", attributes), out this.binaural);
                        break;

                    case "GraphLocation":
                        KeyValueProviderUtility.GetAttribute("GraphLocation", attributes);
                        // The enum is parsed from this row's value; the GetAttribute result on the
                        // line above is not used.
                        this.graphLocation = KeyValueProviderUtility.GetEnum<Ear>(strVal);
                        break;
                }
            }
        }

        #region IGraphWpf Members

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public IEnumerable<IAction> Data 
        {
            get 
            {
                return this.data;
            }

            set 
            {
                // Assigning the same reference changes nothing; the data is read only when the
                // graph is built.
                if (this.data != value) 
                {
                    this.data = value;
                }
            }
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void InitializeControl(double width, double height) 
        {
            this.graphSize = new Size(width, height);
            // Each call builds a new graph, so the size and attributes must already be final.
            this.SetupGraph();
        }

        #endregion

        #region IViewOptions Members

        /// <summary>
        /// Gets the type of the options.
        /// </summary>
        /// <value>The type of the options.</value>
        public string OptionsType 
        { 
            get 
            {
                return "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpOae";
            }
        }

        #endregion

        #region IGraphBase Members

        /// <summary>
        /// Gets the print view.
        /// </summary>
        /// <value>The print view.</value>
        Control IGraphWpf.PrintView
        {
            get 
            {
                // Returns the inner graph and not this control; it is null until InitializeControl
                // has run.
                return this.graph;
            }
        }

        /// <summary>
        /// Sets the attributes.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public void SetAttributes(string[,] attributes) 
        {
            this.SetValue(attributes);
        }

        #endregion

        #region IViewOptions Members

        /// <summary>
        /// Gets the DP-gram view options.
        /// </summary>
        /// <value>The DP-gram view options.</value>
        private DpOaeViewOptions DpOaeViewOptions 
        {
            get 
            {
                if (this.dpOaeViewOptions == null) 
                {
                    this.dpOaeViewOptions = new DpOaeViewOptions();
                }

                return this.dpOaeViewOptions;
            }
        }

        /// <summary>
        /// Gets or sets the ViewOptions for this widget
        /// </summary>
        /// <value>An object containing ViewOptions for the  this widget.</value>
        object IViewOptions.ViewOptions 
        {
            get 
            {
                if (this.dpOaeViewOptions == null) 
                {
                    this.dpOaeViewOptions = new DpOaeViewOptions();
                }

                return this.dpOaeViewOptions;
            }

            set 
            {
                if (value == null) 
                {
                    return;
                }

                // FxCop is happy.....
                if (value is ICloneable) 
                {
                    // Throws InvalidCastException if the clone is not DpOaeViewOptions.
                    this.dpOaeViewOptions = (DpOaeViewOptions)((ICloneable)value).Clone();
                } 
                else 
                {
                    this.dpOaeViewOptions = (DpOaeViewOptions)value;
                }
            }
        }

        #endregion

        #region IViewOptioneEx Members

        /// <summary>
        /// Gets basic OAE view options
        /// </summary>
        /// <value>The basic OAE view options.</value>
        private OaeViewOptions OaeViewOptions 
        {
            get 
            {
                if (this.oaeViewOptions == null) 
                {
                    this.oaeViewOptions = new OaeViewOptions();
                }

                return this.oaeViewOptions;
            }
        }

        /// <summary>
        /// Gets a list of the supported view option types.
        /// </summary>
        /// <value>The listo of the supported view option types./.</value>
        string[] IViewOptionEx.OptionTypes
        {
            get 
            {
                return this.optionTypes;
            }
        }

        /// <summary>
        /// Gets and sets the view options attribute.
        /// This code is used to match the print-view options with the graph view 
        /// options. This is used when presenting a print preview.
        /// </summary>
        /// <value>The view options attribute.</value>
        object[] IViewOptionEx.ViewOptions 
        {
            get 
            {
                // May hold null if nothing was assigned; the private OaeViewOptions getter
                // replaces null with defaults only when it is read.
                return new object[] { this.oaeViewOptions };
            }

            set 
            {
                // A null first element resets the options to defaults; an empty or null array
                // throws.
                if (value[0] == null) 
                {
                    this.oaeViewOptions = new OaeViewOptions();
                } 
                else 
                {
                    // FxCop is happy.....
                    this.oaeViewOptions = (OaeViewOptions)value[0];
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// A dispose implementation
        /// </summary>
        public void Dispose() 
        {
            // Only the connection created in SetupGraph is released; the graph itself is not
            // disposed.
            if (this.serverConnection != null) 
            {
                this.serverConnection.Dispose();
            }

            this.serverConnection = null;
        }

        #endregion
    }
}
