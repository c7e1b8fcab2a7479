/*
 * Defines the fixed string keys this plugin uses for commands, lip-reading material names and
 * short labels shown without translation, grouped into four static classes. Every field is static
 * readonly rather than const, so none of them can be a switch case label or an attribute argument.
 * Callers compare against them by string value.
 */
namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Several values differ from their field names. For example, ManualEntry holds
    /// "ManualEntryCommand", so match a command by its string value, not by its field name.
    /// </summary>
    public static class CommandNames
    {
		public static readonly string ManualEntry = "ManualEntryCommand";
        public static readonly string ChangeDisplayVideo = "ChangeDisplayVideo";
        public static readonly string IncludeInstructions = "IncludeInstructions";
        public static readonly string StartStopBekesy = "StartStopBekesyCommand";
        public static readonly string BekesyDrop20dB = "BekesyDrop20dBCommand";
        public static readonly string ShowIstsWindow = "ShowIstsWindow";
        public static readonly string ShowAudiometerServiceWindow = "ShowAudiometerServiceWindow";
        public static readonly string ConnectToFreeFitCommand = "ConnectToFreeFitCommand";
        public static readonly string GetMaximumAmbientNoiseLevelCurveCommand = "GetMaximumAmbientNoiseLevelCurveCommand";
        public static readonly string GetNoiseReducingEnclosureIsApplicableStateCommand = "GetNoiseReducingEnclosureIsApplicableStateCommand";
    }

    /// <summary>
    /// A second set of command keys kept apart from CommandNames. Here each value matches its field
    /// name exactly.
    /// </summary>
    public static class ReflectedCommandNames
    {
		public static readonly string AudMethodCommand = "AudMethodCommand";
		public static readonly string ChangeToSpecifiedFrequencyCommand = "ChangeToSpecifiedFrequencyCommand";
		public static readonly string OpenFlippingOfControlsCommand = "OpenFlippingOfControlsCommand";
		public static readonly string PersistFlippingOfControlsCommand = "PersistFlippingOfControlsCommand";
		public static readonly string TinnitusInterviewOnlyModeCommand = "TinnitusInterviewOnlyModeCommand";
		public static readonly string StengerCommand = "StengerCommand";
        public static readonly string NewBlankAudiogramActionCommand = "NewBlankAudiogramActionCommand";
        public static readonly string NewLoudnessScalingCommand = "NewLoudnessScalingCommand";
        public static readonly string ShowHideAmbientNoiseAssessorDialogCommand = "ShowHideAmbientNoiseAssessorDialogCommand";
        public static readonly string UsingNoiseReducingEnclosureCommand = "UsingNoiseReducingEnclosureCommand";
        public static readonly string ManuallySetAmbientNoiseStatusCommand = "ManuallySetAmbientNoiseStatusCommand";
        public static readonly string ShowOrHideOtocamCommand = "ShowOrHideOtocamCommand";
        public static readonly string HideOtocamCommand = "HideOtocamCommand";
	}

	/// <summary>
	/// Cuny holds the same text as UntranslatedText.Cuny, but the two fields are independent, so
	/// changing one leaves the other as it was.
	/// </summary>
	public static class LipReadMaterialNames
	{
		public static readonly string Cuny = "CUNY";
		public static readonly string IowaAdult = "MLST-A";
		public static readonly string IowaPediatric = "MLST-C";
	}

	public static class UntranslatedText
	{
		/// <summary>
		/// ListSpace and CunySpace end with a space so a number can be appended directly; "List " +
		/// "3" gives "List 3".
		/// </summary>
		public static readonly string ListSpace = "List ";
		public static readonly string Cuny = "CUNY";
		public static readonly string CunySpace = "CUNY ";
		public static readonly string Form = "form";
		public static readonly string AdultForm = "AF";
		public static readonly string AdultList = "AL";
		public static readonly string PediatricForm = "PF";
		public static readonly string PediatricList = "PL";
	}
}
