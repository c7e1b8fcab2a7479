using System;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	/// This class is special audiogram curve that validates addition of points
	/// and moves auto points on the curve to correspond to the extrapolation rules.
	/// </summary>
	public class ExtrapolatedToneAudiogramCurve : ToneAudiogramCurve
	{
		/// <summary>
		/// Constructs an empty curve.
		/// </summary>
		public ExtrapolatedToneAudiogramCurve() : base() {}


		#region SpecialEvents


		/// <summary>
		/// Sends information about invisible point(s) being moved.
		/// </summary>
		internal event AudiogramCurveChangedEventHandler InvisiblePointMoved;


		#endregion

		/// <summary>
		/// Constructs a curve initialized with the given points.
		/// </summary>
		/// <param name="initialPoints">Array of points to initialize the curve.</param>
		public ExtrapolatedToneAudiogramCurve(TonePoint[] initialPoints) : base(initialPoints) {}


		/// <summary>
		/// Internally calls the event on changes. Only for use in ToneAudiogramCurve
		/// from gaming module.
		/// </summary>
		/// <param name="frequency">Frequency to add or modify</param>
		/// <param name="level">Level on point</param>
		/// <param name="visible">Visibility of the point</param>
		internal void SetPoint(int frequency, int level, bool visible)
		{
			// Indexer lookup returns null for a missing frequency, so the null check below decides
			// between update and insert.
			TonePoint tp = (TonePoint)curve[frequency];
			if (tp != null) // point exists
			{
				tp.Level = level;
				tp.Visible = visible;
			}
			else // new point has to be created
				curve[frequency] = new TonePoint(frequency, level, true, visible);

			// Unlike the public SetPoint, this overload never recalculates neighbouring hidden
			// points, so callers must keep them consistent themselves.
			OnCurveChanged((TonePoint)curve[frequency], AudiogramCurveOperation.Changed);
		}

	
		/// <summary>
		/// Implementation of the IToneAudiogramCurve interface setpoint method.
		/// </summary>
		/// <param name="frequency">Frequency to add or modify</param>
		/// <param name="level">Level on point</param>
		public override void SetPoint(int frequency, int level)
		{
			TonePoint tp = (TonePoint)curve[frequency];
			if (tp != null) // point exists
			{
				// update as visible
				tp.Level = level;
				tp.Visible = true;
			}
			else // new point has to be created
				curve[frequency] = new TonePoint(frequency, level, true);

			// The curve is kept sorted by frequency, so the neighbours at index-1 and index+1 are
			// the nearest lower and higher points.
			int index = curve.IndexOfKey(frequency); // get index
			TonePoint higherPoint = null;
			TonePoint lowerPoint = null;
			if (index > 0) // recalculate for hidden points at lower frequencies
				lowerPoint = (TonePoint)curve.GetByIndex(index - 1);

			if (index < curve.Count - 1) // recalculate for hidden points at higher frequencies
				higherPoint = (TonePoint)curve.GetByIndex(index + 1);
		
			// Only hidden non-deletable points follow the visible ones; hidden deletable points
			// keep their level.
			if (lowerPoint != null && !lowerPoint.Deletable && !lowerPoint.Visible)
				RecalculateInvisiblePoint(lowerPoint.Frequency);
			if (higherPoint != null && !higherPoint.Deletable && !higherPoint.Visible)
				RecalculateInvisiblePoint(higherPoint.Frequency);
			
			// Raised after neighbours are moved so observers see the final levels.
			OnCurveChanged((TonePoint)curve[frequency], AudiogramCurveOperation.Changed);
		}


		/// <summary>
		/// If the point is deletable it is immediately deleted and the adjacentpoints updated
		/// with invisible ones. If it is not deletable is set as invisible and shifted because
		/// of the rules.
		/// </summary>
		/// <param name="frequency">Frequency to delete</param>
		public override void DeletePoint(int frequency)
		{
			TonePoint tp = (TonePoint)curve[frequency];
			if (tp != null)
			{
				if (tp.Deletable)
				{
					// Neighbours are captured before Remove because the index is no longer valid
					// once the point is gone.
					int index  = curve.IndexOfKey(frequency); // get index
					TonePoint higherPoint = null;
					TonePoint lowerPoint = null;
					if (index > 0) // recalculate for hidden points at lower frequencies
						lowerPoint = (TonePoint)curve.GetByIndex(index - 1);

					if (index < curve.Count - 1) // recalculate for hidden points at higher frequencies
						higherPoint = (TonePoint)curve.GetByIndex(index + 1);

					// Removal must happen before recalculation so the neighbours interpolate or
					// extrapolate across the gap instead of from the deleted point.
					curve.Remove(frequency);
					if (lowerPoint != null && !lowerPoint.Deletable && !lowerPoint.Visible)
						RecalculateInvisiblePoint(lowerPoint.Frequency);
					if (higherPoint != null && !higherPoint.Deletable && !higherPoint.Visible)
						RecalculateInvisiblePoint(higherPoint.Frequency);
					// The removed point is passed to observers even though it is no longer in the
					// curve.
					OnCurveChanged(tp, AudiogramCurveOperation.Remove);
				}
				else
				{
					// A non-deletable point is kept as a hidden auto point and its level is
					// derived from the remaining points.
					tp.Visible = false;

					// decide what level to use for invisible point
					int index = curve.IndexOfKey(frequency);
					// A lone point has nothing to take a level from, so it returns to its initial
					// state.
					if (curve.Count == 1) // must reinitialize
						tp.ReinitalizePoint();
					else if (index == 0 || index == curve.Count - 1)
					{
						TonePoint otherPoint;
						if (index == 0)
							otherPoint = (TonePoint)curve.GetByIndex(index + 1);
						else
							otherPoint = (TonePoint)curve.GetByIndex(index - 1);

						// With two hidden auto points neither can supply a level to the other, so
						// both are reinitialized.
						if (curve.Count == 2 && !otherPoint.Deletable && !otherPoint.Visible)
						{// must reinitialize
							tp.ReinitalizePoint();
							otherPoint.ReinitalizePoint();
						}
						else
							// new level is taken from other point
							tp.Level = otherPoint.Level;
					}
					else
						// create level by interpolation of tp
						tp.Level = ToneAudiogramCurve.InterpolateLevel(tp.Frequency, 
							(ITonePoint)curve.GetByIndex(index - 1), 
							(ITonePoint)curve.GetByIndex(index + 1));
					OnCurveChanged(tp, AudiogramCurveOperation.ConvertToInvisible);
				}					
				// Returns here so the missing-point branch below is reached only when no point
				// exists at the frequency.
				return;
			}
			else
			{
				// Deleting a nonexistent frequency is an error for the caller, not a silent no-op.
				OdsTrace.Instance.WriteWarning(String.Format("Point at {0} Hz cannot be deleted. Point does not exist", frequency));
				throw new UndeletableException(OdsResourceManager.Instance.GetString("strPointDoesNotExist"));
			}
		}


		/// <summary>
		/// Implementation of the ClonableAudiogramCurve abstract method used
		/// by both the Clone and Assign methods.
		/// </summary>
		/// <param name="initialCurve">Curve that should be the same.</param>
		public override void InitializeCurve(ToneAudiogramCurve initialCurve)
		{
			base.CoreInitialize(initialCurve);

			// Without any visible point there is nothing to derive hidden levels from, so the
			// copied levels are kept.
			if (AnyVisiblePoints)
			{
				// Points are recalculated in ascending frequency, so each hidden point sees
				// already updated lower neighbours.
				foreach (int frequency in curve.GetKeyList())
					RecalculateInvisiblePoint(frequency);
			}

			// A null point signals a whole-curve change rather than a single point.
			OnCurveChanged(null, AudiogramCurveOperation.ConvertToInvisible);
			
		}

		/// <summary>
		/// Recalculates the level of the invisiblepoint and informs external observers
		/// that the point has moved.
		/// </summary>
		/// <param name="frequency">Frequency to update</param>
		private void RecalculateInvisiblePoint(int frequency)
		{
			int index = curve.IndexOfKey(frequency); // get index
			TonePoint tp = (TonePoint)curve[frequency];
			// Visible points are set by the user and are never moved here.
			if (tp.Visible)
				return;
			if (curve.Count == 1) // must reinitialize
				tp.ReinitalizePoint();
			else if (index == 0 || index == curve.Count - 1)
			{
				TonePoint otherPoint;
				if (index == 0)
					otherPoint = (TonePoint)curve.GetByIndex(index + 1);
				else
					otherPoint = (TonePoint)curve.GetByIndex(index - 1);

				// Same rule as in DeletePoint: two hidden auto points reinitialize each other.
				if (curve.Count == 2 && !otherPoint.Deletable && !otherPoint.Visible)
				{// must reinitialize
					tp.ReinitalizePoint();
					otherPoint.ReinitalizePoint();
				}
				else
					// new level is taken from other point
					tp.Level = otherPoint.Level;
			}
			else
				// create level by interpolation of tp
				tp.Level = ToneAudiogramCurve.InterpolateLevel(tp.Frequency,
					(ITonePoint)curve.GetByIndex(index - 1), 
					(ITonePoint)curve.GetByIndex(index + 1));
			
			
				// inform observers
			if (InvisiblePointMoved != null)
				InvisiblePointMoved(this, new AudiogramCurveChangedEventArgs(tp, AudiogramCurveOperation.Changed));
		}

		/// <summary>
		/// Removes all invisible points from curve (used when grid changed)
		/// </summary>
		internal void RemoveInvisibles()
		{
			// Loops backwards so RemoveAt does not shift the indices still to be visited.
			for (int loop = curve.Count - 1; loop >= 0; loop--)
			{
				TonePoint tp = (TonePoint)curve.GetByIndex(loop);
				// Non-deletable hidden points are auto points and stay on the curve.
				if ((!tp.Visible) && (tp.Deletable))
					curve.RemoveAt(loop);
			}		
		}

		/// <summary>
		/// Reserved for injecting autopoints in curve to match another curve (used when grid changed).
		/// Currently leaves the curve unchanged.
		/// </summary>
		/// <param name="otherCurve">curve to match</param>
		/// <param name="mustBelower">true if invisible points must be lower level then visible ones</param>
		/// <param name="gapdB10">limit when curve differs from other curve for injection</param>
		internal void InsertInvisibles(ToneAudiogramCurve otherCurve, bool mustBelower, int gapdB10)
		{
		}

		/// <summary>
		/// Creates a clone of the current object
		/// </summary>
		/// <returns>A clone of the current object</returns>
		public override object Clone()
		{
			// Clone goes through InitializeCurve so the copy's hidden points are recalculated like
			// any assigned curve.
			ExtrapolatedToneAudiogramCurve copy = new ExtrapolatedToneAudiogramCurve();
			copy.InitializeCurve(this);
			return copy;
		}
	}
}
