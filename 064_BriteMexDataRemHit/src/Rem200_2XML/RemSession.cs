/*
 * Maps REM 200_2 sessions to and from an XML form and back. On the way out, GetXmltargets merges
 * the session's separate IG, SPL and aided-gain target lists, rear extension curves and fitting
 * rule settings into one fixed array of target curves. On the way in, GetNoahTargets splits those
 * curves back into the separate lists. The coupler measurement and applied REUG curve are copied
 * field by field. The base-class helpers finish the conversion for the members shared with 200_1.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_1XML;

namespace BriteMex.Data.RemHit.Rem200_2XML
{
	/// <summary>
	/// Extends the 200_1 XML target curve with a fitting rule blob. IsValid is inherited unchanged,
	/// so a curve that holds only a fitting rule setting counts as invalid and is skipped when
	/// converting back.
	/// </summary>
	[XmlRoot(Namespace="urn:schemas-jaldera-com:rem200_2XML")]
	public class TTargetCurve: BriteMex.Data.RemHit.Rem200_1XML.TTargetCurve
	{
		private TBlob200 fittingRuleSetting = new TBlob200();
		/// <summary>
		/// Has no ShouldSerialize method, so the XML serializer writes it whenever it is non-null.
		/// </summary>
		public TBlob200 FittingRuleSetting
		{
			get {return this.fittingRuleSetting;}
			set {this.fittingRuleSetting = value;}
		}
	}

	public class TTargetCurve5: ArrayOf<TTargetCurve>
	{
		/// <summary>
		/// Holds up to five target curves, one per target index used by the conversion loops.
		/// </summary>
		protected override int GetSize()
		{
			return 5;
		}
	}

	/// <summary>
	/// Summary description for RemSession.
	/// </summary>
	[System.Xml.Serialization.XmlType(Namespace="urn:schemas-jaldera-com:rem200_2XML")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:rem200_2XML")]
	public class RemSession: BriteMex.Data.RemHit.Rem200_1XML.RemSessionBase, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		#region public constants
		/// <summary>namespace of this version of REM</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_2XML";
		#endregion

		private TTargetCurve5 target = new TTargetCurve5();
		private TRECMeas rECoupler = new TRECMeas();
		/// <summary>
		/// Has no ShouldSerialize method, unlike Target and RECoupler, so it is written even when
		/// it holds no points.
		/// </summary>
		private TFreqMeasPoint169 appliedREUGCurve = new TFreqMeasPoint169();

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

		public TFreqMeasPoint169 AppliedREUGCurve
		{
			get {return this.appliedREUGCurve;}
			set {this.appliedREUGCurve = value;}
		}
		#endregion

		#region IFriendlyConverter implementation
		/// <summary>
		/// The cast runs the implicit operator further down in this class, which builds a new 200_2
		/// session.
		/// </summary>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (BriteMex.Data.RemHit.Rem200_2.RemSession)this;
		}
		#endregion

		#region Type converter
		/// <summary>
		/// The targets are filled into the new object's own Target array before the coupler, the
		/// applied curve and the shared base members are copied.
		/// </summary>
		public static implicit operator RemSession(BriteMex.Data.RemHit.Rem200_2.RemSession remSession200_2)
		{
			RemSession remSessionXml = new RemSession();

			GetXmltargets(remSession200_2.AllTargets,remSession200_2.SplTargets,remSession200_2.AidedGainTargets,remSession200_2.RearExtension,remSession200_2.FittingRuleSettings,remSessionXml.Target);
			remSessionXml.RECoupler = remSession200_2.RECoupler;
			remSessionXml.appliedREUGCurve = remSession200_2.AppliedREUGCurve;
			XmlBaseFromRem200_1(remSession200_2, remSessionXml, true);
			return remSessionXml;
		}

		/// <param name="noahIgTargets">IG.</param>
		/// <param name="noahSplTargets">SPL.</param>
		/// <param name="noahAgTargets">AG.</param>
		/// <param name="noahRearExtension">rear dynamic.</param>
		/// <param name="xmlTargets">XmlTargets.</param>
		new internal static void GetXmltargets(IMaxList<BriteMex.Data.RemHit.Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TDynamicCurve5 noahRearExtension, TFittingRuleSettings5 fittingRuleSettings, TTargetCurve5 xmlTargets)
		{
			// Loops up to the longest of the three target lists. For example, with 2 IG, 3 SPL and
			// 1 AG targets, count is 3 and indices 0 to 2 are visited.
			int count = noahIgTargets.Count;
			if (count < noahSplTargets.Count)
				count = noahSplTargets.Count;
			if (count < noahAgTargets.Count)
				count = noahAgTargets.Count;

			for (int tgt = 0; tgt < count; ++tgt)
			{
				// Only indices whose rear extension entry is valid produce an XML target. The
				// others keep the default curve with Id -1.
				if (noahRearExtension[tgt].IsValid())
				{
					TTargetCurve tgtCurve = xmlTargets[tgt];
					// The fitting rule setting is taken from the same index as the target, so both
					// arrays are read in step.
					tgtCurve.FittingRuleSetting = fittingRuleSettings[tgt];
					GetXmlTarget(noahIgTargets, noahSplTargets, noahAgTargets, noahRearExtension, tgt, tgtCurve);
				}
			}
		}	

		internal static void GetNoahTargets(TTargetCurve5 xmlTargets, IMaxList<BriteMex.Data.RemHit.Rem200.TTargetCurve> noahIgTargets, TExtraTarget5 noahSplTargets, TExtraTarget5 noahAgTargets, TFittingRuleSettings5 fittingRuleSettings)
		{
			// Iterate on xml targets and build noah targets
			foreach (TTargetCurve tgtCurveXml in xmlTargets)
			{
				// Uses the inherited IsValid, which accepts a curve with any valid IG, SPL or
				// aided-gain data.
				if (tgtCurveXml.IsValid())
				{
					int id = tgtCurveXml.Id;
					// The setting is stored at the curve's Id, not at its position in the XML
					// array.
					fittingRuleSettings[id] = tgtCurveXml.FittingRuleSetting;
					GetNoahTarget(noahIgTargets, noahSplTargets, noahAgTargets, tgtCurveXml);
				}
			}
		}

		public static implicit operator BriteMex.Data.RemHit.Rem200_2.RemSession(RemSession remSessionXml)
		{
			BriteMex.Data.RemHit.Rem200_2.RemSession remSession200_2 = new BriteMex.Data.RemHit.Rem200_2.RemSession();

			// Only the targets and fitting rule settings are filled by this helper. The coupler,
			// the applied curve and the base members follow.
			GetNoahTargets(remSessionXml.Target,remSession200_2.AllTargets,remSession200_2.SplTargets, remSession200_2.AidedGainTargets,remSession200_2.FittingRuleSettings);
			remSession200_2.RECoupler = remSessionXml.RECoupler;
			remSession200_2.AppliedREUGCurve = remSessionXml.AppliedREUGCurve;
			Rem200_1BaseFromXmlBase(remSessionXml, remSession200_2, true);
			return remSession200_2;
		}
		#endregion
	}
}
