/*
 * Static helpers that turn domain values into display text for the UI: a calibration test into a
 * localized label, a date into a short date-and-time pair, a WPF brush into a six-digit HTML
 * color, and installed version information into strings. Each method stands alone and keeps no
 * state.
 */
using System;
using System.Windows;
using System.Windows.Media;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Utility;

namespace BriteMex.Drivers.AuricalHit.Ui
{
	static class Helper
	{
		#region TestToString
		/// <summary>
		/// Maps each handled CalibrationTest value to its resource label, and builds the THD label
		/// from a prefix plus a fixed " 90 dB" suffix. Any other value throws ArgumentException, so
		/// a new enum member needs its own case here.
		/// </summary>
		internal static string TestToString(CalibrationTest test)
		{
			switch (test)
			{
				case CalibrationTest.FrontPoint90: return StringResource.TestFront90;
				case CalibrationTest.FrontPoint60: return StringResource.TestFront60;
				case CalibrationTest.BackPoint70: return StringResource.TestBack70;
				case CalibrationTest.InOutFrontPoint1kHz: return StringResource.TestIoFront1kHz;
				case CalibrationTest.THD1kHzISPL: return StringResource.ReportThdAt + " 90 dB";
				case CalibrationTest.Noise: return StringResource.TestNoise;
				case CalibrationTest.BackgroundNoise:
					return StringResource.TestBackgroundNoise;
                case CalibrationTest.None:
                    return StringResource.TestNone;
                default: throw new ArgumentException("Helper.TestToString failed, unknown test: " + test.ToString());
			}
		}
		#endregion

		internal static string DateTimeToString(DateTime dateTime)
		{
			return dateTime.ToShortDateString() + ", " + dateTime.ToShortTimeString();
		}

		internal static string BrushToHtmlColor(Brush brush)
		{
			// A SolidColorBrush prints as #AARRGGBB, so the alpha pair is dropped: #FF336699
			// becomes #336699. Strings in other forms pass through unchanged, and brush must not
			// be null.
			string stringValue = brush.ToString();

			// From "#AARRGGBB" to "#RRGGBB"
			if (stringValue.Length > 3 && stringValue.StartsWith("#"))
			{
				stringValue = "#" + stringValue.Substring(3);
			}
			return stringValue;
		}

        internal static string GetZalriVioVersionString()
        {
            // Yields "CDImage (version)", the CD image text followed by the installed software
            // version in parentheses.
            return GetZalriVioCDImageString() + " (" + GetZalriVioSwVersionString() + ")";
        }

        internal static string GetZalriVioSwVersionString()
        {
            Version ZalriVioVersion = BriteMex.LowLevelUtility.ReleaseInfo.GetInstalledZalriVioVersion();
            return ZalriVioVersion.ToString();
        }

        internal static string GetZalriVioCDImageString()
        {
            return InstalledInfo.VersionInfo.CDImage.ToString();
        }
	}
}
