/*
 * Data classes of the REM session format 200, written both as XML through XmlSerializer and
 * through NorsaVel.BinarySerializer. Fixed-length containers derive from CurveOf or ArrayOf and
 * give their length through GetSize. Short fields use -32767 as the unset marker, and DefaultValue
 * attributes with that value let XmlSerializer leave unset fields out. The ShouldSerialize methods
 * likewise leave out empty lists and measurements that fail IsValid. RemSession groups the target
 * curves and measurement blocks, and its Initialize fills one session from another.
 */
namespace BriteMex.Data.RemHit.Rem200
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.RemHit200;
	using System.Xml.Serialization;

	/// <summary>
	/// A target curve has 24 points.
	/// </summary>
	public class TTargetPoint24 : CurveOf<TTargetPoint>
	{
		protected override int GetSize()
		{
			return 24;
		}
	}

	/// <summary>
	/// A session has three target curves.
	/// </summary>
	public class TTargetCurve3 : ArrayOf<TTargetCurve>
	{
		protected override int GetSize()
		{
			return 3;
		}
	}
	
	/// <summary>
	/// Five frequency measurements, used by RemSession for REIR and REAR.
	/// </summary>
	public class TFreqMeas5 : ArrayOf<RemHit200.TFreqMeas>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	public class TIOMeas5 : ArrayOf<RemHit200.TIOMeas>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	public class TTHDDistMeas3 : ArrayOf<RemHit200.TTHDDistMeas>
	{
		protected override int GetSize()
		{
			return 3;
		}
	}

	public class TOcclMeas3 : ArrayOf<TOcclMeas>
	{
		protected override int GetSize()
		{
			return 3;
		}
	}

	public class TOcclMeas : TRHBase, IBaseElement
	{
		private RemHit200.TFreqMeasPoint169 openEarCrv = new RemHit200.TFreqMeasPoint169();
		private RemHit200.TFreqMeasPoint169 occlEarCrv = new RemHit200.TFreqMeasPoint169();

		public RemHit200.TFreqMeasPoint169 OpenEarCrv
		{
			get { return this.openEarCrv; }
			set { this.openEarCrv = value; }
		}

		public bool ShouldSerializeOpenEarCrv()
		{
			return this.openEarCrv.Count > 0;
		}

		public RemHit200.TFreqMeasPoint169 OcclEarCrv
		{
			get { return this.occlEarCrv; }
			set { this.occlEarCrv = value; }
		}

		public bool ShouldSerializeOcclEarCrv()
		{
			return this.occlEarCrv.Count > 0;
		}

		/// <summary>
		/// Requires base validity, then returns true at the first valid point in either curve; both
		/// loops scan up to Capacity, not just Count. For example, all open-ear points invalid plus
		/// one valid occluded-ear point gives true, while no valid point in either curve gives
		/// false.
		/// </summary>
		public override bool IsValid()
		{
			if (!base.IsValid())
			{
				return false;
			}

			for (int i = 0; i < this.OpenEarCrv.Capacity; i++)
			{
				if (this.OpenEarCrv[i].IsValid())
				{
					return true;
				}
			}
	
			for (int i = 0; i < this.OcclEarCrv.Capacity; i++)
			{
				if (this.OcclEarCrv[i].IsValid())
				{
					return true;
				}
			}
			return false;
		}
	} 

	public class TRECMeas : TRHBase, IBaseElement
	{
		private RemHit200.TFreqMeasPoint169 rECDCrv = new RemHit200.TFreqMeasPoint169();

		public RemHit200.TFreqMeasPoint169 RECDCrv
		{
			get { return this.rECDCrv; }
			set { this.rECDCrv = value; }
		}
	
		public bool ShouldSerializeRECDCrv()
		{
			return this.rECDCrv.Count > 0;
		}
		
		/// <summary>
		/// Unlike TOcclMeas, this only needs at least one stored point plus base validity, without
		/// checking the points' own values.
		/// </summary>
		public override bool IsValid()
		{
			return this.rECDCrv.Count > 0 && base.IsValid();
		}
	}

	public class TTargetPoint : IBaseElement
	{
		/// <summary>The not-used value of a point (the REM Noah converters (075) test for it).</summary>
		public const short NullValue = -32767;

		/// <summary>
		/// Same value as NullValue. The DefaultValue attributes below repeat it, so XmlSerializer
		/// omits unset coordinates from the XML attributes.
		/// </summary>
		private const short targetFreqDefault = -32767;
		private const short targetGainDefault = -32767;

		private short targetFreq = -32767;
		private short targetGain = -32767;

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public short TargetFreq
		{
			get { return this.targetFreq; }
			set { this.targetFreq = value; }
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public short TargetGain
		{
			get { return this.targetGain; }
			set { this.targetGain = value; }
		}

		/// <summary>
		/// Both coordinates must be set: frequency 1000 with gain -32767 is not valid.
		/// </summary>
		public bool IsValid()
		{
			return this.TargetFreq != targetFreqDefault &&
				this.TargetGain != targetGainDefault;
		}
	}

	[XmlRoot(Namespace = RemSession.nameSpace)]
	public class TTargetCurve : IBaseElement
	{
		/// <summary>
		/// Every field starts at its unset marker, which matches its DefaultValue attribute, so a
		/// fresh curve writes none of these fields to XML.
		/// </summary>
		private TManufCode manufCode = TManufCode.IntUndef;
		private short devTypeCode = -32767;
		private TFittingRule fittingRule = TFittingRule.fr_Undefined;
		private THIType hIType = THIType.undefined;
		private short ventDiam = -32767;
		private short ventLen = -32767;
		private short resGain = -32767;
		private TCouplerType couplerType = TCouplerType.NotDefined;
		private short signalLevel = -32767;
		private TTargetPoint24 target = new TTargetPoint24();
		private string ruleName = string.Empty;

		[System.ComponentModel.DefaultValue(TManufCode.IntUndef)]
		public TManufCode ManufCode
		{
			get { return this.manufCode; }
			set 
			{
				// Two variant manufacturer codes are stored as their common base code. Any other
				// value goes through Validator.EnsureValidEnum, with IntUndef as the fallback
				// argument.
				if (value == TManufCode.PHONAK_TARGET || value == TManufCode.PHONAK_FR)
				{
					this.manufCode = TManufCode.PHONAK;
				}
				else
				{
					this.manufCode = Validator.EnsureValidEnum(value, TManufCode.IntUndef);
				}
			}
		}

		[System.ComponentModel.DefaultValue((short)-32767)]
		public short DevTypeCode
		{
			get { return this.devTypeCode; }
			set { this.devTypeCode = value; }
		}

		[System.ComponentModel.DefaultValue(TFittingRule.fr_Undefined)]
		public TFittingRule FittingRule
		{
			get { return this.fittingRule; }
			set { this.fittingRule = Validator.EnsureValidEnum(value, TFittingRule.fr_Undefined); }
		}

		[System.ComponentModel.DefaultValue(THIType.undefined)]
		public THIType HIType
		{
			get { return this.hIType; }
			set { this.hIType = Validator.EnsureValidEnum(value, THIType.undefined); }
		}

		[System.ComponentModel.DefaultValue((short)-32767)]
		public short VentDiam
		{
			get { return this.ventDiam; }
			set { this.ventDiam = value; }
		}

		[System.ComponentModel.DefaultValue((short)-32767)]
		public short VentLen
		{
			get { return this.ventLen; }
			set { this.ventLen = value; }
		}

		[System.ComponentModel.DefaultValue((short)-32767)]
		public short ResGain
		{
			get { return this.resGain; }
			set { this.resGain = value; }
		}

		[System.ComponentModel.DefaultValue(TCouplerType.NotDefined)]
		public TCouplerType CouplerType
		{
			get { return this.couplerType; }
			set { this.couplerType = Validator.EnsureValidEnum(value, TCouplerType.NotDefined); }
		}

		[System.ComponentModel.DefaultValue((short)-32767)]
		public short SignalLevel
		{
			get { return this.signalLevel; }
			set { this.signalLevel = value; }
		}

		public TTargetPoint24 Target
		{
			get { return this.target; }
			set { this.target = value; }
		}
		
		public bool ShouldSerializeTarget()
		{
			return this.target.Count > 0;
		}

		/// <summary>
		/// Marks RuleName for the binary serializer with length 51 and ANSI characters.
		/// </summary>
		[ConstantString(51, CharSet.Ansi)]
		public string RuleName
		{
			get { return this.ruleName; }
			set { this.ruleName = value; }
		}

		/// <summary>
		/// Validity needs at least one descriptive field away from its unset value and at least one
		/// target point; SignalLevel and RuleName do not count. For example, only SignalLevel set
		/// with 24 points is invalid, while FittingRule set with one point is valid.
		/// </summary>
		public virtual bool IsValid()
		{
			return (this.manufCode != TManufCode.IntUndef
				|| this.devTypeCode != -32767
					|| this.fittingRule != TFittingRule.fr_Undefined
						|| this.hIType != THIType.undefined
							|| this.ventDiam != -32767
								|| this.ventLen != -32767
									|| this.resGain != -32767
										|| this.couplerType != TCouplerType.NotDefined) &&
			this.Target.Count > 0;
		}

		/// <summary>
		/// Copies every scalar field and RuleName but not the Target points. It assigns fields
		/// directly, so the ManufCode and enum setters are not run again.
		/// </summary>
		public void InitializeFrom(TTargetCurve source)
		{
			this.manufCode = source.ManufCode;
			this.devTypeCode = source.DevTypeCode;
			this.fittingRule = source.FittingRule;
			this.hIType = source.HIType;
			this.ventDiam = source.VentDiam;
			this.ventLen = source.VentLen;
			this.resGain = source.ResGain;
			this.couplerType = source.CouplerType;
			this.signalLevel = source.SignalLevel; 
			this.ruleName = source.RuleName;
		}
	}

	[XmlTypeAttribute(Namespace = RemSession.nameSpace)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = RemSession.nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class RemSession
	{
		/// <summary>
		/// XML namespace used by the XmlRoot and XmlType attributes in this file.
		/// </summary>
		public const string nameSpace = "urn:schemas-jaldera-com:remhit200";

		private TTargetCurve3 target = new TTargetCurve3();
		private TFreqMeas rEUR = new TFreqMeas();
		private TFreqMeas rEOR = new TFreqMeas();
		private TFreqMeas5 rEIR = new TFreqMeas5();
		private TFreqMeas5 rEAR = new TFreqMeas5();
		private TIOMeas5 iOMeas = new TIOMeas5();
		private TTHDDistMeas3 hrmDistortion = new TTHDDistMeas3();
		private TOcclMeas3 occlusion = new TOcclMeas3();
		private TRECMeas rECoupler = new TRECMeas();

		public TTargetCurve3 Target
		{
			get { return this.target; }
			set { this.target = value; }
		}
		
		public bool ShouldSerializeTarget()
		{
			return this.target.Count > 0;
		}

		public TFreqMeas REUR
		{
			get { return this.rEUR; }
			set { this.rEUR = value; }
		}

		/// <summary>
		/// REUR is written only when valid. REOR below has no ShouldSerialize method, so
		/// XmlSerializer always writes it.
		/// </summary>
		public bool ShouldSerializeREUR()
		{
			return this.rEUR.IsValid();
		}

		public TFreqMeas REOR
		{
			get { return this.rEOR; }
			set { this.rEOR = value; }
		}

		public TFreqMeas5 REIR
		{
			get { return this.rEIR; }
			set { this.rEIR = value; }
		}

		public bool ShouldSerializeREIR()
		{
			return this.rEIR.Count > 0;
		}

		public TFreqMeas5 REAR
		{
			get { return this.rEAR; }
			set { this.rEAR = value; }
		}

		public bool ShouldSerializeREAR()
		{
			return this.rEAR.Count > 0;
		}

		public TIOMeas5 IOMeas
		{
			get { return this.iOMeas; }
			set { this.iOMeas = value; }
		}
		
		public bool ShouldSerializeIOMeas()
		{
			return this.iOMeas.Count > 0;
		}

		public TTHDDistMeas3 HrmDistortion
		{
			get { return this.hrmDistortion; }
			set { this.hrmDistortion = value; }
		}

		public bool ShouldSerializeHrmDistortion()
		{
			return this.hrmDistortion.Count > 0;
		}

		public TOcclMeas3 Occlusion
		{
			get { return this.occlusion; }
			set { this.occlusion = value; }
		}

		public bool ShouldSerializeOcclusion()
		{
			return this.occlusion.Count > 0;
		}

		public TRECMeas RECoupler
		{
			get { return this.rECoupler; }
			set { this.rECoupler = value; }
		}
		
		/// <summary>
		/// The coupler measurement is written only when it has points and passes the base check.
		/// </summary>
		public bool ShouldSerializeRECoupler()
		{
			return this.rECoupler.IsValid();
		}
		
		/// <summary>
		/// Virtual so that a derived session can replace it; the Rem200_2 session overrides it and
		/// falls back to this version for sources not of its own type.
		/// </summary>
		protected internal virtual void Initialize(RemSession format200)
		{
			Helper.CopyElements(this, format200, typeof(RemSession));
		}
	}
}
