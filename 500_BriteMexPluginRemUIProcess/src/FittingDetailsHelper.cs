/*
 * Opens the fitting-details dialog over the REM measurement settings and blocks until the user
 * leaves it. The six per-rule input parameter sets are gathered into one array and handed to the
 * form, together with the configuration, the current target rule, storage and the target-rule
 * capabilities. While the dialog is open, its DebugSaveState event is forwarded to the service
 * interface.
 */
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.UI.Components;
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Process
{
    public static class FittingDetailsHelper
    {
        public static void ShowFittingDetails(Storage storage, Configuration configuration, Components.RemBase remBase)
        {
            RemMeasurement remMeasurement = configuration.RemMeasurementSettings;

            FittingDetailsBase[] fdbArray = new FittingDetailsBase[]
            {
                remMeasurement.FittingDetails.DslInputParams,
                remMeasurement.FittingDetails.Dsl4InputParams,
                remMeasurement.FittingDetails.NalNl1InputParams,
                remMeasurement.FittingDetails.NalNl2InputParams,
                remMeasurement.FittingDetails.ManualInputParams,
                remMeasurement.FittingDetails.CustomInputParams
            };

            FittingDetailsForm f = new FittingDetailsForm(
                ref fdbArray,
                configuration,
                remMeasurement.FittingDetails,
                remMeasurement.FittingDetails.TargetRule,
                storage,
                LogicSingleton.ServiceInterface.DataHandler.GetTargetRulesCapabilities(),
                LogicSingleton.GetHelpNamespace()
            );

            // The handler is static, so the new delegate built when unsubscribing compares equal
            // to this one and the removal succeeds.
            f.DebugSaveState += new EventHandler(fittingDetailsForm_DebugSaveState);

            f.HelpNamespace = LogicSingleton.GetHelpNamespace();
            f.HelpKeyword = HelpInfo.strHelpKeywordFittingDetails;
            DialogResult dr;

            // A Retry result shows the same form instance again. A modal WinForms form is only
            // hidden when it closes, so it can be shown repeatedly until some other result comes
            // back.
            do
            {
                dr = f.ShowDialog(remBase);
            } while (dr == DialogResult.Retry);

            f.DebugSaveState -= new EventHandler(fittingDetailsForm_DebugSaveState);

            f.Dispose();
            f = null;

            // Zoom is reset after the dialog closes. When there is no owner view, there is nothing
            // to reset.
            if (remBase != null)
            {
                remBase.ResetZoom();
            }
        }

        private static void fittingDetailsForm_DebugSaveState(object sender, EventArgs e)
        {
            LogicSingleton.ServiceInterface.TargetRuleDebugSaveState();
        }
    }
}
