using System;
using System.Diagnostics;
using System.Windows.Forms;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Connect pressed on a screen with the Windows Forms control panel (432's empty panel, as the ANL
    /// screen has): the connect command listens to the panel's cancel while it connects (it threw:
    /// the panel had no CancelConnectClicked), and the audiometer is connected.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ConnectCommandPanelTests
    {
        [Test]
        public void ConnectFromTheWinFormsPanelConnectsTheAudiometer()
        {
            using (var k = new AudJobKernel())
            using (var screen = new Form())
            using (var panel = new ControlPanelEmpty(k.Service.Audiogram, k.Service.Configuration, ConnectionState.Disconnected))
            {
                k.Service.Audiometer.Disconnect();
                var type = typeof(ProcessBase).Assembly.GetType("BriteMex.Plugin.Aud.UI.ConnectCommand");
                var connect = (ICommand)Activator.CreateInstance(type, k.Service, null, panel, screen);

                connect.Execute();
                var watch = Stopwatch.StartNew();
                while (!k.Service.Audiometer.Connected && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();

                Assert.IsTrue(k.Service.Audiometer.Connected);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
    }
}
