namespace BriteMex.Data.Audiogram.Aud200_2
{
	using System;
	using System.ComponentModel;
	
	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	[TypeConverter(typeof(Aud200_2EnumTypeConverter))]
	public enum ReliabilityResult : Int16
	{
		Empty       = 0,
		Good        = 1,
		Fair        = 2,
		Poor        = 3,
		// names the Aud plug-in (427 and the aud folders) uses
		None = Empty,
		// names the audiometry data stores (288-296, 533-535) use
		Valid = Good,
		Invalid = Poor,
		Unknown = 4096,
        // Names 423 uses (other version)
        VeryGood = 12288,
        // Names 432's reliability toggle cycles through (other version): not tested, reliable, not reliable;
        // over-reliable has no counterpart
        NotTested = Empty, True = Good, NotReliable = Poor, OverReliable = 30720,
        // Names the audiometry external reporting (287) uses (other version)
        Yes = Good, Doubtful = Fair, No = Poor
    }
	public enum RinneResult : Int16
	{
		Empty       = 0,
		Plus        = 1,
		Minus       = 2,
		// names Aurical_Aud100_8 uses
		NotSpecified = Empty,
		AC          = Plus,
		BC          = Minus,
		// names the audiometry data stores (288-296, 533-535) use
		PositiveWithReverberation = Plus,
		PositiveWithoutReverberation = 4096,
		NegativeWithoutReverberation = Minus,
        // Names 423 uses (other version)
        RinneTypeA = 12288, RinneTypeB = 12289,
        // Names 430's Rinne box, 432's Rinne toggle and 431's print use (other version): the box shows '+', '-' or nothing for what the toggle cycles through (not tested, positive, negative)
        PLUS = Plus, MINUS = Minus, NOTREADY = Empty, Positiv = Plus, Negativ = Minus, NotTested = Empty, Positive = Plus, Negative = Minus, NoResponseSet = Empty
    }
	public enum StengerResult : Int16
	{
		Empty       = 0,
		Plus        = 1,
		Minus       = 2,
		// names the audiometry data stores (288-296, 533-535) use
		Undefined = Empty,
		PositiveResult = Plus,
		NegativeResult = Minus,
        // Names 423 uses (other version): passed, as Passed below ('-')
        Pass = Minus,
        // Names 430's Stenger box, 432's Stenger toggle and 431's print use (other version): no result, '+', '-';
        // passed is a negative Stenger ('-'), not passed a positive one ('+'), which the box, the print and 433 show
        NotAvailable = Empty, NotTested = Empty, Positive = Plus, Negative = Minus, NoResponseSet = Empty, Passed = Minus, NotPassed = Plus,
        // Names 433's Stenger text converter uses (other version): no result, '+', '-'
        NoResponse = Empty, PositiveResponse = Plus, NegativeResponse = Minus
    }
	public enum ToneDecayResult : Int16
	{
		/// <summary>
		/// Keep these numbers fixed, since records hold the code rather than the name.
		/// </summary>
		Empty       = 0,
		Normal      = 1,
		Marked      = 2,
		Mild        = 3,
		Moderate    = 4,
		Negative    = 5,
		Positive    = 6,
		// names the audiometry data stores (288-296, 533-535) use
		FailsTest = 4096,
		PassMaskingAlways = 4097,
		PassMaskingBelow = 4098,
		PassMaskingStandard = 4099,
		PassUnmaskedUnilateralInferior = 4100,
		PassUnmaskedUnilateralSuperior = 4101,
		PassUnmasked = 4102,
        // Names 423 uses (other version)
        ToneDecaysLikely = 12288, ToneDecaysPossible = 12289, ToneDecaysSignificant = 12290, ToneDecaysTreatable = 12291, ToneDecaysUnLikely = 12292, ToneDecaysUnTreatable = 12293,
        // The steps 432's ToneDecayCommand cycles through and 430's ToneDecayBox shows (other version): no result
        // as stored (also 431's UnDef); not tested, no decay, steady and the decay amounts have no counterpart
        Undefined = Empty, UnDef = Empty, NotTested = 28672, No = 28673, Steady = 28674, One5dB = 28675, Five10dB = 28676, Greater10dB = 28677
    }
	public enum WeberResult : Int16
	{
		Empty       = 0,
		/// <summary>
		/// Unmeasurable (1) differs from Empty (0): the test was run but gave no lateralisation.
		/// </summary>
		Unmeasurable= 1,
		Left        = 2,
		Right       = 3,
		Center      = 4,
		// names Aurical_Aud100_8 uses
		NotSpecified = Empty,
		BothLeft    = Left,
		BothRight   = Right,
		BothNoDifference = Center,
		// names the audiometry data stores (288-296, 533-535) use
		Undefined = Empty,
		Symmetrical = Center,
		Inconsistent = 4096,
		InconsistentBad = 4097,
		InconsistentGood = 4098,
        // Names 423 uses (other version)
        Bilateral = 12288, NotDone = 12289, Other = 12290, RightES = 12291,
        // Names 432's Weber toggle cycles through (other version): not tested; lateralised far left/right
        // (LeftDown/RightDown) have no counterpart
        NotTested = Empty, LeftDown = 30720, RightDown = 30721,
        // Names 431's Weber report value uses (other version): no response set, lateralised to the left/right ear
        NoResponseSet = Empty, LeftEars = Left, RightEars = Right
    }
	#endregion [ Enumerations ]
}
