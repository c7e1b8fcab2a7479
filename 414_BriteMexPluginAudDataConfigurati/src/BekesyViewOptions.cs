/*
 * Holds a single Bekesy view option, whether the fixed test is shown, inside a view-options
 * singleton.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System.Windows;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class BekesyViewOptions : BaseViewOptionsSingleton<BekesyViewOptions>, IBekesyViewOptions
    {
        #region ShowFixedTest

        private const bool ShowFixedTestDefault = true;
        private bool showFixedTest = BekesyViewOptions.ShowFixedTestDefault;
        [DefaultValue(ShowFixedTestDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("ShowFixedTest", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [TypeConverter(typeof(FixedSweepConverter))]
        public bool ShowFixedTest
        {
            get { return showFixedTest; }
            // Unlike the measurement options, SetAndNotify is called here without a notification
            // ID.
            set { SetAndNotify(ref showFixedTest, value); }
        }

        #endregion
    }
}
