/*
 * Defines the string constants that name the rear presentation settings: ear state, a
 * show-if-content flag, the fitting mode, and a color and a visibility entry for each of five
 * curves.
 */
namespace IxbeVel.Pmm.RearPresentation
{
	public class RearSettingsKeys
	{
		public const string REM_EAR_STATE_SETTING_KEY       = "EarState";
		public const string SHOWIFCONTENT_KEY               = "ShowIfContentKey";
		public const string REM_FITTING_MODE_SETTING_KEY    = "FittingMode";

		/// <summary>
		/// The key is the string value, not the constant name, so editing a literal means a lookup
		/// with the new string won't match entries stored under the old one.
		/// </summary>
		public const string REAR_CURVE1_COLOR_SETTING_KEY   = "RearCurve1Color";
		public const string REAR_CURVE2_COLOR_SETTING_KEY   = "RearCurve2Color";
		public const string REAR_CURVE3_COLOR_SETTING_KEY   = "RearCurve3Color";
		public const string REAR_CURVE4_COLOR_SETTING_KEY   = "RearCurve4Color";
		public const string REAR_CURVE5_COLOR_SETTING_KEY   = "RearCurve5Color";

		/// <summary>
		/// Unlike the color keys, these values carry no "Rear" prefix. Color and visibility keys
		/// pair up by curve number only.
		/// </summary>
		public const string REAR_CURVE1_VISIBILITY_SETTING_KEY        = "Curve1Visibility";
		public const string REAR_CURVE2_VISIBILITY_SETTING_KEY        = "Curve2Visibility";
		public const string REAR_CURVE3_VISIBILITY_SETTING_KEY        = "Curve3Visibility";
		public const string REAR_CURVE4_VISIBILITY_SETTING_KEY        = "Curve4Visibility";
		public const string REAR_CURVE5_VISIBILITY_SETTING_KEY        = "Curve5Visibility";
	}
}
