/*
 * Shares control panel selection among the special test UIs. The device name comes from the device
 * options, unless the derived class's licence feature is off, in which case it is Manual. The name
 * is then normalized to one name per panel family and compared with the cached panel. When the
 * name differs, the cached panel is disposed and rebuilt through the virtual GetControlPanel.
 * Derived classes supply the licence feature and the panel used for Alligator-type devices, and
 * may override GetControlPanel.
 */
using System;
using System.Windows.Forms;
using BriteMex.License;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
    public abstract class SpecialTestModalityUI<TESTMODALITY, MENU> 
        : TestModalityUIBase<TESTMODALITY, MENU>
        where TESTMODALITY : Control, IDisposable  
        where MENU : CommonMenuHandler, IUpdateControl, new()
    {
        protected abstract ControledFeatures MeasureAllowedFeature { get; }  
        protected abstract IControlPanel CreateSpecialTestsAlligatorControlPanel();

        protected SpecialTestModalityUI(AudService service)
            : base(service)
        {
        }

        private string getDeviceName()
        {
            string deviceName = null;
            // A disabled feature wins over the configured device, so the special test falls back
            // to Manual even when a device is set up.
            if (MyService.FeatureLicenseCntrl.IsFeatureEnabled(MeasureAllowedFeature) != true)
            {
                deviceName = "Manual";
                return deviceName;
            }

            // Without device options the name stays null; none of the mappings below matches it,
            // and GetControlPanel returns null for it.
            if (MyService.Configuration.PluginConfiguration.DeviceOptions != null)
            {
                deviceName = MyService.Configuration.PluginConfiguration.DeviceOptions.DeviceName;
            }
            return deviceName;
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            string deviceName = getDeviceName();

            // After this mapping, several names become one. For example "Sparc", "T2 Demo" and
            // "Jaltatec Cyrotia A450 Demo" all become "AURICAL Aud", so switching between them
            // keeps the same panel.
            if (deviceName == "Manual")
            {
                // Yes, set it to NoDevice because there's no control panel (???) for manual in special test
                deviceName = "NoDevice";
            }

            if (deviceName == "AURICAL Aud" || deviceName == "Aurical" || deviceName == "Sparc" || deviceName == "T2 Demo")
            {
                deviceName = "AURICAL Aud";
            }

            if (deviceName == "Jaltatec Cyrotia A450" || deviceName == "Jaltatec Cyrotia A450 Demo")
            {
                deviceName = "AURICAL Aud";
            }

            if (deviceName == "T1 Demo")
            {
                deviceName = "Alligator";
            }

            // A cached panel is kept when DeviceNameUtil.Equals judges its DeviceName equal to the
            // normalized name; otherwise it is disposed before a new one is requested.
            if (BaseControlpanel != null && DeviceNameUtil.Equals(deviceName, BaseControlpanel.DeviceName) == false)
            {
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }

            // The change event is raised only when a new panel is requested; if GetControlPanel
            // returns null, BaseControlpanel stays null and the next call requests one and raises
            // the event again.
            if (BaseControlpanel == null)
            {
                BaseControlpanel = GetControlPanel(deviceName);
                OnControlPanelChanged(); // Event that panel has changed
            }

            return BaseControlpanel;
        }

        /// <summary>
        /// Every listed device gets the derived class's Alligator-type panel, Manual and NoDevice
        /// get an empty panel bound to the current audiogram and configuration, and any other name
        /// gives null.
        /// </summary>
        protected virtual IControlPanel GetControlPanel(string selectedDevice)
        {
            switch (selectedDevice)
            {
                case "Xeta":
                case "Itera":
                case "Alligator":
                case "T1 Demo":
                case "Aurical":
                case "AURICAL Aud":
                case "Sparc":
                case "T2 Demo":
                case "Jaltatec Cyrotia A450":
                case "Jaltatec Cyrotia A450 Demo":
                    return CreateSpecialTestsAlligatorControlPanel();
                case "Manual":
                case "NoDevice":
                    return new ControlPanelEmpty(MyService.Audiogram, MyService.Configuration, MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected);
                default:
                    return null;
            }
        }
    }
}
