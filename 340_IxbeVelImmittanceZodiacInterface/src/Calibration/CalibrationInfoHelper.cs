using IxbeVel.Immittance.ConfigurationSettings.Interface;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
	public static class CalibrationInfoHelper
	{
		public static bool IsEnded(CalibrationInfo info)
		{
			// Ended states are the values 10 to 16 and 18 to 24; 17 and anything outside those
			// ranges are not treated as ended.
			int value = (int)info;
			return (value >= 10 && value <= 16) ||
				   (value >= 18 && value <= 24);
		}
	}
}
