using System;

namespace BriteMex.Plugin
{
    /// <summary>
    /// Gets or sets a device configuration
    /// </summary>
    public class Device
    {
        #region Fields

	private string name;
        private long serialNumber;
	/// <summary>
	/// Stays DateTime.MinValue until assigned.
	/// </summary>
	private DateTime dateOfLastCalibration;
	private BatteryLevel batteryLevel;

        #endregion

	#region Properties

        /// <summary>
        /// Gets or sets the Name of device.
        /// </summary>
        /// <value>Name of device.</value>
	public string Name {
	    set { name = value; }
	    get { return name; }
	}

        /// <summary>
        /// Gets or sets the SerialNumber of device.
        /// </summary>
        /// <value>SerialNumber of device.</value>
	public long SerialNumber {
	    set { serialNumber = value; }
	    get { return serialNumber; }
	}

        /// <summary>
        /// Gets or sets the DateOfLastCalibration of device.
        /// </summary>
        /// <value>DateOfLastCalibration of device.</value>
	public DateTime DateOfLastCalibration {
	    set { dateOfLastCalibration = value; }
	    get { return dateOfLastCalibration; }
	}

        /// <summary>
        /// Gets or sets the 'Battery level'.
        /// </summary>
        /// <value>The battery level.</value>
	public BatteryLevel BatteryLevel {
	    set
	    {
	        // The event fires only on an actual change; assigning the current level again raises
	        // nothing.
	        if (batteryLevel != value)
	        {
	            batteryLevel = value;
	            // Raised after the field is updated, so handlers reading BatteryLevel see the new
	            // value.
	            OnBatteryLevelChanged();
	        }
	    }
	    get { return batteryLevel; }
	}
#endregion

	#region Events

        /// <summary>
        /// Occurs when battery status changes.
        /// </summary>
	public event EventHandler BatteryLevelChanged;
#endregion

        /// <summary>
        /// Called when battery state changed. Raises the BatteryLevelChanged when event listeners subscribes
        /// </summary>
        protected void OnBatteryLevelChanged()
	{
	    if (BatteryLevelChanged != null)
	        BatteryLevelChanged(this, EventArgs.Empty);
	}
    }
}
