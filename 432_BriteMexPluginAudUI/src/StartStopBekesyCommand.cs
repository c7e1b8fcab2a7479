/*
 * Starts or aborts a Bekesy test depending on whether one is running. Starting copies frequency
 * control, ear switching, audiogram source and reversal count from the Bekesy measurement settings
 * into the test handler, then starts it with the boolean held in Tag.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    class StartStopBekesyCommand : ServiceCommandEx
    {
        public StartStopBekesyCommand(AudService service) : base(service)
        {
        }


        public override void Execute()
        {
            if(service.BekesyTestHandler.IsTestRunning)
            {
                service.BekesyTestHandler.AbortTest();
            }
            else
            {
                StartTest();
                return;
            }
        }

        private void StartTest()
        {
            
            // Fixed control uses the selected frequency list with TransferToNextFreq. Every other
            // mode passes only the range minimum and maximum, with Tracking for Semi and Sweeping
            // otherwise. ShowFixedTest follows the same split.
            if (service.Configuration.BekesyMeasurementSettings.FreqControl == BekesyFreqControl.Fixed)
            {
                service.BekesyTestHandler.Frequencies = service.Configuration.BekesyMeasurementSettings.FreqSelections.GetFrequencies();
                service.BekesyTestHandler.FrequencyUpdateMethod = BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.TransferToNextFreq;
                service.Configuration.BekesyViewOptions.ShowFixedTest = true;
            }
            else
            {
                service.BekesyTestHandler.Frequencies = new[] {
                    service.Configuration.BekesyMeasurementSettings.FrequencyRangeSelection.MinValue,
                    service.Configuration.BekesyMeasurementSettings.FrequencyRangeSelection.MaxValue
                };
                service.BekesyTestHandler.FrequencyUpdateMethod = service.Configuration.BekesyMeasurementSettings.FreqControl == BekesyFreqControl.Semi ? BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.Tracking : BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.Sweeping;
                service.Configuration.BekesyViewOptions.ShowFixedTest = false;
            }
            // All handler properties are assigned before StartTest so the new run uses them.
            service.BekesyTestHandler.IncludeBothEars = service.Configuration.BekesyMeasurementSettings.SwitchEarsAutomatically;
            service.BekesyTestHandler.AudiogramSource = service.Configuration.BekesyMeasurementSettings.AvgHlAudiogram;
            service.BekesyTestHandler.ReversalsPerFixedFrequency = service.Configuration.BekesyMeasurementSettings.Reversals;

            // A null Tag defaults to false; any other value that is not a bool makes the cast
            // below throw.
            if (Tag == null)
                Tag = false;

            service.BekesyTestHandler.StartTest((bool)Tag);
        }
    }
}
