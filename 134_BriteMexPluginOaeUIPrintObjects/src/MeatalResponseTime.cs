/*
 * Defines two print graphs. MeatalResponseTimeGraph adds nothing of its own and fixes the generic
 * base's graph type to the UiCommon time graph. SOaeGraph draws an SOAE spectral response for one
 * ear without the base's probe-fit lookup. Once Data, attributes and view options are set, its
 * InitializeControl picks the ear and takes the curves from the first SOAE action of that ear. It
 * then builds a SeSpectralResponseGraph, adds curves and peaks, applies SE visibility and overlay
 * settings, and lays the graph out at the given size.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.UI.DpIo;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using DpOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.DpOaeViewOptions;
using DpIoViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.DpIoViewOptions;
using OaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.OaeViewOptions;
using SeOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.SeViewOptions;
using TeOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.TeViewOptions;
using System.Windows.Controls;
using System.Windows;
using BriteMex.Plugin.Oae.UI.Te;
using BriteMex.Plugin.Oae.UI.Se;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    /// <summary>
    /// All behaviour comes from the generic base with the UiCommon time graph as T, including the
    /// TmType attribute and probe-fit lookup.
    /// </summary>
    public class MeatalResponseTimeGraph : MeatalResponseBaseGraph<BriteMex.Plugin.Oae.UI.UiCommon.MeatalResponseTimeGraph>
    {
    }

    /// <summary>
    /// Handles only SOAE data: it reads no TmType attribute and takes curves directly from the SOAE
    /// action rather than from a paired probe-fit action.
    /// </summary>
    public class SOaeGraph : Control, IGraphWpf, IViewOptionEx
    {
        #region class attributes
        int numberOfCurves = 6;
        /// <summary>
        /// Single entry, matching the one-element array of IViewOptionEx.ViewOptions.
        /// </summary>
        private string[] optionTypes = {
                "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter"
            };
        #endregion
        #region IGraphBase Members

        private IEnumerable<IAction> data;
        Dictionary<int, TeSeOaeData> sOaeData;

        Ear graphLocation;
        bool binaural;
        SeSpectralResponseGraph graph;
        Size graphSize;

        SeOaeViewOptions sOaeViewOptions;
        OaeViewOptions oaeViewOptions;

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
        /// Returns the curves of the first SOAE action for the ear, cast to CurveContainer of
        /// TeSeOaeData. It returns null when that action has no payload or no such action exists.
        /// Data must be set first.
        /// </summary>
        private Dictionary<int, TeSeOaeData> GetMeasurementData(Ear ear)
        {
            foreach (var action in this.Data)
            {
                var actionId = action.ActionData.ActionId;

                switch (actionId.DataType)
                {
                    
                    case NorsaVel.NoahDataTypeCodes.DataType.SOAE_L:
                        if (ear == Ear.Left)
                        {
                            var pl = action.MeasurementData as BriteMex.Plugin.PluginMeasurementData;
                            var cloneable = pl == null ? action.MeasurementData : pl.Cloneable;
                            if (cloneable != null)
                            {
                                return ((CurveContainer<TeSeOaeData>)cloneable).AllData;
                            }
                            return null;
                        }
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.SOAE_R:
                        if (ear == Ear.Right)
                        {
                            var pl = action.MeasurementData as BriteMex.Plugin.PluginMeasurementData;
                            var cloneable = pl == null ? action.MeasurementData : pl.Cloneable;
                            if (cloneable != null)
                            {
                                return ((CurveContainer<TeSeOaeData>)cloneable).AllData;
                            }
                            return null;
                        }
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same ear mapping as the generic base: a binaural page in the RightLeft dual
        /// view shows the opposite ear on each side. It reads the oaeViewOptions field rather than
        /// the lazy property, so IViewOptionEx.ViewOptions must be set beforehand.
        /// </summary>
        private void SetupGraph()
        {
            Ear earType;
            if (graphLocation == Ear.Left && binaural)
            {
                if (oaeViewOptions.DualGraphView == DualGraphView.RightLeft)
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
                if (oaeViewOptions.DualGraphView == DualGraphView.RightLeft)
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
                earType = graphLocation;
            }
            sOaeData = GetMeasurementData(earType);

            Dictionary<int, SerializableColor> colors = new Dictionary<int, SerializableColor>();
            for (int i = 0; i < numberOfCurves; i++)
            {
                colors.Add(i, oaeViewOptions.CurveColors[i]);
            }
            
            graph = new SeSpectralResponseGraph();
            graph.Initialize(earType, colors);
            graph.PrepareForPrinting();
            graph.SymbolSize = 7;

            if (sOaeData != null)
            {
                graph.UpdateGraph(sOaeData);
            }

            // Any ear other than Left uses the right-ear visibility array.
            bool[] curveVisibility;
            if (earType == Ear.Left)
            {
                curveVisibility = this.SOaeViewOptions.CurveVisibilityLeft;
            }
            else
            {
                curveVisibility = this.SOaeViewOptions.CurveVisibilityRight;
            }

            // The selection criteria are assigned before any AddPeaksOnGraph call.
            graph.SoaeSelectCriteria = this.SOaeViewOptions.SoaeSelectCriteria;
            if (sOaeData != null)
            {
                // Reads sOaeData by index 0 to Count-1, so the dictionary keys must be exactly
                // those indices or the indexer throws KeyNotFoundException.
                for (int i = 0; i < sOaeData.Count; i++)
                {
                    graph.AddPeaksOnGraph( i, sOaeData[i]);
                }
            }
            graph.SetCurveVisibility(curveVisibility);
            graph.CurveFillOverlayVisible = this.SOaeViewOptions.SeOverlaySelection.ShadedSpectralResponseCurves;

            // The x range is fixed to 0 to 5200 whatever the data holds.
            graph.XMin = 0;
            graph.XMax = 5200;

            graph.Measure(graphSize);
            graph.Arrange(new System.Windows.Rect(graphSize));
            graph.RefreshForPrinting();

        }

        /// <summary>
        /// Reads only Binaural and GraphLocation; other keys, TmType among them, are ignored. An
        /// unparsable Binaural value leaves binaural false.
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
                }
            }
            
        }

        #endregion

        #region IGraphWpf Members

        /// <summary>
        /// Stores the page size and rebuilds the graph. Each call creates a new
        /// SeSpectralResponseGraph.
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
                return "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterSe";
            }
        }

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
        private SeOaeViewOptions SOaeViewOptions
        {
            get
            {
                if (sOaeViewOptions == null) sOaeViewOptions = new SeOaeViewOptions();
                return sOaeViewOptions;
            }
        }
        /// <summary>
        /// Carries the SE options. A null value is ignored, an ICloneable value is stored as its
        /// Clone() result, and any other type must cast to SeViewOptions.
        /// </summary>
        object IViewOptions.ViewOptions
        {
            get
            {
                return this.SOaeViewOptions;
            }
            set
            {
                if (value == null) return;
                if (value is ICloneable)
                {
                    sOaeViewOptions = (SeOaeViewOptions)((ICloneable)value).Clone();
                }
                else
                {
                    sOaeViewOptions = (SeOaeViewOptions)value;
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
        string[] IViewOptionEx.OptionTypes
        {
            get
            {
                return this.optionTypes;
            }
        }

        /// <summary>
        /// Holds only the general OAE options at position 0. The getter can return a null entry
        /// before the setter has run. The setter replaces a null entry with defaults and ignores
        /// any further entries.
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            get
            {
                return new object[] { this.oaeViewOptions };
            }
            set
            {
                if (value[0] == null) oaeViewOptions = new OaeViewOptions();
                else oaeViewOptions = (OaeViewOptions)value[0];

            }
        }
    }
}
