using System.Configuration;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ParkingSensor.Properties
{
	/// <summary>
	/// User settings of the parking sensor dialog: where and how large it was when last closed.
	/// The size starts as NaN (none stored yet).
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("NaN")]
		public double WindowTop
		{
			get { return (double)this["WindowTop"]; }
			set { this["WindowTop"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("NaN")]
		public double WindowLeft
		{
			get { return (double)this["WindowLeft"]; }
			set { this["WindowLeft"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("NaN")]
		public double WindowHeight
		{
			get { return (double)this["WindowHeight"]; }
			set { this["WindowHeight"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("NaN")]
		public double WindowWidth
		{
			get { return (double)this["WindowWidth"]; }
			set { this["WindowWidth"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("Normal")]
		public WindowState WindowState
		{
			get { return (WindowState)this["WindowState"]; }
			set { this["WindowState"] = value; }
		}
	}
}
