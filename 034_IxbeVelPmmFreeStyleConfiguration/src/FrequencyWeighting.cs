namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface
{
	/// <summary>
	/// Members are serialized by name, so renaming one breaks exchange with stored or remote data.
	/// </summary>
	public enum FrequencyWeighting
	{
		None,
		AWeighting,

        // The names the Pmm presentations (349) use
        Off = None,
        NoFrequencyWeighting = None,
        UnWeighted = None,
        FlatFilter = None,
        On = AWeighting,
        Weighted = AWeighting,
        AFilter = AWeighting,
        FrequencyWeighting = AWeighting,

        // The names the Pmm reporting configuration (350) sends: Linear, the
        // unweighted level; Octave has no counterpart
        Linear = None,
        Octave = 49152,
        // The names the free-style presentation (352) gives; Enhanced has no counterpart
        A = AWeighting,
        AWeighted = AWeighting,
        Enhanced = 49200
	}
}
