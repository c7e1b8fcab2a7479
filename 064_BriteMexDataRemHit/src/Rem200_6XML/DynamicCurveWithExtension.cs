/*
 * Extends the Rem200_1 dynamic curve with a frequency measurement and two reference-microphone
 * curves, of 21 and 161 points, for the rem200_6XML namespace. Each extra starts as an empty
 * instance, so a getter returns null only after a setter assigns null. IsValid joins the base and
 * FreqMeas checks with a rule that at least one reference curve must hold points.
 */
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Data.RemHit.Rem200_6XML
{
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:rem200_6XML")]
	public class DynamicCurveWithExtension : Rem200_1.TDynamicCurve
	{
		#region Variables

		private TFreqMeas freqMeas = new TFreqMeas ();
		
		private Rem200_1.TDynamicCurvePoint21 refMicDynamicR21Curve = new Rem200_1.TDynamicCurvePoint21();
		private Rem200_1.TDynamicCurvePoint161 refMicDynamicR161Curver161Curve = new Rem200_1.TDynamicCurvePoint161();
		#endregion

		#region Properties

		public TFreqMeas FreqMeas
		{
			get
			{
				return freqMeas;
			}
			set
			{
				freqMeas = value;
			}
		}
		
		public Rem200_1.TDynamicCurvePoint21 RefMicDynamicR21Curve
		{
			get
			{
				return refMicDynamicR21Curve ;
			}
			set
			{
				refMicDynamicR21Curve = value;
			}
		}

		public bool ShouldSerializeCurve21()
		{
			return refMicDynamicR21Curve.IsValid();
		}
		
		
		public Rem200_1.TDynamicCurvePoint161 RefMicDynamicR161Curve
		{
			get
			{
				return refMicDynamicR161Curver161Curve ;
			}
			set
			{
				refMicDynamicR161Curver161Curve = value;
			}
		}
		
		/// <summary>
		/// Under the XmlSerializer ShouldSerialize convention, the 161-point curve is written only
		/// when it reports itself valid.
		/// </summary>
		public bool ShouldSerializeRefMicDynamicR161Curve()
		{
			return refMicDynamicR161Curver161Curve.IsValid();
		}
		
		#endregion

		public override bool IsValid ()
		{
			// The single | runs both checks. For example, a valid base, an invalid FreqMeas, an
			// R21 Count of 0 and an R161 Count of 3 give true.
			return (base.IsValid () | FreqMeas.IsValid()) && 
					 (RefMicDynamicR21Curve.Count > 0 || RefMicDynamicR161Curve.Count > 0);
		}

		
	}
}
