using IxbeVel.Immittance.ConfigurationSettings.Interface;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
	public static class CalibrationInfoHelper
	{
		public static bool IsEnded(CalibrationInfo info)
		{
			// Ended states are the values 10 to 24, and the abort and the end of a pressure
			// test that the device's version names after them.
			int value = (int)info;
			return (value >= 10 && value <= 24) ||
				   info == CalibrationInfo.Aborted || info == CalibrationInfo.PressureTestEnded;
		}
	}
}
