using System;
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.TeOae200_2 // must define another namespace because GnodXmlFriendlyXXX converters are to be used in both
{
	/// <summary> 
	/// This class is serialisable and great to use, but not exchangeable with scenarios. They expect Format_1 classes.
	/// </summary>
	[XmlType( Namespace="urn:schemas-jaldera-com:TeOae200_2" )]
	[XmlRoot( Namespace="urn:schemas-jaldera-com:TeOae200_2" )]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class TeOaeSession: BriteMex.Data.Oae.TeOae200_1.TeOaeSession, IFriendlyConverter
	{
		/// <summary>XML Namespace. Used also in DWSession, BinarySerializer, ObjectFriendlyConverter</summary>
		new public const string nameSpace = "urn:schemas-jaldera-com:TeOae200_2";

		/// <summary>Convert a TeOaeSession of any format to this format, where the conversion coped every field it recognizes</summary>
		public static TeOaeSession FromFormat200_X( BriteMex.Data.Oae.TeOae200.TeOaeSession format200_X )
		{
			// Instances that are already in this format are returned as they are, without copying,
			// so the caller and the source share one object.
			if ( format200_X is TeOaeSession )
			{
				// it's already a higher format, return cast.
				return (TeOaeSession) format200_X;
			}
			
			TeOaeSession result = new TeOaeSession();
			// Initialize applies the format_1 linear-flag inversion when the source is format_1.
			result.Initialize( format200_X );
			return result;
		}

		/// <summary>Default Constructor</summary>
		public TeOaeSession()
			: base()
		{
		}

		/// <summary>This is called by copy constructors of higher formats FromFormatX( .. ) methods. In here conversion happens!</summary>
		/// <remarks>For this format the method is redirected to a private Initialzie, that can be told not to apply conversion logic.</remarks>
		protected internal override void Initialize(global::BriteMex.Data.Oae.TeOae200.TeOaeSession format200)
		{
			// Conversion is always requested on this path. The overload with the flag lets
			// internal callers copy without inverting.
			this.Initialize( format200, true);
		}

		/// <summary>
		/// A same-format source is copied field by field with no conversion. Other sources go
		/// through the base copy and may then be fixed up.
		/// </summary>
		internal void Initialize(global::BriteMex.Data.Oae.TeOae200.TeOaeSession format200, bool fixup_Format_1_LinearError)
		{
			// Every format knows fields of itself and all of its predecessors.
			if (format200 is TeOaeSession)
			{
				// copy fields from same type like in clone constructor
				Helper.CopyElements( this, format200, typeof( TeOaeSession ) );
			}
			else // copy fields of any other type and apply format conversion.
			{
				// this is DWGatedSerializer.TeOae200L SerialInitialize("curve" .., i.e. asserted format is format_1
				base.Initialize( format200 );
				// this causes errors based on acquisition mode
				if (format200 is BriteMex.Data.Oae.TeOae200_1.TeOaeSession && fixup_Format_1_LinearError)
				{
					// Inverts the flag in the curves of the source object, not in copies. Calling
					// this twice on the same source restores the original values.
					FixupNonLinearTeOaeError( format200 );
				}
			}
		}

		private void FixupNonLinearTeOaeError(BriteMex.Data.Oae.TeOae200.TeOaeSession format200)
		{
			BriteMex.Data.Oae.TeOae200.TTeOAECurve curve;
			int count = format200.TeOae.Count;

			for (int i = 0; i < count ; i++)
			{
				curve = format200.TeOae[ i ];

				// fix only valid ones, such to not change version number
				if (curve!=null && curve.LinAquisMode != ValueHelper.UndefinedBool)
				{
					// inverse				
					curve.LinAquisMode = ( curve.LinAquisMode == TBool.bFalse ) ? TBool.bTrue : TBool.bFalse;
				}
			}
		}

		/// <summary>
		/// Hands back this same instance under the XML type so XmlSerializer can write it.
		/// </summary>
		object IFriendlyConverter.Convert()
		{	// returned object must be xml_serializable, cast to TeOaeSession only works on windows. 
			// in Mono doesn't work because XMLRootAttribute applied but type derives from our type. maybe Mono9072 changes this
			return (BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession) this;
		}
	}
}
