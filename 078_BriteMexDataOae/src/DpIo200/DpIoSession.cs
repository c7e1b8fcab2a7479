using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
namespace BriteMex.Data.Oae.DpIo200
{
	//------------------------------------------------------------
	// Lets Define the Data Structure using the XML handling Types
	//------------------------------------------------------------
	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:DpIo200")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:DpIo200")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	/// <summary>
	/// Summary description for DpIoSession.
	/// </summary>
	public class DpIoSession
	{
		public const String nameSpace = "urn:schemas-jaldera-com:DpIo200" ;
		/// <summary>
		/// Must match the size of TDpIo6.
		/// </summary>
		public const int MaxMeasNo = 6 ;

		public DpIoSession()
		{			
		}

		private TDpIo6 dpIo = new TDpIo6() ;
		public  TDpIo6 DpIo
		{
			get
			{
				return dpIo;
			}
			set
			{
				this.dpIo = value ;
			}
		}

		/// <summary>
		/// This method makes a copy of all the data
		/// </summary>
		/// <param name="format200"></param>
		protected internal virtual void Initialize(DpIoSession format200)
		{
			// Copies every element of format200 into this instance, using this base type's members
			// as the template.
			Helper.CopyElements(this, format200, typeof(DpIoSession)) ;
		}
	}
}
