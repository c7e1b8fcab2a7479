/*
 * Holds the settings kept as XML in the "Immittance" namespace: the selected device and the list
 * of known devices. Initialize copies both references from another configuration, so the two
 * configurations share the same objects.
 */
using System.Xml.Serialization;

namespace BriteMex.Plugin.Immittance.Data
{
    [XmlRootAttribute(Namespace="Immittance")]
    public class DeviceConfiguration {
        private BriteMex.Plugin.Immittance.Data.DeviceTypes.DeviceInfo selectedDevice;
        /// <summary>
        /// Starts as an empty list, so a new configuration never returns null here until null is
        /// assigned.
        /// </summary>
        private BriteMex.Plugin.Immittance.Data.DeviceTypes.DeviceList knownDevices = new BriteMex.Plugin.Immittance.Data.DeviceTypes.DeviceList();

        #region Object copy code
        /// <summary>
        /// Used internally by the settings plugin.  Do not modify.
        /// </summary>
        /// <param name="initialObject">configuration to copy from</param>
        internal void Initialize(DeviceConfiguration initialObject)
        {

            SelectedDevice = initialObject.selectedDevice;
            // After this, both configurations hold one list, so a device added through either
            // shows in both.
            knownDevices = initialObject.KnownDevices;


        }
        #endregion



        public BriteMex.Plugin.Immittance.Data.DeviceTypes.DeviceInfo SelectedDevice {
            get {
                return this.selectedDevice;
            }
            set {
                this.selectedDevice = value;
            }
        }
        public BriteMex.Plugin.Immittance.Data.DeviceTypes.DeviceList KnownDevices {
            get {
                return this.knownDevices;
            }
            set {
                this.knownDevices = value;
            }
        }
    }
}
