/*
 * Explicit NUnit tests that drive a real device, so they run only when picked by hand. Setup
 * creates a fresh SparcRemDevice before each test and Teardown disposes it afterwards. Each test
 * connects, sends command objects through Execute, reads any results from the same objects, and
 * writes what it sees through OdsTrace. The tests that watch events attach handlers and then sleep
 * so callbacks can arrive before Teardown disposes the device.
 */
using System;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using NUnit.Framework;
using System.Reflection;

namespace BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice
{
    [TestFixture, Explicit]
    public class SparcRemDeviceTest
    {
        private SparcRemDevice device;

        [SetUp]
        public void Setup()
        {
            device = new SparcRemDevice(false);
        }

        [TearDown]
        public void Teardown()
        {
            device.Dispose();
        }

        [Test]
        public void LevelAndVuTest()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            device.Connect();
            device.Execute(new SetActiveModuleCommand { Module = SetActiveModuleCommand.SparcModules.Intercom });

            // One command object is reused, so the level is sent as 0 and then again as 150.
            var levelCmd = new SetLevelCommand { level_control_id = LevelControl.Intercom, Level = 0 };
            device.Execute(levelCmd);

            levelCmd.Level = 150;
            device.Execute(levelCmd);

            // The handler is attached before the subscription is requested, so no early VU event
            // is missed.
            device.VuMeterChanged += device_VuMeterChanged;
            device.Execute(new SetVuMeterSubscriptonCommand { Event_freq = 10 });

            // Keeps the test alive for one second to log VU callbacks; without it Teardown would
            // dispose the device at once.
            Thread.Sleep(1000);
        }

        void device_VuMeterChanged(object sender, VuDataEventArgs e)
        {
            OdsTrace.Instance.WriteInfo("VU data: Ch1 out: " + e.VuCh1 + "dB. Ch2 out: " + e.VuCh2 + "dB. Mic: " + e.VuMic + "dB");
        }


        [Test]
        public void RemActivateTest()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            device.Connect();
            OdsTrace.Instance.WriteInfo("Name: " + device.DeviceInfo.Name + " SN:" + device.DeviceInfo.SerialNumber);

            var cmd = new GetModuleEnableStatusCommand();
            var cmd2 = new SetActiveModuleCommand { 
                Module = SetActiveModuleCommand.SparcModules.REM
            };

            device.Execute(cmd);
            // RemEnable is read only after Execute has run the status command; if it is false, the
            // module switch is skipped.
            if (!cmd.RemEnable)
            {
                OdsTrace.Instance.WriteInfo("REM module is not enabled in device");
            }
            else
            {
                OdsTrace.Instance.WriteInfo("Switch to REM module (should be done when REM plug-in gets active)");
                device.Execute(cmd2);

            }

            device.Disconnect();
        }

        [Test]
        public void SoundMutedEventTest()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            // Subscribing before Connect catches any mute change reported from connection onward.
            device.SoundMutedStatusChanged += device_SoundMutedStatusChanged;
            device.Connect();

            // Gives a five second window in which muting can be toggled on the device and logged.
            Thread.Sleep(5000);
        }

        void device_SoundMutedStatusChanged(object sender, EventArgs<bool> e)
        {
            OdsTrace.Instance.WriteInfo("SoundMuted changed to : " + (e.Value ? "Muted" : "Not Muted"));
        }

        [Test]
        public void RemRoutingTest()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            device.Connect();

            var cmd = new GetModuleEnableStatusCommand();

            device.Execute(cmd);
            if (!cmd.RemEnable)
            {
                OdsTrace.Instance.WriteInfo("REM module is not enabled in device");
            }
            else
            {
                OdsTrace.Instance.WriteInfo("Switch to REM module (should be done when REM plug-in gets active)");
                var cmd2 = new SetActiveModuleCommand { 
                    Module = SetActiveModuleCommand.SparcModules.REM
                };
                device.Execute(cmd2);

                // The same route command is executed twice, first with Stereo true and then with
                // Stereo false.
                var routeCmd = new RouteREMpathCommand { Stereo = true };
                device.Execute(routeCmd);
                routeCmd.Stereo = false;
                device.Execute(routeCmd);
                
            }

            device.Disconnect();
        }
    }
}
