/*
 * Copies one DP-gram button configuration onto a set of other buttons. The constructor stores the
 * measurement options and a pair of source button index and target indices. Execute reads the
 * source configuration once, then sets it on each target index in turn. After copying, it records
 * a usage event and reports success.
 */
using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    internal class CopyDpOaeSettingsToCommand : ICommand
    {
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;
        private Tuple<int, int[]> copySettings;

        internal CopyDpOaeSettingsToCommand(DpOaeMeasurementOptions dpOaeMeasurementOptions, Tuple<int, int[]> copySettings)
        {
            this.copySettings = copySettings;
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
        }
        #region ICommand Members

        public CommandResponse Execute()
        {
            // The source configuration is fetched once, before the loop, and that same returned
            // value is handed to SetButtonConfig for every target.
            var buttonConfig = this.GetDpOaeButtonConfig(this.copySettings.Item1);
            for (var i = 0; i < this.copySettings.Item2.Length; i++)
            {
                var dpGramMeasurementSetup = new DpGramMeasurementSetup();
                dpOaeMeasurementOptions.DpOaeButtonCollection.SetButtonConfig(buttonConfig, this.copySettings.Item2[i]);
            }
            // With an empty target array no button changes, yet the feature is still tracked and
            // success is returned.
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeCopySettings.{0}", OaeDataType.DPGram));
            return new CommandResponse(true);
        }

        #endregion
        private DpOaeButtonConfig GetDpOaeButtonConfig(int buttonIdx)
        {
            var dpGramMeasurementSetup = new DpGramMeasurementSetup();
            return dpOaeMeasurementOptions.DpOaeButtonCollection.GetButtonConfig(buttonIdx);
        }
    }
}
