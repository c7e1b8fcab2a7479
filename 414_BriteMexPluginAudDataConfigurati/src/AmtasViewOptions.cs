using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Contains various view options for the Amtas measurement
    /// </summary>
    public class AmtasViewOptions : BaseViewOptionsSingleton<AmtasViewOptions>, IAmtasViewOptions
    {
        #region DefaultValues

        private const bool ShowInstructionVideoDefault = false;

        #endregion

        /// <summary>
        /// No initializer is needed because the bool default false matches
        /// ShowInstructionVideoDefault.
        /// </summary>
        private bool showInstructionVideo;

        #region IAmtasViewOptions Members

        /// <summary>
        /// Gets or sets a value indicating whether the instruction video is shown.
        /// </summary>
        /// <value>
        /// <c>true</c> if the instruction video is shown; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(ShowInstructionVideoDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("ShowInstructionVideo", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowInstructionVideo
        {
            get
            {
                return showInstructionVideo;
            }
            set
            {
                // View options use BasicNotification, so this raises OptionsChanged with empty
                // event args and no identifier.
                this.SetAndNotify(ref this.showInstructionVideo, value);
            }
        }

        #endregion
    }
}
