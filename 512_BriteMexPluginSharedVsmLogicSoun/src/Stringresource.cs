namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl {
    using System.Diagnostics;
    using System.Resources;
    using System.Globalization;
    
    [DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class StringResource {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    ResourceManager temp = new ResourceManager("BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string StrBuffertime {
            get {
                return ResourceManager.GetString("StrBuffertime", resourceCulture);
            }
        }
        internal static string strciADFilterFilterNotReady {
            get {
                return ResourceManager.GetString("strciADFilterFilterNotReady", resourceCulture);
            }
        }
        internal static string strciADFilterFunctionCallNotAllowed {
            get {
                return ResourceManager.GetString("strciADFilterFunctionCallNotAllowed", resourceCulture);
            }
        }
        internal static string strciADFilterInvalidParameter {
            get {
                return ResourceManager.GetString("strciADFilterInvalidParameter", resourceCulture);
            }
        }
        internal static string strciADFilterLibraryNotFoundOrInvalid {
            get {
                return ResourceManager.GetString("strciADFilterLibraryNotFoundOrInvalid", resourceCulture);
            }
        }
        internal static string strciADFilterNoError {
            get {
                return ResourceManager.GetString("strciADFilterNoError", resourceCulture);
            }
        }
        internal static string strciADFilterNotInitialized {
            get {
                return ResourceManager.GetString("strciADFilterNotInitialized", resourceCulture);
            }
        }
        internal static string strciADFilterUnknownError {
            get {
                return ResourceManager.GetString("strciADFilterUnknownError", resourceCulture);
            }
        }
        internal static string strciADFilterUnspecifiedError {
            get {
                return ResourceManager.GetString("strciADFilterUnspecifiedError", resourceCulture);
            }
        }
        internal static string strFileNotFoundMessage {
            get {
                return ResourceManager.GetString("strFileNotFoundMessage", resourceCulture);
            }
        }
        internal static string strInserCdInSelectedDrive {
            get {
                return ResourceManager.GetString("strInserCdInSelectedDrive", resourceCulture);
            }
        }
        internal static string strInvalidNoOfBitsPerSample {
            get {
                return ResourceManager.GetString("strInvalidNoOfBitsPerSample", resourceCulture);
            }
        }
        internal static string strInvalidNoOfChannels {
            get {
                return ResourceManager.GetString("strInvalidNoOfChannels", resourceCulture);
            }
        }
        internal static string strInvalidSampleRate {
            get {
                return ResourceManager.GetString("strInvalidSampleRate", resourceCulture);
            }
        }
        internal static string strLicenseProtectedSoundFile {
            get {
                return ResourceManager.GetString("strLicenseProtectedSoundFile", resourceCulture);
            }
        }
        internal static string strMicrophoneLevelOutOfRange {
            get {
                return ResourceManager.GetString("strMicrophoneLevelOutOfRange", resourceCulture);
            }
        }
        internal static string strNoAudioCdInDrive {
            get {
                return ResourceManager.GetString("strNoAudioCdInDrive", resourceCulture);
            }
        }
        internal static string strNoCaptureDevices {
            get {
                return ResourceManager.GetString("strNoCaptureDevices", resourceCulture);
            }
        }
        internal static string strNoCdDriveSelected {
            get {
                return ResourceManager.GetString("strNoCdDriveSelected", resourceCulture);
            }
        }
        internal static string strNoDevicesOfCategory {
            get {
                return ResourceManager.GetString("strNoDevicesOfCategory", resourceCulture);
            }
        }
        internal static string strNoHardware {
            get {
                return ResourceManager.GetString("strNoHardware", resourceCulture);
            }
        }
        internal static string strNoHeadphoneDeviceSelected {
            get {
                return ResourceManager.GetString("strNoHeadphoneDeviceSelected", resourceCulture);
            }
        }
        internal static string strNoMicrophoneDeviceSelected {
            get {
                return ResourceManager.GetString("strNoMicrophoneDeviceSelected", resourceCulture);
            }
        }
        internal static string strNoRenderDevices {
            get {
                return ResourceManager.GetString("strNoRenderDevices", resourceCulture);
            }
        }
        internal static string strNoSoundRecorded {
            get {
                return ResourceManager.GetString("strNoSoundRecorded", resourceCulture);
            }
        }
        internal static string strNoSpeakerDeviceSelected {
            get {
                return ResourceManager.GetString("strNoSpeakerDeviceSelected", resourceCulture);
            }
        }
        internal static string strPlayerNotStarted {
            get {
                return ResourceManager.GetString("strPlayerNotStarted", resourceCulture);
            }
        }
        internal static string strPlayingNotPossible {
            get {
                return ResourceManager.GetString("strPlayingNotPossible", resourceCulture);
            }
        }
        internal static string strSelectedDriveNotACdDrive {
            get {
                return ResourceManager.GetString("strSelectedDriveNotACdDrive", resourceCulture);
            }
        }
        internal static string strSelectedSoundFileNotFound {
            get {
                return ResourceManager.GetString("strSelectedSoundFileNotFound", resourceCulture);
            }
        }
        internal static string strSoundSimulatorComponentNotFound {
            get {
                return ResourceManager.GetString("strSoundSimulatorComponentNotFound", resourceCulture);
            }
        }
        internal static string strSoundSourceSelectionNotSupported {
            get {
                return ResourceManager.GetString("strSoundSourceSelectionNotSupported", resourceCulture);
            }
        }
        internal static string strSystemDeviceEnumerator {
            get {
                return ResourceManager.GetString("strSystemDeviceEnumerator", resourceCulture);
            }
        }
        internal static string strTalkOverNotPossible {
            get {
                return ResourceManager.GetString("strTalkOverNotPossible", resourceCulture);
            }
        }
        internal static string strTrackDoesNotExist {
            get {
                return ResourceManager.GetString("strTrackDoesNotExist", resourceCulture);
            }
        }
        internal static string strTrackNotExistOrnotAudio {
            get {
                return ResourceManager.GetString("strTrackNotExistOrnotAudio", resourceCulture);
            }
        }
        internal static string strUnableToPlayNoValidSoundSelection {
            get {
                return ResourceManager.GetString("strUnableToPlayNoValidSoundSelection", resourceCulture);
            }
        }
        internal static string strUnableToPlaySelectedTrack {
            get {
                return ResourceManager.GetString("strUnableToPlaySelectedTrack", resourceCulture);
            }
        }
        internal static string strUnknownCdPlayerError {
            get {
                return ResourceManager.GetString("strUnknownCdPlayerError", resourceCulture);
            }
        }
        internal static string strUnsupportedSoundFormat {
            get {
                return ResourceManager.GetString("strUnsupportedSoundFormat", resourceCulture);
            }
        }
    }
}
