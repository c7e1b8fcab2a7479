/*
 * Models a session format that extends an earlier session type with extra targets, curve
 * extensions and noise-reduction and free-style curves, marked for XML and binary serialization.
 * RemCurveExtension holds optional per-curve metadata, where -32767 and TBool.Undefined mean not
 * set. Conversion from the earlier format goes through FromFormat200, which calls Initialize. A
 * session already of this type is copied whole; otherwise the base fields are loaded and the
 * extension ids are renumbered. A type converter hides two values of the applied-REUR enum.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using System.Xml.Serialization;
	using System.ComponentModel;
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.RemHit200;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Optional metadata for one curve. Numeric fields start at -32767 and SnapShot at Undefined,
	/// so an untouched instance reports IsValid false.
	/// </summary>
	public class RemCurveExtension : IBaseElement
	{
		private short id;
		private string stimulusFile = string.Empty;
		private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
		private string curveUserComment = string.Empty;
		private short sII = -32767;
		private short masuredLevel = -32767;
		private TBool snapShot = TBool.Undefined;

		/// <summary>
		/// Always derived from StimulusFile and cast to short, so "abc" gives 3. The setter
		/// discards its value, so reading a stored length never changes the string.
		/// </summary>
		[DefaultValue((short)0)]
		public short LenStimulusFile { get { return (short) StimulusFile.Length; } set { } }

		[ConstantString(81, CharSet.Unicode)]
		public string StimulusFile
		{
			get { return this.stimulusFile; }
			set { this.stimulusFile = value; }
		}

		/// <summary>
		/// An empty file name is left out of the XML instead of being written as an empty element.
		/// </summary>
		public bool ShouldSerializeStimulusFile()
		{
			return !string.IsNullOrEmpty(this.stimulusFile);
		}

		[XmlAttribute]
		public short Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public TNOAHDateAndTime Timestamp
		{
			get { return this.timestamp; }
			set { this.timestamp = value; }
		}

		/// <summary>
		/// The timestamp is written only when it holds a valid value.
		/// </summary>
		public bool ShouldSerializeTimestamp()
		{
			return this.timestamp.IsValid();
		}

		/// <summary>
		/// Derived from CurveUserComment like LenStimulusFile. Writes are ignored.
		/// </summary>
		[DefaultValue((short)0)]
		public short LenCurveUserComment { get { return (short) CurveUserComment.Length; } set { } }

		[ConstantString(81, CharSet.Unicode)]
		public string CurveUserComment
		{
			get { return this.curveUserComment; }
			set { this.curveUserComment = value; }
		}

		public bool ShouldSerializeCurveUserComment()
		{
			return !string.IsNullOrEmpty(this.curveUserComment);
		}

		[DefaultValue((short)-32767)]
		public short SII
		{
			get { return this.sII; }
			set { this.sII = value; }
		}

		[DefaultValue((short)-32767)]
		public short MeasuredLevel
		{
			get { return this.masuredLevel; }
			set { this.masuredLevel = value; }
		}

		[DefaultValue(TBool.Undefined)]
		public TBool SnapShot
		{
			get { return this.snapShot; }
			set { this.snapShot = value; }
		}

		/// <summary>
		/// True when any tracked field has been set. CurveUserComment and Id are not checked, so an
		/// extension holding only a comment still counts as not valid.
		/// </summary>
		public virtual bool IsValid()
		{
			return this.stimulusFile.Length > 0
				|| this.MeasuredLevel != -32767
				|| this.SnapShot != TBool.Undefined
				|| this.SII != -32767
				|| this.timestamp.IsValid();
		}
	}

	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	[XmlTypeAttribute(Namespace = RemSession.nameSpace)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = RemSession.nameSpace)]	
	public class RemSession : RemHit.Rem200.RemSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		/// <summary>
		/// Shared by the type and root XML attributes so both elements use this format's namespace.
		/// </summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_1";

		private TTargetCurve2 additionalTarget = new TTargetCurve2();
		/// <summary>
		/// Combined view over the base Target list and additionalTarget, refreshed on each read of
		/// AllTargets.
		/// </summary>
		private ConcatList<RemHit.Rem200.TTargetCurve> allTargets = new ConcatList<RemHit.Rem200.TTargetCurve>();

		private TDynamicCurve reurExtension = new TDynamicCurve();
		private TDynamicCurve reorExtension = new TDynamicCurve();
		private TDynamicCurve5 rearExtension = new TDynamicCurve5();
		private TExtraTarget5 splTargets = new TExtraTarget5();
		private TExtraTarget5 aidedGainTargets = new TExtraTarget5();

		private TAppliedReur appliedReur = TAppliedReur.Undefined;
		private CurveWithExtension6 noiseReduction = new CurveWithExtension6();
		private DynamicCurveWithExtension6 freeStyle = new DynamicCurveWithExtension6();

		public TTargetCurve2 AdditionalTarget
		{
			get { return this.additionalTarget; }
			set { this.additionalTarget = value; }
		}

		[XmlIgnore()]
		public IMaxList<RemHit.Rem200.TTargetCurve> AllTargets
		{
			get
			{
				// Prepare runs on every get, so the view follows any replacement of Target or
				// AdditionalTarget. The property is XmlIgnore because its data is already stored
				// in those two.
				this.allTargets.Prepare(this.Target, this.additionalTarget);
				return this.allTargets;
			}
		}

		public bool ShouldSerializeAdditionalTarget()
		{
			return this.additionalTarget.Count > 0;
		}

		public TDynamicCurve ReurExtension
		{
			get { return this.reurExtension; }
			set { this.reurExtension = value; }
		}

		public bool ShouldSerializeReurExtension()
		{
			return this.reurExtension.IsValid();
		}

		public TDynamicCurve ReorExtension
		{
			get { return this.reorExtension; }
			set { this.reorExtension = value; }
		}

		public bool ShouldSerializeReorExtension()
		{
			return this.reorExtension.IsValid();
		}

		public TDynamicCurve5 RearExtension
		{
			get { return this.rearExtension; }
			set { this.rearExtension = value; }
		}
		
		public bool ShouldSerializeRearDynamic()
		{
			return this.rearExtension.Count > 0;
		}

		public TExtraTarget5 SplTargets
		{
			get { return splTargets; }
			set { splTargets = value; }
		}

		public TExtraTarget5 AidedGainTargets
		{
			get { return this.aidedGainTargets; }
			set { this.aidedGainTargets = value; }
		}

		[DefaultValue(TAppliedReur.Undefined)]
		public TAppliedReur AppliedReur
		{
			get { return this.appliedReur; }
			set { this.appliedReur = value; }
		}

		public CurveWithExtension6 NoiseReduction
		{
			get { return this.noiseReduction; }
			set { this.noiseReduction = value; }
		}

		public bool ShouldSerializeNoiseReduction()
		{
			return this.noiseReduction.IsValid();
		}

		public DynamicCurveWithExtension6 FreeStyle
		{
			get { return this.freeStyle; }
			set { this.freeStyle = value; }
		}

		public bool ShouldSerializeFreeStyleDynamic()
		{
			return this.freeStyle.Count > 0;
		}
		public static RemSession FromFormat200(RemHit.Rem200.RemSession format200)
		{
			RemSession session = new RemSession();
			session.Initialize(format200);
			return session;
		}

		/// <summary>
		/// Builds this session from the earlier format. An instance of this type is copied field by
		/// field, while a plain base session loads only the base fields and then sets the extension
		/// ids.
		/// </summary>
		protected internal override void Initialize(RemHit.Rem200.RemSession format200)
		{
			if (format200 is RemSession)
			{
				// The early return skips base initialization and id renumbering, because the
				// copied extensions already carry their own ids.
				Helper.CopyElements(this, format200, typeof(RemSession));
				return;
			}

			base.Initialize(format200);

			this.ReurExtension.Id = 0;
			this.ReorExtension.Id = 0;

			// The count comes from REAR, but RearExtension is indexed, so RearExtension must hold
			// at least REAR.Count entries. With three REAR entries the ids become 0, 1, 2.
			for (int i = this.REAR.Count, j = 0; j < i; j++)
			{
				this.RearExtension[j].Id = (short) j;
			}
		}

		protected internal void Initialize(RemSession format200_1)
		{
			Helper.CopyElements(this, format200_1, typeof(RemSession));
		}

		/// <summary>
		/// The conversion is a cast to the XML session type, reached only through the interface.
		/// </summary>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (RemHit.Rem200_1XML.RemSession) this;
		}
	}

	/// <summary>
	/// Builds on Rem_200.Enumx and marks Undefined and Predicted as hidden.
	/// </summary>
	public class TAppliedReurConverter : EnumTypeConverter
	{
		public TAppliedReurConverter() :
			base(typeof(Rem_200.Enumx))
		{
			this.Hide(TAppliedReur.Undefined);
			this.Hide(TAppliedReur.Predicted);
		}
	}
}
