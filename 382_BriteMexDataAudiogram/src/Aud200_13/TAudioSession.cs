/*
 * Version 13 of the format-200 audio session adds an XML start marker and an XmlData string to the
 * version 12 session. Its binary form is not compressed, and an ActionConverter attribute
 * registers the type. FromFormat200_X brings any older session up to version 12 and then copies it
 * into a new version 13 instance. The friendly conversion returns the version 12 XML session type.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;


using IxbeVel.XmlActionSerializer.Interface;

using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud200_12XML;

namespace BriteMex.Data.Audiogram.Aud200_13
{
	[XmlType(Namespace = "urn:schemas-jaldera-com:aud200_13")]
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_13")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.Audiogram, BriteMex.Data.Common.NoahDataPart.Public, 200, 13, 9651, ContentType = BriteMex.Data.Common.ContentType.Xml)]
	public class TAudioSession : Aud200_12.TAudioSession, IFriendlyConverter
	{
		#region Global SSAT:
		public const string nameSpace = "urn:schemas-jaldera-com:aud200_13";
		#endregion

		/// <summary>
		/// Each session starts with its own XmlStartMarker instance, so the getter never returns
		/// null unless a caller assigns null.
		/// </summary>
		private BriteMex.Data.Common.XmlStartMarker xmlStartMarker = new
			BriteMex.Data.Common.XmlStartMarker();
		public BriteMex.Data.Common.XmlStartMarker XmlStartMarker
		{
			get { return this.xmlStartMarker; }
			set { this.xmlStartMarker = value; }
		}
		[ConstantString(0, CharSet.Unicode)]
		public string XmlData { get; set; }

		#region "Convertion Definition"
		/// <summary>
		/// The argument is the base type, so the copy runs through an inherited Initialize
		/// overload. The tone threshold extension is then cleared, so a plain format-200 source
		/// never brings one along.
		/// </summary>
		public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
		{
			TAudioSession newAudioSession = new TAudioSession();
			newAudioSession.Initialize(audioSession200);
			newAudioSession.ToneTHRAudiogramExtension = null;

			return newAudioSession;
		}
		public static TAudioSession FromFormat200_12(Aud200_12.TAudioSession audioSession200_12)
		{
			TAudioSession newAudioSession = new TAudioSession();
			newAudioSession.Initialize(audioSession200_12);

			return newAudioSession;
		}
		/// <summary>
		/// A session that is already version 13 is returned as the same instance, not a copy, so
		/// later changes affect both. Any other session is first raised to version 12 so that one
		/// copy path handles every source.
		/// </summary>
		public static TAudioSession FromFormat200_X(Aud200.TAudioSession audioSession200_X)
		{
			if (audioSession200_X is TAudioSession)
				return (TAudioSession)audioSession200_X;
			if (audioSession200_X is Aud200_12.TAudioSession)
				return FromFormat200_12((Aud200_12.TAudioSession)audioSession200_X);
			else
				return FromFormat200_12(Aud200_12.TAudioSession.FromFormat200_X(audioSession200_X));
		}
		/// <summary>
		/// The copy goes through Helper.CopyElements with this version's type passed as the type
		/// argument.
		/// </summary>
		protected void Initialize(TAudioSession initialObject)
		{
			Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}
		#endregion // Convertion Definition

		#region IFriendly Members

		/// <summary>
		/// This relies on a conversion to the version 12 XML type, so the result is of that older
		/// XML type.
		/// </summary>
		object IFriendlyConverter.Convert()
		{
			return (Aud200_12XML.TAudioSession)this;
		}
		#endregion
	}
}
