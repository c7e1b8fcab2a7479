using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// Command for copying dpIo measurement settikngs from one button to
    /// multiple other buttons.
    /// </summary>
    internal class CopyDpIoSettingsToCommand : ICommand 
    {
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private Tuple<int, int[]> copySettings;

        /// <summary>
        /// Constructor. Do not call. Is called implicitely by DpIoCommands.ProvideCommand
        /// for command.ID==CommandId.CmdCopyDpIoSettingsTo.
        /// </summary>
        /// <param name="dpIoMeasurementOptions">UiDpOptions object storing the button configuration</param>
        /// <param name="copySettings">Tuple containing button index of button configuration to copy and array of others.</param>
        internal CopyDpIoSettingsToCommand(DpIoMeasurementOptions dpIoMeasurementOptions, Tuple<int, int[]> copySettings)
        {
            this.copySettings = copySettings;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
        }

        /// <summary>
        /// Executes the command. Gets called automatically by the UI command executer.
        /// </summary>
        /// <returns>A command response object. Always true.</returns>
        public CommandResponse Execute()
        {
            // The same configuration object is handed to every target; the copy is taken from the
            // first tuple item.
            DpIoButtonConfig dpIoButtonConfig = GetDpIoButtonConfig(copySettings.Item1);

            // An empty target array copies nothing, but the use of the feature is still tracked.
            for (int i = 0; i < copySettings.Item2.Length; ++i)
            {
                // The target index is passed after the configuration.
                dpIoMeasurementOptions.DpIoButtonCollection.SetButtonConfig(dpIoButtonConfig, copySettings.Item2[i]);
            }
            
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeCopySettings.{0}", OaeDataType.DPIOOAE));

            return new CommandResponse(true);
        }

        /// <summary>
        /// Gets a button configuration object for a given button index.
        /// </summary>
        /// <param name="buttonIdx">Button index</param>
        /// <returns>button configuration object</returns>
        private DpIoButtonConfig GetDpIoButtonConfig(int buttonIdx)
        {
            return dpIoMeasurementOptions.DpIoButtonCollection.GetButtonConfig(buttonIdx);
        }
    }
}
