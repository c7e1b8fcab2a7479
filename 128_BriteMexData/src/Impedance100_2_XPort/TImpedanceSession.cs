/*
 * Holds the impedance session in the flat XPort form and moves data between it and the stored
 * session formats. ToNoah spreads an XPort session over an Impedance100_2 session, writing each
 * base test and its matching extension entry at the same index. The FromNoah overloads copy the
 * shared base tests first and then lay the extension data over them; the overload used depends on
 * the source's static type. Every copy writes into containers both sides already hold, so the
 * destination must be constructed before the call. Each loop assumes the destination arrays are at
 * least as long as the source count it iterates over.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Impedance100;
using BriteMex.Data.Impedance100_1;

namespace BriteMex.Data.Impedance100_2_XPort
{
	[XmlType( Namespace = TImpedanceSession.nameSpace )]
	[XmlRoot( Namespace = TImpedanceSession.nameSpace )]
	public class TImpedanceSession : ICloneable, IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:impedance100_2_XPort";

		public int ActionID
		{
			get { return actionID; }
			set { actionID = value; }
		}
		private int actionID;

		public string DeviceID
		{
			get { return deviceID; }
			set { deviceID = value; }
		}

		public int EarDataSwapCnt
		{
			get { return earDataSwapCnt; }
			set { earDataSwapCnt = value; }
		}
		private int earDataSwapCnt;

		public string UserInitials
		{
			get { return userInitials; }
			set { userInitials = value; }
		}

		public string ClientNote
		{
			get { return clientNote; }
			set { clientNote = value; }
		}

		public TTympTest3 TympTest
		{
			get { return tympTest; }
			set { tympTest = value; }
		}

		public TReflexTestNUM_OF_NOAH_REFLEXES ReflexTest
		{
			get { return reflexTest; }
			set { reflexTest = value; }
		}

		public TEtfIntactTest1 EtfIntactTest
		{
			get { return etfIntactTest; }
			set { etfIntactTest = value; }
		}

		public TEtfPerfTest1 EtfPerforatedTest
		{
			get { return etfPerforatedTest; }
			set { etfPerforatedTest = value; }
		}

		#region Temporarily Private Testing Session class
		public static void ToNoah(Impedance100_2.TImpedanceSession noah, TImpedanceSession xPort)
		{
			#region Copy from XPort to new NOAH storage
			// These header fields have no counterpart in the base session, so they are stored only
			// in NOAHExt.
			noah.NOAHExt.ActionID = xPort.ActionID;
			noah.NOAHExt.ClientNote = xPort.ClientNote;
			noah.NOAHExt.DeviceID = xPort.DeviceID;
			noah.NOAHExt.EarDataSwapCnt = xPort.EarDataSwapCnt;
			noah.NOAHExt.UserInitials = xPort.UserInitials;

			// Each tymp test writes the base entry and the extension entry at the same index. This
			// keeps the pair aligned for FromNoah, which reads them back by that index.
			for (int i = 0; i < xPort.TympTest.Count; ++i)
			{
				TTympTest.ToNoah(noah.TympTest[i], xPort.TympTest[i]);
				TTympTest.ToNoahExt(noah.NOAHExt.TympTestExt[i], xPort.TympTest[i]);
			}
			// The base reflex array may hold fewer entries than the export list, so only up to its
			// Capacity are copied there. For example, 40 export reflexes with a capacity of 10
			// fill 10 base entries, while the next loop stores all 40 in the extension arrays.
			for (int i = 0; i < Math.Min(xPort.ReflexTest.Count, noah.ReflexTest.Capacity); ++i)
			{
				TReflexTest.ToNoahOrg(noah.ReflexTest[i], xPort.ReflexTest[i]);
			}
			for (int i = 0; i < xPort.ReflexTest.Count; ++i)
			{
				TReflexTest.ToNoah(noah.NOAHExt.ReflexTest[i], xPort.ReflexTest[i]);
				TReflexTest.ToNoahExt(noah.NOAHExt.ReflexTestExt[i], xPort.ReflexTest[i]);
			}
			// Only the entry at index 0 of each ETF test is transferred.
			TEtfIntactTest.ToNoah(noah.EtfIntactTest[0], xPort.EtfIntactTest[0]);
			TEtfIntactTest.ToNoahExt(noah.NOAHExt.EtfIntactTestExt[0], xPort.EtfIntactTest[0]);

			TEtfPerfTest.ToNoah(noah.EtfPerforatedTest[0], xPort.EtfPerforatedTest[0]);
			TEtfPerfTest.ToNoahExt(noah.NOAHExt.EtfPerforatedTestExt[0], xPort.EtfPerforatedTest[0]);
			#endregion
		}

		/// <summary>
		/// Fills only the data every format shares: tymp tests, reflex tests and the first intact
		/// ETF test. The typed overloads call this first and then add their own extension data.
		/// </summary>
		public static void FromNoah(TImpedanceSession xPort, TImpedanceSessionBase noah)
		{
			for (int i = 0; i < noah.TympTest.Count; ++i)
			{
				TTympTest.FromNoah(xPort.TympTest[i], noah.TympTest[i]);
			}
			for (int i = 0; i < noah.ReflexTest.Count; ++i)
			{
				TReflexTest.FromNoah(xPort.ReflexTest[i], noah.ReflexTest[i]);
			}
			TEtfIntactTest.FromNoah(xPort.EtfIntactTest[0], noah.EtfIntactTest[0]);
		}

		public static void FromNoah(TImpedanceSession xPort, Impedance100_1.TImpedanceSession noah)
		{
			// The cast makes overload resolution pick the base-format overload; passing noah
			// uncast would select this same overload again and recurse.
			FromNoah(xPort, noah as TImpedanceSessionBase);
			TEtfPerfTest.FromNoah(xPort.EtfPerforatedTest[0], noah.EtfPerforatedTest[0]);

			xPort.ActionID = noah.NOAHExt.ActionID;
			xPort.ClientNote = noah.NOAHExt.ClientNote;
			xPort.DeviceID = noah.NOAHExt.DeviceID;
			xPort.EarDataSwapCnt = noah.NOAHExt.EarDataSwapCnt;
			xPort.UserInitials = noah.NOAHExt.UserInitials;

			int startIndex;
			int i;
			// NOAH tyms and ext tyms are kept aligned, so we can loop between
			for (i = 0; i < noah.TympTest.Count; ++i)
			{
				TTympTest.FromNoahExt(xPort.TympTest[i], noah.NOAHExt.TympTestExt[i]);
			}

			// Public extension data lands on export indexes 0 to P-1, where P is
			// ReflexTestPublicExt.Count, on top of the entries already filled from the base reflex
			// array.
			for (i = 0; i < noah.NOAHExt.ReflexTestPublicExt.Count; ++i) // xport format reflex test may be > than NOAH file
			{
				TReflexTest.FromNoahExt(xPort.ReflexTest[i], noah.NOAHExt.ReflexTestPublicExt[i]);
			}
			// Extension reflexes are placed after the public extension reflexes in the export
			// list.
			startIndex = noah.NOAHExt.ReflexTestPublicExt.Count;
			for (i = 0; i < noah.NOAHExt.ReflexTest.Count; ++i)
			{
				TReflexTest.FromNoah(xPort.ReflexTest[startIndex], noah.NOAHExt.ReflexTest[i]);
				TReflexTest.FromNoahExt(xPort.ReflexTest[startIndex], noah.NOAHExt.ReflexTestExtrasExt[i]);
				++startIndex;
			}

			TEtfIntactTest.FromNoahExt(xPort.EtfIntactTest[0], noah.NOAHExt.EtfIntactTestExt[0]);

			// ETF Perf always the same size
			TEtfPerfTest.FromNoahExt(xPort.EtfPerforatedTest[0], noah.NOAHExt.EtfPerforatedTestExt[0]);
		}

		public static void FromNoah(TImpedanceSession xPort, Impedance100_2.TImpedanceSession noah)
		{
			// Same cast as in the Impedance100_1 overload, which reaches the shared copy without
			// recursing.
			FromNoah(xPort, noah as TImpedanceSessionBase);
			TEtfPerfTest.FromNoah(xPort.EtfPerforatedTest[0], noah.EtfPerforatedTest[0]);

			xPort.ActionID = noah.NOAHExt.ActionID;
			xPort.ClientNote = noah.NOAHExt.ClientNote;
			xPort.DeviceID = noah.NOAHExt.DeviceID;
			xPort.EarDataSwapCnt = noah.NOAHExt.EarDataSwapCnt;
			xPort.UserInitials = noah.NOAHExt.UserInitials;

			// NOAH tyms and ext tyms are kept aligned, so we can loop between
			for (int i = 0; i < noah.TympTest.Count; ++i)
			{
				TTympTest.FromNoahExt(xPort.TympTest[i], noah.NOAHExt.TympTestExt[i]);
			}

			// NoahOrg reflexes and extras are kept aligned
			for (int i = 0; i < noah.NOAHExt.ReflexTest.Count; ++i)
			{
				TReflexTest.FromNoah(xPort.ReflexTest[i], noah.NOAHExt.ReflexTest[i]);
				TReflexTest.FromNoahExt(xPort.ReflexTest[i], noah.NOAHExt.ReflexTestExt[i]);
			}

			TEtfIntactTest.FromNoah(xPort.EtfIntactTest[0], noah.EtfIntactTest[0]);
			TEtfIntactTest.FromNoahExt(xPort.EtfIntactTest[0], noah.NOAHExt.EtfIntactTestExt[0]);

			// ETF Perf always the same size
			TEtfPerfTest.FromNoah(xPort.EtfPerforatedTest[0], noah.EtfPerforatedTest[0]);
			TEtfPerfTest.FromNoahExt(xPort.EtfPerforatedTest[0], noah.NOAHExt.EtfPerforatedTestExt[0]);
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone is shallow. The clone shares the strings and the tymp, reflex and ETF
		/// containers with the original, so changing a test through one shows in the other.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		#endregion

		#region IFriendlyXml2Data Members

		/// <summary>
		/// The new Impedance100_2 session's constructor has already linked its extension arrays to
		/// their masters before ToNoah fills both.
		/// </summary>
		object IFriendlyConverter.Convert()
		{
			Impedance100_2.TImpedanceSession session = new Impedance100_2.TImpedanceSession();
			ToNoah(session, this);
			return session;
		}

		#endregion

		/// <summary>
		/// Strings start empty and the containers are created here because ToNoah and FromNoah
		/// write into them rather than replacing them.
		/// </summary>
		private string deviceID = String.Empty;
		private string userInitials = String.Empty;
		private string clientNote = String.Empty;
		private TTympTest3 tympTest = new TTympTest3();
		private TReflexTestNUM_OF_NOAH_REFLEXES reflexTest = new TReflexTestNUM_OF_NOAH_REFLEXES();
		private TEtfIntactTest1 etfIntactTest = new TEtfIntactTest1();
		private TEtfPerfTest1 etfPerforatedTest = new TEtfPerfTest1();
	}
}
