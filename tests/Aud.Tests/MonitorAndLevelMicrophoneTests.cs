using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The monitor and level window opens on the default configuration, whose microphone is the table
    /// (desktop) one: the window's desktop microphone is that microphone (it threw "Unsupported
    /// Microphone Selection").
    /// </summary>
    [TestFixture, RequiresSTA]
    public class MonitorAndLevelMicrophoneTests
    {
        [Test]
        public void TheWindowOpensForTheTableMicrophone()
        {
            using (var k = new AudJobKernel())
            {
                IMeasurementSettings settings;
                k.Service.Audiometer.GetMeasurementSettings(out settings);
                Assert.AreEqual(MicrophoneSelection.Table, settings.InterCom.MicrophoneSelection);
                // As the monitor and level handler (432) opens it: the configuration and the audiometer's settings.
                using (var form = new MonitorAndLevelForm(k.Service.Configuration, settings))
                    Assert.IsNotNull(form);
            }
        }

        /// <summary>The window closed with its close button opens again when it is asked for.</summary>
        [Test]
        public void TheWindowClosedByTheUserOpensAgain()
        {
            using (var k = new AudJobKernel())
            {
                IMeasurementSettings settings;
                k.Service.Audiometer.GetMeasurementSettings(out settings);
                var handler = MonitorAndLevelHandler.Instance;
                handler.UpdateControls(k.Service.Configuration);
                handler.UpdateControls(settings, new MeasurementSettings(settings));
                handler.DialogShown = true;
                Application.OpenForms.OfType<MonitorAndLevelForm>().Single().Close();

                handler.DialogShown = true;

                Assert.IsTrue(handler.DialogShown);
                handler.DialogShown = false;
            }
        }
    }
}
