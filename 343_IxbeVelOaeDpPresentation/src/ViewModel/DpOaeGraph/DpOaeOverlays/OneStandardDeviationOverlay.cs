/*
 * Draws the one-standard-deviation line: each point's F2 noise plus one noise standard deviation,
 * placed at the point's Frequency. It uses 0.3 opacity and takes its initial enabled state from
 * the OneStandardDeviation switch.
 */
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph.DpOaeOverlays
{
    public class OneStandardDeviationOverlay : IDpOaeOverlay
    {
        public OneStandardDeviationOverlay(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
            : base(configurationRepository)
        {
            this.OverlayType = DpOaeOverlay.OneStandardDeviation;
            this.BackgroundColorOpacity = 0.3;

            if (this.ConfigurationModel != null && this.ConfigurationModel.DpGramConfiguration.OverlayConfiguration != null)
                this.IsEnbled = this.ConfigurationModel.DpGramConfiguration.OverlayConfiguration.OneStandardDeviation;
        }

        public override IEnumerable<ISymbol> GetPoints(DpTest test)
        {
            // A null test or one with no points gives null. The lazy Select reads the plot
            // settings only when it is enumerated.
            if (test != null && test.DpPoints.Any())
            {
                return test.DpPoints.Select(x => new DpSymbol(Frequency(x), Level(x)));
            }

            return null;
        }

        private double Level(DpPoint dpPoint)
        {
            var stdDev = dpPoint[DpType.F2].NoiseStdDeviation;
            var noise = dpPoint[DpType.F2].Noise;

            // Example: noise −10 with standard deviation 3 gives −7; both values come from the F2
            // entry whatever DpType is displayed.
            return stdDev + noise;
        }
    }
}
