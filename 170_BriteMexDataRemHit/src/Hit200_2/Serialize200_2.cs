/*
 * Adds format 200_2, which keeps every 200_1 field and appends a list of free-style measurements.
 * Each measurement pairs a setup with a frequency curve and an input/output curve. The
 * ActionConverter attributes tie the class to the HIT_L and HIT_R data types with format 200,
 * extension 2. FromFormat200_X upgrades any 200-family session step by step, from 200 to 200_1 to
 * 200_2. The Clone methods build copies of a measurement and its setup through CopyElements and
 * VarList.Clone.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.RemHit.Hit200_2
{
	#region definitions

	public class TColor
	{
		/// <summary>
		/// Defaults to opaque black: alpha 255 and all colour channels 0.
		/// </summary>
		public TColor() { A = 255; R = G = B = 0; }
		[XmlAttribute]
		public byte A  { get; set; }
		[XmlAttribute]
		public byte R  { get; set; }
		[XmlAttribute]
		public byte G  { get; set; }
		[XmlAttribute]
		public byte B  { get; set; }
	}

	public enum THiTestType
	{
		/// <summary>
		/// Implicit values run from 0 for None to 6 for FreeStyleLive, and the aliases below reuse
		/// them, so ven65Db and ven50Db both equal 1 and TimeSignal equals 0.
		/// </summary>
		None,
		FreeStyleStdSweep,
		FreeStyleTeleSweep,
		FreeStyleFftAvg,
		FreeStyleSingleTone,
		FreeStyleInputOutput,
		FreeStyleLive,
		// names AuricalHit_0_9 uses
		ven65Db = FreeStyleStdSweep,
		ven50Db = FreeStyleStdSweep,
		wn65Db = FreeStyleFftAvg,
		ioWithFreqWithDefaults = FreeStyleInputOutput,
		// names the HIT free-style parser (317) uses
		HiTestFrCurve = 100, HiTestIOCurve = 101, GainCurve = 102, HiTestMpo = 103, HiTestNtr = 104, Speech = 105, Tone = 106,
		// names the HIT logic (442) uses; TimeSignal marks a test type with no stored setup
		StandardSweep = FreeStyleStdSweep, TeleSweep = FreeStyleTeleSweep, FftAvg = FreeStyleFftAvg,
		SingleTone = FreeStyleSingleTone, InputOutput = FreeStyleInputOutput, Live = FreeStyleLive, TimeSignal = None,
    }

	public class TFreeStyleMeasSetup : ICloneable
	{
		/// <summary>
		/// These starting values match the DefaultValue attributes below, so a fresh setup leaves
		/// CurveStyle, Comment, ViewAsGain and CouplerType out of the XML.
		/// </summary>
		public TFreeStyleMeasSetup()
		{
			HiTestType = THiTestType.FreeStyleStdSweep;
			CurveColor = new TColor();
			Comment = "";
			ViewAsGain = false;
			Parameters = new VarListByValue<Int32>();
			Attributes = new VarListByValue<string>();
			CurveStyle = -1;
			CouplerType = TCouplerType._2cc;
		}

		[XmlAttribute]
		public THiTestType HiTestType { get; set; }
		public TColor CurveColor { get; set; }
		[DefaultValue(-1)]
		public int CurveStyle { get; set; }
		[ConstantString(0, System.Runtime.InteropServices.CharSet.Auto)]
		[DefaultValue("")]
		public string Comment { get; set; }
		[DefaultValue(false)]
		public bool ViewAsGain { get; set; }
		[DefaultValue(TCouplerType._2cc)]
		public TCouplerType CouplerType { get; set; }

		[XmlArray]
		public VarListByValue<string> Attributes { get; set; }
		[XmlArray]
		public VarListByValue<Int32> Parameters { get; set; }

		#region ICloneable Members

		public object Clone()
		{
			// Fills a new instance with this setup's members through CopyElements, using the setup
			// type's member list.
			TFreeStyleMeasSetup fSMS = new TFreeStyleMeasSetup();
			BriteMex.Data.Common.Helper.CopyElements(fSMS, this, typeof(TFreeStyleMeasSetup));

			return fSMS;
		}

		#endregion
	}

	public class TFreeStyleMeasurement : ICloneable
	{
		public TFreeStyleMeasurement() 
		{
			Setup = new TFreeStyleMeasSetup();
			FrequencyCurve = new VarList<RemHit200.TFreqMeasPoint>();
			IoCurve = new VarList<TIOMeasPoint>();
		}

		public TFreeStyleMeasSetup Setup { get; set; }
		[XmlArray]
		public VarList<RemHit200.TFreqMeasPoint> FrequencyCurve { get; set; }
		[XmlArray]
		public VarList<TIOMeasPoint> IoCurve { get; set; }


		#region ICloneable Members

		public object Clone()
		{
			TFreeStyleMeasurement fSM = new TFreeStyleMeasurement();
			// Each part is cloned separately; a part set to null makes this throw, and a Clone
			// that returns another type leaves that part null because of the as cast.
			fSM.Setup = Setup.Clone() as TFreeStyleMeasSetup;
			fSM.FrequencyCurve = FrequencyCurve.Clone() as VarList<RemHit200.TFreqMeasPoint>;
			fSM.IoCurve = IoCurve.Clone() as VarList<TIOMeasPoint>;

			return fSM;
		}

		#endregion
	}


	[XmlType(Namespace = nameSpace), XmlRoot(Namespace = nameSpace)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.HIT_L, BriteMex.Data.Common.NoahDataPart.Public, 200, 2, 9651)]
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.HIT_R, BriteMex.Data.Common.NoahDataPart.Public, 200, 2, 9651)]
	public class HitSession : Hit200_1.HitSession
	{
		public const Int16 Format = 200;
		public const Int16 FormatExt = 2;
		public const string nameSpace = @"urn:schemas-jaldera-com:hit200_2";

		[XmlArray]
		public VarList<TFreeStyleMeasurement> FreeStyleMeasurements { get { return freeStyleMeasurements; } set { freeStyleMeasurements = value; } }

		new public static HitSession FromFormat200_X(Hit200.HitSession format200_X)
		{
			// An existing 200_2 session is returned as is, not copied, so the caller shares that
			// instance.
			if (format200_X is HitSession)
				return format200_X as HitSession;
			else if (format200_X is Hit200_1.HitSession)
				return HitSession.FromFormat200_1(format200_X as Hit200_1.HitSession);
			else
				return HitSession.FromFormat200_1(Hit200_1.HitSession.FromFormat200_X(format200_X));
		}

		private static HitSession FromFormat200_1(Hit200_1.HitSession format200_1)
		{
			HitSession format200_2 = new HitSession();
			// format200_1 is typed as 200_1, so this call resolves to the inherited
			// Initialize(Hit200_1.HitSession), which copies 200_1 members only;
			// FreeStyleMeasurements keeps the empty list from its initializer.
			format200_2.Initialize(format200_1);
			
			return format200_2;
		}

		protected internal void Initialize(HitSession format200_2)
		{
			Helper.CopyElements(this, format200_2, typeof(HitSession));
		}

		/// <summary>
		/// Starts empty, so converted sessions carry an empty list rather than null.
		/// </summary>
		VarList<TFreeStyleMeasurement> freeStyleMeasurements = new VarList<TFreeStyleMeasurement>();

	}

	#endregion
}
