namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface
{
	/// <summary>
	/// Members are serialized by name, so renaming one breaks exchange with stored or remote data.
	/// </summary>
	public enum FrequencyWeighting
	{
		None,
		AWeighting
	}
}
