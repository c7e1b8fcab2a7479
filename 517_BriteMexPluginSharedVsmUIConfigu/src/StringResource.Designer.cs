namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards {
    using System;

    /// <summary>
    /// The texts of the sound card pages (StringResource.resx).
    /// </summary>
    internal class StringResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal StringResource() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string strSavePlayerError {
            get {
                return ResourceManager.GetString("strSavePlayerError", resourceCulture);
            }
        }

        internal static string strSoundSelectionHeadline {
            get {
                return ResourceManager.GetString("strSoundSelectionHeadline", resourceCulture);
            }
        }

        internal static string strSpeakers {
            get {
                return ResourceManager.GetString("strSpeakers", resourceCulture);
            }
        }

        internal static string strSecondarySpeakers {
            get {
                return ResourceManager.GetString("strSecondarySpeakers", resourceCulture);
            }
        }

        internal static string strHeadphone {
            get {
                return ResourceManager.GetString("strHeadphone", resourceCulture);
            }
        }

        internal static string strMicrophone {
            get {
                return ResourceManager.GetString("strMicrophone", resourceCulture);
            }
        }

        internal static string strSystemDefaultSoundcard {
            get {
                return ResourceManager.GetString("strSystemDefaultSoundcard", resourceCulture);
            }
        }

        internal static string strNoSoundDevices {
            get {
                return ResourceManager.GetString("strNoSoundDevices", resourceCulture);
            }
        }
    }
}
