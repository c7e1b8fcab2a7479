namespace BriteMex.Plugin.Aud {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class AudStringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AudStringResources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.AudStringResources", typeof(AudStringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AC {
            get {
                return ResourceManager.GetString("AC", resourceCulture);
            }
        }

        public static string AbrEhl {
            get {
                return ResourceManager.GetString("AbrEhl", resourceCulture);
            }
        }

        public static string Adaptive {
            get {
                return ResourceManager.GetString("Adaptive", resourceCulture);
            }
        }

        public static string Ai {
            get {
                return ResourceManager.GetString("Ai", resourceCulture);
            }
        }

        public static string AssrEhl {
            get {
                return ResourceManager.GetString("AssrEhl", resourceCulture);
            }
        }

        public static string AudiometerNotSupported {
            get {
                return ResourceManager.GetString("AudiometerNotSupported", resourceCulture);
            }
        }

        public static string AutoHw {
            get {
                return ResourceManager.GetString("AutoHw", resourceCulture);
            }
        }

        public static string AutoScreening {
            get {
                return ResourceManager.GetString("AutoScreening", resourceCulture);
            }
        }

        public static string AuxBodyParts {
            get {
                return ResourceManager.GetString("AuxBodyParts", resourceCulture);
            }
        }

        public static string AuxConversationalSpeech {
            get {
                return ResourceManager.GetString("AuxConversationalSpeech", resourceCulture);
            }
        }

        public static string AuxDichotic {
            get {
                return ResourceManager.GetString("AuxDichotic", resourceCulture);
            }
        }

        public static string AuxFreiburger {
            get {
                return ResourceManager.GetString("AuxFreiburger", resourceCulture);
            }
        }

        public static string AuxMonoSyllabic {
            get {
                return ResourceManager.GetString("AuxMonoSyllabic", resourceCulture);
            }
        }

        public static string AuxMultiSyllabic {
            get {
                return ResourceManager.GetString("AuxMultiSyllabic", resourceCulture);
            }
        }

        public static string AuxNumerals {
            get {
                return ResourceManager.GetString("AuxNumerals", resourceCulture);
            }
        }

        public static string AuxPhoneticallyBalanced {
            get {
                return ResourceManager.GetString("AuxPhoneticallyBalanced", resourceCulture);
            }
        }

        public static string AuxReim {
            get {
                return ResourceManager.GetString("AuxReim", resourceCulture);
            }
        }

        public static string AuxSentenceMaterial {
            get {
                return ResourceManager.GetString("AuxSentenceMaterial", resourceCulture);
            }
        }

        public static string AuxSpondaic {
            get {
                return ResourceManager.GetString("AuxSpondaic", resourceCulture);
            }
        }

        public static string Bekesy {
            get {
                return ResourceManager.GetString("Bekesy", resourceCulture);
            }
        }

        public static string Bone {
            get {
                return ResourceManager.GetString("Bone", resourceCulture);
            }
        }

        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string CommentOnLipReadTest {
            get {
                return ResourceManager.GetString("CommentOnLipReadTest", resourceCulture);
            }
        }

        public static string CommentOnQuickSINTest {
            get {
                return ResourceManager.GetString("CommentOnQuickSINTest", resourceCulture);
            }
        }

        public static string CorruptedWordList {
            get {
                return ResourceManager.GetString("CorruptedWordList", resourceCulture);
            }
        }

        public static string CurrentDrive {
            get {
                return ResourceManager.GetString("CurrentDrive", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static string DeleteBeforePlaying {
            get {
                return ResourceManager.GetString("DeleteBeforePlaying", resourceCulture);
            }
        }

        public static string DeleteLipReadTest {
            get {
                return ResourceManager.GetString("DeleteLipReadTest", resourceCulture);
            }
        }

        public static string DeleteQuickSINTest {
            get {
                return ResourceManager.GetString("DeleteQuickSINTest", resourceCulture);
            }
        }

        public static string Disconnected {
            get {
                return ResourceManager.GetString("Disconnected", resourceCulture);
            }
        }

        public static string DoYouWantToSaveQuickSIN {
            get {
                return ResourceManager.GetString("DoYouWantToSaveQuickSIN", resourceCulture);
            }
        }

        public static string Eight {
            get {
                return ResourceManager.GetString("Eight", resourceCulture);
            }
        }

        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }

        public static string Five {
            get {
                return ResourceManager.GetString("Five", resourceCulture);
            }
        }

        public static string FolderNotFound {
            get {
                return ResourceManager.GetString("FolderNotFound", resourceCulture);
            }
        }

        public static string Forehead {
            get {
                return ResourceManager.GetString("Forehead", resourceCulture);
            }
        }

        public static string Four {
            get {
                return ResourceManager.GetString("Four", resourceCulture);
            }
        }

        public static string Fresh {
            get {
                return ResourceManager.GetString("Fresh", resourceCulture);
            }
        }

        public static string HFphoneLeftMissing {
            get {
                return ResourceManager.GetString("HFphoneLeftMissing", resourceCulture);
            }
        }

        public static string HFphoneRightMissing {
            get {
                return ResourceManager.GetString("HFphoneRightMissing", resourceCulture);
            }
        }

        public static string HfPhone {
            get {
                return ResourceManager.GetString("HfPhone", resourceCulture);
            }
        }

        public static string Hz {
            get {
                return ResourceManager.GetString("Hz", resourceCulture);
            }
        }

        public static string Insert {
            get {
                return ResourceManager.GetString("Insert", resourceCulture);
            }
        }

        public static string InsertDefaultText {
            get {
                return ResourceManager.GetString("InsertDefaultText", resourceCulture);
            }
        }

        public static string Ists {
            get {
                return ResourceManager.GetString("Ists", resourceCulture);
            }
        }

        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }

        public static string LeftAbbreviated {
            get {
                return ResourceManager.GetString("LeftAbbreviated", resourceCulture);
            }
        }

        public static string LipReadLoadConfigurationFailure {
            get {
                return ResourceManager.GetString("LipReadLoadConfigurationFailure", resourceCulture);
            }
        }

        public static string LipReadReset {
            get {
                return ResourceManager.GetString("LipReadReset", resourceCulture);
            }
        }

        public static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }

        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }

        public static string Mastoid {
            get {
                return ResourceManager.GetString("Mastoid", resourceCulture);
            }
        }

        public static string MildSNRLoss {
            get {
                return ResourceManager.GetString("MildSNRLoss", resourceCulture);
            }
        }

        public static string MildSNRLossText {
            get {
                return ResourceManager.GetString("MildSNRLossText", resourceCulture);
            }
        }

        public static string ModerateSNRLoss {
            get {
                return ResourceManager.GetString("ModerateSNRLoss", resourceCulture);
            }
        }

        public static string ModerateSNRLossText {
            get {
                return ResourceManager.GetString("ModerateSNRLossText", resourceCulture);
            }
        }

        public static string MustBeOfTypeFormatString {
            get {
                return ResourceManager.GetString("MustBeOfTypeFormatString", resourceCulture);
            }
        }

        public static string Mute {
            get {
                return ResourceManager.GetString("Mute", resourceCulture);
            }
        }

        public static string NarrowBandNoise {
            get {
                return ResourceManager.GetString("NarrowBandNoise", resourceCulture);
            }
        }

        public static string Nine {
            get {
                return ResourceManager.GetString("Nine", resourceCulture);
            }
        }

        public static string NoAudiogramFound {
            get {
                return ResourceManager.GetString("NoAudiogramFound", resourceCulture);
            }
        }

        public static string NoQuickSINPlayInManualEntry {
            get {
                return ResourceManager.GetString("NoQuickSINPlayInManualEntry", resourceCulture);
            }
        }

        public static string NoVideo {
            get {
                return ResourceManager.GetString("NoVideo", resourceCulture);
            }
        }

        public static string NonAdaptive {
            get {
                return ResourceManager.GetString("NonAdaptive", resourceCulture);
            }
        }

        public static string NormCustom {
            get {
                return ResourceManager.GetString("NormCustom", resourceCulture);
            }
        }

        public static string NormalSNRLoss {
            get {
                return ResourceManager.GetString("NormalSNRLoss", resourceCulture);
            }
        }

        public static string NormalSNRLossText {
            get {
                return ResourceManager.GetString("NormalSNRLossText", resourceCulture);
            }
        }

        public static string One {
            get {
                return ResourceManager.GetString("One", resourceCulture);
            }
        }

        public static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }

        public static string PerformBekesyTest {
            get {
                return ResourceManager.GetString("PerformBekesyTest", resourceCulture);
            }
        }

        public static string PerformLipReadTest {
            get {
                return ResourceManager.GetString("PerformLipReadTest", resourceCulture);
            }
        }

        public static string PerformQuickSINTest {
            get {
                return ResourceManager.GetString("PerformQuickSINTest", resourceCulture);
            }
        }

        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }

        public static string Play100dB {
            get {
                return ResourceManager.GetString("Play100dB", resourceCulture);
            }
        }

        public static string PlayAudiometry {
            get {
                return ResourceManager.GetString("PlayAudiometry", resourceCulture);
            }
        }

        public static string Practice {
            get {
                return ResourceManager.GetString("Practice", resourceCulture);
            }
        }

        public static string PtaAc {
            get {
                return ResourceManager.GetString("PtaAc", resourceCulture);
            }
        }

        public static string PtaBc {
            get {
                return ResourceManager.GetString("PtaBc", resourceCulture);
            }
        }

        public static string QuickSIN {
            get {
                return ResourceManager.GetString("QuickSIN", resourceCulture);
            }
        }

        public static string QuickSINLoadConfigurationFailure {
            get {
                return ResourceManager.GetString("QuickSINLoadConfigurationFailure", resourceCulture);
            }
        }

        public static string QuickSINPathIsNull {
            get {
                return ResourceManager.GetString("QuickSINPathIsNull", resourceCulture);
            }
        }

        public static string QuickSINRegistryKeyFailure {
            get {
                return ResourceManager.GetString("QuickSINRegistryKeyFailure", resourceCulture);
            }
        }

        public static string QuickSINReset {
            get {
                return ResourceManager.GetString("QuickSINReset", resourceCulture);
            }
        }

        public static string QuickSINResultTableFull {
            get {
                return ResourceManager.GetString("QuickSINResultTableFull", resourceCulture);
            }
        }

        public static string QuickSINStoreAndReset {
            get {
                return ResourceManager.GetString("QuickSINStoreAndReset", resourceCulture);
            }
        }

        public static string QuickSinTestTypeDirectional {
            get {
                return ResourceManager.GetString("QuickSinTestTypeDirectional", resourceCulture);
            }
        }

        public static string QuickSinTestTypeHighFrequencyEmphasis {
            get {
                return ResourceManager.GetString("QuickSinTestTypeHighFrequencyEmphasis", resourceCulture);
            }
        }

        public static string QuickSinTestTypeHighFrequencyEmphasisLowPass {
            get {
                return ResourceManager.GetString("QuickSinTestTypeHighFrequencyEmphasisLowPass", resourceCulture);
            }
        }

        public static string QuickSinTestTypeOmni {
            get {
                return ResourceManager.GetString("QuickSinTestTypeOmni", resourceCulture);
            }
        }

        public static string QuickSinTestTypeStandard {
            get {
                return ResourceManager.GetString("QuickSinTestTypeStandard", resourceCulture);
            }
        }

        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        public static string ResetAndStore {
            get {
                return ResourceManager.GetString("ResetAndStore", resourceCulture);
            }
        }

        public static string ResetWarning1 {
            get {
                return ResourceManager.GetString("ResetWarning1", resourceCulture);
            }
        }

        public static string ResetWarning2 {
            get {
                return ResourceManager.GetString("ResetWarning2", resourceCulture);
            }
        }

        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }

        public static string RightAbbreviated {
            get {
                return ResourceManager.GetString("RightAbbreviated", resourceCulture);
            }
        }

        public static string SF {
            get {
                return ResourceManager.GetString("SF", resourceCulture);
            }
        }

        public static string Screening {
            get {
                return ResourceManager.GetString("Screening", resourceCulture);
            }
        }

        public static string SeeInnerException {
            get {
                return ResourceManager.GetString("SeeInnerException", resourceCulture);
            }
        }

        public static string SelectSomeListsToPlayFirst {
            get {
                return ResourceManager.GetString("SelectSomeListsToPlayFirst", resourceCulture);
            }
        }

        public static string Seven {
            get {
                return ResourceManager.GetString("Seven", resourceCulture);
            }
        }

        public static string SevereSNRLoss {
            get {
                return ResourceManager.GetString("SevereSNRLoss", resourceCulture);
            }
        }

        public static string SevereSNRLossText {
            get {
                return ResourceManager.GetString("SevereSNRLossText", resourceCulture);
            }
        }

        public static string Six {
            get {
                return ResourceManager.GetString("Six", resourceCulture);
            }
        }

        public static string Slash {
            get {
                return ResourceManager.GetString("Slash", resourceCulture);
            }
        }

        public static string Space {
            get {
                return ResourceManager.GetString("Space", resourceCulture);
            }
        }

        public static string SpaceHyphenSpace {
            get {
                return ResourceManager.GetString("SpaceHyphenSpace", resourceCulture);
            }
        }

        public static string Speaker {
            get {
                return ResourceManager.GetString("Speaker", resourceCulture);
            }
        }

        public static string SpeechMaterialColon {
            get {
                return ResourceManager.GetString("SpeechMaterialColon", resourceCulture);
            }
        }

        public static string SpeechNoise {
            get {
                return ResourceManager.GetString("SpeechNoise", resourceCulture);
            }
        }

        public static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }

        public static string StoreAndResetWarning1 {
            get {
                return ResourceManager.GetString("StoreAndResetWarning1", resourceCulture);
            }
        }

        public static string StoreAndResetWarning2 {
            get {
                return ResourceManager.GetString("StoreAndResetWarning2", resourceCulture);
            }
        }

        public static string Ten {
            get {
                return ResourceManager.GetString("Ten", resourceCulture);
            }
        }

        public static string TestIsRunning {
            get {
                return ResourceManager.GetString("TestIsRunning", resourceCulture);
            }
        }

        public static string Three {
            get {
                return ResourceManager.GetString("Three", resourceCulture);
            }
        }

        public static string Tinnitus {
            get {
                return ResourceManager.GetString("Tinnitus", resourceCulture);
            }
        }

        public static string Tone {
            get {
                return ResourceManager.GetString("Tone", resourceCulture);
            }
        }

        public static string Track {
            get {
                return ResourceManager.GetString("Track", resourceCulture);
            }
        }

        public static string Two {
            get {
                return ResourceManager.GetString("Two", resourceCulture);
            }
        }

        public static string Uncontrollable {
            get {
                return ResourceManager.GetString("Uncontrollable", resourceCulture);
            }
        }

        public static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }

        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        public static string UnsavedData {
            get {
                return ResourceManager.GetString("UnsavedData", resourceCulture);
            }
        }

        public static string UnsupportedManualEntryText {
            get {
                return ResourceManager.GetString("UnsupportedManualEntryText", resourceCulture);
            }
        }

        public static string ValidFrequencyRangeEmpty {
            get {
                return ResourceManager.GetString("ValidFrequencyRangeEmpty", resourceCulture);
            }
        }

        public static string Video {
            get {
                return ResourceManager.GetString("Video", resourceCulture);
            }
        }

        public static string Vra {
            get {
                return ResourceManager.GetString("Vra", resourceCulture);
            }
        }

        public static string Warble {
            get {
                return ResourceManager.GetString("Warble", resourceCulture);
            }
        }

        public static string WhiteNoise {
            get {
                return ResourceManager.GetString("WhiteNoise", resourceCulture);
            }
        }

        public static string Zero {
            get {
                return ResourceManager.GetString("Zero", resourceCulture);
            }
        }

        public static string Decibel {
            get {
                return ResourceManager.GetString("Decibel", resourceCulture);
            }
        }

        public static string MilliSecond {
            get {
                return ResourceManager.GetString("MilliSecond", resourceCulture);
            }
        }
    }
}
