using System;
using System.Threading;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class DeviceConnectTests
    {
        // The VSM service finds the SpeechLink by a device scan (523's DeviceManager on 510's
        // DeviceManagerBase, the device stand-in behind it), the device found becomes the selected
        // device of the persisted configuration, and connecting moves the runtime state to
        // Connected once the device has answered (probe calibrations read and accepted).
        // The service's events reach the views on the main thread (the kernel's window hands out
        // the sync object); the test thread is that main thread and pumps its messages while it waits.
        private static bool WaitPumping(WaitHandle handle)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!handle.WaitOne(20))
            {
                Application.DoEvents();
                if (DateTime.Now > end)
                    return false;
            }
            return true;
        }

        [Test]
        public void ScannedDeviceIsSelectedAndConnected()
        {
            var mainWindow = new Control();
            mainWindow.CreateControl();
            var service = new VsmServiceInterface();
            service.SyncObject = mainWindow;
            // The plug-in (526's LogicSingleton) hands the service's notifications to the kernel.
            service.SendNotification += delegate { };
            // The speech mapping view sets up its player before it connects.
            Assert.IsNotNull(service.PlayerControl);
            var found = new ManualResetEvent(false);
            DeviceInfo device = null;
            service.DeviceFoundSync += delegate(object sender, DeviceInfoEventArgs e) { device = e.DeviceInfo; found.Set(); };
            service.StartDeviceScanning(false);
            Assert.IsTrue(WaitPumping(found), "no device found");

            service.SelectedDevice = device;
            Assert.AreSame(device, service.Configuration.PersistedConfiguration.SelectedDevice);

            var connected = new ManualResetEvent(false);
            service.RuntimeState.ConnectionStateChanged += delegate(object sender, ConnectionStateEventArgs e)
            {
                if (e.ConnectionState == ConnectionState.Connected)
                    connected.Set();
            };
            service.Connect(ConnectAction.Connect, null);
            Assert.IsTrue(WaitPumping(connected), "not connected");
            Assert.IsTrue(service.IsConnected);
            Assert.AreEqual(device, service.DeviceInfo);

            service.Connect(ConnectAction.Disconnect, null);
            Assert.IsFalse(service.IsConnected);
        }
    }
}
