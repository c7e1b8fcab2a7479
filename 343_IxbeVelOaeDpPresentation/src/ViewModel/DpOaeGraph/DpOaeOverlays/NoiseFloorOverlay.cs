/*
 * Draws the noise floor: one symbol per DP point, at the point's Frequency and at the noise of its
 * F2 entry. It uses 0.4 background opacity and takes its initial enabled state from the NoiseFloor
 * switch.
 */
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using IxbeVel.Oae.DpModel.Interface;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph.DpOaeOverlays
{
    public class NoiseFloorOverlay : IDpOaeOverlay
    {
        public NoiseFloorOverlay(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
            : base(configurationRepository)
        {
            this.OverlayType = DpOaeOverlay.NoiseFloor;
            this.BackgroundColorOpacity = 0.4;

            if(this.ConfigurationModel != null && this.ConfigurationModel.DpGramConfiguration.OverlayConfiguration != null)
                this.IsEnbled = this.ConfigurationModel.DpGramConfiguration.OverlayConfiguration.NoiseFloor;
        }

        public override IEnumerable<ISymbol> GetPoints(DpTest test)
        {
            // A null test or one with no points gives null, not an empty sequence. The Select is
            // lazy, so Frequency reads the plot settings only when the result is enumerated.
            if (test != null && test.DpPoints.Any())
            {
                return test.DpPoints.Select(x => new DpSymbol(Frequency(x), Level(x)));
            }

            return null;
        }

        private double Level(DpPoint dpPoint)
        {
            // F2 here is the enum member, not the DpType field, so the level ignores the displayed
            // DP type.
            return dpPoint[DpType.F2].Noise;
        }
    }
}
