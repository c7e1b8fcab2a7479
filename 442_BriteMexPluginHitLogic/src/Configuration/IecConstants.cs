/*
 * IEC test defaults, mostly taken from AnsiConstants when this class's static fields are first
 * initialised, plus one telecoil MASL input of its own.
 */
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	public class IecConstants
	{
        public IecConstants() { }
		/// <summary>
		/// Each copy is a snapshot, because static initialisers run once: reassigning an
		/// AnsiConstants field after IecConstants has first been touched does not change the value
		/// here, and reassigning one here does not change AnsiConstants.
		/// </summary>
		public static int OSPL_SignalLevel = AnsiConstants.OSPL_SignalLevel;
		public static int RTS_SignalLevel = AnsiConstants.RTS_SignalLevel;
		public static int FOG_SignalLevel = AnsiConstants.FOG_SignalLevel;
		public static int THD_SignalLevel1 = AnsiConstants.THD_SignalLevel1;
		public static int THD_SignalLevel2 = AnsiConstants.THD_SignalLevel2;
		public static int THD_SignalLevel3 = AnsiConstants.THD_SignalLevel3;
		public static int EIN_AveragingTime = AnsiConstants.EIN_AveragingTime;
		public static int BatteryDrain_SignalLevel = AnsiConstants.BatteryDrain_SignalLevel;
		public static int BatteryDrain_SignalFrequency = AnsiConstants.BatteryDrain_SignalFrequency;
		public static int Attack_LowSignalLevel = AnsiConstants.Attack_LowSignalLevel;
		public static int Attack_HighSignalLevel = AnsiConstants.Attack_HighSignalLevel;
		/// <summary>
		/// Set from the enum directly rather than from AnsiConstants, so the two attack AGC
		/// frequencies can differ once either is reassigned.
		/// </summary>
		public static StandardIoFrequency Attack_AgcFrequency = StandardIoFrequency.Hz1000;
		public static int InputOutput_StartLevel = AnsiConstants.InputOutput_StartLevel;
		public static int InputOutput_StopLevel = AnsiConstants.InputOutput_StopLevel;
		public static double TeleCoil_MagneticInput = AnsiConstants.TeleCoil_MagneticInput;
		public static int TeleCoil_StartFrequency = AnsiConstants.TeleCoil_StartFrequency;
		public static int TeleCoil_StopFrequency = AnsiConstants.TeleCoil_StopFrequency;
        /// <summary>
        /// Has no AnsiConstants counterpart and stays 1.0 unless some code reassigns it.
        /// </summary>
        public static double TeleCoil_MagneticInputForMasl = 1.0;
	}
}
