using System.Xml.Serialization;

using Jalvetro.IO;

namespace BriteMex.Utility
{
	/// <summary>
	/// Represents the Product version (potentially incomplete). 
	/// </summary>
	[XmlRoot("VersionInfo", Namespace = nameSpace)]
	[XmlType(Namespace = nameSpace)]
	public struct VersionInfo
	{
		/// <summary>
		/// Shared by the XML root and type attributes, so changing it stops previously written XML
		/// from being read back.
		/// </summary>
		internal const string nameSpace = "urn:schemas-jaldera-com:version";

		private VersionComponent cdImage;

		/// <summary>
		/// An empty version.
		/// </summary>
		public static readonly VersionInfo Empty = new VersionInfo();

		/// <summary>
		/// Gets/Sets the CDImage version portion.
		/// </summary>
		[XmlElement]
		public VersionComponent CDImage
		{
			get { return cdImage; }
			set { cdImage = value; }
		}

		/// <summary>
		/// Determines whether this object is equal to another. Overriden to implement a custom
		/// equality snytax.
		/// </summary>
		/// <param name="obj">The second instance to compare.</param>
		/// <returns>True if the two are equal.</returns>
		public override bool Equals(object obj)
		{
			// Null and other types are never equal; a boxed VersionInfo is unboxed and compared
			// through the == operator.
			if (!(obj is VersionInfo)) return false;
			return this == (VersionInfo) obj;
		}

		/// <summary>
		/// Determines if the two values are equal.
		/// </summary>
		/// <param name="x">The first value.</param>
		/// <param name="y">The second value.</param>
		/// <returns>True if they are equal.</returns>
		public static bool operator == (VersionInfo x, VersionInfo y)
		{
			return object.Equals(x.CDImage, y.CDImage);
		}

		/// <summary>
		/// Determines if the two values are not equal.
		/// </summary>
		/// <param name="x">The first value</param>
		/// <param name="y">The second value</param>
		/// <returns>True if they are not equal.</returns>
		public static bool operator != (VersionInfo x, VersionInfo y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Gets an hash code for this instance to be used internally.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// A null image, as in Empty, hashes to 0.
			if (cdImage == null) return 0;
			return cdImage.GetHashCode();
		}

		/// <summary>
		/// Returns the string representaion of this instance.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// A null image still yields the "CD Image: " prefix, followed by nothing.
			return "CD Image: " + (cdImage != null ? cdImage.ToString() : string.Empty);
		}
	}
}
