/*
 * A lazily created singleton that sits between callers and the LoudnessScalingDataHandler
 * singleton. It turns action identifiers, sides and lists of WPF points into queries, stores and
 * deletions on that handler. An action is identified by the DateTime in its ActionStatus. Some
 * lookups demand exactly one match and throw otherwise; others take the first match or return
 * null. The blue action stands for the left side and the red action for the right, and changing
 * the current actions raises the data-changed event once both sides are updated.
 */
using System;
using System.Linq;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LowLevelUtility;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LoudnessScaling.DataUtil;

namespace BriteMex.Plugin.Aud.Logic
{
	public class LoudnessScalingValueHandler
	{
		private static LoudnessScalingValueHandler instance;

		public static LoudnessScalingValueHandler Instance
		{
			// Created on first access; IsInitialized reports whether that has happened without
			// creating the instance.
			get { return instance ?? (instance = new LoudnessScalingValueHandler()); }
		}

		public static bool IsInitialized
		{
			get { return instance != null; }
		}

		public LoudnessScalingData QuerySingleLsData(DateTime actionId)
		{
			return QuerySingleLsData(
				lsd => lsd.ActionStatus.DateTime == actionId);
		}

		/// <summary>
		/// The query result is materialised once and must hold exactly one item, so this never
		/// returns null: no match throws with count 0, and two items sharing one timestamp throw
		/// with count 2.
		/// </summary>
		private LoudnessScalingData QuerySingleLsData(Predicate<LoudnessScalingData> lsDataPredicate)
		{
			var list = LsDataHandler.QueryLoudnessScalingData(lsDataPredicate).ToList();
			var count = list.Count();
			if (count == 1)
			{
				return list.Single();
			}
			throw new Exception("QuerySingleLsData says: I expected 1 piece of LoudnessScalingData. I got " + count + ".");
		}

		public LoudnessScalingData GetCurrentData(RightLeft side)
		{
			return LoudnessScalingDataHandler.Instance.GetCurrentAction(side);
		}

		/// <summary>
		/// With no id, new data is created, stamped with the current time as its action id.
		/// </summary>
		internal LoudnessScalingData GetAction(DateTime? measId, TSignalOutput signalOutput)
		{
			if (measId.HasValue)
				return QuerySingleLsData(measId.Value);

			DateTime actionId = DateTime.Now;
			return LoudnessScalingDataHandler.Instance.CreateNewData(actionId, signalOutput);
		}

		/// <summary>
		/// Only Right yields the red area; every other side value gets the blue one.
		/// </summary>
		public UnusableAreaInfo GetUnusableArea(RightLeft side)
		{
			if(side == RightLeft.Right)
			{
				return LsDataHandler.UnusableAreaRed;
			}

			return LsDataHandler.UnusableAreaBlue;
		}

		public bool DoesMatchExist(Signal signal, 
			TransducerSelection transducer,
			LoudnessScalingMethod method, 
			AidedConditionSimple simple,
			RightLeft side)
		{
			// Both sides are queried before the switch, so an unknown side still runs two queries
			// before throwing.
			var availableLeft = DoesLeftMatchExist(signal, transducer, method, simple);
			var availableRight = DoesRightMatchExist(signal, transducer, method, simple);

			switch (side)
			{
				case RightLeft.Right:
					return availableRight;
				case RightLeft.Left:
					return availableLeft;
				default:
					throw new ArgumentOutOfRangeException("Unknown RightLeft: " + side);
			}
		}

		private bool DoesLeftMatchExist(Signal signal, 
			TransducerSelection transducer, 
			LoudnessScalingMethod method, 
			AidedConditionSimple simple)
		{
			return GetMatch(signal, transducer, method, simple, RightLeft.Left) != null;
		}

		private bool DoesRightMatchExist(Signal signal, 
			TransducerSelection transducer, 
			LoudnessScalingMethod method, 
			AidedConditionSimple simple)
		{
			return GetMatch(signal, transducer, method, simple, RightLeft.Right) != null;
		}

		/// <summary>
		/// Returns the first data item that matches all four criteria and is on the given side, or
		/// null when none does.
		/// </summary>
		private LoudnessScalingData GetMatch(Signal signal, 
			TransducerSelection transducer, 
			LoudnessScalingMethod method, 
			AidedConditionSimple simple, 
			RightLeft side)
		{
			return LsDataHandler.QueryLoudnessScalingData(
				lsd => lsd.Matches(signal, transducer, method, simple) && lsd.IsActionOnSide(side))
				.FirstOrDefault();
		}

		/// <summary>
		/// True if the blue action exists and is not empty; the red action is checked only when the
		/// blue one fails. A null id counts as no match.
		/// </summary>
		public bool DoesMatchExist(DateTime? blueActionId, DateTime? redActionId)
		{
			var blLsData = GetMatch(blueActionId);
			if(blLsData != null && !blLsData.IsEmpty) 
				return true;

			var rdLsData = GetMatch(redActionId);
			return (rdLsData != null && !rdLsData.IsEmpty);
		}

