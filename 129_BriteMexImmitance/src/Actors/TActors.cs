using System.Runtime.InteropServices;
using System.Xml.Serialization;


namespace BriteMex.Immitance.Actors
{
	/// <summary>
	/// This structure contains the objects for Device, User and Patient which store the actors
	/// associated with an export session.
	/// </summary>
	[
	XmlType(TypeName="actors:TActor", Namespace="urn:schemas-jaldera-com:actors"),
	ComVisible(true),
	StructLayout(LayoutKind.Sequential, Pack=1)
	]
	public struct TActors
	{
		/// <summary>
		/// Namespace associated with the SKV schema.
		/// </summary>
		[XmlIgnore]
		public const string nameSpace = "urn:schemas-jaldera-com:actors";

		/// <summary>
		/// IsNullable=false has no effect on value-type fields like this one; they are always
		/// written.
		/// </summary>
		[XmlElementAttribute(IsNullable=false)]
		public TPatient Patient;

		[XmlElementAttribute(IsNullable=false)]
		public TUser User;

		[XmlElementAttribute(IsNullable=false)]
		public TDevice Device;

		/// <summary>
		/// The sequential layout with Pack=1 must match the native structure byte for byte, because
		/// Export reads it with PtrToStructure.
		/// </summary>
		public TActors(TPatient patient, TUser user, TDevice device)
		{
			Patient = patient;
			User = user;
			Device = device;
		}

	} //end struct TActors
}
