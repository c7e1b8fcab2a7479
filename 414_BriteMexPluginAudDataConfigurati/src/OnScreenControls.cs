/*
 * Holds two on/off view switches, one for showing on-screen controls and one for showing silence
 * mode. Both start off, are shown through OnOffConverter, and are changed through the base
 * SetAndNotify, so listeners hear about each change.
 */
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class OnScreenControls : ExpandableOption<GeneralViewOptionsNotificationID>, IOnScreenControls
    {
        public OnScreenControls()
            : base(GeneralViewOptionsNotificationID.None)
        {
        }

        /// <summary>
        /// The field has no initializer. C#'s default of false matches this constant, which
        /// DefaultValue uses to tell the grid and serializer what "unchanged" means.
        /// </summary>
        private const bool showOnScreenControlsDefault = false;
        private bool showOnScreenControls;
        [DefaultValue(showOnScreenControlsDefault)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ShowOnScreenControls", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowOnScreenControls
        {
            get
            {
                return showOnScreenControls;
            }
            set
            {
                SetAndNotify(ref showOnScreenControls, value);
            }
        }

        private const bool showSilenceModeDefault = false;
        private bool showSilenceMode;
        [DefaultValue(showSilenceModeDefault)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ShowSilenceMode", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowSilenceMode
        {
            get
            {
                return showSilenceMode;
            }
            set
            {
                SetAndNotify(ref showSilenceMode, value);
            }
        }

        /// <summary>
        /// Copies this object through the generic Clone helper, typed as OnScreenControls.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<OnScreenControls>(this);
        }
    }
}
