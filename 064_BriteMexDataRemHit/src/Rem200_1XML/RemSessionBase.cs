/*
 * Holds the XML form of a REM session and converts it to and from a Rem200_1.RemSession. Each
 * property has a ShouldSerialize method that XmlSerializer consults. REUR and REOR are written
 * only when valid, NoiseReduction only when valid, and the other collections only when non-empty.
 * The static converters copy the REUR, REOR and REAR measurements field by field, splitting each
 * XML Measurement into a TFreqMeas plus a TDynamicCurve extension, or merging them back, and they
 * assign the remaining properties as whole objects. When fromExt1to3 is set, each measurement
 * condition's UseRECoupler is remapped after copying: FixupTNoahBool runs toward XML and
 * AntiFixupTNoahBool runs back.
 */
namespace BriteMex.Data.RemHit.Rem200_1XML
{
	using System.Xml.Serialization;

	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.Rem200;
	using BriteMex.Data.RemHit.Rem200_1;
	using BriteMex.Data.RemHit.RemHit200;

	public class RemSessionBase
	{
		private Measurement rEUR = new Measurement();
		public Measurement REUR
		{
			get { return this.rEUR; }
			set { this.rEUR = value; }
		}
		/// <summary>
		/// XmlSerializer finds this method by its name; a REUR measurement that is not valid is
		/// left out of the XML.
		/// </summary>
		public bool ShouldSerializeREUR()
		{
			return this.rEUR.IsValid();
		}

		private Measurement rEOR = new Measurement();
		public Measurement REOR
		{
			get { return this.rEOR; }
			set { this.rEOR = value; }
		}
		public bool ShouldSerializeREOR()
		{
			return this.rEOR.IsValid();
		}

		private Measurement5 rEAR = new Measurement5();
		public Measurement5 REAR
		{
			get { return this.rEAR; }
			set { this.rEAR = value; }
		}
		public bool ShouldSerializeREAR()
		{
			// REAR is written when it holds any entry at all, without checking whether the entries
			// are valid.
			return this.rEAR.Count > 0;
		}

		private TIOMeas5 iOMeas = new TIOMeas5();
		public TIOMeas5 IOMeas
		{
			get { return this.iOMeas; }
			set { this.iOMeas = value; }
		}
		public bool ShouldSerializeIOMeas()
		{
			return this.iOMeas.Count > 0;
		}

		private TTHDDistMeas3 hrmDistortion = new TTHDDistMeas3();
		public TTHDDistMeas3 HrmDistortion
		{
			get { return this.hrmDistortion; }
			set { this.hrmDistortion = value; }
		}
		public bool ShouldSerializeHrmDistortion()
		{
			return this.hrmDistortion.Count > 0;
		}

		private TOcclMeas3 occlusion = new TOcclMeas3();
		public TOcclMeas3 Occlusion
		{
			get { return this.occlusion; }
			set { this.occlusion = value; }
		}
		public bool ShouldSerializeOcclusion()
		{
			return this.occlusion.Count > 0;
		}

		/// <summary>
		/// Undefined equals the DefaultValue below, so XmlSerializer leaves AppliedReur out until
		/// it holds another value.
		/// </summary>
		private TAppliedReur appliedReur = TAppliedReur.Undefined;
		[System.ComponentModel.DefaultValue(TAppliedReur.Undefined)]
		public TAppliedReur AppliedReur
		{
			get { return this.appliedReur; }
			set { this.appliedReur = value; }
		}

		private CurveWithExtension6 noiseReduction = new CurveWithExtension6();
		public CurveWithExtension6 NoiseReduction
		{
			get { return this.noiseReduction; }
			set { this.noiseReduction = value; }
		}
		public bool ShouldSerializeNoiseReduction()
		{
			// Unlike the other collections, NoiseReduction is tested with IsValid rather than
			// Count.
			return this.noiseReduction.IsValid();
		}

