/*
 * Walks a fixed piecewise-linear decay curve one segment at a time. Each instance holds the
 * segment between two consecutive knee points; GetNextDecayInfo yields the following segment, and
 * GetY interpolates within the current one.
 */
using System.Windows;

namespace IxbeVel.Immittance.DemoDevices
{
	internal sealed class DecayInfo
	{
		/// <summary>
		/// Knee points are ordered by X, starting at the origin (0,0).
		/// </summary>
		private static readonly Point[]	DecayKneePoints = new Point[]
		{
			default(Point),
			new Point(0.25, -0.02),
			new Point(0.5, -0.075),
			new Point(7.0, -0.05),
			new Point(7.3, -0.035),
			new Point(8.5, -0.01),
			new Point(9.7, -0.001)
		};
		private readonly Point			_decayPBefore;
		private readonly Point			_decayPBelow;
		private readonly int			_decayIndexBelow;

		/// <summary>
		/// With useKneePoints false, every field keeps its default, so both points are (0,0) and
		/// the index is 0.
		/// </summary>
		internal DecayInfo(bool useKneePoints)
		{
			if (useKneePoints)
			{
				_decayPBefore	= DecayKneePoints[0];
				_decayPBelow	= DecayKneePoints[1];
				_decayIndexBelow = 1;
			}
		}

		internal static DecayInfo GetNextDecayInfo(DecayInfo decayInfo)
		{
			// Check IsLastDecayInfo first, because advancing past the last point indexes beyond
			// the array.
			return new DecayInfo(decayInfo._decayPBelow, decayInfo._decayIndexBelow + 1);
		}

		private DecayInfo(Point decayPBefore, int decayIndexBelow)
		{
			_decayPBefore		= decayPBefore;
			_decayIndexBelow	= decayIndexBelow;
			_decayPBelow		= DecayKneePoints[_decayIndexBelow];
		}

		internal double GetY(double simulateTime)
		{
			// Extends the line through both points, e.g. the first segment has slope -0.02/0.25 =
			// -0.08, so a time of 0.1 gives -0.008.
			double slope	= (_decayPBelow.Y - _decayPBefore.Y) / (_decayPBelow.X - _decayPBefore.X);
			double offset	= _decayPBefore.Y;
			return (simulateTime - _decayPBefore.X) * slope + offset;
		}

		internal double GetDecayPBelow_X()
		{
			return _decayPBelow.X;
		}

		internal bool IsLastDecayInfo()
		{
			return _decayIndexBelow >= DecayKneePoints.Length - 1;
		}
	}
}
