using NorsaVel.WpfMvvm;
using System;

namespace IxbeVel.Oae.CommonOaePresentation
{
	/// <summary>
	/// Defines a spontaneous otoacoustic emission (SOAE) peak with all its metrics.
	/// </summary>
	public class SoaePeak : ViewModelBase, IEquatable<SoaePeak>
	{
		/// <summary>
		/// The instantaneous frequency of this peak
		/// </summary>
		public double Frequency
		{
			// The base class stores the value under this property name, so each property must pass
			// its own name.
			get { return GetValue<double>(nameof(Frequency)); }
			set { SetValue(nameof(Frequency), value); }
		}

		/// <summary>
		/// The signal level of this peak
		/// </summary>
		public double Level
		{
			get { return GetValue<double>(nameof(Level)); }
			set { SetValue(nameof(Level), value); }
		}

		/// <summary>
		/// The noise level at this peak
		/// </summary>
		public double Noise
		{
			get { return GetValue<double>(nameof(Noise)); }
			set { SetValue(nameof(Noise), value); }
		}

		/// <summary>
		/// The signal-to-noise ratio for this peak
		/// </summary>
		public double SignalNoiseRatio
		{
			get { return GetValue<double>(nameof(SignalNoiseRatio)); }
			set { SetValue(nameof(SignalNoiseRatio), value); }
		}

		/// <summary>
		/// Assigns through the property setters, so construction uses the same storage and
		/// notification path as later edits; no range checks are applied.
		/// </summary>
		public SoaePeak(double freq, double level, double noise, double snr)
		{
			Frequency = freq;
			Level = level;
			Noise = noise;
			SignalNoiseRatio = snr;
		}

		public bool Equals(SoaePeak other)
		{
			// Exact floating-point comparison: a peak matches only when all four values are
			// identical, so the same peak reached by different arithmetic, such as 1000.0 against
			// 999.9999999, counts as different.
			if ( this.Frequency == other.Frequency &&
				 this.Level == other.Level &&
				 this.Noise == other.Noise &&
				 this.SignalNoiseRatio == other.SignalNoiseRatio )
			{
				return true;
			}

			return false;
		}
	}
}
