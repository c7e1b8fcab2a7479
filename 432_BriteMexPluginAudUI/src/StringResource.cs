/*
 * Gives typed read access to the localized texts of the audiometry screens. Each property looks up
 * the key that matches its own name in one shared ResourceManager, which picks the text for the
 * current UI culture. The manager is created on first use and reused for every later lookup. The
 * two bitmap properties don't read resources; they return new blank 32 by 32 images.
 */
namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The texts of the audiometry processes and commands (StringResource.resx beside this file).
    /// </summary>
    internal class StringResource
    {
        /// <summary>
        /// Stays null until the first property read, then holds the one manager every lookup
        /// shares.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The base name must equal the embedded resource's full name, namespace plus class.
        /// Otherwise lookups throw a missing manifest resource exception.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // Loaded from this class's own assembly, so satellite assemblies for other
                    // cultures are looked for next to it.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.UI.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Each property reads its key on every access. The manager caches the loaded resource
        /// sets, so repeated reads don't reload them.
        /// </summary>
        internal static string Ablb
        {
            // GetString returns null when the key is absent from the neutral resources as well, so
            // callers get null rather than an exception.
            get { return ResourceManager.GetString("Ablb"); }
        }

        internal static string ACShort
        {
            // A key missing for the current UI culture falls back through the parent cultures to
            // the neutral resources.
            get { return ResourceManager.GetString("ACShort"); }
        }

        internal static string AudiogramIsInUse
        {
            get { return ResourceManager.GetString("AudiogramIsInUse"); }
        }

        internal static string AutoScreening
        {
            get { return ResourceManager.GetString("AutoScreening"); }
        }

        internal static string AutoThreshold
        {
            get { return ResourceManager.GetString("AutoThreshold"); }
        }

        /// <summary>
        /// Separate key from ACShort, so each culture's file can give each its own text.
        /// </summary>
        internal static string BCShort
        {
            get { return ResourceManager.GetString("BCShort"); }
        }

        internal static string Bekesy
        {
            get { return ResourceManager.GetString("Bekesy"); }
        }

        internal static string Binaural
        {
            get { return ResourceManager.GetString("Binaural"); }
        }

        internal static string BlankPatient
        {
            get { return ResourceManager.GetString("BlankPatient"); }
        }

        internal static string Bone
        {
            get { return ResourceManager.GetString("Bone"); }
        }

        internal static string CannotBeNull
        {
            get { return ResourceManager.GetString("CannotBeNull"); }
        }

        internal static string Capabilities
        {
            get { return ResourceManager.GetString("Capabilities"); }
        }

        /// <summary>
        /// Ch1 and Ch2 are separate entries, and both must exist in the resource file.
        /// </summary>
        internal static string Ch1
        {
            get { return ResourceManager.GetString("Ch1"); }
        }

        internal static string Ch2
        {
            get { return ResourceManager.GetString("Ch2"); }
        }

        internal static string CloseUpgrade
        {
            get { return ResourceManager.GetString("CloseUpgrade"); }
        }

        internal static string Correlated
        {
            get { return ResourceManager.GetString("Correlated"); }
        }

        /// <summary>
        /// Lookups are case-sensitive by default, so the resource entry must be spelled deltaL
        /// exactly, lower case first letter included.
        /// </summary>
        internal static string deltaL
        {
            get { return ResourceManager.GetString("deltaL"); }
        }

        internal static string Dli
        {
            get { return ResourceManager.GetString("Dli"); }
        }

        internal static string FreeField
        {
            get { return ResourceManager.GetString("FreeField"); }
        }

        internal static string GetOffline
        {
            get { return ResourceManager.GetString("GetOffline"); }
        }

        internal static string HighFreq
        {
            get { return ResourceManager.GetString("HighFreq"); }
        }

        internal static string Insert
        {
            get { return ResourceManager.GetString("Insert"); }
        }

        internal static string InsertPhone
        {
            get { return ResourceManager.GetString("InsertPhone"); }
        }

        internal static string InvalidLicense
        {
            get { return ResourceManager.GetString("InvalidLicense"); }
        }

        internal static string ISTS
        {
            get { return ResourceManager.GetString("ISTS"); }
        }

        internal static string Left
        {
            get { return ResourceManager.GetString("Left"); }
        }

        internal static string LinkFileNotFound
        {
            get { return ResourceManager.GetString("LinkFileNotFound"); }
        }

        internal static string LipRead
        {
            get { return ResourceManager.GetString("LipRead"); }
        }

        /// <summary>
        /// Separate key from ManualEntryMode, so the two texts can differ per culture.
        /// </summary>
        internal static string ManualEntryEpMode
        {
            get { return ResourceManager.GetString("ManualEntryEpMode"); }
        }

        internal static string ManualEntryMode
        {
            get { return ResourceManager.GetString("ManualEntryMode"); }
        }

        internal static string ManualThreshold
        {
            get { return ResourceManager.GetString("ManualThreshold"); }
        }

        internal static string Masking
        {
            get { return ResourceManager.GetString("Masking"); }
        }

        internal static string MCL
        {
            get { return ResourceManager.GetString("MCL"); }
        }

        internal static string MhaHis
        {
            get { return ResourceManager.GetString("MhaHis"); }
        }

        internal static string MIC
        {
            get { return ResourceManager.GetString("MIC"); }
        }

        internal static string Mld
        {
            get { return ResourceManager.GetString("Mld"); }
        }

        internal static string NBN
        {
            get { return ResourceManager.GetString("NBN"); }
        }

        internal static string NBStim
        {
            get { return ResourceManager.GetString("NBStim"); }
        }

        internal static string NewFirmwareWizard
        {
            get { return ResourceManager.GetString("NewFirmwareWizard"); }
        }

        internal static string NoLicense
        {
            get { return ResourceManager.GetString("NoLicense"); }
        }

        internal static string NoLinkInstalled
        {
            get { return ResourceManager.GetString("NoLinkInstalled"); }
        }

        internal static string NoSignal
        {
            get { return ResourceManager.GetString("NoSignal"); }
        }

        internal static string NoStimOnBothChans
        {
            get { return ResourceManager.GetString("NoStimOnBothChans"); }
        }

        internal static string Phone
        {
            get { return ResourceManager.GetString("Phone"); }
        }

        internal static string PN
        {
            get { return ResourceManager.GetString("PN"); }
        }

        internal static string PreRecorded
        {
            get { return ResourceManager.GetString("PreRecorded"); }
        }

        internal static string Pulsed
        {
            get { return ResourceManager.GetString("Pulsed"); }
        }

        internal static string QuickSIN
        {
            get { return ResourceManager.GetString("QuickSIN"); }
        }

        internal static string Right
        {
            get { return ResourceManager.GetString("Right"); }
        }

        internal static string SetupSubjectList
        {
            get { return ResourceManager.GetString("SetupSubjectList"); }
        }

        internal static string Sisi
        {
            get { return ResourceManager.GetString("Sisi"); }
        }

        internal static string Speaker
        {
            get { return ResourceManager.GetString("Speaker"); }
        }

        internal static string Speech
        {
            get { return ResourceManager.GetString("Speech"); }
        }

        internal static string SPN
        {
            get { return ResourceManager.GetString("SPN"); }
        }

        internal static string Stenger
        {
            get { return ResourceManager.GetString("Stenger"); }
        }

        /// <summary>
        /// Stimulus and Stimulus2 are separate keys, and renaming one property doesn't rename its
        /// entry in the resource file.
        /// </summary>
        internal static string Stimulus
        {
            get { return ResourceManager.GetString("Stimulus"); }
        }

        internal static string Stimulus2
        {
            get { return ResourceManager.GetString("Stimulus2"); }
        }

        internal static string TEN
        {
            get { return ResourceManager.GetString("TEN"); }
        }

        internal static string TheAudiometerIsInOtherMode
        {
            get { return ResourceManager.GetString("TheAudiometerIsInOtherMode"); }
        }

        internal static string Tone
        {
            get { return ResourceManager.GetString("Tone"); }
        }

        internal static string TransferError
        {
            get { return ResourceManager.GetString("TransferError"); }
        }

        internal static string UCL
        {
            get { return ResourceManager.GetString("UCL"); }
        }

        internal static string Unknown
        {
            get { return ResourceManager.GetString("Unknown"); }
        }

        internal static string UnsupportedRouting
        {
            get { return ResourceManager.GetString("UnsupportedRouting"); }
        }

        internal static string UnsupportedSpecialTestText
        {
            get { return ResourceManager.GetString("UnsupportedSpecialTestText"); }
        }

        /// <summary>
        /// User1 to User3 each read their own entry, so all three must be present for each to show
        /// text.
        /// </summary>
        internal static string User1
        {
            get { return ResourceManager.GetString("User1"); }
        }

        internal static string User2
        {
            get { return ResourceManager.GetString("User2"); }
        }

        internal static string User3
        {
            get { return ResourceManager.GetString("User3"); }
        }

        internal static string Warble
        {
            get { return ResourceManager.GetString("Warble"); }
        }

        internal static string WN
        {
            get { return ResourceManager.GetString("WN"); }
        }

        /// <summary>
        /// The headset picture of the talk forward dialog; blank, as the image is not in the tree.
        /// </summary>
        internal static global::System.Drawing.Bitmap _32_Headset
        {
            // A new bitmap is made on every read, so two reads give two separate images, each
            // owned and disposable by whoever took it. The name starts with an underscore because
            // a C# identifier can't begin with a digit.
            get { return new global::System.Drawing.Bitmap(32, 32); }
        }

        /// <summary>
        /// The microphone picture of the talk forward dialog; blank, as the image is not in the tree.
        /// </summary>
        internal static global::System.Drawing.Bitmap _32_Mic
        {
            // Like the headset picture, each read returns a new blank bitmap.
            get { return new global::System.Drawing.Bitmap(32, 32); }
        }
    }
}
