namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Left is 0, so an unset Ear defaults to Left.
	/// </summary>
	public enum Ear
	{
		Left,
		Right
	}
}
