using System;
using System.ComponentModel;

namespace BriteMex.Plugin.Cam.Logic.Configuration
{
    /// <summary>
    /// Settings of the live picture: the resolution pictures are captured in. The texts drawn on
    /// exported pictures are placed by its width.
    /// </summary>
    [Serializable]
    public sealed class Settings
    {
        public const int ResolutionWidthDefault = 640;
        public const int ResolutionHeightDefault = 480;

        private int resolutionWidth = ResolutionWidthDefault;
        private int resolutionHeight = ResolutionHeightDefault;

        [DefaultValue(ResolutionWidthDefault)]
        public int ResolutionWidth
        {
            get { return resolutionWidth; }
            set { resolutionWidth = value; }
        }

        [DefaultValue(ResolutionHeightDefault)]
        public int ResolutionHeight
        {
            get { return resolutionHeight; }
            set { resolutionHeight = value; }
        }

        /// <summary>
        /// True when any setting differs from its default.
        /// </summary>
        public bool SettingsChanged()
        {
            return resolutionWidth != ResolutionWidthDefault || resolutionHeight != ResolutionHeightDefault;
        }
    }
}
