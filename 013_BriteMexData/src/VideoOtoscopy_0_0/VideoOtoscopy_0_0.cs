/*
 * Defines the binary-serialized form of video otoscopy data: a VideoOtoscopy holds a VarList of
 * images, each with raw bytes, a comment, drawings and a date. Both the left and right ear data
 * types map to this same class through two ActionConverter attributes. Conversion to the XML form
 * goes through the explicit interface Convert, which relies on the implicit operators declared on
 * the XML class.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

#pragma warning disable 1591

namespace BriteMex.Data.VideoOtoscopy_0_0
{
	public class VideoOtoscopyImage : ICloneable
	{
		#region ICloneable Members

		/// <summary>
		/// The new object's Image is the fresh ByteList from the field initializer, so it is filled
		/// from this image's byte array instead of sharing the same list; the strings and the
		/// DateTime are assigned directly.
		/// </summary>
		public object Clone()
		{
			VideoOtoscopyImage videoOtoscopyImage = new VideoOtoscopyImage
			{
				Comment = Comment,
				Drawings = Drawings,
				Date = Date
			};
			byte[] buffer = this.Image.ToArray();
			videoOtoscopyImage.Image.FromArray(buffer);

			return videoOtoscopyImage;
		}

		#endregion

		private ByteList image = new ByteList();

		public ByteList Image
		{
			get { return image; }
			set { image = value; }
		}

		[ConstantString(0, CharSet.Auto)]
		public string Comment { get; set; }

		[ConstantString(0, CharSet.Auto)]
		public string Drawings { get; set; }

		public DateTime Date { get; set; }
	}

	[XmlRoot(Namespace = "urn:schemas-jaldera-com:videootoscopy_0_0_9651")]
	[XmlType(Namespace = "urn:schemas-jaldera-com:videootoscopy_0_0_9651")]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.VideoOTOSkopie_Links, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.VideoOTOSkopie_Rechts, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
	public class VideoOtoscopy : IFriendlyConverter
	{
		private VarList<VideoOtoscopyImage> images = new VarList<VideoOtoscopyImage>();

		public const string NameSpace = "urn:schemas-jaldera-com:videootoscopy_0_0_9651";

		public VarList<VideoOtoscopyImage> Images
		{
			get { return images; }
			set { images = value; }
		}


		#region IFriendlyConverter Members

		/// <summary>
		/// The cast resolves to the implicit operator on the XML VideoOtoscopy, which turns each
		/// image's bytes into a Base64 string.
		/// </summary>
		object IFriendlyConverter.Convert()
		{
			return (VideoOtoscopy_0_0XML.VideoOtoscopy)this;
		}

		#endregion
	}
}