		/// <summary>
		/// Unlike QuerySingleLsData, a missing or duplicated timestamp does not throw: a missing
		/// one gives null and a duplicated one gives the first hit.
		/// </summary>
		private LoudnessScalingData GetMatch(DateTime? actionId)
		{
			if (!actionId.HasValue) return null;

			return LsDataHandler.QueryLoudnessScalingData(lsd => lsd.ActionStatus.DateTime == actionId.Value).FirstOrDefault();
		}

		public void StoreActionData(DateTime? actionId)
		{
			// A null id is ignored; an id without exactly one matching item throws from
			// QuerySingleLsData.
			if (!actionId.HasValue) return;

			var lsData = QuerySingleLsData(actionId.Value);

			LsDataHandler.StoreActionData(lsData);
		}

		internal void StoreActionData(BriteMex.LoudnessScaling.DataUtil.LoudnessScalingData lsData)
		{
			LsDataHandler.StoreActionData(lsData);
		}

		public void ClearFrequencyFromAction(DateTime? actionId, Int16 frequency)
		{
			if (!actionId.HasValue) return;

			LsDataHandler.DeleteFrequencySimple(actionId.Value, frequency);
		}

		public void DeleteTab(LsTabItem tab)
		{
			// Each side's action is deleted independently, so a tab with only one id set deletes
			// just that action.
			DateTime? blueActionId = tab.GetBlueActionId();
			if (blueActionId.HasValue)
			{
				LsDataHandler.DeleteAction(blueActionId.Value);
			}

			DateTime? redActionId = tab.GetRedActionId();
			if (redActionId.HasValue)
			{
				LsDataHandler.DeleteAction(redActionId.Value);
			}
		}

		public void DeleteActionSimple(DateTime? actionId)
		{
			if (!actionId.HasValue) return;

			var lsData = QuerySingleLsData(actionId.Value);
			if (lsData == null)
			{
				OdsTrace.Instance.WriteErrorAndFail("ValueHandler.DeleteActionSimple says: The actionId " + actionId.Value + " was not present in the DataHandler.");
				return;
			}

			LsDataHandler.DeleteActionSimple(lsData);
		}

		public void DeletePoints(DateTime actionId, short frequency, System.Collections.Generic.List<Point> points)
		{
			// Each point becomes a LoudnessScalingPoint and is deleted on its own call, so an
			// empty list changes nothing.
			foreach (Point point in points)
			{
				LoudnessScalingPoint lsPoint = new LoudnessScalingPoint(point);
				LsDataHandler.DeletePoint(actionId, frequency, lsPoint);
			}
		}

		public void ExcludePoints(DateTime actionId, short frequency, System.Collections.Generic.List<Point> points)
		{
			// Same per-point loop as DeletePoints, marking each point excluded instead of removing
			// it.
			foreach (Point point in points)
			{
				LoudnessScalingPoint lsPoint = new LoudnessScalingPoint(point);
				LsDataHandler.ExcludePoint(actionId, frequency, lsPoint);
			}
		}

		public void IncludePoints(DateTime actionId, short frequency, System.Collections.Generic.List<Point> points)
		{
			foreach (Point point in points)
			{
				LoudnessScalingPoint lsPoint = new LoudnessScalingPoint(point);
				LsDataHandler.IncludePoint(actionId, frequency, lsPoint);
			}
		}

		public void SetCurrentActions(DateTime? blueActionId, DateTime? redActionId)
		{
			// A null or unmatched blue id clears the left current action; otherwise the found data
			// becomes current for its own side.
			var blLsData = GetMatch(blueActionId);
			if(blLsData == null)
				LsDataHandler.ClearCurrentAction(RightLeft.Left);
			else
				LsDataHandler.UpdateCurrentAction(blLsData);

			var rdLsData = GetMatch(redActionId);
			if (rdLsData == null)
				LsDataHandler.ClearCurrentAction(RightLeft.Right);
			else
				LsDataHandler.UpdateCurrentAction(rdLsData);

			// Fired once, after both sides are set, so listeners see the two sides in a consistent
			// state.
			LoudnessScalingEventHandler.Instance.FireDataChanged();
		}

		public void ClearCurrentActions()
		{
			LsDataHandler.ClearCurrentAction(RightLeft.Left);
			LsDataHandler.ClearCurrentAction(RightLeft.Right);
			LoudnessScalingEventHandler.Instance.FireDataChanged();
		}
		
		#region Private Properties

		/// <summary>
		/// Resolves the handler singleton on every access rather than caching it in a field.
		/// </summary>
		private LoudnessScalingDataHandler LsDataHandler
		{
			get { return LoudnessScalingDataHandler.Instance; }
		}

		#endregion

		#region Private Constructors

		private LoudnessScalingValueHandler()
		{
			
		}

		#endregion
	}
}
