/*
 * Declares the calls that the upgrade wizard pages make on their shared controller: connecting,
 * checking and upgrading firmware, reading battery and device status, and cleanup. Reading
 * Connected attempts a connection.
 */
using System;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationWizards
{
	public interface IFwUpgrade
	{
        void CheckFirmware();
        void UpgradeFirmware();
        [Obsolete("Take Care: getter should have been a method. It performs a state change!")]
        bool Connected { get; }
		string DeviceStatus { get;set; }
        void CleanUp();

        event EventHandler DeviceDisconnected;

		NewFWAvailableEventArgs NewFwArgs { get; }
        bool BatteryLow { get; }
        bool Upgraded { get; set; }
	}
}
