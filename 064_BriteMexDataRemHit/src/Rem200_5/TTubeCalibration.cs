using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Data.RemHit.Rem200_5
{
	/// <summary>
	/// Summary description for TubeCalibration.
	/// </summary>
	[XmlRoot(Namespace="urn:schemas-jaldera-com:rem200_5")]
	public class TTubeCalibration
	{
		private TFreqMeasPoint169 tubeCalibrationCurve = new TFreqMeasPoint169();
		private TNOAHDateAndTime tubeCalibrationTime = new TNOAHDateAndTime();
		/// <summary>
		/// -32767 marks a calibration level that has not been set.
		/// </summary>
		private short tubeCalibrationLevel = -32767;
		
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
			// Curve and time are each left out of the XML when invalid. The level is always
			// written.
			return this.tubeCalibrationCurve.IsValid();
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
		/// Used for XML serialization.
		/// </summary>
		/// <returns>true if member TubeCalibrationTime should be serialized.</returns>
		public bool ShouldSerializeTubeCalibrationTime()
		{
			return this.tubeCalibrationTime.IsValid();
		}
		public short TubeCalibrationLevel
		{
			get {return this.tubeCalibrationLevel;}
			set {this.tubeCalibrationLevel = value;}
		}
	}
}
