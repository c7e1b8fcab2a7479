/*
 * Declares XML-serializable measurement types for the rem200_6XML namespace. Measurement adds
 * measurement conditions, two 169-point frequency curves and the two reference-microphone curves
 * to the Rem200_1 dynamic curve. Each field starts as an empty instance. TMeasurement5 and
 * DynamicCurveWithExtension6 are ArrayOf collections whose GetSize overrides report sizes of 5 and
 * 6 to the ArrayOf base.
 */
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Data.RemHit.Rem200_6XML
{
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:rem200_6XML")]
	public class Measurement : Rem200_1.TDynamicCurve
	{
		#region Variables

		private TRHMeasCond measCond = new TRHMeasCond ();
		
		private TFreqMeasPoint169 freqCrv = new TFreqMeasPoint169();
		private TFreqMeasPoint169 freqCrvREIR = new TFreqMeasPoint169();
        private Rem200_1.TDynamicCurvePoint21 refMicDynamicR21Curve = new Rem200_1.TDynamicCurvePoint21();
        private Rem200_1.TDynamicCurvePoint161 refMicDynamicR161Curver161Curve = new Rem200_1.TDynamicCurvePoint161();

		#endregion

		#region Properties

		public TRHMeasCond MeasCond
		{
			get
			{
				return measCond;
			}
			set
			{
				measCond = value;
			}
		}

		/// <summary>
		/// Under the XmlSerializer ShouldSerialize convention, MeasCond is written only when its
		/// conditions are valid.
		/// </summary>
		public bool ShouldSerializeMeasCond()
		{
			return measCond.IsValid();
		}

		public TFreqMeasPoint169 FreqCrv
		{
			set
			{
				freqCrv = value;
			}
			get
			{
				return freqCrv;
			}
		}
		
		public bool ShouldSerializeLFreqCrv()
		{
			// This tests the point count rather than IsValid, so any curve with at least one point
			// passes.
			return freqCrv.Count > 0;
		}
		
		public TFreqMeasPoint169 FreqCrvREIR
		{
			set
			{
				freqCrvREIR = value;
			}
			get
			{
				return freqCrvREIR;
			}
		}

		public bool ShouldSerializeLFreqCrvREIR()
		{
			return freqCrvREIR.Count > 0;
		}

        public Rem200_1.TDynamicCurvePoint21 RefMicDynamicR21Curve
        {
            get
            {
                return refMicDynamicR21Curve;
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
                return refMicDynamicR161Curver161Curve;
            }
            set
            {
                refMicDynamicR161Curver161Curve = value;
            }
        }

        /// <summary>
        /// Under the same convention, the 161-point curve is written only when it is valid.
        /// Measurement keeps the inherited IsValid, so these curves do not affect it.
        /// </summary>
        public bool ShouldSerializeRefMicDynamicR161Curve()
        {
            return refMicDynamicR161Curver161Curve.IsValid();
        }
		#endregion
		
	}

	public class TMeasurement5 : ArrayOf<Measurement>
	{
		/// <summary>
		/// Reports a fixed size of 5 to the ArrayOf base, one slot for each Measurement.
		/// </summary>
		protected override int GetSize()
		{
			return 5;
		}
	}

	public class DynamicCurveWithExtension6 : ArrayOf<DynamicCurveWithExtension>
	{
		/// <summary>
		/// Reports a fixed size of 6, one slot for each extended dynamic curve.
		/// </summary>
		protected override int GetSize()
		{
			return 6;
		}
	}

}
