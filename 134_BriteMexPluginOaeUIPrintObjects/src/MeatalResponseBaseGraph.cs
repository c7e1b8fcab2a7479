/*
 * Builds a printable meatal-response graph for one ear from a set of recorded actions. The host
 * supplies the actions through Data, the key/value attributes (binaural flag, graph location,
 * modality) through SetAttributes, and view options through the two ViewOptions properties. It
 * then calls InitializeControl with the page size. InitializeControl runs SetupGraph, which picks
 * the ear to draw and finds the probe-fit measurement in the same action group as the modality's
 * measurement. SetupGraph then creates a graph of type T, feeds it the curves, applies that ear's
 * curve visibility and lays the graph out at the given size. The finished graph is read through
 * PrintView.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.UI.DpIo;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using DpOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.DpOaeViewOptions;
using OaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.OaeViewOptions;

using DpIoViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.DpIoViewOptions;
using System.Windows.Controls;
using System.Windows;
using BriteMex.Plugin.Oae.UI.Te;
using BriteMex.Plugin.Oae.UI.Se;


using TeOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.TeViewOptions;
using SeOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.SeViewOptions;


using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    /// <summary>
    /// Generic over the concrete graph class T. T must derive from the UiCommon
    /// MeatalResponseBaseGraph and have a parameterless constructor, because SetupGraph creates it
    /// with new T() and calls Initialize through that base type.
    /// </summary>
    public class MeatalResponseBaseGraph<T> : Control, IGraphWpf, IViewOptionEx
        where T : BriteMex.Plugin.Oae.UI.UiCommon.MeatalResponseBaseGraph, new()
    {
        #region class attributes
        /// <summary>
        /// Number of entries SetupGraph copies from OaeViewOptions.CurveColors into the colour map,
        /// so it reads indices 0 to 5.
        /// </summary>
        int numberOfCurves = 6;
        /// <summary>
        /// Reported through IViewOptionEx.OptionTypes. Each position matches the same position in
        /// IViewOptionEx.ViewOptions: general OAE, DP-IO, TE, SE.
        /// </summary>
        private string[] optionTypes = {
                "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter",
                "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpIo",
                "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterTe",
                "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterSe"
            };
        #endregion
        #region IGraphBase Members

        private IEnumerable<IAction> data;
        /// <summary>
        /// Curves keyed by index, filled by SetupGraph from the matching probe-fit measurement. It
        /// is null when no match is found.
        /// </summary>
        Dictionary<int, MeatalResponse> meatalReponseData;

        /// <summary>
        /// Page side taken from the GraphLocation attribute. SetupGraph maps it to the ear actually
        /// drawn.
        /// </summary>
        Ear graphLocation;
        bool binaural;
        T graph;
        Size graphSize;

        /// <summary>
        /// Modality taken from the TmType attribute. It decides which data type GetMeasurementData
        /// looks for, whether curves are plotted or drawn as a rescaled time spectrum, and which
        /// options supply curve visibility.
        /// </summary>
        TmTypes tmType;

        DpOaeViewOptions dpOaeViewOptions;
        OaeViewOptions oaeViewOptions;
        DpIoViewOptions dpIoViewOptions;
        TeOaeViewOptions teOaeViewOptions;
        SeOaeViewOptions sOaeViewOptions;

        /// <summary>
        /// Must be set before InitializeControl, because GetMeasurementData and GetData enumerate
        /// it with foreach and a null value throws.
        /// </summary>
        public IEnumerable<IAction> Data
        {
            get { return data; }
            set
            {
                if (this.data != value)
                {
                    this.data = value;
                }
            }
        }

        /// <summary>
        /// Finds the first action whose data type is this ear's measurement for the current
        /// modality and returns the probe-fit data from that action's group. Only the first such
        /// action is tried: if GetData finds nothing for it, null comes back without looking at
        /// later actions. Example: ear Left with tmType DpIo skips DPGram_L and TEOAE_L actions,
        /// then calls GetData for the first DPIOOAE_L with ProbeFitOAE_L.
        /// </summary>
        private Dictionary<int, MeatalResponse> GetMeasurementData(Ear ear)
        {
            foreach (var action in this.Data)
            {
                var actionId = action.ActionData.ActionId;
                switch (actionId.DataType)
                {
                    case NorsaVel.NoahDataTypeCodes.DataType.DPGram_L:
                        if (ear == Ear.Left && tmType == TmTypes.DpOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_L);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.DPGram_R:
                        if (ear == Ear.Right && tmType == TmTypes.DpOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_R);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.DPIOOAE_L:
                        if (ear == Ear.Left && tmType == TmTypes.DpIo)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_L);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.DPIOOAE_R:
                        if (ear == Ear.Right && tmType == TmTypes.DpIo)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_R);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_L:
                        if (ear == Ear.Left && tmType == TmTypes.TeOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_L);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_R:
                        if (ear == Ear.Right && tmType == TmTypes.TeOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_R);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.SOAE_L:
                        if (ear == Ear.Left && tmType == TmTypes.SOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_L);
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.SOAE_R:
                        if (ear == Ear.Right && tmType == TmTypes.SOae)
                        {
                            return GetData(ear, action, NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_R);
                        }
                        break;
                }
            }

            // No action of the requested ear and modality exists in Data.
            return null;
        }

        /// <summary>
        /// Scans Data a second time for a probe-fit action of the requested type whose ActionGroup
        /// equals that of the modality action. This pairs each measurement with the probe fit
        /// recorded in the same group.
        /// </summary>
        private Dictionary<int, MeatalResponse> GetData(Ear ear, IAction action, NorsaVel.NoahDataTypeCodes.DataType dataType)
        {
            var actionGroup = action.ActionData.ActionGroup;
            foreach (IAction measurementData in this.Data)
            {
                if (measurementData.ActionData.ActionId.DataType == dataType)
                {
                    switch (measurementData.ActionData.ActionId.DataType)
                    {
                        case NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_L:
                            if (measurementData.ActionData.ActionGroup == actionGroup && ear == Ear.Left)
                            {
                                var pl = measurementData.MeasurementData as BriteMex.Plugin.PluginMeasurementData;
                                // PluginMeasurementData carries its payload in Cloneable; other
                                // measurement objects are used directly. The cast below throws
                                // InvalidCastException if the payload is not MeatalResponseData.
                                var cloneable = pl == null ? measurementData.MeasurementData : pl.Cloneable;
                                if (cloneable != null)
                                {
                                    return ((MeatalResponseData)cloneable).AllData;
                                }
                                // The first probe-fit action in the same group ends the search
                                // even when it has no payload.
                                return null;
                            }
                            break;
                        case NorsaVel.NoahDataTypeCodes.DataType.ProbeFitOAE_R:
                            if (measurementData.ActionData.ActionGroup == actionGroup && ear == Ear.Right)
                            {
                                var pl = measurementData.MeasurementData as BriteMex.Plugin.PluginMeasurementData;
                                var cloneable = pl == null ? measurementData.MeasurementData : pl.Cloneable;
                                if (cloneable != null)
                                {
                                    return ((MeatalResponseData)cloneable).AllData;
                                }
                                return null;
                            }
                            break;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Called only from InitializeControl, so Data, attributes and view options must already be
        /// set. Each run creates a fresh graph instance.
        /// </summary>
        private void SetupGraph()
        {
            Ear earType;
            // In binaural mode with the RightLeft dual view, each side of the page shows the
            // opposite ear's data. For example, GraphLocation Left shows Right.
            if (graphLocation == Ear.Left && binaural)
            {
                if (OaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                {
                    earType = Ear.Right;
                }
                else
                {
                    earType = Ear.Left;
                }
            }
            else if (graphLocation == Ear.Right && binaural)
            {
                if (OaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                {
                    earType = Ear.Left;
                }
                else
                {
                    earType = Ear.Right;
                }
            }
            else
            {
                // A non-binaural page shows the ear named by GraphLocation unchanged.
                earType = graphLocation;
            }

            meatalReponseData = GetMeasurementData(earType);
            // Colour map keyed 0 to 5 from the general OAE options. The same map goes to
            // Initialize and to every DrawCurve call.
            Dictionary<int, SerializableColor> colors = new Dictionary<int, SerializableColor>();
            for (int i = 0; i < numberOfCurves; i++)
            {
                colors.Add(i, OaeViewOptions.CurveColors[i]);
            }
            graph = new T();
            (graph as BriteMex.Plugin.Oae.UI.UiCommon.MeatalResponseBaseGraph).Initialize(earType, colors);
            graph.PrepareForPrinting();

            #region update graph with IO points

            if (meatalReponseData != null)
            {
                foreach (var kv in meatalReponseData)
                {
                    if (kv.Value != null)
                    {
                        // DP-gram and DP-IO data are passed to UpdateGraph as is. TE and SOAE data
                        // are drawn from the time spectrum rescaled by stimulus level. Any other
                        // tmType adds no curves.
                        if (tmType == TmTypes.DpIo || tmType == TmTypes.DpOae)
                        {
                            graph.UpdateGraph(kv.Key, kv.Value);
                        }
                        if (tmType == TmTypes.SOae || tmType == TmTypes.TeOae)
                        {
                            graph.DrawCurve(kv.Key, kv.Value, false, colors, CalculateTimeSpectrum(kv.Value.TimeSpectrum, kv.Value.Stimuluslevel));
                        }
                    }
                }
            }

            #endregion

            // Only the visibility array matching both the drawn ear and the modality is applied.
            // Since earType and tmType each hold one value, at most one of these eight branches
            // runs.
            if (earType == Ear.Left && tmType == TmTypes.DpOae)
            {
                graph.SetCurveVisibility(DpOaeViewOptions.CurveVisibilityLeft);
            }
            if (earType == Ear.Right && tmType == TmTypes.DpOae)
            {
                graph.SetCurveVisibility(DpOaeViewOptions.CurveVisibilityRight);
            }


            if (earType == Ear.Left && tmType == TmTypes.DpIo)
            {
                graph.SetCurveVisibility(DpIoViewOptions.CurveVisibilityLeft);
            }
            if (earType == Ear.Right && tmType == TmTypes.DpIo)
            {
                graph.SetCurveVisibility(DpIoViewOptions.CurveVisibilityRight);
            }


            if (earType == Ear.Left && tmType == TmTypes.TeOae)
            {
                graph.SetCurveVisibility(TeOaeViewOptions.CurveVisibilityLeft);
            }
            if (earType == Ear.Right && tmType == TmTypes.TeOae)
            {
                graph.SetCurveVisibility(TeOaeViewOptions.CurveVisibilityRight);
            }


            if (earType == Ear.Left && tmType == TmTypes.SOae)
            {
                graph.SetCurveVisibility(SOaeViewOptions.CurveVisibilityLeft);
            }
            if (earType == Ear.Right && tmType == TmTypes.SOae)
            {
                graph.SetCurveVisibility(SOaeViewOptions.CurveVisibilityRight);
            }


            // The graph is laid out explicitly at the stored page size before RefreshForPrinting
            // runs.
            graph.Measure(graphSize);
            graph.Arrange(new System.Windows.Rect(graphSize));
            graph.RefreshForPrinting();
        }

        /// <summary>
        /// Returns a new array with every sample multiplied by 10^((85 - level) / 20); the input
        /// array is left unchanged. Example: level 65 gives factor 10^(20/20) = 10, so 0.3 becomes
        /// 3. Level 85 gives factor 1, and level 105 gives 0.1. A null timeSpectrum throws.
        /// </summary>
        private double[] CalculateTimeSpectrum(double[] timeSpectrum, double level)
        {
            double[] retSpectrum = new double[timeSpectrum.Length];
            for (int i = 0; i < timeSpectrum.Length; i++)
            {
                retSpectrum[i] = Math.Pow(10, (85 - level) / 20) * timeSpectrum[i];
            }
            return retSpectrum;
        }


        /// <summary>
        /// Walks rows of (key, value) pairs and ignores unknown keys. Binaural uses bool.TryParse,
        /// so an unparsable value leaves binaural false. GraphLocation and TmType are converted
        /// from the row's own value by GetEnum.
        /// </summary>
        private void SetValue(string[,] attributes)
        {
            string attValue = String.Empty;
            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                attValue = attributes[i, 1];

                switch (attributes[i, 0])
                {
                    
                    case "Binaural":
                        bool.TryParse(KeyValueProviderUtility.GetAttribute("Binaural", attributes), out binaural);
                        break;

                    case "GraphLocation":
                        KeyValueProviderUtility.GetAttribute("GraphLocation", attributes);
                        graphLocation = KeyValueProviderUtility.GetEnum<Ear>(attValue);
                        break;

                    case "TmType":
                        KeyValueProviderUtility.GetAttribute("TmType", attributes);
                        tmType = KeyValueProviderUtility.GetEnum<TmTypes>(attValue);
                        break;
                }
            }
            
        }

        #endregion

        #region IGraphWpf Members

        /// <summary>
        /// Stores the page size and builds the graph immediately. Calling it again replaces the
        /// previous graph with a new one.
        /// </summary>
        public void InitializeControl(double width, double height)
        {
            this.graphSize = new Size(width, height);
            SetupGraph();
        }

        public string OptionsType
        {
            get
            {
                return "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpOae";
            }
        }

        /// <summary>
        /// Null until InitializeControl has run.
        /// </summary>
        System.Windows.Controls.Control IGraphWpf.PrintView
        {
            get { return graph; }
        }

        #endregion

        public void SetAttributes(string[,] attributes)
        {
            SetValue(attributes);
        }

        /// <summary>
        /// Lazy init
        /// </summary>
        private DpOaeViewOptions DpOaeViewOptions
        {
            get
            {
                if (dpOaeViewOptions == null) dpOaeViewOptions = new DpOaeViewOptions();
                return dpOaeViewOptions;
            }
        }
        /// <summary>
        /// Carries the DP-OAE options. A null value is ignored, keeping the earlier or lazily
        /// created options. An ICloneable value is stored as the result of its Clone(). A value of
        /// another type throws InvalidCastException.
        /// </summary>
        object IViewOptions.ViewOptions
        {
            get
            {
                return this.DpOaeViewOptions;
            }
            set
            {
                if (value == null) return;
                if (value is ICloneable)
                {
                    dpOaeViewOptions = (DpOaeViewOptions)((ICloneable)value).Clone();
                }
                else
                {
                    dpOaeViewOptions = (DpOaeViewOptions)value;
                }
            }
        }

        /// <summary>
        /// Lazy init
        /// </summary>
        private OaeViewOptions OaeViewOptions
        {
            get
            {
                if (oaeViewOptions == null) oaeViewOptions = new OaeViewOptions();
                return oaeViewOptions;
            }
        }

        /// <summary>
        /// Lazy init
        /// </summary>
        private DpIoViewOptions DpIoViewOptions
        {
            get
            {
                if (dpIoViewOptions == null) dpIoViewOptions = new DpIoViewOptions();
                return dpIoViewOptions;
            }
        }

        /// <summary>
        /// Lazy init
        /// </summary>
        private TeOaeViewOptions TeOaeViewOptions
        {
            get
            {
                if (teOaeViewOptions == null) teOaeViewOptions = new TeOaeViewOptions();
                return teOaeViewOptions;
            }
        }

        /// <summary>
        /// Lazy init
        /// </summary>
        private SeOaeViewOptions SOaeViewOptions
        {
            get
            {
                if (sOaeViewOptions == null) sOaeViewOptions = new SeOaeViewOptions();
                return sOaeViewOptions;
            }
        }

        string[] IViewOptionEx.OptionTypes
        {
            get
            {
                return this.optionTypes;
            }
        }

        /// <summary>
        /// The getter returns the raw fields, so an entry that was never set is null even though
        /// the lazy properties would create it. The setter needs at least four entries, replaces
        /// each null entry with default options, and casts the others to the type for their
        /// position.
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            get
            {
                return new object[] { this.oaeViewOptions, this.dpIoViewOptions, this.teOaeViewOptions, this.sOaeViewOptions  };
            }
            set
            {
                if (value[0] == null) oaeViewOptions = new OaeViewOptions();
                else oaeViewOptions = (OaeViewOptions)value[0];

                if (value[1] == null) dpIoViewOptions = new DpIoViewOptions();
                else dpIoViewOptions = (DpIoViewOptions)value[1];

                if (value[2] == null) teOaeViewOptions = new TeOaeViewOptions();
                else teOaeViewOptions = (TeOaeViewOptions)value[2];

                if (value[3] == null)
                    sOaeViewOptions = new SeOaeViewOptions();
                else
                    sOaeViewOptions = (SeOaeViewOptions)value[3];

            }
        }
    }
}
