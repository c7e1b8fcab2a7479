/*
 * Lowers the channel-1 intensity while a Bekesy test runs: it reads the audiometer's current
 * settings and sends back fresh settings with only Intensity1 set.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class BekesyDrop20dBCommand : ServiceCommandEx
    {
        public BekesyDrop20dBCommand(AudService service) : base(service)
        {
        }

        public override void Execute()
        {
            if (service.BekesyTestHandler.IsTestRunning && service.Audiometer != null)
            {
                IMeasurementSettings measSettings;
                service.Audiometer.GetMeasurementSettings(out measSettings);
                var verifySettings = new MeasurementSettings(false);
                // The new level is the current one minus 200, so 600 becomes 400; with no running
                // test or no audiometer nothing is sent.
                verifySettings.TonePoint.Intensity1 = (short) (measSettings.TonePoint.Intensity1 - 200);

                service.Audiometer.SetMeasurementSettings(verifySettings);
            }
        }
    }
}
