namespace NorsaVel.BinarySerializer
{
	/// <summary>
	/// How a value is treated for compression when serialized.
	/// </summary>
	public enum Compression
	{
		DoNotCompress,
		CompressAsDerivedClass,
		DoCompress
	}
}