		private DynamicCurveWithExtension6 freeStyle = new DynamicCurveWithExtension6();
		public DynamicCurveWithExtension6 FreeStyle
		{
			get { return this.freeStyle; }
			set { this.freeStyle = value; }
		}
		public bool ShouldSerializeFreeStyle()
		{
			return this.freeStyle.Count > 0;
		}

		protected internal void Initialize(RemSession initObj)
		{
			Helper.CopyElements(this, initObj, typeof(RemSession));
		}

		/// <summary>
		/// REUR and REOR go to their own TFreqMeas plus ReurExtension or ReorExtension. REAR is
		/// spread over REAR, REIR and RearExtension by each measurement's Id. The six remaining
		/// properties are assigned as whole objects.
		/// </summary>
		protected internal static void Rem200_1BaseFromXmlBase(RemSessionBase remSessionXml, Rem200_1.RemSession remSession200_1, bool fromExt1to3)
		{
			GetNoahMeasurement(remSessionXml.REUR, remSession200_1.REUR, remSession200_1.ReurExtension);
			GetNoahMeasurement(remSessionXml.REOR, remSession200_1.REOR, remSession200_1.ReorExtension);
			GetNoahMeasurements(remSessionXml.REAR, remSession200_1.REAR, remSession200_1.REIR, remSession200_1.RearExtension);
			remSession200_1.NoiseReduction = remSessionXml.NoiseReduction;
			remSession200_1.FreeStyle = remSessionXml.FreeStyle;
			remSession200_1.AppliedReur = remSessionXml.AppliedReur;
			remSession200_1.HrmDistortion = remSessionXml.HrmDistortion;
			remSession200_1.IOMeas = remSessionXml.IOMeas;
			remSession200_1.Occlusion = remSessionXml.Occlusion;

			// The remap runs last because it walks the collections just assigned to
			// remSession200_1; run earlier, it would change the collections that are about to be
			// replaced.
			if(fromExt1to3)
			{
				AntiFixupTNoahBool(remSession200_1);
			}
		}

		/// <summary>
		/// Applies the reverse UseRECoupler remap in place to REUR, REOR, every REIR and REAR
		/// entry, and the measurement of every NoiseReduction and FreeStyle entry.
		/// </summary>
		private static void AntiFixupTNoahBool(Rem200_1.RemSession remSession)
		{
			AntiFixupTNoahBool(remSession.REUR);
			AntiFixupTNoahBool(remSession.REOR);
			foreach (TFreqMeas measurement in remSession.REIR)
			{
				AntiFixupTNoahBool(measurement);
			}
			foreach (TFreqMeas measurement in remSession.REAR)
			{
				AntiFixupTNoahBool(measurement);
			}
			foreach (CurveWithExtension curveWithExtension in remSession.NoiseReduction)
			{
				AntiFixupTNoahBool(curveWithExtension.FreqMeas);
			}
			foreach (DynamicCurveWithExtension curveWithExtension in remSession.FreeStyle)
			{
				AntiFixupTNoahBool(curveWithExtension.FreqMeas);
			}
		}

		private static void AntiFixupTNoahBool(TFreqMeas measurement)
		{
			// Changes the existing condition object in place, unlike FixupTNoahBool, which returns
			// a remapped clone.
			measurement.MeasCond.UseRECoupler = TNoahBoolConverter.ReInterprete(measurement.MeasCond.UseRECoupler, 4, 1);
		}

		/// <summary>
		/// Only valid XML measurements are copied, and each one's Id is the index into both
		/// five-slot arrays; for example, a valid measurement with Id 3 fills slot 3 of each. Slots
		/// without a valid measurement are left as they were.
		/// </summary>
		private static void GetNoahMeasurements(Measurement5 xmlMeasurements, TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5)
		{
			foreach (Measurement xmlMeasurement in xmlMeasurements)
			{
				if (xmlMeasurement.IsValid())
				{
					GetNoahMeasurement(xmlMeasurement, tFreqMeas5[xmlMeasurement.Id], tDynamicCurve5[xmlMeasurement.Id]);
				}
			}
		}

