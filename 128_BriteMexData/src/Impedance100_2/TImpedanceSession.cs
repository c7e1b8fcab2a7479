/*
 * Defines the Impedance100_2 stored session: a TImpedanceSessionBase plus a perforated ETF test
 * and a TImpedanceExtension block. The extension holds action and device identity, initials, a
 * client note, a 40-entry reflex array, and extension arrays that annotate the session's tests.
 * The session constructor links each extension array to the master array it extends, and the
 * conversions rely on those pairs lining up by index. FromFormat100_X and Initialize bring other
 * session formats into this shape, and the IFriendlyConverter path turns a session into the flat
 * XPort form. The Size class lists fixed byte sizes of the binary records.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;

using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;

using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Impedance100_1;
using BriteMex.Data.Impedance100;
using TEtfPerfTest1 = BriteMex.Data.Impedance100_1.TEtfPerfTest1;

namespace BriteMex.Data.Impedance100_2
{
	[XmlType(TypeName = "BriteMex.Data.Impedance100_2.Defines")]
	public class ImpDefines : Impedance100.ImpDefines
	{
		/// <summary>
		/// The new modifier hides the base constants of the same names within this namespace.
		/// Constants are bound at compile time, so code that names this class sees 24, 40 and 300,
		/// while code that names the base or Impedance100_1 class sees those classes' values.
		/// </summary>
		public new const int NUM_OF_PUB_EXT_REFLEXES = 24;
		public new const int NUM_OF_NOAH_REFLEXES = 40;
		public new const int CLIENT_NOTE_LEN = 300;
	};

	/// <summary>
	/// Fixed-size reflex array whose size, 40, comes from the hiding constant above rather than
	/// from the base definitions.
	/// </summary>
	public class TReflexTestNUM_OF_NOAH_REFLEXES : ArrayOf<Impedance100.TReflexTest>
	{
		protected override int GetSize()
		{
			return ImpDefines.NUM_OF_NOAH_REFLEXES;
		}
	}

	/// <summary>
	/// Extension array paired with a TReflexTestNUM_OF_NOAH_REFLEXES master. Both report a size of
	/// 40, and the conversions treat entry i of one as belonging to entry i of the other.
	/// </summary>
	public class TReflexTestExtNUM_OF_NOAH_REFLEXES : ArrayWithMaster<TReflexTestExt, TReflexTestNUM_OF_NOAH_REFLEXES, Impedance100.TReflexTest>
	{
		protected override int GetSize()
		{
			return ImpDefines.NUM_OF_NOAH_REFLEXES;
		}
	}

	[XmlType(TypeName = "BriteMex.Data.Impedance100_2.TImpedanceExtension")]
	public class TImpedanceExtension
	{
		/// <summary>
		/// 0 is both the field's initial value and its DefaultValue, so an ActionID that was never
		/// set is left out of the XML.
		/// </summary>
		public const int ActionIDDefault = 0;

		[XmlAttribute]
		[DefaultValue(ActionIDDefault)]
		public int ActionID
		{
			get { return actionID; }
			set { actionID = value; }
		}
		private int actionID;

		[DefaultValue((short)0)] // Needed for StringBlock
		public short LenDeviceID
		{
			get { return (short)DeviceID.Length; }
			set { }
		}
		public bool ShouldSerializeLenDateAndTime() { return false; } // Prevent this property from being serialized

		[DefaultValue("")]
		[ConstantString(30, CharSet.Unicode)]
		public string DeviceID
		{
			get
			{
				return deviceID;
			}
			set
			{
				deviceID = value;
			}
		}
		private string deviceID = String.Empty;

		[DefaultValue(0)]
		public int EarDataSwapCnt
		{
			get { return earDataSwapCnt; }
			set { earDataSwapCnt = value; }
		}
		private int earDataSwapCnt;

		[DefaultValue((short)0)] // Needed for StringBlock
		public short LenUserInitials
		{
			get { return (short)UserInitials.Length; }
			set { }
		}
		public bool ShouldSerializeLenUserInitials() { return false; } // Prevent this property from being serialized

		[DefaultValue("")]
		[ConstantString(4, CharSet.Unicode)]
		public string UserInitials
		{
			get
			{
				return userInitials;
			}
			set
			{
				userInitials = value;
			}
		}
		private string userInitials = String.Empty;

		[DefaultValue((short)0)] // Needed for StringBlock
		public short LenClientNote
		{
			get { return (short)ClientNote.Length; }
			set { }
		}
		public bool ShouldSerializeLenClientNote() { return false; } // Prevent this property from being serialized

		[DefaultValue("")]
		[ConstantString(ImpDefines.CLIENT_NOTE_LEN + 1, CharSet.Unicode)]
		public string ClientNote
		{
			get
			{
				return clientNote;
			}
			set
			{
				clientNote = value;
			}
		}
		private string clientNote = String.Empty;

		/// <summary>
		/// A second 40-entry reflex store kept inside the extension, separate from the reflex array
		/// of the base session. ReflexTestExt is paired with this array, not with the base one.
		/// </summary>
		public TReflexTestNUM_OF_NOAH_REFLEXES ReflexTest
		{
			get { return reflexTest; }
			set { reflexTest = value; }
		}
		private TReflexTestNUM_OF_NOAH_REFLEXES reflexTest = new TReflexTestNUM_OF_NOAH_REFLEXES();

		public TTympTestExt3 TympTestExt
		{
			get { return tympTestExt; }
			set { tympTestExt = value; }
		}
		private TTympTestExt3 tympTestExt = new TTympTestExt3();

		public TReflexTestExtNUM_OF_NOAH_REFLEXES ReflexTestExt
		{
			get { return reflexTestExt; }
			set { reflexTestExt = value; }
		}
		private TReflexTestExtNUM_OF_NOAH_REFLEXES reflexTestExt = new TReflexTestExtNUM_OF_NOAH_REFLEXES();

		public TEtfIntactTestExt1 EtfIntactTestExt
		{
			get { return etfIntactTestExt; }
			set { etfIntactTestExt = value; }
		}
		private TEtfIntactTestExt1 etfIntactTestExt = new TEtfIntactTestExt1();

		public TEtfPerfTestExt1 EtfPerforatedTestExt
		{
			get { return etfPerforatedTestExt; }
			set { etfPerforatedTestExt = value; }
		}
		private TEtfPerfTestExt1 etfPerforatedTestExt = new TEtfPerfTestExt1();
	}

	[XmlType(Namespace = TImpedanceSession.nameSpace)]
	[XmlRoot(Namespace = TImpedanceSession.nameSpace)]
	public class TImpedanceSession : Impedance100.TImpedanceSessionBase, IFriendlyConverter
	{
		/// <summary>
		/// Field initializers have already created the extension block and the perforated test, so
		/// these calls only link each extension array to its master. Assigning a new NOAHExt or
		/// EtfPerforatedTest later through the setters does not repeat this linking.
		/// </summary>
		public TImpedanceSession()
		{
			NOAHExt.TympTestExt.SetMaster(TympTest);
			NOAHExt.EtfPerforatedTestExt.SetMaster(EtfPerforatedTest);
			NOAHExt.EtfIntactTestExt.SetMaster(EtfIntactTest);
			NOAHExt.ReflexTestExt.SetMaster(NOAHExt.ReflexTest);
		}

		public TEtfPerfTest1 EtfPerforatedTest
		{
			get { return etfPerforatedTest; }
			set { etfPerforatedTest = value; }
		}
		private TEtfPerfTest1 etfPerforatedTest = new TEtfPerfTest1();
		public TImpedanceExtension NOAHExt
		{
			get { return nOAHExt; }
			set { nOAHExt = value; }
		}
		private TImpedanceExtension nOAHExt = new TImpedanceExtension();

		#region NameSpaces Constants
		public new const string nameSpace = "urn:schemas-jaldera-com:impedance100_2";
		internal const string currentNameSpace = "BriteMex.Data.Impedance100_2";
		#endregion

		#region IFriendlyXml2Data Members

		/// <summary>
		/// Creates an empty XPort session and fills it with FromNoah. Because this is an
		/// Impedance100_2 session, overload resolution picks the Impedance100_2 overload, which
		/// copies the extension data along with the base tests.
		/// </summary>
		object IFriendlyConverter.Convert()
		{
			BriteMex.Data.Impedance100_2_XPort.TImpedanceSession session = new BriteMex.Data.Impedance100_2_XPort.TImpedanceSession();
			BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.FromNoah(session, this);
			return session;
		}

		#endregion

		/// <summary>
		/// Interface that makes this impedance data compatible with old impedance logic.
		/// </summary>
		/// <param name="format100_X">The source from which the data will be extracted. If it format1002, and no conversion is need the data are copeid and the source can be relased. Otherwise some parts of the source are shared.</param>
		/// <returns>New instance of format1002 reperesenting the data from the sourec.</returns>
		public new static TImpedanceSession FromFormat100_X(TImpedanceSessionBase format100_X)
		{
			// An existing Impedance100_2 session is returned as the same instance, not a copy, so
			// changes to the result also show in the argument. Any other format gets a new session
			// filled by Initialize.
			if (format100_X is TImpedanceSession)
				return format100_X as TImpedanceSession;

			TImpedanceSession tis = new TImpedanceSession();
			tis.Initialize(format100_X);
			return tis;
		}

		/// <summary>
		/// Copies all data from 
		/// </summary>
		/// <param name="format100_X"></param>
		protected internal override void Initialize(TImpedanceSessionBase format100_X)
		{
			// A source of the same type is copied element by element through Helper.CopyElements
			// for the TImpedanceSession type. Any other format goes to the base initializer.
			if (format100_X is TImpedanceSession)
			{
				Helper.CopyElements(this, format100_X, typeof(TImpedanceSession));
				return;
			}
			base.Initialize(format100_X); // Call the base initializer.			
		}
	}

	// -------------------------------------------- Constants -------------------------
	[XmlType(TypeName = "BriteMex.Data.Impedance100_2.Size")]
	public class Size : Impedance100.Size
	{
		/// <summary>
		/// Byte sizes of the binary records, with some entries built from smaller ones. For
		/// example, TMeasInfo = 4 + 68 = 72, and TTympTestExt = 80 + 72 + 2 = 154.
		/// </summary>
		public const int TNormRegion = 80;
		public const int TTyMeasCondExt = TNormRegion; // BugOrNot: the size of this structure actually show be 78, but
		// due ot some memeber alignment it es extended to 80 bytes. For this to work proprly, 
		// this structure should not have any alignment.
		public const int TNoahDateAndTime = 68;
		public const int TMeasInfo = (4 + TNoahDateAndTime); // TestID_Size + TimeStamp_Size;
		public const int TTympTestExt = TTyMeasCondExt + TMeasInfo + 2; // TTyMeasCondExt_Size + TMeasInfo_Size + 2(W);
		public const int TImpMeasCondExt = 20;
		public const int TDeflectionMark = 6;
		public const int TDeflectionMarks = 64;
		public const int TReflexTestExt = 158;
		public const int TEtfIntactTestExt = 72;

		public const int TEtfPerfTestExt = 122;
		#region NOAHIIData
		public const int TImpedanceExtension = 39500;
		#endregion
		public const int TImpedanceSession = 62196;
	}
}
