namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Left is 0, so an unset Ear defaults to Left.
	/// </summary>
	public enum Ear
	{
		Left,
		Right,
		// Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
		LeftEar = Left, RightEar = Right,
		// Names the OAE DP presentation (343) uses (aliases where the meaning is shown, else codes from 45056 up)
		L = Left, R = Right, Le = Left,
	}
}
