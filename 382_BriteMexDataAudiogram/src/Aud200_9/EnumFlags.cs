namespace BriteMex.Data.Audiogram.Aud200_9
{
	#region [ Enumerations ]
	public enum TinnitusMaskability
	{
		Complete = 0,
		Partial = 1,
		None = 2,
		Exacerbation = 3,
		/// <summary>
		/// Undefined is 4, not 0, so a default-initialised value reads as Complete.
		/// </summary>
		Undefined = 4,
		// names the audiometry data stores (288-296, 533-535) use
		BeyondLimitHighAndPlausible = 5,
		NoBeyondLimitImplausible = 6,
		NoBeyondLimitPlausible = 7,
		// names the audiometry data stores (288-296, 533-535) use
		BeyondLimitAndALittlePlausible = 8,
		// The names 423 TinnitusNoahConverter uses (other version)
		CompletelySuppressed = Complete, PartlySuppressed = Partial, Unmaskable = None, NoValue = Undefined, OnsetAndOffset = 12288
	}
	public enum TinnitusInhibChar
	{
		Complete = 0,
		Partial = 1,
		Reduced = 2,
		Absent = 3,
		Undefined = 4,
		// names the audiometry data stores (288-296, 533-535) use
		NotTested = Undefined,
		HasInhibChar = 5,
		HasInhibCharMasking = 6,
		NoInhibChar = 7,
		// The names 423 TinnitusNoahConverter uses (other version)
		CompleteInhibition = Complete, PartInhibition = Partial, NotInhibited = Absent, NoValue = Undefined, NotInhibitedMasker = 12288
	}
	public enum PediatricResponseType
	{
		/// <summary>
		/// Default value 0 is Positive, so an unset field reads as a positive response.
		/// </summary>
		Positive = 0,
		Negative = 1,
		Uncertain = 2,
		// names the audiometry data stores (288-296, 533-535) use
		Response = Positive,
		NoResponse = Negative
	}
	#endregion [ Enumerations ]
}
