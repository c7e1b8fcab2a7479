/*
 * Defines the XML form of video otoscopy data, where each image's bytes are carried as a Base64
 * string so the whole object can be written as text. Two implicit operators convert between this
 * form and the binary form in VideoOtoscopy_0_0. Each operator creates an empty target and passes
 * it to Noah2Xml or Xml2Noah, which copy the images one by one in list order.
 * IFriendlyConverter.Convert on either class calls the opposite operator, so the two forms can be
 * turned into each other in both directions.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

#pragma warning disable 1591

namespace BriteMex.Data.VideoOtoscopy_0_0XML
{
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:VideoOtoscopy0_0XML")]
	public class VideoOtoscopyImage : ICloneable
	{
		public string Image { get; set; }
		public string Comment { get; set; }
		public string Drawings { get; set; }
		public DateTime Date { get; set; }
		#region ICloneable Members

		/// <summary>
		/// Every property is a string or a DateTime, so a member-wise copy gives the clone values
		/// that assigning to this image's properties cannot change.
		/// </summary>
		public object Clone()
		{
			return new VideoOtoscopyImage
			{
				Comment = Comment,
				Drawings = Drawings,
				Date = Date,
				Image = Image
			};
		}

		#endregion
	}

	[XmlRoot(Namespace = "urn:schemas-jaldera-com:VideoOtoscopy0_0XML")]
	[XmlType(Namespace = "urn:schemas-jaldera-com:VideoOtoscopy0_0XML")]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.VideoOTOSkopie_Links, BriteMex.Data.Common.NoahDataPart.Xml, 0, 0, 9651)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.VideoOTOSkopie_Rechts, BriteMex.Data.Common.NoahDataPart.Xml, 0, 0, 9651)]
	public class VideoOtoscopy : IFriendlyConverter
	{
		private VarList<VideoOtoscopyImage> images = new VarList<VideoOtoscopyImage>();

		public const string NameSpace = "urn:schemas-jaldera-com:VideoOtoscopy0_0XML";

		public VarList<VideoOtoscopyImage> Images
		{
			get { return images; }
			set { images = value; }
		}


		#region IFriendlyConverter Members

		object IFriendlyConverter.Convert()
		{
			return (VideoOtoscopy_0_0.VideoOtoscopy)this;
		}

		#endregion

		public static implicit operator VideoOtoscopy(VideoOtoscopy_0_0.VideoOtoscopy videoOtoscopy)
		{
			VideoOtoscopy videoOtoscopyXml = new VideoOtoscopy();
			Noah2Xml(videoOtoscopy, videoOtoscopyXml);

			return videoOtoscopyXml;
		}

		/// <summary>
		/// Appends to the target's Images without clearing it, so any images already in the target
		/// stay ahead of the copied ones; the implicit operator always passes a new, empty object.
		/// </summary>
		protected static void Noah2Xml(VideoOtoscopy_0_0.VideoOtoscopy videoOtoscopy, VideoOtoscopy videoOtoscopyXml)
		{
			for (int i = 0; i < videoOtoscopy.Images.Count; i++)
			{
				VideoOtoscopy_0_0.VideoOtoscopyImage od = videoOtoscopy.Images[i];
				VideoOtoscopyImage odXml = new VideoOtoscopyImage();

				odXml.Comment = od.Comment;
				odXml.Drawings = od.Drawings;
				odXml.Date = od.Date;
				byte[] buffer = od.Image.ToArray();
				// For example, image bytes {1, 2, 3} become "AQID"; an image with no bytes becomes
				// the empty string.
				odXml.Image = System.Convert.ToBase64String(buffer);
				videoOtoscopyXml.Images.Add(odXml);
			}
		}

		public static implicit operator VideoOtoscopy_0_0.VideoOtoscopy(VideoOtoscopy videoOtoscopyXml)
		{
			var videoOtoscopy = new VideoOtoscopy_0_0.VideoOtoscopy();

			Xml2Noah(videoOtoscopyXml, videoOtoscopy);

			return videoOtoscopy;
		}

		/// <summary>
		/// Like Noah2Xml, this appends to the target list in source order.
		/// </summary>
		protected static void Xml2Noah(VideoOtoscopy videoOtoscopyXml, VideoOtoscopy_0_0.VideoOtoscopy videoOtoscopy)
		{
			for (int i = 0; i < videoOtoscopyXml.Images.Count; i++)
			{
				VideoOtoscopyImage od = videoOtoscopyXml.Images[i];
				VideoOtoscopy_0_0.VideoOtoscopyImage odXml = new VideoOtoscopy_0_0.VideoOtoscopyImage();

				odXml.Comment = od.Comment;
				odXml.Drawings = od.Drawings;
				odXml.Date = od.Date;
				// A null Image throws ArgumentNullException and text that is not valid Base64
				// throws FormatException; in either case the images added before it remain in the
				// target.
				var buffer = System.Convert.FromBase64String(od.Image);
				odXml.Image.FromArray(buffer);
				videoOtoscopy.Images.Add(odXml);
			}
		}
	}
}
