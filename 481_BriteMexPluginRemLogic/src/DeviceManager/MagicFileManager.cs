using System.IO;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// Marker ("magic") files in the program folder that switch on extra diagnostics, as
    /// AllwaysPlayRecdStimulusInFreeStyle.txt does for the RECD stimulus: LogRmsCalculation.txt
    /// makes the device manager log the RMS checks of the RECD probe stimulus.
    /// </summary>
    internal sealed class MagicFileManager
    {
        private const string LogRmsCalculationFile = "LogRmsCalculation.txt";

        public bool ShouldWeLogRmsCalculation()
        {
            try
            {
                return File.Exists(Path.Combine(InstalledInfo.BaseDirectory, LogRmsCalculationFile));
            }
            catch
            {
                return false;
            }
        }
    }
}