		/// <summary>
		/// Same as the overload above, with the REIR array also indexed by the measurement's Id.
		/// </summary>
		private static void GetNoahMeasurements(Measurement5 xmlMeasurements, TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5)
		{
			foreach (Measurement xmlMeasurement in xmlMeasurements)
			{
				if (xmlMeasurement.IsValid())
				{
					GetNoahMeasurement(xmlMeasurement, tFreqMeas5[xmlMeasurement.Id], tFreqMeas5REIR[xmlMeasurement.Id], tDynamicCurve5[xmlMeasurement.Id]);
				}
			}
		}

		private static void GetNoahMeasurement(
			Measurement xmlMeasurement,
			TFreqMeas tFreqMeas,
			TFreqMeas tFreqMeasREIR,
			TDynamicCurve tDynamicCurve)
		{
			// REIR takes only the curve and a copy of the measurement's MeasCond, because the XML
			// form stores one condition for both.
			tFreqMeasREIR.FreqCrv = xmlMeasurement.FreqCrvREIR;
			tFreqMeasREIR.MeasCond = xmlMeasurement.MeasCond.Clone();
			GetNoahMeasurement(xmlMeasurement, tFreqMeas, tDynamicCurve);
		}


		/// <summary>
		/// Splits one XML measurement: the curve and condition go to the TFreqMeas, and the other
		/// fields go to the TDynamicCurve, Id included, so the slot number travels with the curve.
		/// </summary>
		private static void GetNoahMeasurement(
			Measurement xmlMeasurement,
			TFreqMeas tFreqMeas,
			TDynamicCurve tDynamicCurve)
		{
			tFreqMeas.FreqCrv = xmlMeasurement.FreqCrv;
			tFreqMeas.MeasCond = xmlMeasurement.MeasCond;
			tDynamicCurve.CurveUserComment = xmlMeasurement.CurveUserComment;
			tDynamicCurve.Id = xmlMeasurement.Id;
			tDynamicCurve.MeasuredLevel = xmlMeasurement.MeasuredLevel;
			tDynamicCurve.R161Curve = xmlMeasurement.R161Curve;
			tDynamicCurve.R21Curve = xmlMeasurement.R21Curve;
			tDynamicCurve.SII = xmlMeasurement.SII;
			tDynamicCurve.SnapShot = xmlMeasurement.SnapShot;
			tDynamicCurve.StimulusFile = xmlMeasurement.StimulusFile;
			tDynamicCurve.Timestamp = xmlMeasurement.Timestamp;
		}

		/// <summary>
		/// The XML target's Id picks the slot. The IG target already in that slot is updated field
		/// by field, while the SPL and AG slots are replaced by the XML objects themselves.
		/// </summary>
		protected internal static void GetNoahTarget(
			IMaxList<Rem200.TTargetCurve> noahIgTargets,
			TExtraTarget5 noahSplTargets,
			TExtraTarget5 noahAgTargets,
			TTargetCurve xmlTarget)
		{
			int ix = xmlTarget.Id;
			noahIgTargets[ix].Target = xmlTarget.Target;
			noahSplTargets[ix] = xmlTarget.SplTarget;
			noahAgTargets[ix] = xmlTarget.AidedGainTarget;

			noahIgTargets[ix].CouplerType = xmlTarget.CouplerType;
			noahIgTargets[ix].DevTypeCode = xmlTarget.DevTypeCode;
			noahIgTargets[ix].FittingRule = xmlTarget.FittingRule;
			noahIgTargets[ix].HIType = xmlTarget.HIType;
			noahIgTargets[ix].ManufCode = xmlTarget.ManufCode;
			noahIgTargets[ix].ResGain = xmlTarget.ResGain;
			noahIgTargets[ix].RuleName = xmlTarget.RuleName;
			noahIgTargets[ix].SignalLevel = xmlTarget.SignalLevel;
			noahIgTargets[ix].VentDiam = xmlTarget.VentDiam;
			noahIgTargets[ix].VentLen = xmlTarget.VentLen;
		}

