using System;
using BriteMex.Plugin;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	///  A class holding an Fft measurement (average and peak curves)
	/// </summary>
	public class FftCurves : IFftCurves, ICloneable
	{
		/// <summary>
		/// Both curves are created eagerly, so AverageCurve and PeakCurve are not null unless a
		/// clone copied a null.
		/// </summary>
		private FftCurve averageCurve = new FftCurve();
		private FftCurve peakCurve = new FftCurve();
		/// <summary>
		/// Stored as hundredths of a dB: 6500 means 65 dB.
		/// </summary>
		private int referenceLevel;
		private CurveLegend legend;
		private string soundSource;
		[CLSCompliant(false)]
		protected EarStates ear;
		private FftCurveType curveType;


		IFftCurve IFftCurves.AverageCurve
		{
			get
			{
				return this.AverageCurve;
			}
		}

		/// <summary>
		/// Average (spatial) curve array of dB (SPL/HTL) values in integer format (*100)
		/// </summary>
		public FftCurve AverageCurve
		{
			get
			{
				return this.averageCurve;
			}
		}

		IFftCurve IFftCurves.PeakCurve
		{
			get
			{
				return this.PeakCurve;
			}
		}

		/// <summary>
		/// Peak (temporal) curve array of dB (SPL/HTL) values in integer format (*100)
		/// </summary>
		public FftCurve PeakCurve
		{
			get
			{
				return this.peakCurve;
			}
		}

		/// <summary>
		/// Describes what kind of measurement the curves represent. Is used
		/// by storestatefacade to determin wich measurement key to use for
		/// storing
		/// </summary>
		public FftCurveType CurveType
		{
			get
			{
				return this.curveType;
			}
			set
			{
				this.curveType = value;
			}
		}

		/// <summary>
		/// Reference level for all curve data in integer format (*100 dB)
		/// </summary>
		public int ReferenceLevel
		{
			get
			{
				return this.referenceLevel;
			}
			set
			{
				this.referenceLevel = value;
			}
		}

		/// <summary>
		/// True if one of the curves have valid data
		/// </summary>
		public bool Valid
		{
			get
			{
				// The set counts as valid if either curve holds data.
				return this.averageCurve.Valid || this.peakCurve.Valid;
			}
			set
			{
				// value shall always be false. The curve should not be explicitly set valid.
				if (value == true)
					throw new ArgumentOutOfRangeException("value");

				this.averageCurve.Valid = value;
				this.peakCurve.Valid = value;
			}
		}

		/// <summary>
		/// Method that resets peak hold beetween measurements
		/// </summary>
		public void ResetPeakHold()
		{
			// The peak curve restarts from the current average, so peak hold begins from that
			// level.
			this.peakCurve.InitializeCurve(this.averageCurve);
		}

		/// <summary>
		/// Legend information
		/// </summary>
		public CurveLegend Legend
		{
			get
			{
				return this.legend;
			}
			set
			{
				this.legend = value;
			}
		}

		/// <summary>
		/// Description of sound source (eg noise, pink, speech, warble, amplitude modulated, etc.)
		/// </summary>
		public string SoundSource
		{
			get
			{
				return this.soundSource;
			}
			set
			{
				this.soundSource = value;
			}
		}

		/// <summary>
		/// Which ear the data belongs to. Protected, RecordedFftDataOneEarOneType does not need
		/// to store this.
		/// </summary>
		public EarStates Ear
		{
			get 
			{ 
				return this.ear; 
			}
		}

		/// <summary>
		/// Clear graphs
		/// </summary>
		public void ClearCurves()
		{
			this.averageCurve.ClearCurve();
			this.peakCurve.ClearCurve();
			// Clearing also resets the curve type to Minimixer97.
			this.curveType = FftCurveType.Minimixer97;
		}

		/// <summary>
		/// Create a new instance with copy of data. C# Clone  
		/// </summary>
		/// <returns>An object that is a copy of this instance.</returns>
		public object Clone()
		{
			// MemberwiseClone copies value fields and the sound source; legend and both curves are
			// cloned separately so the copy does not share them.
			FftCurves tmp = (FftCurves)this.MemberwiseClone();
			tmp.legend = this.legend == null ? null : (CurveLegend) this.legend.Clone();
			tmp.averageCurve = this.averageCurve == null ? null : (FftCurve) this.averageCurve.Clone();
			tmp.peakCurve = this.peakCurve == null ? null : (FftCurve) this.peakCurve.Clone();

			return tmp;
		}
	}
}
