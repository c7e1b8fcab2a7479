/*
 * Copies the TE button configuration at one button index onto each button index in a list. It
 * writes into the button collection held by the shared TeMeasurementOptions object, then records a
 * usage-tracking feature and reports success.
 */
using System;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    class CopyTESettingsToCommand : BriteMex.Plugin.Oae.UI.ICommand
    {
        private readonly TeMeasurementOptions teMeasurementOptions;
        /// <summary>
        /// Item1 is the source button index and Item2 holds the target indices. Each target
        /// receives the configuration read once from the source before the loop. An empty Item2
        /// changes nothing, and a target equal to the source rewrites that button with its own
        /// settings.
        /// </summary>
        private readonly Tuple<int, int[]> copySettings;

        #region Constructor

        internal CopyTESettingsToCommand(TeMeasurementOptions teMeasurementOptions, Tuple<int, int[]> copySettings)
        {
            this.copySettings = copySettings;
            this.teMeasurementOptions = teMeasurementOptions;
        }
        #endregion
        #region Public methods

        public BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse Execute()
        {
            // Change the settings in the intermediate copies of settings

            TeButtonConfig teButtonConfig = GetTeButtonConfig(copySettings.Item1);
            
            for (int i = 0; i < copySettings.Item2.Count(); i++)
            {
                new TeMeasurementSetup();
                teMeasurementOptions.TeButtonCollection.SetButtonConfig(teButtonConfig, copySettings.Item2[i]);
            }

            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeCopySettings.{0}", OaeDataType.TEOAE));
            return new BriteMex.Plugin.Oae.UI.UiCommon.CommandResponse(true);
        }
        #endregion


        #region Private methods
        private TeButtonConfig GetTeButtonConfig(int buttonIdx)
        {
            var teMeasurementSetup = new TeMeasurementSetup();

            return teMeasurementOptions.TeButtonCollection.GetButtonConfig(buttonIdx);
        }
        #endregion

    }

}