		/// <summary>
		/// Mirror of Rem200_1BaseFromXmlBase, except that measurements are merged by position
		/// rather than by Id. The fixup runs after every assignment, so it sees the final REAR,
		/// NoiseReduction and FreeStyle contents.
		/// </summary>
		protected internal static void XmlBaseFromRem200_1(Rem200_1.RemSession remSession200_1, RemSessionBase remSessionXml, bool fromExt1to3)
		{
			GetXmlMeasurement(remSession200_1.REUR, remSession200_1.ReurExtension, remSessionXml.REUR);
			GetXmlMeasurement(remSession200_1.REOR, remSession200_1.ReorExtension, remSessionXml.REOR);
			GetXmlMeasurements(remSession200_1.REAR, remSession200_1.REIR, remSession200_1.RearExtension, remSessionXml.REAR);
			remSessionXml.NoiseReduction = remSession200_1.NoiseReduction;
			remSessionXml.FreeStyle = remSession200_1.FreeStyle;
			remSessionXml.AppliedReur = remSession200_1.AppliedReur;
			remSessionXml.HrmDistortion = remSession200_1.HrmDistortion;
			remSessionXml.IOMeas = remSession200_1.IOMeas;
			remSessionXml.Occlusion = remSession200_1.Occlusion;

			if(fromExt1to3)
			{
				FixupTNoahBool(remSessionXml);
			}
		}

		/// <summary>
		/// Replaces each condition in the XML session with a remapped clone: REUR, REOR, every REAR
		/// entry, and each NoiseReduction and FreeStyle measurement; REIR has no separate condition
		/// here.
		/// </summary>
		private static void FixupTNoahBool(RemSessionBase remSessionXml)
		{
			remSessionXml.REUR.MeasCond = FixupTNoahBool(remSessionXml.REUR.MeasCond);
			remSessionXml.REOR.MeasCond = FixupTNoahBool(remSessionXml.REOR.MeasCond);
			foreach (Measurement measurement in remSessionXml.REAR)
			{
				measurement.MeasCond = FixupTNoahBool(measurement.MeasCond);
			}
			foreach (CurveWithExtension curveWithExtension in remSessionXml.NoiseReduction)
			{
				curveWithExtension.FreqMeas.MeasCond = FixupTNoahBool(curveWithExtension.FreqMeas.MeasCond);
			}
			foreach (DynamicCurveWithExtension curveWithExtension in remSessionXml.FreeStyle)
			{
				curveWithExtension.FreqMeas.MeasCond = FixupTNoahBool(curveWithExtension.FreqMeas.MeasCond);
			}
		}

		/// <summary>
		/// Works on a clone, so the condition passed in is not changed. False becomes True, the
		/// value -1 becomes False, and any other value, True included, is kept as it is.
		/// </summary>
		private static TRHMeasCond FixupTNoahBool(TRHMeasCond measCond)
		{
			var fixupMeasCond = measCond.Clone();
			if(measCond.UseRECoupler == TNoahBool.False)
			{
				fixupMeasCond.UseRECoupler = TNoahBool.True;
			}
			else if(measCond.UseRECoupler == (TNoahBool)(-1))
			{
				fixupMeasCond.UseRECoupler = TNoahBool.False;
			}
			return fixupMeasCond;
		}

		/// <summary>
		/// Walks positions 0 to tFreqMeas5.Count - 1 and fills the XML measurement at the same
		/// position, reading the dynamic curves at the same index i.
		/// </summary>
		private static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TDynamicCurve5 tDynamicCurve5, Measurement5 xmlMeasurements)
		{
			int cnt = tFreqMeas5.Count;
			for (int i = 0; i < cnt; i++)
			{
				GetXmlMeasurement(tFreqMeas5[i], tDynamicCurve5[i], xmlMeasurements[i]);
			}
		}

