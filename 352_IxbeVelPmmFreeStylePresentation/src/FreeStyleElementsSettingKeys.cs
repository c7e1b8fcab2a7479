/*
 * Collects the string constants used as setting keys by the FreeStyle elements, plus six color
 * strings in #RRGGBB form. The keys are compared as plain strings, so
 * FreeStyleElementViewModelBase.SettingKeyToCurve maps each of the six visibility keys to the
 * matching Curves member. Changing a key's value changes the string that this lookup and any
 * setting storage see.
 */
namespace  IxbeVel.Pmm.FreeStylePresentation {
    public class FreeStyleElementsSettingKeys {
        /// <summary>
        /// Curve color.
        /// </summary>
        public const string FREESTYLE_CURVECOLOR_CURVE1 = "#9400D3";

        /// <summary>
        /// The remaining color strings use the same #RRGGBB hex form as the first, one each for
        /// curves two to six.
        /// </summary>
        public const string FREESTYLE_CURVECOLOR_CURVE2 = "#FF8C00";
        public const string FREESTYLE_CURVECOLOR_CURVE3 = "#87CEFA";
        public const string FREESTYLE_CURVECOLOR_CURVE4 = "#008000";
        public const string FREESTYLE_CURVECOLOR_CURVE5 = "#FF69B4";
        public const string FREESTYLE_CURVECOLOR_CURVE6 = "#FFFF00";


        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string FreeStyle_EAR_STATE_SETTING_KEY = "EarState";
        public const string FreeStyle_FITTING_MODE_SETTING_KEY = "FittingMode";
        public const string FreeStyle_VIEWMODE_SETTING_KEY = "ViewMode";
        public const string FreeStyle_SCALE_SETTING_KEY = "Scale";
        public const string FreeStyle_HEADERTEXT_SETTING_KEY = "HeaderText";
        public const string FreeStyle_FREQUENCYWEIGHTING_SETTING_KEY = "FrequencyWeighting";

        /// <summary>
        /// PMM Curve colors
        /// </summary>
        public const string FreeStyle_CURVE1_COLOR_KEY = "FreeStyleCurve1Color";
        /// <summary>
        /// These color keys are names only, while the FREESTYLE_CURVECOLOR_CURVEn constants above
        /// hold the hex values themselves.
        /// </summary>
        public const string FreeStyle_CURVE2_COLOR_KEY = "FreeStyleCurve2Color";
        public const string FreeStyle_CURVE3_COLOR_KEY = "FreeStyleCurve3Color";
        public const string FreeStyle_CURVE4_COLOR_KEY = "FreeStyleCurve4Color";
        public const string FreeStyle_CURVE5_COLOR_KEY = "FreeStyleCurve5Color";
        public const string FreeStyle_CURVE6_COLOR_KEY = "FreeStyleCurve6Color";

        /// <summary>
        /// SettingKeyToCurve matches each visibility key, and any string not listed here falls back
        /// to Curves.Curve1 there.
        /// </summary>
        public const string FreeStyle_CURVE1_VISIBILITY_KEY = "FreeStyleCurve1Visibility";
        public const string FreeStyle_CURVE2_VISIBILITY_KEY = "FreeStyleCurve2Visibility";
        public const string FreeStyle_CURVE3_VISIBILITY_KEY = "FreeStyleCurve3Visibility";
        public const string FreeStyle_CURVE4_VISIBILITY_KEY = "FreeStyleCurve4Visibility";
        public const string FreeStyle_CURVE5_VISIBILITY_KEY = "FreeStyleCurve5Visibility";
        public const string FreeStyle_CURVE6_VISIBILITY_KEY = "FreeStyleCurve6Visibility";

        public const string FreeStyle_CURVESTYLE_SETTING_KEY = "FreeStyleCurveSetting";
        public const string FreeStyle_COMPRESSION_RATIO_SETTING_KEY = "FreeCompressionRatioSetting";
    }
}
