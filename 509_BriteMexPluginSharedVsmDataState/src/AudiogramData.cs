/*
 * Keeps the main left/right curve-set pair, a second store for the opposite ear of a one-ear
 * action, and a fixed normal audiogram, and turns change notifications from the pair into its own
 * AudiogramDataChanged event. While events are held, set by ClearAllCurves or by the pair raising
 * HoldEventsChanged, incoming changes only set a flag, and ReleaseEvents then raises at most one
 * event. NewAction and Reset attach Action objects to the curve sets and link each Action back to
 * the sets it covers.
 */
using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	//+AudiogramData holds events until you are sure that all data is
	// received and then releases events.
	//This will reduce unwanted CurveChanged events at
	//startup and in AudiogramPanels
	public class AudiogramData
	{
		public event EventHandler AudiogramDataChanged;
		private bool dataChanged;
		private bool holdEvents;
		/// <summary>
		/// Set only by SendEvent while holding, and cleared by HoldEvents, so it records only
		/// changes that arrived after the latest hold began.
		/// </summary>
		private bool eventsReceived;

		public AudiogramData()
		{
			// The normal audiogram uses the eleven frequencies from 125 to 8000 for both curves:
			// level 0 for HTL and 110*10, that is 1100, for UCL.
			this.normalAudiogram[AudiogramCurveType.Htl].InitializeCurve
				(new ToneAudiogramCurve(NormalHtl));
			this.normalAudiogram[AudiogramCurveType.Ucl].InitializeCurve
				(new ToneAudiogramCurve(NormalUcl));
			// Field initializers run before this body, so main already exists when its events are
			// subscribed here.
			this.main.AudiogramCurveSetPairChanged +=
				new EventHandler(OnAudiogramCurveSetPairChanged);
			this.main.HoldEventsChanged += new BoolEventHandler
				(main_HoldEventsChanged);
		}

		private AudiogramCurveSetPair main = new AudiogramCurveSetPair();
		private AudiogramCurveSets auxMain = new AudiogramCurveSets();

		private AudiogramCurveSet normalAudiogram = new AudiogramCurveSet();
		public IAudiogramCurveSet NormalAudiogram
		{
			get { return this.normalAudiogram; }
		}

		private EarStates Opposite(EarStates ear)
		{
			if (ear == EarStates.Left)
				return EarStates.Right;
			else if (ear == EarStates.Right)
				return EarStates.Left;
			else
				throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// A null actionData becomes a blank Action with DataType.None and MinValue dates. For
		/// Both, one Action is shared by both ears of main. For a single ear, that ear comes from
		/// main and the other from auxMain; with ear Left, main[Left] and auxMain[Right] get the
		/// Action and form its AudiogramCurveSets. The tinnitus delegate is set even when it is
		/// null.
		/// </summary>
		public void NewAction(EarStates ear, 
			IxbeVel.MeasurementMetaData.Interface.ActionData actionData,
			AudiogramCurveSetPair audiogramCurveSetPair,
			Func<EarStates, System.Collections.Generic.List<TinnitusPoint>> getTinnitusDelegate = null)
		{

			Action action;

			if (actionData != null)
				action = new Action(actionData);
			else
				action = new Action(new IxbeVel.MeasurementMetaData.Interface.ActionData(
				   new IxbeVel.MeasurementMetaData.Interface.ActionId(
							NorsaVel.NoahDataTypeCodes.DataType.None,
							System.DateTime.MinValue), System.DateTime.MinValue,
							0, 0, 0, 0, System.DateTime.MinValue, null, null));

		   
			if (ear == EarStates.Both)
			{
				main[EarStates.Right].Action = action;
				main[EarStates.Left].Action = action;

				if (audiogramCurveSetPair != null)
				{
					main[EarStates.Right].InitializeCurveSet
						(audiogramCurveSetPair[EarStates.Right]);
					main[EarStates.Left].InitializeCurveSet
						(audiogramCurveSetPair[EarStates.Left]);
				}
				main[EarStates.Right].SetTinnitusDelegate(getTinnitusDelegate);
				main[EarStates.Left].SetTinnitusDelegate(getTinnitusDelegate);

				var set = new AudiogramCurveSets();
				set[EarStates.Right] = main[EarStates.Right];
				set[EarStates.Left] = main[EarStates.Left];

				action.AudiogramCurveSets = set;
			}
			else
			{
				// Opposite throws for any ear other than Left or Right, so Both never reaches this
				// branch.
				if (auxMain[Opposite(ear)] == null)
					auxMain[Opposite(ear)] = new AudiogramCurveSet();


				if (audiogramCurveSetPair != null)
				{
					main[ear].InitializeCurveSet(audiogramCurveSetPair[ear]);
					auxMain[Opposite(ear)].InitializeCurveSet
						(audiogramCurveSetPair[Opposite(ear)]);
				}
				main[ear].SetTinnitusDelegate(getTinnitusDelegate);
				auxMain[Opposite(ear)].SetTinnitusDelegate(getTinnitusDelegate);

				main[ear].Action = action;
				auxMain[Opposite(ear)].Action = action;

				var set = new AudiogramCurveSets();
				set[ear] = main[ear];
				set[Opposite(ear)] = auxMain[Opposite(ear)];
				action.AudiogramCurveSets = set;
			}
		}

		/// <summary>
		/// Holding collapses every change raised while clearing into one event, and finally
		/// releases the hold even if clearing throws.
		/// </summary>
		public void ClearAllCurves()
		{
			HoldEvents();
			try
			{
				BriteMex.Diagnostics.OdsTrace.Instance.WriteDebug("ClearAllCurves()");
				main.ClearAllCurves();
			}
			finally
			{
				ReleaseEvents();
			}
		}

		/// <summary>
		/// Callers can only reset the flag to false; ReleaseEvents is the only place that sets it
		/// to true.
		/// </summary>
		public bool DataChanged
		{
			get { return dataChanged; }
			set
			{
				if (value == true)
					throw new ArgumentOutOfRangeException(
						"It is not allowed to set DataChanged to true");
				else
					dataChanged = value;
			}
		}

		/// <summary>
		/// Holds do not nest: a single ReleaseEvents ends the hold, however many HoldEvents calls
		/// came before it.
		/// </summary>
		protected void HoldEvents()
		{
			BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose
				("AudiogramData Hold Events");
			eventsReceived = false;
			holdEvents = true;
		}

		/// <summary>
		/// This must never be called from the UI.
		/// If called when no events are waiting to be served nothing happens
		/// If called with events waiting to be served then they are sent.
		/// </summary>
		protected void ReleaseEvents()
		{
			BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose
				("AudiogramData Release Events");
			// Marked true on every release, even when no change arrived during the hold.
			dataChanged = true;
			try
			{
				// At most one event is raised here, however many changes arrived while held;
				// finally clears the hold even if a handler throws.
				if (eventsReceived && AudiogramDataChanged != null)
					AudiogramDataChanged(this, EventArgs.Empty);
			}
			finally
			{
				holdEvents = false;
			}
		}

		/// <summary>
		/// All incoming events arrive here and
		/// evt is sent immediately if holdEvents == false
		/// </summary>
		private void SendEvent()
		{
			// While holding, the change is only recorded so that ReleaseEvents can raise it later.
			if (holdEvents)
			{
				eventsReceived = true;
				return;
			}
			if (AudiogramDataChanged != null)
				AudiogramDataChanged(this, EventArgs.Empty);
		}

		public AudiogramCurveSetPair Main
		{
			get { return this.main; }
		}

		protected void OnAudiogramCurveSetPairChanged(
			Object sender, EventArgs e)
		{
			SendEvent();
		}

		/// <summary>
		/// Clears the curves under a hold, then gives both ears of main one shared blank Action;
		/// auxMain keeps its curve sets and Actions.
		/// </summary>
		public void Reset()
		{
			ClearAllCurves();
			Action action = new Action(new IxbeVel.MeasurementMetaData.Interface.ActionData(
				new IxbeVel.MeasurementMetaData.Interface.ActionId(
							NorsaVel.NoahDataTypeCodes.DataType.None,
							System.DateTime.MinValue), System.DateTime.MinValue,
							0, 0, 0, 0, System.DateTime.MinValue, null, null));
			main[EarStates.Right].Action = action;
			main[EarStates.Left].Action = action;
		}

		#region Normal curves

		protected static TonePoint[] NormalHtl =
			new TonePoint[]
				{
					new TonePoint(125, 0, false, false),
					new TonePoint(250, 0, false, false),
					new TonePoint(500, 0, false, false),
					new TonePoint(750, 0, false, false),
					new TonePoint(1000, 0, false, false),
					new TonePoint(1500, 0, false, false),
					new TonePoint(2000, 0, false, false),
					new TonePoint(3000, 0, false, false),
					new TonePoint(4000, 0, false, false),
					new TonePoint(6000, 0, false, false),
					new TonePoint(8000, 0, false, false),
				};

		protected static TonePoint[] NormalUcl =
			new TonePoint[]
				{
					new TonePoint(125, 110*10, false, false),
					new TonePoint(250, 110*10, false, false),
					new TonePoint(500, 110*10, false, false),
					new TonePoint(750, 110*10, false, false),
					new TonePoint(1000, 110*10, false, false),
					new TonePoint(1500, 110*10, false, false),
					new TonePoint(2000, 110*10, false, false),
					new TonePoint(3000, 110*10, false, false),
					new TonePoint(4000, 110*10, false, false),
					new TonePoint(6000, 110*10, false, false),
					new TonePoint(8000, 110*10, false, false),
				};

		#endregion

		/// <summary>
		/// Write-only; the value is passed straight to the main pair.
		/// </summary>
		public virtual int LimitCheckLevel
		{
			set { main.LimitCheckLevel = value; }
		}

		/// <summary>
		/// The pair's hold signal drives this object's hold: true starts a hold and false releases
		/// it, raising at most one event.
		/// </summary>
		private void main_HoldEventsChanged(object sender, BoolEventArgs e)
		{
			if (e.State == true)
			{
				BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose
					("AudiogramData HoldEventsChanged = true");
				HoldEvents();
			}
			else
			{
				BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose
					("AudiogramData HoldEventsChanged = false");
				ReleaseEvents();
			}
		}
	}
}
