using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Strongly typed resource class for looking up localized strings
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class ResourceStrings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal ResourceStrings()
        {
        }

        /// <summary>
        /// Cached ResourceManager instance used by this class
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("BriteMex.Plugin.Aud.Data.ResourceStrings", typeof(ResourceStrings).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture for resource lookups
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string FileNotFoundMessage
        {
            get { return ResourceManager.GetString("FileNotFoundMessage", resourceCulture); }
        }

        internal static string NoAudioCdInDrive
        {
            get { return ResourceManager.GetString("NoAudioCdInDrive", resourceCulture); }
        }

        internal static string NoAudiometerDeviceSelected
        {
            get { return ResourceManager.GetString("NoAudiometerDeviceSelected", resourceCulture); }
        }

        internal static string NoCaptureDevices
        {
            get { return ResourceManager.GetString("NoCaptureDevices", resourceCulture); }
        }

        internal static string NoCdDriveSelected
        {
            get { return ResourceManager.GetString("NoCdDriveSelected", resourceCulture); }
        }

        internal static string NoRenderDevices
        {
            get { return ResourceManager.GetString("NoRenderDevices", resourceCulture); }
        }

        internal static string NoSourceSelected
        {
            get { return ResourceManager.GetString("NoSourceSelected", resourceCulture); }
        }

        internal static string SelectedDriveNotACdDrive
        {
            get { return ResourceManager.GetString("SelectedDriveNotACdDrive", resourceCulture); }
        }

        internal static string SelectedSoundFileNotFound
        {
            get { return ResourceManager.GetString("SelectedSoundFileNotFound", resourceCulture); }
        }

        internal static string SoundRenderNotAvailable
        {
            get { return ResourceManager.GetString("SoundRenderNotAvailable", resourceCulture); }
        }

        internal static string TrackDoesNotExist
        {
            get { return ResourceManager.GetString("TrackDoesNotExist", resourceCulture); }
        }

        internal static string TrackNotExistOrNotAudio
        {
            get { return ResourceManager.GetString("TrackNotExistOrNotAudio", resourceCulture); }
        }

        internal static string UnableToPlayNoValidSoundSelection
        {
            get { return ResourceManager.GetString("UnableToPlayNoValidSoundSelection", resourceCulture); }
        }

        internal static string UnableToPlaySelectedTrack
        {
            get { return ResourceManager.GetString("UnableToPlaySelectedTrack", resourceCulture); }
        }

        internal static string UnknownCdPlayerError
        {
            get { return ResourceManager.GetString("UnknownCdPlayerError", resourceCulture); }
        }
    }
}
