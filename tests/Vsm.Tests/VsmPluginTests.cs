using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Vsm.UI.Process;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class VsmPluginTests
    {
        // The kernel creates the VSM plug-in from its plugins.config entry (type and assembly). A
        // VSM view asking for the control panel (526's LogicSingleton) reaches the kernel as the
        // plug-in's RequestControlPanelChangeNotification; the kernel's control panel state is kept
        // in the VSM runtime state the plug-in reports back.
        [Test]
        public void ControlPanelRequestReachesTheKernel()
        {
            var plugin = (IPlugin)Activator.CreateInstanceFrom(AppDomain.CurrentDomain.BaseDirectory + "/BriteMex.Plugin.Vsm.TestModalities.dll",
                "BriteMex.Plugin.Vsm.VsmPlugin").Unwrap();
            try
            {
                INotification sent = null;
                plugin.SendNotification += delegate(object sender, NotificationEventArgs e) { sent = e.Notification; };
                LogicSingleton.RequestConnectionStateChange(ConnectionStates.On);
                Assert.IsInstanceOf<RequestControlPanelChangeNotification>(sent);

                plugin.ConnectionState = ConnectionStates.Disconnected;
                Assert.AreEqual(ConnectionStates.Disconnected, plugin.ConnectionState);
            }
            finally
            {
                plugin.Dispose();
            }
        }

        // An edit of the hearing instrument simulator's view settings reaches the kernel as an
        // options change, as the other views' edits do, so the kernel saves it.
        [Test]
        public void HisViewEditReachesTheKernelAsAnOptionsChange()
        {
            var configuration = new BriteMex.Plugin.Vsm.Data.Configuration.Configuration();
            int optionsChanged = 0;
            configuration.SendNotification += delegate(object sender, NotificationEventArgs e)
            {
                if (e.Notification is OptionsChangedNotification)
                    optionsChanged++;
            };

            configuration.HisViewSettings.ShowPredictedAidedAudiogram = !configuration.HisViewSettings.ShowPredictedAidedAudiogram;

            Assert.AreEqual(1, optionsChanged);
        }

        // The kernel, told of a speech-mapping options change, reads the new tube calibration prompt.
        [Test]
        public void TubeCalibrationPromptChangeReachesTheKernelWithTheNewValue()
        {
            var configuration = new BriteMex.Plugin.Vsm.Data.Configuration.Configuration();
            bool? read = null;
            configuration.SendNotification += delegate(object sender, NotificationEventArgs e)
            {
                if (e.Notification is OptionsChangedNotification)
                    read = configuration.SpeechMappingMeasurementSettings.TubeCalibrationPrompt;
            };

            configuration.SpeechMappingMeasurementSettings.TubeCalibrationPrompt = false;

            Assert.AreEqual(false, read);
        }
    }
}
