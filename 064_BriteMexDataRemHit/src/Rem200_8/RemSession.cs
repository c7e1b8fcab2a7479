/*
 * Defines the 200_8 REM session record: it extends the 200_7 session with a start marker and an
 * XML string, and registers itself for both the left and right REM data types with XML content.
 * Older 200_x sessions become this type through FromFormat200_X, which either reuses an existing
 * 200_8 instance or builds a new one via Initialize. The friendly converter returns the session in
 * its Rem200_7XML form.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.RemHit.Rem200_8
{
	#region RemSession
	/// <summary>
	/// Version 200_8 session: the 200_7 record followed by its XML form (Rem200_7XML) after a start
	/// marker, so that the XML can be found in the stored record. That tail is not compressed.
	/// </summary>
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = RemSession.nameSpace)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.REM_L, BriteMex.Data.Common.NoahDataPart.Public, 200, 8, 9651, ContentType = BriteMex.Data.Common.ContentType.Xml)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.REM_R, BriteMex.Data.Common.NoahDataPart.Public, 200, 8, 9651, ContentType = BriteMex.Data.Common.ContentType.Xml)]
	public class RemSession : Rem200_7.RemSession, IFriendlyConverter
	{
		/// <summary>
		/// Hides the 200_7 constant so that serialized 200_8 records carry their own XML namespace.
		/// </summary>
		public new const string nameSpace = "urn:schemas-jaldera-com:rem200_8";

		/// <summary>
		/// Starts non-null, so a new session has a marker even when the caller never sets one.
		/// </summary>
		private XmlStartMarker xmlStartMarker = new XmlStartMarker();

		public XmlStartMarker XmlStartMarker
		{
			get { return xmlStartMarker; }
			set { xmlStartMarker = value; }
		}

		[ConstantString(0, CharSet.Unicode)]
		public string XmlData { get; set; }

		/// <summary>
		/// When the argument already is a 200_8 session, that same object is returned, not a copy,
		/// so changes to the result also reach the caller's object.
		/// </summary>
		public new static RemSession FromFormat200_X(Rem200.RemSession format200)
		{
			if (format200 is RemSession)
				return (RemSession)format200;

			RemSession remSession = new RemSession();
			remSession.Initialize(format200);
			return remSession;
		}

		/// <summary>
		/// A 200_8 source is copied through Helper.CopyElements with this type; any older format
		/// goes to the 200_7 Initialize.
		/// </summary>
		protected internal override void Initialize(Rem200.RemSession format200)
		{
			if (format200 is RemSession)
				Helper.CopyElements(this, format200, typeof(RemSession));
			else
				base.Initialize(format200);
		}

		object IFriendlyConverter.Convert()
		{
			return (Rem200_7XML.RemSession)this;
		}
	}
	#endregion
}
