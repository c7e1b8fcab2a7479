/*
 * Default stimulus levels, frequency ranges, averaging time and a telecoil magnetic input for ANSI
 * hearing-instrument tests. They are public static fields that are not readonly, so any code can
 * reassign them for the whole process, and IecConstants copies most of them.
 */
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	public class AnsiConstants
	{
		public static int OSPL_SignalLevel = 90;
		public static int RTS_SignalLevel = 60;
		public static int FOG_SignalLevel = 50;
		public static int THD_SignalLevel1 = 70;
		public static int THD_SignalLevel2 = 70;
		public static int THD_SignalLevel3 = 65;
		public static int EIN_StartFrequency = 200;
		public static int EIN_StopFrequency = 5000;
		public static int EIN_AveragingTime = 500;
		public static int EIN_SignalLevel = 50;
		public static int BatteryDrain_SignalLevel = 65;
		public static int BatteryDrain_SignalFrequency = 1000;
		public static int Attack_LowSignalLevel = 55;
		public static int Attack_HighSignalLevel = 90;
		/// <summary>
		/// Unlike its neighbours, this holds a StandardIoFrequency enum value rather than a number.
		/// </summary>
		public static StandardIoFrequency Attack_AgcFrequency = StandardIoFrequency.Hz1000;
		public static int InputOutput_StartLevel = 50;
		public static int InputOutput_StopLevel = 90;
		public static double TeleCoil_MagneticInput = 31.6;
		public static int TeleCoil_StartFrequency = 200;
		public static int TeleCoil_StopFrequency = 5000;
	}
}
