using System;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class ControlPanelTests
    {
        // The speech-mapping control panel as the speech-mapping view builds it (the class is internal).
        private static ControlPanel SpeechMappingPanel(ConnectionState state, bool isLicensed)
        {
            Type type = typeof(ControlPanel).Assembly.GetType("BriteMex.Plugin.Shared.Vsm.UI.Components.SpeechMappingControlPanel", true);
            return (ControlPanel)Activator.CreateInstance(type, new object[] { state, isLicensed, null });
        }

        private static string[] Sections(ControlPanel panel)
        {
            return panel.Controls.Cast<Control>().Select(c => c.Text).ToArray();
        }

        // Not connected: only the connection section; once connected: signal, measurement and volume.
        [Test, RequiresSTA]
        public void ConnectingSwitchesFromTheConnectSectionToTheMeasuringSections()
        {
            using (ControlPanel panel = SpeechMappingPanel(ConnectionState.NotConnected, true))
            {
                CollectionAssert.AreEqual(new[] { "Connection" }, Sections(panel));
                panel.Connected = ConnectionState.Connected;
                CollectionAssert.AreEqual(new[] { "Signal", "Measurement", "Volume" }, Sections(panel));
            }
        }

        // Without a licence the panel shows the licence section whatever the connection state.
        [Test, RequiresSTA]
        public void WithoutLicenceOnlyTheLicenceSectionIsShown()
        {
            using (ControlPanel panel = SpeechMappingPanel(ConnectionState.NotConnected, false))
            {
                panel.Connected = ConnectionState.Connected;
                CollectionAssert.AreEqual(new[] { "License" }, Sections(panel));
            }
        }
    }
}