		/// <summary>
		/// Same as above, with the REIR array also read at position i.
		/// </summary>
		private static void GetXmlMeasurements(TFreqMeas5 tFreqMeas5, TFreqMeas5 tFreqMeas5REIR, TDynamicCurve5 tDynamicCurve5, Measurement5 xmlMeasurements)
		{
			int cnt = tFreqMeas5.Count;
			for (int i = 0; i < cnt; i++)
			{
				GetXmlMeasurement(tFreqMeas5[i], tFreqMeas5REIR[i], tDynamicCurve5[i], xmlMeasurements[i]);
			}
		}

		private static void GetXmlMeasurement(TFreqMeas tFreqMeas, TFreqMeas tFreqMeasREIR, TDynamicCurve tDynamicCurve, Measurement xmlMeasurement)
		{
			// Only the REIR curve is written; REIR's own MeasCond is not, and the XML condition
			// comes from tFreqMeas in the call below.
			xmlMeasurement.FreqCrvREIR = tFreqMeasREIR.FreqCrv;
			GetXmlMeasurement(tFreqMeas, tDynamicCurve, xmlMeasurement);
		}

		/// <summary>
		/// The XML Id is taken from the dynamic curve, and that Id is the slot index used when this
		/// XML is read back by GetNoahMeasurements.
		/// </summary>
		private static void GetXmlMeasurement(TFreqMeas tFreqMeas, TDynamicCurve tDynamicCurve, Measurement xmlMeasurement)
		{
			xmlMeasurement.FreqCrv = tFreqMeas.FreqCrv;
			xmlMeasurement.MeasCond = tFreqMeas.MeasCond;
			xmlMeasurement.CurveUserComment = tDynamicCurve.CurveUserComment;
			xmlMeasurement.Id = tDynamicCurve.Id;
			xmlMeasurement.MeasuredLevel = tDynamicCurve.MeasuredLevel;
			xmlMeasurement.R161Curve = tDynamicCurve.R161Curve;
			xmlMeasurement.R21Curve = tDynamicCurve.R21Curve;
			xmlMeasurement.SII = tDynamicCurve.SII;
			xmlMeasurement.SnapShot = tDynamicCurve.SnapShot;
			xmlMeasurement.StimulusFile = tDynamicCurve.StimulusFile;
			xmlMeasurement.Timestamp = tDynamicCurve.Timestamp;
		}

		/// <summary>
		/// Fills xmlTarget from slot ix of the target arrays. Its Id comes from the REAR extension
		/// at ix, not from the target, so GetNoahTarget later places the target in the slot of that
		/// REAR measurement's Id.
		/// </summary>
		protected internal static void GetXmlTarget(
			IMaxList<Rem200.TTargetCurve> noahIgTargets,
			TExtraTarget5 noahSplTargets,
			TExtraTarget5 noahAgTargets,
			TDynamicCurve5 noahRearExtension,
			int ix,
			TTargetCurve xmlTarget)
		{
			xmlTarget.Id = noahRearExtension[ix].Id;
			xmlTarget.Target = noahIgTargets[ix].Target;
			xmlTarget.SplTarget = noahSplTargets[ix];
			xmlTarget.AidedGainTarget = noahAgTargets[ix];
			xmlTarget.CouplerType = noahIgTargets[ix].CouplerType;
			xmlTarget.DevTypeCode = noahIgTargets[ix].DevTypeCode;
			xmlTarget.FittingRule = noahIgTargets[ix].FittingRule;
			xmlTarget.HIType = noahIgTargets[ix].HIType;
			xmlTarget.ManufCode = noahIgTargets[ix].ManufCode;
			xmlTarget.ResGain = noahIgTargets[ix].ResGain;
			xmlTarget.RuleName = noahIgTargets[ix].RuleName;
			xmlTarget.SignalLevel = noahIgTargets[ix].SignalLevel;
			xmlTarget.VentDiam = noahIgTargets[ix].VentDiam;
			xmlTarget.VentLen = noahIgTargets[ix].VentLen;
		}
	}
}
