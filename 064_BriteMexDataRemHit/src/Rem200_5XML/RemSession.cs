/*
 * Maps the 200_5 REM session to and from its XML form. The nested tube calibration object becomes
 * three flat properties, beside the RECD sound presenter and its id. Each direction first runs the
 * Rem200_4XML conversion for the inherited members, then copies this level's fields. The protected
 * internal static helpers do the work on objects passed in, and the implicit operators only create
 * the target object and call them.
 */
using System;
using System.ComponentModel;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.Rem200_4XML;

namespace BriteMex.Data.RemHit.Rem200_5XML
{
	/// <summary>
	/// Summary description for RemSession.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:rem200_5XML")]
	public class RemSession: BriteMex.Data.RemHit.Rem200_4XML.RemSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		#region public constants
		/// <summary>namespace of this version of REM</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_5XML";
		#endregion

		/// <summary>
		/// These fields mirror the members of TTubeCalibration as flat XML properties. The level's
		/// -32767 start value matches the DefaultValue below.
		/// </summary>
		private TFreqMeasPoint169 tubeCalibrationCurve = new TFreqMeasPoint169();
		private TNOAHDateAndTime tubeCalibrationTime = new TNOAHDateAndTime();
		private short tubeCalibrationLevel = -32767;
		private TRecdSoundPresenter recdSoundPresenter;
		private string recdSoundPresenterId = string.Empty;

		#region public properties
		/// <summary>
		/// 167 points, each containing a TFreqMeasPoint
		/// </summary>
		public TFreqMeasPoint169 TubeCalibrationCurve
		{
			get {return this.tubeCalibrationCurve;}
			set {this.tubeCalibrationCurve = value;}
		}
		/// <summary>
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member TubeCalibrationCurve should be serialized.</returns>
		public bool ShouldSerializeTubeCalibrationCurve()
		{
			// Here the test is a point count, so any curve with at least one point is written.
			return this.tubeCalibrationCurve.Count > 0;
		}

		/// <summary>
		/// TNOAHDateAndTime when tube calibration was made.
		/// </summary>
		public TNOAHDateAndTime TubeCalibrationTime
		{
			get {return this.tubeCalibrationTime;}
			set {this.tubeCalibrationTime = value;}
		}

		/// <summary>
		/// The cast makes the attribute hold a short, so it compares equal to the property value. A
		/// level left at -32767 is then omitted from XML and reads back as -32767.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)-32767)]
		public short TubeCalibrationLevel
		{
			get {return this.tubeCalibrationLevel;}
			set {this.tubeCalibrationLevel = value;}
		}

		[System.ComponentModel.DefaultValue(TRecdSoundPresenter.Unknown)]
		public TRecdSoundPresenter RecdSoundPresenter
		{
			get {return this.recdSoundPresenter;}
			set {this.recdSoundPresenter = value;}
		}

		[System.ComponentModel.DefaultValue("")]
		public string RecdSoundPresenterId
		{
			get {return this.recdSoundPresenterId;}
			set {this.recdSoundPresenterId = value;}
		}

		#endregion

		#region IFriendlyConverter implementation
		/// <summary>
		/// The cast runs the implicit operator below, which creates a new 200_5 session through
		/// ConvertToNoah.
		/// </summary>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (BriteMex.Data.RemHit.Rem200_5.RemSession)this;
		}
		#endregion

		#region Type converter
		public static implicit operator RemSession(BriteMex.Data.RemHit.Rem200_5.RemSession remSession200_5)
		{
			RemSession remSessionXml = new RemSession();
			ConvertToXML(remSession200_5, remSessionXml);
			return remSessionXml;
		}

		protected internal static void ConvertToXML(BriteMex.Data.RemHit.Rem200_5.RemSession remSession200_5, RemSession remSessionXml)
		{
			// The inherited 200_4 members are converted first, then this level's fields are copied
			// onto the same XML object.
			BriteMex.Data.RemHit.Rem200_4XML.RemSession.ConvertToXML(remSession200_5, remSessionXml);
			remSessionXml.TubeCalibrationCurve = remSession200_5.TubeCalibration.TubeCalibrationCurve;
			remSessionXml.TubeCalibrationTime = remSession200_5.TubeCalibration.TubeCalibrationTime;
			remSessionXml.TubeCalibrationLevel = remSession200_5.TubeCalibration.TubeCalibrationLevel;
			remSessionXml.RecdSoundPresenter = remSession200_5.RecdSoundPresenter;
			remSessionXml.RecdSoundPresenterId = remSession200_5.RecdSoundPresenterId;
		}

		public static implicit operator BriteMex.Data.RemHit.Rem200_5.RemSession(RemSession remSessionXml)
		{
			BriteMex.Data.RemHit.Rem200_5.RemSession remSession200_5 = new BriteMex.Data.RemHit.Rem200_5.RemSession();
			ConvertToNoah(remSessionXml, remSession200_5);
			return remSession200_5;
		}

		protected internal static void ConvertToNoah(RemSession remSessionXml, BriteMex.Data.RemHit.Rem200_5.RemSession remSession200_5)
		{
			// The 200_4 part is restored first, so that the fields below are set last.
			BriteMex.Data.RemHit.Rem200_4XML.RemSession.ConvertToNoah(remSessionXml, remSession200_5);
			// A new TTubeCalibration replaces whatever the session held, so the target session
			// never keeps a tube calibration object from before the call.
			remSession200_5.TubeCalibration = new TTubeCalibration();
			remSession200_5.TubeCalibration.TubeCalibrationCurve = remSessionXml.TubeCalibrationCurve;
			remSession200_5.TubeCalibration.TubeCalibrationTime = remSessionXml.TubeCalibrationTime;
			remSession200_5.TubeCalibration.TubeCalibrationLevel= remSessionXml.TubeCalibrationLevel;
			remSession200_5.RecdSoundPresenter = remSessionXml.RecdSoundPresenter;
			remSession200_5.RecdSoundPresenterId = remSessionXml.RecdSoundPresenterId;
		}
		#endregion
	}
}
