using System.Collections;

using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// BaseCurve used in the Speech Banana calculations are used when determining the location of a Point On Screen.
	/// Since the speech banana and audiometry is positioned on the same location,
	/// the basecurve is based on the point's frequencies and levels in an upside down fashion.
	/// </summary>
	public abstract class BaseCurve : CollectionBase, IToneAudiogramCurve
	{
		/// <summary>
		/// Base collection of Point items implementing the tone-audiogram curve interface. Items
		/// are stored untyped and cast back on access.
		/// </summary>
		private GraphType dbWeighting;

		#region IAudiogramCurve Members

		bool IToneAudiogramCurve.AnyVisiblePoints
		{
			get
			{
				// Point.Visible always returns false, so with Point items this is always false.
				foreach (ITonePoint point in this.List)
				{
					if (point.Visible)
						return true;
				}
				return false;
			}
		}

		public void Add(Point point)
		{
			List.Add(point);
		}

		public void Remove(Point point)
		{
			List.Remove(point);
		}

		public Point this[int index]
		{
			get
			{
				return (Point)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		ITonePoint IToneAudiogramCurve.this[int index]
		{
			get
			{
				// Throws InvalidCastException if an item does not implement ITonePoint.
				return (ITonePoint)List[index];
			}
		}

		ITonePoint IToneAudiogramCurve.GetTonePoint(int frequency)
		{
			// Lookup by frequency is not supported here and always throws.
			throw new System.NotImplementedException();
		}

		public GraphType DBWeighting
		{
			get
			{
				return dbWeighting;
			}
			set
			{
				dbWeighting = value;
			}
		}

		public event AudiogramCurveChangedEventHandler AudiogramCurveChanged;

		#endregion
	}
}
