using System;

using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;

namespace BriteMex.Data.RemHit.Rem200_1XML
{
	/// <summary>
	/// A dynamic curve extended with measurement conditions and two frequency curves, used on the
	/// XML side.
	/// </summary>
	public class Measurement: BriteMex.Data.RemHit.Rem200_1.TDynamicCurve
	{
		private TRHMeasCond measCond = new TRHMeasCond();
		public TRHMeasCond MeasCond
		{
			get {return this.measCond;}
			set {this.measCond = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member MeasCond should be serialized.</returns>
		public bool ShouldSerializeMeasCond()
		{
			return this.measCond.IsValid();
		}
	
		/// <summary>
		/// Looped frequency curve.
		/// </summary>
		private TFreqMeasPoint169 freqCrv = new TFreqMeasPoint169();
		public TFreqMeasPoint169 FreqCrv
		{
			get {return this.freqCrv;}
			set {this.freqCrv = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member FreqCrv should be serialized.</returns>
		public bool ShouldSerializeLFreqCrv()
		{
			return this.freqCrv.Count > 0;
		}

		/// <summary>
		/// Unlooped frequency curve.
		/// </summary>
		private TFreqMeasPoint169 freqCrvREIR = new TFreqMeasPoint169();
		public TFreqMeasPoint169 FreqCrvREIR
		{
			get {return this.freqCrvREIR;}
			set {this.freqCrvREIR = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member FreqCrvREIR should be serialized.</returns>
		public bool ShouldSerializeLFreqCrvREIR()
		{
			return this.freqCrvREIR.Count > 0;
		}

		/// <summary>
		/// Requires both valid measurement conditions and a non-empty looped curve. The REIR curve
		/// alone is not enough.
		/// </summary>
		public override bool IsValid()
		{
			return this.MeasCond.IsValid() && this.FreqCrv.Count > 0;
		}
	}

	[XmlRoot(Namespace="urn:schemas-jaldera-com:rem200_1XML")]
	public class TTargetCurve: BriteMex.Data.RemHit.Rem200.TTargetCurve
	{
		#region public constants
		/// <summary>
		/// default Id
		/// </summary>
		private const int defaultId = -1;
		#endregion

		private int id = defaultId;

		/// <summary>
		/// Id
		/// </summary>
		[DefaultValue(defaultId)]
		public int Id
		{
			get {return this.id;}
			set {this.id = value;}
		}

		private TTargetPoint24 splTarget = new TTargetPoint24();
		public TTargetPoint24 SplTarget
		{
			get {return this.splTarget;}
			set {this.splTarget = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member SplTarget should be serialized.</returns>
		public bool ShouldSerializeSplTarget()
		{
			return this.splTarget.Count > 0;
		}

		private TTargetPoint24 aidedGainTarget = new TTargetPoint24();
		public TTargetPoint24 AidedGainTarget
		{
			get {return this.aidedGainTarget;}
			set {this.aidedGainTarget = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member AidedGainTarget should be serialized.</returns>
		public bool ShouldSerializeAidedGainTarget()
		{
			return this.aidedGainTarget.Count > 0;
		}
		/// <summary>
		/// A target is kept when any one of its IG, SPL or aided-gain parts is valid.
		/// </summary>
		public override bool IsValid()
		{
			if (base.IsValid() ||
				this.SplTarget.IsValid() || 
				this.AidedGainTarget.IsValid())
				return true;
			return false;
		}
	}

	public class TTargetCurve5: ArrayOf<TTargetCurve>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	public class Measurement5: ArrayOf<Measurement>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	/// <summary>
	/// Summary description for RemSession.
	/// </summary>
	[System.Xml.Serialization.XmlType(Namespace="urn:schemas-jaldera-com:rem200_1XML")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:rem200_1XML")]
	public class RemSession: RemSessionBase, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		#region public constants
		/// <summary>namespace of this version of REM</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_1XML";
		#endregion

		private TTargetCurve5 target = new TTargetCurve5();
		private TRECMeas rECoupler = new TRECMeas();

		#region public properties
		/// <summary>
		/// FTargetCurve.
		/// </summary>
		public TTargetCurve5 Target
		{
			get {return this.target;}
			set {this.target = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member Target should be serialized.</returns>
		public bool ShouldSerializeTarget()
		{
			return this.target.Count > 0;
		}

		/// <summary>
		/// RECoupler measurement.
		/// </summary>
		public TRECMeas RECoupler
		{
			get {return this.rECoupler;}
			set {this.rECoupler = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member RECoupler should be serialized.</returns>
		public bool ShouldSerializeRECoupler()
		{
			return this.rECoupler.IsValid();
		}
		#endregion

		#region IFriendlyConverter implementation
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (BriteMex.Data.RemHit.Rem200_1.RemSession)this;
		}
		#endregion

		#region Type converter
		public static implicit operator RemSession(BriteMex.Data.RemHit.Rem200_1.RemSession remSession200_1)
		{
			RemSession remSessionXml = new RemSession();

			// Unlike 200_2, this version has no fitting-rule settings to carry across.
			GetXmltargets(remSession200_1.AllTargets, remSession200_1.SplTargets, remSession200_1.AidedGainTargets, remSession200_1.RearExtension, remSessionXml.Target);
			remSessionXml.RECoupler = remSession200_1.RECoupler;
			XmlBaseFromRem200_1(remSession200_1, remSessionXml, true);
			return remSessionXml;
		}

		/// <param name="noahIgTargets">IG.</param>
		/// <param name="noahSplTargets">SPL.</param>
		/// <param name="noahAgTargets">AG.</param>
		/// <param name="noahRearExtension">rear dynamic.</param>
		/// <param name="xmlTargets">XmlTargets.</param>
		private static void GetXmltargets(IMaxList<BriteMex.Data.RemHit.Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TDynamicCurve5 noahRearExtension, TTargetCurve5 xmlTargets)
		{
			int count = noahIgTargets.Count;
			if (count < noahSplTargets.Count)
				count = noahSplTargets.Count;
			if (count < noahAgTargets.Count)
				count = noahAgTargets.Count;

			// Iterates up to the largest list count but emits only the slots whose rear extension
			// is valid.
			for (int tgt = 0; tgt < count; ++tgt)
			{
				if (noahRearExtension[tgt].IsValid())
				{
					TTargetCurve tgtCurve = xmlTargets[tgt];
					GetXmlTarget(noahIgTargets, noahSplTargets, noahAgTargets, noahRearExtension, tgt, tgtCurve);
				}
			}
		}	

		/// <summary>
		/// Invalid XML targets are skipped. GetNoahTarget places each valid one into the lists,
		/// which are filled in place.
		/// </summary>
		private static void GetNoahTargets(TTargetCurve5 xmlTargets, IMaxList<BriteMex.Data.RemHit.Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets)
		{
			// Iterate on xml targets and build noah targets
			foreach (TTargetCurve tgtCurveXml in xmlTargets)
			{
				if (tgtCurveXml.IsValid())
				{
					GetNoahTarget(noahIgTargets, noahSplTargets, noahAgTargets, tgtCurveXml);
				}
			}
		}

		public static implicit operator BriteMex.Data.RemHit.Rem200_1.RemSession(RemSession remSessionXml)
		{
			BriteMex.Data.RemHit.Rem200_1.RemSession remSession200_1 = new BriteMex.Data.RemHit.Rem200_1.RemSession();

			// Targets are filled before the base data is copied across.
			GetNoahTargets(remSessionXml.Target,remSession200_1.AllTargets,remSession200_1.SplTargets, remSession200_1.AidedGainTargets);
			remSession200_1.RECoupler = remSessionXml.RECoupler;
			Rem200_1BaseFromXmlBase(remSessionXml, remSession200_1, true);
			return remSession200_1;
		}
		#endregion
	}
}
