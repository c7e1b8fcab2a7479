/*
 * Defines the 200_5 REM session, which adds tube calibration data and a RECD sound presenter with
 * its id to the 200_4 session. FromFormat200_X and Initialize turn a session of any older format
 * into this type. An instance of this class, or of a subclass, is returned as is or copied at this
 * level. Any other format goes down the Initialize chain of the base classes. XML output goes
 * through the implicit conversion to the Rem200_5XML session.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5XML;

namespace BriteMex.Data.RemHit.Rem200_5
{
	/// <summary>
	/// Gives the fitting rule settings array a size of 5.
	/// </summary>
	public class TFittingRuleSettings5Ex: TFittingRuleSettings5
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	/// <summary>Summary description for RemSession.</summary>
	[System.Xml.Serialization.XmlType(Namespace="urn:schemas-jaldera-com:rem200_5")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:rem200_5")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class RemSession: BriteMex.Data.RemHit.Rem200_4.RemSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		#region public constants
		/// <summary>namespace of this version of REM</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_5";
		#endregion

		private TTubeCalibration tubeCalibration = new TTubeCalibration();
		private TRecdSoundPresenter recdSoundPresenter;
		private string recdSoundPresenterId = string.Empty;
		#region public properties
		public TTubeCalibration TubeCalibration
		{
			get {return this.tubeCalibration;}
			set {this.tubeCalibration = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member TubeCalibration should be serialized.</returns>
		public bool ShouldSerializeTubeCalibration()
		{
			return this.TubeCalibration.TubeCalibrationCurve.IsValid();
		}

		/// <summary>
		/// The XML serializer omits the element when the value equals Unknown.
		/// </summary>
		[System.ComponentModel.DefaultValue(TRecdSoundPresenter.Unknown)]
		public TRecdSoundPresenter RecdSoundPresenter
		{
			get {return this.recdSoundPresenter;}
			set {this.recdSoundPresenter = value;}
		}

		/// <summary>
		/// The empty-string default keeps an unset id out of the XML. The ConstantString attribute
		/// passes a length of 80 and Unicode to the binary serializer.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		[ConstantString(80,CharSet.Unicode)]
		public string RecdSoundPresenterId
		{
			get {return this.recdSoundPresenterId;}
			set {this.recdSoundPresenterId = value;}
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
			// A Rem200_6 session also passes this test, because that class derives from this one.
			// It comes back as the same object, not as a copy.
			if (format200 is RemSession)
				return format200 as RemSession;
			RemSession result = new RemSession();
			result.Initialize(format200);
			return result;
		}

		/// <summary>
		/// Downpolymorphes a Rem200_5 session object.
		/// </summary>
		/// <param name="format200">Object derived from Rem200.RemSession.</param>
		protected internal override void Initialize(BriteMex.Data.RemHit.Rem200.RemSession format200)
		{
			if (format200 is RemSession)
			{
				// Copies the members declared for this type and returns without running the base
				// Initialize, since the source already has every level.
				Helper.CopyElements(this, format200, typeof(RemSession));
				return;
			}
			// Older formats are handed down the chain. Tube calibration and the presenter fields
			// keep the values set by the field initialisers here.
			base.Initialize(format200);
		}
		#endregion

		#region IFriendlyConverter implementation
		/// <summary>
		/// The cast uses the implicit operator defined on the Rem200_5XML session.
		/// </summary>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (BriteMex.Data.RemHit.Rem200_5XML.RemSession)this;
		}
		#endregion
	}
}
