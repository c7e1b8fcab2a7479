/*
 * Names three compression settings plus many alias names. Each alias equals DoNotCompress or
 * DoCompress, so parsing or comparing an alias yields one of those two values, and none maps to
 * CompressAsDerivedClass.
 */
namespace NorsaVel.BinarySerializer
{
	public enum Compression
	{
		DoNotCompress,
		CompressAsDerivedClass,
		DoCompress,

		// The names the data formats (BriteMex.Data.*) give these settings.
		No = DoNotCompress,
		None = DoNotCompress,
		NONE = DoNotCompress,
		NoCompress = DoNotCompress,
		NoCompression = DoNotCompress,
		Uncompressed = DoNotCompress,
		Yes = DoCompress,
		General = DoCompress,
		DefaultCompression = DoCompress,
		Zip = DoCompress,
		GZip = DoCompress,
		Gzip = DoCompress,
		RLE = DoCompress,
		Exhaustive = DoCompress,
		PreferLossless = DoCompress,
		DelphiClipboard = DoCompress,
		NoahCompression = DoCompress,
		Source = DoCompress
	}
}
