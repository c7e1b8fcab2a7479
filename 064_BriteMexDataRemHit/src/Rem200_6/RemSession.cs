using System;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.Rem200_6XML;


namespace BriteMex.Data.RemHit.Rem200_6
{
	/// <summary>
	/// Fixed five-slot array of reference-mic dynamic curves, used for the rear configuration.
	/// </summary>
	public class TRefMicDynamicCurve5: ArrayOf<TRefMicDynamicCurve>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	/// <summary>
	/// Six-slot variant of the same array, used for the freestyle configuration.
	/// </summary>
	public class TRefMicDynamicCurve6: ArrayOf<TRefMicDynamicCurve>
	{
		protected override int GetSize()
		{
			return 6;
		}
	}

	/// <summary>
	/// One reference-mic dynamic curve, held at two resolutions: a 21-point curve and a 161-point
	/// curve. It counts as present when either of the two has points.
	/// </summary>
	public class TRefMicDynamicCurve: IBaseElement
	{
		private TDynamicCurvePoint21 refMicDynamicR21Curve = new TDynamicCurvePoint21();
		public TDynamicCurvePoint21 RefMicDynamicR21Curve
		{
			get {return this.refMicDynamicR21Curve;}
			set {this.refMicDynamicR21Curve = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member R21Curve should be serialized.</returns>
		public bool ShouldSerializeCurve21()
		{
			// XmlSerializer matches ShouldSerialize methods to properties by name. This method
			// names Curve21 while the property is RefMicDynamicR21Curve, so the property is
			// written whatever this returns.
			return this.refMicDynamicR21Curve.IsValid();
		}

		private TDynamicCurvePoint161 refMicDynamicR161Curver161Curve = new TDynamicCurvePoint161();
		public TDynamicCurvePoint161 RefMicDynamicR161Curve
		{
			get {return this.refMicDynamicR161Curver161Curve;}
			set {this.refMicDynamicR161Curver161Curve = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member R161Curve should be serialized.</returns>
		public bool ShouldSerializeRefMicDynamicR161Curve()
		{
			return this.refMicDynamicR161Curver161Curve.IsValid();
		}
		public bool IsValid()
		{
			// The check uses Count, not IsValid, so a curve that holds invalid points still counts
			// as present.
			return (this.RefMicDynamicR21Curve.Count > 0) ||
				(this.RefMicDynamicR161Curve.Count > 0);
		}
	}


	/// <summary>
	/// Summary description for RemSession.
	/// </summary>
	[System.Xml.Serialization.XmlType(Namespace="urn:schemas-jaldera-com:rem200_6")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:rem200_6")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class RemSession: BriteMex.Data.RemHit.Rem200_5.RemSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		#region public constants
		/// <summary>namespace of this version of REM</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_6";
		#endregion

		/// <summary>
		/// Both arrays are created up front so the getters never return null to the serializers.
		/// </summary>
		private TRefMicDynamicCurve5 rearRefMicDynamicCurves = new TRefMicDynamicCurve5();
		private TRefMicDynamicCurve6 freestyleRefMicDynamicCurves = new TRefMicDynamicCurve6();
		private string appliedReurName;
		private string appliedRecdName;
		private TStimulusCorrection stimulusCorrection;

		#region public properties
		public string AppliedReurName
		{
			get {return appliedReurName;}
			set {appliedReurName = value;}
		}

		public string AppliedRecdName
		{
			get {return appliedRecdName;}
			set {appliedRecdName = value;}
		}

		/// <summary>
		/// References mic dynamic curve for rear configuration.
		/// </summary>
		public TRefMicDynamicCurve5 RearRefMicDynamicCurves
		{
			get {return this.rearRefMicDynamicCurves;}
			set {this.rearRefMicDynamicCurves = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member RearRefMicDynamicCurves should be serialized.</returns>
		public bool ShouldSerializeRearRefMicDynamicCurves()
		{
			return this.rearRefMicDynamicCurves.IsValid();
		}

		/// <summary>
		/// References mic dynamic curve for freestyle configuration.
		/// </summary>
		public TRefMicDynamicCurve6 FreestyleRefMicDynamicCurves
		{
			get {return this.freestyleRefMicDynamicCurves;}
			set {this.freestyleRefMicDynamicCurves = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member FreestyleRefMicDynamicCurves should be serialized.</returns>
		public bool ShouldSerializeFreestyleRefMicDynamicCurves()
		{
			return this.freestyleRefMicDynamicCurves.IsValid();
		}

		/// <summary>
		/// Stimulus correction description.
		/// </summary>
		public TStimulusCorrection StimulusCorrection
		{
			get {return this.stimulusCorrection;}
			set {this.stimulusCorrection = value;}
		}
		#endregion

		#region FromFormat200_X implementation
		/// <summary>
		/// Creates a downpolymorphic RemSession object from any REM format.
		/// </summary>
		/// <param name="format200">A RemSession object.</param>
		/// <returns>A RemSession object.</returns>
		new static public RemSession FromFormat200_X(BriteMex.Data.RemHit.Rem200.RemSession format200)
		{
			// The same instance is returned, not a copy, so changes to the result also change the
			// argument.
			if (format200 is RemSession)
				return format200 as RemSession;
			RemSession result = new RemSession();
			result.Initialize(format200);
			return result;
		}

		/// <summary>
		/// Downpolymorphes a Rem200_6 session object.
		/// </summary>
		/// <param name="format200">Object derived from Rem200.RemSession.</param>
		protected internal override void Initialize(BriteMex.Data.RemHit.Rem200.RemSession format200)
		{
			// When the source is already this version, every element declared on this type is
			// copied. Only older versions fall through to the base upgrade chain.
			if (format200 is RemSession)
			{
				Helper.CopyElements(this, format200, typeof(RemSession));
				return;
			}
			base.Initialize(format200);
		}
		#endregion

		#region IFriendlyConverter implementation
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			// The cast runs the implicit operator declared on the Rem200_6XML type to produce the
			// XML form.
			return (BriteMex.Data.RemHit.Rem200_6XML.RemSession)this;
		}
		#endregion
	}
}
