/*
 * Declares the members an upgrade object exposes: UpgradeFirmware and CleanUp calls, status,
 * battery and NewFwArgs properties, and a DeviceDisconnected event.
 */
using System;

namespace BriteMex.GuiTools
{
    public interface IFwUpgrade
    {
         void UpgradeFirmware();
         string  DeviceStatus { get; set; }
         void CleanUp();
         event EventHandler DeviceDisconnected;
         NewFWAvailableCommonEventArgs NewFwArgs { get; }
         bool BatteryLow { get; }
         UpgradeStatus Upgraded { get; set; }
    }
}
