/*
 * An abstract base giving derived classes one static calibration flag, shared by all instances,
 * and a fixed probe-calibration warning identifier.
 */
using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;
using System.Windows.Threading;
using System.Windows;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public abstract class ProcessBaseBase
    {
        #region Properties
        protected static bool calibrationHasBeenChecked;
        protected Guid probeCalibrationWarningId = new Guid("9FC12F9A-60F1-4A9F-8E2E-71A67FCA19F9");
        #endregion
    }
}
