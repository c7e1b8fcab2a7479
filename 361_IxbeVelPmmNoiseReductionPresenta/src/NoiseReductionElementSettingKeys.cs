/*
 * Holds string constants for noise reduction elements: six hex colour values, and setting names
 * for each curve's colour and visibility and for other display options.
 */
namespace IxbeVel.Pmm.NoiseReductionPresentation
{
    public class NoiseReductionElementSettingKeys
    {
        /// <summary>
        /// These are "#RRGGBB" strings, one for each of the six curves, and they match the
        /// numbering of the CurveN_COLOR_KEY names below.
        /// </summary>
        public const string CURVECOLOR_CURVE1 = "#9400D3";
        public const string CURVECOLOR_CURVE2 = "#FF8C00";
        public const string CURVECOLOR_CURVE3 = "#87CEFA";
        public const string CURVECOLOR_CURVE4 = "#008000";
        public const string CURVECOLOR_CURVE5 = "#FF69B4";
        public const string CURVECOLOR_CURVE6 = "#FFFF00";
        public const string CURVE1_COLOR_KEY = "Curve1Color";
        public const string CURVE2_COLOR_KEY = "Curve2Color";
        public const string CURVE3_COLOR_KEY = "Curve3Color";
        public const string CURVE4_COLOR_KEY = "Curve4Color";
        public const string CURVE5_COLOR_KEY = "Curve5Color";
        public const string CURVE6_COLOR_KEY = "Curve6Color";

        /// <summary>
        /// SettingKeyToCurve in the element view model base matches only these visibility names,
        /// turning each into a Curves value.
        /// </summary>
        public const string CURVE1_VISIBILITY_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_KEY = "Curve6Visibility";

        /// <summary>
        /// These are plain setting names used as lookup keys. Changing a value breaks matching
        /// against settings stored under the old name.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContent";
        public const string EAR_KEY = "EarKey";
        public const string SCALE_KEY = "Scale";
        public const string CURVE_STYLE_KEY = "CurveStyle";
        public const string GAIN_RANGE_KEY = "GainRange";
        public const string SPL_RANGE_KEY = "SplRange";
        public const string HL_RANGE_KEY = "HlRange";
        public const string VIEWMODE_KEY = "ViewMode";
        public const string FITTINGMODE_KEY = "FittingMode";
    }
}
