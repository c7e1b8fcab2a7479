/*
 * Turns the L and R keys into ear-selection commands on the messenger. It reports whether the key
 * was consumed, so the caller can pass unhandled keys on.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    internal sealed class ShortcutHandler
    {
        private readonly IMessenger _messenger;

        internal ShortcutHandler(IMessenger messenger)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// The switch matches the exact key value. A modified key such as Shift+L (Keys.L |
        /// Keys.Shift) is not equal to Keys.L, so it returns false.
        /// </summary>
        internal bool PossiblyHandle(Keys key)
        {
            switch (key)
            {
                case Keys.L:
                    // Sends the immittance Ear value directly, with a new transaction id for each
                    // key press.
                    var valuesLeft = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, Ear.Left } };
                    var commandLeft = new SetGeneralMeasurementSettingsCommand(new TransactionId(), valuesLeft);
                    _messenger.Send(commandLeft);
                    return true;

                case Keys.R:
                    var valuesRight = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, Ear.Right } };
                    var commandRight = new SetGeneralMeasurementSettingsCommand(new TransactionId(), valuesRight);
                    _messenger.Send(commandRight);
                    return true;

                // Any other key is left for the caller to handle.
                default:
                    return false;
            }
        }
    }
}
