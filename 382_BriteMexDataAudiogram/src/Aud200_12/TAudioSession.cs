/*
 * Defines the Aud200_12 audio session, which adds a list of QuickSIN test types and a machine name
 * to the Aud200_11 session. The factory methods bring a session of any older format up to this
 * one. Older sessions go through Aud200_11 first, and the result is then built by copying into a
 * new instance. The friendly converter gives the Aud200_12XML form of the same session.
 */
namespace BriteMex.Data.Audiogram.Aud200_12
{
	using NorsaVel.BinarySerializer;
	using IxbeVel.XmlActionSerializer.Interface;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;

	public class TQuickSinTestType : System.ICloneable
	{
		public TQuickSinTestTypeEnum TestType { get; set; }

		public object Clone()
		{
			// TestType is the only member, so a new instance carrying the same value is a complete
			// copy.
			return new TQuickSinTestType { TestType = TestType };
		}
	}

	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	[XmlType(Namespace = "urn:schemas-jaldera-com:aud200_12")]
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_12")]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.Audiogram, BriteMex.Data.Common.NoahDataPart.Public, 200, 12, 9651)]
	public class TAudioSession : BriteMex.Data.Audiogram.Aud200_11.TAudioSession, IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:aud200_12";

		public static TAudioSession FromFormat200(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200)
		{
			TAudioSession audioSession200_12 = new TAudioSession();
			audioSession200_12.Initialize(audioSession200);
			// A plain Aud200 session is given no tone-threshold extension after initialization.
			audioSession200_12.ToneTHRAudiogramExtension = null;

			return audioSession200_12;
		}


		public static TAudioSession FromFormat200_11(BriteMex.Data.Audiogram.Aud200_11.TAudioSession audioSession200_11)
		{
			TAudioSession audioSession200_12 = new TAudioSession();
			audioSession200_12.Initialize(audioSession200_11);

			return audioSession200_12;
		}


		public static TAudioSession FromFormat200_X(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200_X)
		{
			// A session that is already Aud200_12 is returned as the same instance, not a copy.
			// Changes to the result therefore reach the caller's object.
			if (audioSession200_X is TAudioSession)
				return audioSession200_X as TAudioSession;
			if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_11.TAudioSession)
				return FromFormat200_11(audioSession200_X as BriteMex.Data.Audiogram.Aud200_11.TAudioSession);

			// Any other format is first raised to Aud200_11 by that class's own factory, then
			// copied into a new Aud200_12 session.
			return FromFormat200_11(BriteMex.Data.Audiogram.Aud200_11.TAudioSession.FromFormat200_X(audioSession200_X));
		}


		protected void Initialize(TAudioSession initialObject)
		{
			// Helper.CopyElements is given this class as the type that guides the copy from
			// initialObject into this instance.
			BriteMex.Data.Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}


		#region Variables
		VarList<TQuickSinTestType> quickSinTestTypeList = new VarList<TQuickSinTestType>();
		#endregion


		#region Properties
		public VarList<TQuickSinTestType> QuickSinTestTypeList
		{
			get
			{
				return quickSinTestTypeList;
			}
			set
			{
				quickSinTestTypeList = value;
			}
		}

		/// <summary>
		/// The ConstantString attribute sets a length of 80 and a Unicode charset for MachineName.
		/// </summary>
		[DefaultValue("")]
		[ConstantString(80, System.Runtime.InteropServices.CharSet.Unicode)]
		public string MachineName { get; set; }
		#endregion


		object IFriendlyConverter.Convert()
		{
			// The cast hands back this session as the Aud200_12XML session type, which is what
			// callers of IFriendlyConverter receive.
			return (Aud200_12XML.TAudioSession)this;
		}
	}
}
