/*
 * Declares a void delegate, DeviceBatteryLowHandler, taking a sender and plain EventArgs.
 */
using System;

namespace BriteMex.GuiTools
{
    public delegate void DeviceBatteryLowHandler(object sender, EventArgs e);
}
