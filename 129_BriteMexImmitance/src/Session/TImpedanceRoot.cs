/*
 * Forms the root element written to the export file, holding the two side sessions and the actors.
 * The constructor fills xmlns so the impedance namespace becomes the default and actor elements
 * carry the actors prefix.
 */
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	[XmlRootAttribute("ImpedanceRoot")]
	public struct TImpedanceRoot
	{
		public const string nameSpace = "urn:schemas-jaldera-com:impedancemodule";

		[XmlElementAttribute(IsNullable=false)]
		public TImpedanceSession[] ImpedanceSession;

		[XmlElementAttribute(IsNullable=false)]
		public BriteMex.Immitance.Actors.TActors Actors;

		[XmlNamespaceDeclarationsAttribute()]
		public System.Xml.Serialization.XmlSerializerNamespaces xmlns;

		internal TImpedanceRoot(TImpedanceSession impedanceSessionLeft, TImpedanceSession impedanceSessionRight, BriteMex.Immitance.Actors.TActors actors)
		{
			// Left is stored first and right second, following the argument order.
			ImpedanceSession = new TImpedanceSession[] {impedanceSessionLeft, impedanceSessionRight};
			Actors = actors;

			xmlns = new XmlSerializerNamespaces();
			xmlns.Add("", nameSpace);
			xmlns.Add("actors","urn:schemas-jaldera-com:actors");
		}
	}
}
