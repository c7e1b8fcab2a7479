/*
 * Base for DP-gram overlays that turn a test's points into graph symbols. The constructor reads
 * the plot position, the displayed DP type and the overlay switches from the DP-gram
 * configuration. Each subclass sets OverlayType and its first IsEnbled, and UpdateSettings later
 * replaces the settings and recomputes IsEnbled from OverlayType. Subclasses place points on the x
 * axis through Frequency and choose their own levels.
 */
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using System;
using System.Collections.Generic;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph.DpOaeOverlays
{
    public abstract class IDpOaeOverlay
    {
        protected DpPlotPosition? DpPlotPosition;
        protected IDpGramConfigurationModel ConfigurationModel;
        protected DpType DpType;
        protected OverlayConfiguration OverlayConfiguration;

        public abstract IEnumerable<ISymbol> GetPoints(DpTest test);
        public DpOaeOverlay OverlayType { get; protected set; }
        public bool IsEnbled { get; protected set; }
        public double BackgroundColorOpacity { get; protected set; }


        protected IDpOaeOverlay(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // Without an IDpGramConfigurationModel the constructor stops here, leaving the
            // position null, DpType at its enum default and OverlayConfiguration null.
            this.ConfigurationModel = configurationRepository.GetConfigurationModel(DpGramConfigurationId.UniqueId) as IDpGramConfigurationModel;

            if (this.ConfigurationModel == null)
                return;

            DpPlotPosition = ConfigurationModel.DpGramConfiguration.DpPlotPosition;

            // DisplayDp is matched to DpType by name, ignoring case; a name with no counterpart
            // falls back to F2.
            if (!Enum.TryParse(ConfigurationModel.DpGramConfiguration.DisplayDp.ToString(), true, out DpType))
            {
                DpType = DpType.F2;
            }

            OverlayConfiguration = ConfigurationModel.DpGramConfiguration.OverlayConfiguration;
        }

        public void UpdateSettings(DpPlotPosition? plotPosition, DpType dpType, OverlayConfiguration overlayConfiguration)
        {
            DpPlotPosition = plotPosition;
            DpType = dpType;
            OverlayConfiguration = overlayConfiguration;
            // A null configuration disables the overlay.
            this.IsEnbled = this.IsOverlayEnabled();
        }

        private bool IsOverlayEnabled()
        {
            if (OverlayConfiguration == null)
                return false;

            // Overlay types not listed stay disabled.
            switch (this.OverlayType)
            {
                case DpOaeOverlay.NoiseFloor:
                    return this.OverlayConfiguration.NoiseFloor;
                case DpOaeOverlay.OneStandardDeviation:
                    return this.OverlayConfiguration.OneStandardDeviation;
                case DpOaeOverlay.TwoStandardDeviation:
                    return this.OverlayConfiguration.TwoStandardDeviation;
                default:
                    return false;
            }
        }

        protected double Frequency(DpPoint dpPoint)
        {
            // F2 is used when no position is set, for F2 and for any unlisted position.
            var frequency = dpPoint.F2;
            if (DpPlotPosition != null)
                switch (DpPlotPosition.Value)
                {
                    // The qualified name is needed because the DpPlotPosition field hides the enum
                    // name inside this class.
                    case DpGramConfigurationModel.Interface.DpPlotPosition.F1: frequency = dpPoint.F1;
                        break;
                    // Example: F1 = 1000 and F2 = 1210 give √1,210,000 = 1100.
                    case DpGramConfigurationModel.Interface.DpPlotPosition.GeoMean: frequency = Math.Sqrt(dpPoint.F1 * dpPoint.F2);
                        break;
                    // Reads the stored Freq of the F2 entry when DpType is F2, otherwise of the F1
                    // entry.
                    case DpGramConfigurationModel.Interface.DpPlotPosition.F2F1Diff: frequency = (DpType == DpType.F2 ? dpPoint[DpType.F2].Freq : dpPoint[DpType.F1].Freq);
                        break;
                    default: frequency = dpPoint.F2;
                        break;
                }

            return frequency;
        }



    }
}
