#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

using BriteMex.Plugin.Immittance.Data;
using BriteMex.Plugin.Immittance.Data.DeviceTypes;
using BriteMex.Utility;

using Interop.Settings;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// Configuration settings for this assembly.
    /// </summary>
    [CLSCompliant( false )]
    [Serializable]
    public class ConfigurationSettings : GlobalizedObject
    {
        /// <summary>
        /// Keyed by PortDescription, so two devices with the same port description cannot both be
        /// held.
        /// </summary>
        private Dictionary<string, TInstalledDevice> installedDevices = new Dictionary<string, TInstalledDevice>();  	// List of installed OTO-testers

        public ConfigurationSettings()
            : base()
        {
            // A new configuration always starts with the demo device, both selected and listed as
            // known.
            deviceConfiguration = new DeviceConfiguration();
            deviceConfiguration.SelectedDevice = ConfigurationSettings.GetDemo();
            // The same instance is selected and listed, so a reference comparison between them
            // holds.
            deviceConfiguration.KnownDevices.Add( deviceConfiguration.SelectedDevice );
        }

        /// <summary>
        /// Get the configuration for the demo device
        /// </summary>
        /// <returns></returns>
        public static DeviceInfo GetDemo()
        {
            // Each call builds a fresh instance, so callers never share or alter one demo object.
            return new DeviceInfo( "DEMO", "OTOflex Demo", "000.01.02", "0.9", new DateTime(2007,3,3), 1, 2, "", "OTOflex Demo", "" );
        }

        private DeviceConfiguration deviceConfiguration;
        [GlobalizedProperty("DeviceConfiguration", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false)]
        [OptionalAtExport]
        public DeviceConfiguration DeviceConfiguration
        {
            get { return deviceConfiguration; }
            set { deviceConfiguration = value; }
        }

        int resolveSynchronization;
        [GlobalizedProperty("ResolveSynchronization", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false)]
        public int ResolveSynchronization
        {
            get { return resolveSynchronization; }
            set { resolveSynchronization = value; }
        }

        bool useOnlyOtoAir;
        public bool UseOnlyOtoAir
        {
            get { return useOnlyOtoAir; }
            set { useOnlyOtoAir = value; }
        }

        #region Methods

        /// <summary>
	    /// Returns the number of OTO-sensors that are installed.
	    /// </summary>
	    /// <param name="number">The number of OTO-sensors that are installed.</param>
	    public virtual void GetNoOfInstalledDevices( ref int number )
	    {
		    // Counts only the dictionary of installed devices, not
		    // DeviceConfiguration.KnownDevices.
		    number = installedDevices.Count;
	    }

	    /// <summary>
	    /// Removes an OTO-sensor from the installation list.
	    /// </summary>
	    /// <param name="device">The name of the OTO-sensor to be removed.</param>
	    public virtual void RemoveInstalledDevice(string device)
	    {
		    // Removing a port description that is not present does nothing and does not throw.
		    installedDevices.Remove( device );
	    }

	    /// <summary>
	    /// Adds an OTO-sensor to the installation list.
	    /// </summary>
	    /// <param name="device">The data of the OTO-sensor that will be added.</param>
	    public virtual void AddInstalledDevice( TInstalledDevice device )
	    {
		    // Dictionary.Add throws ArgumentException for a duplicate PortDescription and
		    // ArgumentNullException for a null one.
		    installedDevices.Add( device.PortDescription, device );
	    }
	    /// <summary>
	    /// Change the info for a device
	    /// </summary>
	    /// <param name="device"></param>
	    public virtual void SetInstalledDeviceInfo( TInstalledDevice device )
	    {
            // Remove followed by Add acts as an upsert, so an unknown device is added rather than
            // rejected.
            installedDevices.Remove( device.PortDescription );
		    installedDevices.Add( device.PortDescription, device);
	    }

	    /// <summary>
	    /// Retrieves the the data for an OTO-sensor.
	    /// </summary>
	    /// <param name="device">Description of the OTO-sensor</param>
	    public virtual void GetInstalledDeviceInfo( ref TInstalledDevice device )
	    {
            // Only PortDescription is read from the incoming value; the whole argument is then
            // replaced by the stored entry.
            string portDescription = device.PortDescription;
            // Throws KeyNotFoundException when no device with that port description is installed.
            device = installedDevices[portDescription];
	    }

	    /// <summary>
	    /// Returns the the description of the port
	    /// </summary>
	    /// <param name="description">Current port description</param>
	    /// <param name="index">Index of the port</param>
	    public virtual void GetPortDescription( out string description, ushort index )
	    {
            // Dictionary enumeration order is not guaranteed, so an index is not a stable
            // position.
            IEnumerator<KeyValuePair<string, TInstalledDevice>> enumerator = installedDevices.GetEnumerator();

            for ( int i = 0; i < index; i++)
        	    enumerator.MoveNext();

            // Reads Current after index calls to MoveNext; for example, index 2 gives the second
            // entry.
            description = enumerator.Current.Value.PortDescription;
	    }

	    #endregion
    }
}
