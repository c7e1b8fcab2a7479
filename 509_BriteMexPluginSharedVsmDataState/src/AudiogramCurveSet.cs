/*
 * Keeps one ear's audiogram: measured HTL and UCL curves, bone-conduction HTL and UCL curves, a
 * predicted UCL curve derived from the HTL, and a predicted aided HTL curve. HTL changes flow
 * through HtlAudiogramChangedHandler into the predicted UCL curve. Changes on the HTL, UCL and
 * predicted UCL curves all go to SendEvent, which raises AudiogramCurveSetChanged at once, or only
 * once at the end when they happen between HoldEvents and ReleaseEvents. Setpoint is the checked
 * way to edit: before storing, it clamps an HTL level to stay at or below the UCL, and a UCL level
 * to stay at or above the HTL. Tinnitus points come per ear from an outside delegate, besides a
 * separate local list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	public class AudiogramCurveSet : IAudiogramCurveSet, System.ICloneable
	{
		/// <summary>
		/// Supplies the tinnitus points for an ear; while it is unset, GetAllTinnitusPoints returns
		/// an empty list.
		/// </summary>
		private System.Func<EarStates, List<TinnitusPoint>> getTinnitusDelegate;
		/// <summary>
		/// Holds the points added through AddTinnitusPoint; TinnitusPointForCurve exposes them
		/// read-only, and they are not part of GetAllTinnitusPoints.
		/// </summary>
		private List<TinnitusPoint> localTinnitusPoints;
		
        /// <summary>
        /// Starting points for the HTL and BC HTL curves: level 0 at frequencies 125 and 10000.
        /// </summary>
        private static TonePoint[] initialHtlPoints = { new TonePoint(125, 0, false, false),
                                                         new TonePoint(10000, 0, false, false) };
        /// <summary>
        /// Starting points for the UCL and BC UCL curves: level 1100 at the same two frequencies,
        /// which is the value PredictedUcl gives for any HTL level below 400.
        /// </summary>
        private static TonePoint[] initialUclPoints = { new TonePoint(125, 1100, false, false), 
                                                         new TonePoint(10000, 1100, false, false) };
    	
    	
    	
        public event System.EventHandler AudiogramCurveSetChanged;
        /// <summary>
        /// When set, the Timestamp setter writes to both ear sets of this action instead of this
        /// set's own field.
        /// </summary>
        private Action action;
        /// <summary>
        /// Starts at construction time until a copy, initialization or setter replaces it.
        /// </summary>
        private System.DateTime timestamp = System.DateTime.Now;
    	/// <summary>
    	/// A value of 0 or less turns Setpoint's limit checks off. A value of 1 checks the other
    	/// curve at the same frequency, and above 1 also checks neighbouring points in both
    	/// directions.
    	/// </summary>
    	private int limitCheckLevel = 1;
    	
        
        /// <summary>
        /// Rebuilt or updated from the HTL curve whenever the HTL changes; Setpoint never edits it
        /// directly.
        /// </summary>
        private ExtrapolatedToneAudiogramCurve predictedUclCurve = new ExtrapolatedToneAudiogramCurve();
     
        private ExtrapolatedToneAudiogramCurve htlCurve = new ExtrapolatedToneAudiogramCurve(initialHtlPoints);
        private ExtrapolatedToneAudiogramCurve uclCurve = new ExtrapolatedToneAudiogramCurve(initialUclPoints);
        private ExtrapolatedToneAudiogramCurve predictedAidedHtlCurve = new ExtrapolatedToneAudiogramCurve();
        private ExtrapolatedToneAudiogramCurve bcHtlCurve = new ExtrapolatedToneAudiogramCurve(initialHtlPoints);
        private ExtrapolatedToneAudiogramCurve bcUclCurve = new ExtrapolatedToneAudiogramCurve(initialUclPoints);

        /// <summary>
        /// The predicted UCL is built from the two initial HTL points, and PredictedUcl maps each
        /// of them to 1100. Handlers run in the order they were added, so on an HTL change
        /// HtlAudiogramChangedHandler updates the predicted UCL before OnAudiogramCurveChanged
        /// signals the change.
        /// </summary>
        public AudiogramCurveSet() {
	        htlCurve.AudiogramCurveChanged +=new AudiogramCurveChangedEventHandler(HtlAudiogramChangedHandler);
	        htlCurve.InvisiblePointMoved +=new AudiogramCurveChangedEventHandler(htlCurve_InvisiblePointMoved);
	        predictedUclCurve.InitializeCurve(PredictedUclCurve(htlCurve) );

            localTinnitusPoints = new List<TinnitusPoint>();

	        // Only these four curves feed OnAudiogramCurveChanged, so edits on the BC curves raise
	        // no AudiogramCurveSetChanged.
	        htlCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(OnAudiogramCurveChanged);
	        uclCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(OnAudiogramCurveChanged);
	        predictedUclCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(OnAudiogramCurveChanged);
	        predictedAidedHtlCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(OnAudiogramCurveChanged);
        }

        /// <summary>
        /// Copies the four measured curves from the source, rebuilds the predicted UCL from the new
        /// HTL and takes over the source's timestamp; the predicted aided HTL curve is left as it
        /// is. Holding events turns the many curve changes into at most one
        /// AudiogramCurveSetChanged, and the finally ends the hold even if a copy throws.
        /// </summary>
        public void InitializeCurveSet(AudiogramCurveSet initializeCurveSet) {
        	HoldEvents();
        	try {
	        	htlCurve.InitializeCurve(initializeCurveSet[AudiogramCurveType.Htl]);
	            uclCurve.InitializeCurve(initializeCurveSet[AudiogramCurveType.Ucl]);
	        	bcHtlCurve.InitializeCurve(initializeCurveSet[AudiogramCurveType.BcHtl]);
	        	bcUclCurve.InitializeCurve(initializeCurveSet[AudiogramCurveType.BcUcl]);
	        
	        	RecalculatePredictedUcl();
	        	
	            // Writes the field directly, so unlike the Timestamp setter it does not go through
	            // Action.
	            timestamp = initializeCurveSet.Timestamp;
        	}
        	finally {
        		ReleaseEvents();
        	}
        }

        #region Plugin.Shared.Vsm.Data.StateStore.IAudiogramCurveSet Members

        public void SetTinnitusDelegate(System.Func<EarStates, List<TinnitusPoint>> tinnitusDelegate ) {
        	this.getTinnitusDelegate = tinnitusDelegate;
        }

        public void AddTinnitusPoint(TinnitusPoint point) {
            this.localTinnitusPoints.Add(point); 
        }

        /// <summary>
        /// The delegate is called only for a Left or Right ear; any other ear value, or a missing
        /// delegate, yields a new empty list. Local points from AddTinnitusPoint are not included.
        /// </summary>
        public List<TinnitusPoint> GetAllTinnitusPoints() {
        	if (this.getTinnitusDelegate != null) {
        		if ((this.Ear == EarStates.Left) || (this.Ear == EarStates.Right)) {
            		return this.getTinnitusDelegate(this.Ear);
        		}
        	}
        	
            return new List<TinnitusPoint>();
        }


        /// <summary>
        /// Replaces the whole predicted UCL with a curve built point by point from the current HTL
        /// curve.
        /// </summary>
        public void RecalculatePredictedUcl () 
        { 
            predictedUclCurve.InitializeCurve(PredictedUclCurve(this[AudiogramCurveType.Htl])); 
        }
        
        /// <summary>
        /// The hold is a single flag, not a count, so a nested HoldEvents/ReleaseEvents pair ends
        /// the outer hold at its own ReleaseEvents.
        /// </summary>
        public void HoldEvents()
        {
        	this.eventsReceived  = false;
        	this.holdEvents = true;
        }
        private bool holdEvents = false;
        private bool eventsReceived = false;
        
        /// <summary>
        /// Raises one AudiogramCurveSetChanged only if SendEvent was called during the hold; the
        /// finally clears the hold even if a subscriber throws.
        /// </summary>
        public void ReleaseEvents()
        {
        	try
        	{
	        	if(this.eventsReceived  && this.AudiogramCurveSetChanged != null)
	        	{
	        		this.AudiogramCurveSetChanged(this,System.EventArgs.Empty);
	        	}
        	}
        	finally
        	{
        		this.holdEvents = false;
        	}
        }
        
        
        /// <summary>
        /// Called for each curve change; while events are held it only records that something
        /// changed.
        /// </summary>
        private void SendEvent()
        {
        	if(holdEvents)
        	{
        		this.eventsReceived = true;
        	}
        	else
        	{
	        	if(this.AudiogramCurveSetChanged != null)
	        	{
	        		this.AudiogramCurveSetChanged(this,System.EventArgs.Empty);
	        	}
        	}
        }

        /// <summary>
        /// Only Htl and Ucl can be set here; any other type throws UnsupportedCurveTypeException,
        /// and the finally still releases the hold. The HTL and predicted UCL changes that follow
        /// are merged into one event. Example at limit check level 1: the UCL at 1000 is 900 and an
        /// HTL of 950 is asked for; UclLimitLevel returns 900, so the HTL point is stored at 900.
        /// </summary>
        public void Setpoint(AudiogramCurveType curveType, int frequency, int level) 
        {
        	this.HoldEvents();
        	try
        	{
	            switch (curveType)
	            {
	                case AudiogramCurveType.Htl:
	                    level = this.UclLimitLevel(frequency, level, this.htlCurve, this.uclCurve);
	                    htlCurve.SetPoint(frequency, level);
	                    
	                    break;
	                case AudiogramCurveType.Ucl:
	                    level = this.HtlLimitLevel(frequency, level, this.uclCurve, this.htlCurve);
	                    uclCurve.SetPoint(frequency, level);
	                    
	                    break;
	                default:
	                    throw new UnsupportedCurveTypeException();
	            }

        	}
        	finally
        	{
        		this.ReleaseEvents();
        	}
        }

        public System.DateTime Timestamp {
            get { 
            	return timestamp; 
            }
            // With an action, the new value goes to both ears of the action's pair through
            // LocalTimestamp, which keeps the two ears equal; this set's own field changes only if
            // it is one of those two.
            set {
            	if( action != null) // forsætter i nøhild vi kontroller action om den stadig eksistere, da de puttes på stacken.
            	{
            		action.AudiogramCurveSets[EarStates.Left].LocalTimestamp  = value;
            		action.AudiogramCurveSets[EarStates.Right].LocalTimestamp  = value;
            	}
            	else
            	{
            		this.timestamp = value;
            	}
            }
        }

        public ReadOnlyCollection<TinnitusPoint> TinnitusPointForCurve {
            get {
               return this.localTinnitusPoints.AsReadOnly();
            }
        }
        public EarStates Ear { get ; set; }

    	/// <summary>
    	/// Sets the field without the Action redirection that Timestamp uses; Timestamp itself and
    	/// the pair write through it.
    	/// </summary>
    	internal System.DateTime LocalTimestamp
    	{
    		set
    		{
    			this.timestamp = value;
    		}
    	}
        public Action Action {
            get { return action; }
            set {
                action = value;
            }
        }

        #endregion

    	/// <summary>
    	/// Write-only; each change is written to the trace log.
    	/// </summary>
    	public int LimitCheckLevel { 
    			set { 
    				this.limitCheckLevel = value;
    				OdsTrace.Instance.WriteInfo(String.Format("Limit Check Level set to {0}",limitCheckLevel));
    			} 
    	}
    	
        /// <summary>
        /// Clamps thisLevel against otherCurve. With mustBeLower true (HTL against UCL) it keeps
        /// the smaller of the two levels at frequency, and with false (UCL against HTL) the larger.
        /// When FindLevel returns Int32.MinValue, the other curve gives no level there and the
        /// requested level is kept. Above level 1, the result is further clamped by the neighbour
        /// checks, first in reverse and then forward.
        /// </summary>
        private int LimitLevel(int frequency, int thisLevel,
                               ToneAudiogramCurve thisCurve, ToneAudiogramCurve otherCurve,
                               bool mustBeLower)
        {
            int retVal = thisLevel;
    		try
    		{
    			if( limitCheckLevel > 0) 
    			{
                    
					int otherLevel = ToneAudiogramCurve.FindLevel(frequency,otherCurve);
							
					if(otherLevel != Int32.MinValue)
					{
						if((mustBeLower && ( otherLevel < thisLevel)) || ((!mustBeLower) && ( otherLevel > thisLevel)))
						{
							retVal = otherLevel;
						}
						else
						{
							retVal = thisLevel;
						}
					}
					else
					{
						retVal = thisLevel;
					}
			    
    			}
                
    			if( limitCheckLevel > 1) 
    			{
                    retVal = LimitLevel(frequency, retVal, true, mustBeLower, thisCurve, otherCurve);
                    retVal = LimitLevel(frequency, retVal, false, mustBeLower, thisCurve, otherCurve);	
    			}
    		}
    		catch(System.NullReferenceException reNull)
    		{
    			// There is no more data in the list, so the limit check is over.
    			return retVal;
    		}
        	
        	return retVal;
        }
        
        /// <summary>
        /// Asks FindPoint for thisCurve's and otherCurve's points, starting one step past frequency
        /// in the direction given by reverse (downward when true, upward when false). If
        /// thisCurve's point is visible, each otherCurve point between frequency and that point
        /// gives a level at frequency, extrapolated through the two points, and refLevel is clamped
        /// to each one (min for HTL, max for UCL). If it is invisible, FindPeak on otherCurve gives
        /// the single bound. If thisCurve has no point in that direction, refLevel is returned
        /// unchanged.
        /// </summary>
        private static int LimitLevel(int frequency, int refLevel, 
                                      bool reverse, bool mustBeLower, 
                                      ToneAudiogramCurve thisCurve, ToneAudiogramCurve otherCurve) {
            ITonePoint thisPoint = ToneAudiogramCurve.FindPoint(reverse ? frequency - 1 : frequency + 1, 
                                                        reverse, thisCurve);
            ITonePoint otherPoint = ToneAudiogramCurve.FindPoint(reverse ? frequency - 1 : frequency + 1, 
                                                         reverse, otherCurve);

            //Check the 2 points next to the point to be moved
            if (thisPoint != null)
            {
                if (thisPoint.Visible)
                {
                    //While there is more points in the "other list"
                    while ((otherPoint != null) 
                    	   &&
                           (reverse ? otherPoint.Frequency > thisPoint.Frequency 
                                    : otherPoint.Frequency < thisPoint.Frequency))
                    {
                        // If thisPoint is higher than otherPoint, this would form a "V" where the
                        // bottom of the "V" is the point to be moved so it is corrected to be on 
                        // a straingt line between thisPoint and otherPoint
                        int otherLevel = ToneAudiogramCurve.ExtrapolateLevel(frequency, thisPoint, otherPoint);
                        // Advances before clamping; the loop ends when otherCurve has no further
                        // point or the next one lies at or past thisPoint.
                        otherPoint = ToneAudiogramCurve.FindPoint(reverse ? otherPoint.Frequency - 1 : otherPoint.Frequency + 1, reverse, otherCurve);
                        refLevel = mustBeLower ? Math.Min(refLevel, otherLevel) : Math.Max(refLevel, otherLevel);
                    }
                }
                else
                {
                    //Do peak detection : Check how many point is between the discard points. If more than one point is between
                    //the discard points this will be a case of peak detection. Repleace this will one discard at each end.
                    refLevel = mustBeLower ? Math.Min(ToneAudiogramCurve.FindPeak(frequency, reverse, mustBeLower, otherCurve), refLevel) : Math.Max(ToneAudiogramCurve.FindPeak(frequency, reverse, mustBeLower, otherCurve), refLevel);
                }
            }

            return refLevel;
        }

        /// <summary>
        /// The HTL must stay at or below the UCL, so mustBeLower is true.
        /// </summary>
        private int UclLimitLevel(int frequency, int htlLevel, ToneAudiogramCurve htlCurve, ToneAudiogramCurve uclCurve) {
			return this.LimitLevel(frequency, htlLevel, htlCurve, uclCurve, true);

        }
        
        /// <summary>
        /// The UCL must stay at or above the HTL, so mustBeLower is false.
        /// </summary>
        private int HtlLimitLevel(int frequency, int uclLevel, ToneAudiogramCurve uclCurve, ToneAudiogramCurve htlCurve ) {
            return this.LimitLevel(frequency, uclLevel, uclCurve, htlCurve, false);

        }

        #region VSAudiology.Types.Data.IAudiogramCurveSet Members
        IToneAudiogramCurveEx IAudiogramCurveSet.this[AudiogramCurveType type] { 
            get { return this[type]; }
        }

        /// <summary>
        /// Returns the live curve objects, so edits made through the indexer skip Setpoint's limit
        /// checks. An unknown type is logged and throws ArgumentOutOfRangeException.
        /// </summary>
        public ToneAudiogramCurve this[AudiogramCurveType type]
        {
            get
            {
                ToneAudiogramCurve retVal;
                switch (type)
                {
                    case AudiogramCurveType.Htl:
                        retVal = htlCurve;
                        break;
                    case AudiogramCurveType.Ucl:
                        retVal = uclCurve;
                        break;
                    case AudiogramCurveType.BcHtl:
                        retVal = bcHtlCurve;
                        break;
                    case AudiogramCurveType.BcUcl:
                        retVal = bcUclCurve;
                        break;
                    case AudiogramCurveType.PredictedUcl:
                        retVal = this.predictedUclCurve;
                        break;

                    case AudiogramCurveType.PredictedAidedHtl:
                    	retVal = this.predictedAidedHtlCurve;
                    	break;

                    default:
                        OdsTrace.Instance.WriteError(String.Format("Unsupported AudiogramCurveType. Type = {0}",type.ToString()));
                        throw new ArgumentOutOfRangeException("Unsupport AudiogramCurveType");
                }
                return retVal;
            }
        }
        
        #endregion

        /// <summary>
        /// Works for any type the indexer accepts, including the predicted curves.
        /// </summary>
        public void ClearCurve(AudiogramCurveType curveType)
        {
        	this.HoldEvents();
        	try
        	{
            	this[curveType].ClearCurve();
        	}
        	finally
        	{
        		this.ReleaseEvents();
        	}
        }

    	#region Operations
		/// <summary>
		/// Clears only the four measured curves. Each ClearCurve holds and releases events on its
		/// own, so each cleared curve can raise its own change event instead of one merged event.
		/// </summary>
		internal void ClearAllCurves()
		{
			this.HoldEvents();
			try
			{
				this.ClearCurve(AudiogramCurveType.Htl);
				this.ClearCurve(AudiogramCurveType.Ucl);
				this.ClearCurve(AudiogramCurveType.BcHtl);
				this.ClearCurve(AudiogramCurveType.BcUcl);
			}
			finally
			{
				ReleaseEvents();
			}
		}

    	#endregion
        /// <summary>
        /// Keeps the predicted UCL in step with the HTL. A set or deleted point is mirrored at the
        /// same frequency, the three bulk data operations rebuild the whole curve, and any other
        /// operation is ignored.
        /// </summary>
        private void HtlAudiogramChangedHandler(object sender, AudiogramCurveChangedEventArgs e)
        {
            switch (e.WhatHappened)
            {
                case AudiogramCurveOperation.SetPoint:
                    predictedUclCurve.SetPoint(e.Point.Frequency, PredictedUcl(e.Point.Level));
                    break;
                case AudiogramCurveOperation.DeletePoint:
                    predictedUclCurve.DeletePoint(e.Point.Frequency);
                    break;
                case AudiogramCurveOperation.RetrieveData:
                    predictedUclCurve.InitializeCurve(PredictedUclCurve(htlCurve));
                    break;
                case AudiogramCurveOperation.ReceivedData:
                    predictedUclCurve.InitializeCurve(PredictedUclCurve(htlCurve));
                    break;
                case AudiogramCurveOperation.TransferData:
                    predictedUclCurve.InitializeCurve(PredictedUclCurve(htlCurve));
                    break;
            }
        }


        /// <summary>
        /// Example: an HTL of 300 gives 1100, and an HTL of 600 gives (600 - 400) / 2 + 1100 =
        /// 1200. An HTL of 401 gives 1100 because integer division drops the half.
        /// </summary>
        private static int PredictedUcl(int htlLevel)
        {
            int retVal;

            if (htlLevel < 400)
                retVal = 1100;
            else
                retVal = (htlLevel - 400)/2 + 1100;

            return retVal;
        }
        
        /// <summary>
        /// Builds a new curve with one point per input point at the same frequency, passing false
        /// as SetPoint's third argument, as htlCurve_InvisiblePointMoved also does.
        /// </summary>
        private static ToneAudiogramCurve PredictedUclCurve(ToneAudiogramCurve intputCurve)
        {
            ExtrapolatedToneAudiogramCurve retVal = new ExtrapolatedToneAudiogramCurve();
            for (int i = 0; i < intputCurve.Count; i++)
            {
                retVal.SetPoint(intputCurve[i].Frequency, PredictedUcl(intputCurve[i].Level), false);
            }
            return retVal;
        }
        
        /// <summary>
        /// True only when all six curves report empty.
        /// </summary>
        public bool IsEmpty
        {
        	get { 
        		return this.predictedUclCurve.IsEmpty 
        		    && this.htlCurve.IsEmpty
        		    && this.uclCurve.IsEmpty
        		    && this.predictedAidedHtlCurve.IsEmpty
        		    && this.bcHtlCurve.IsEmpty
        		    && this.bcUclCurve.IsEmpty;
        	}        
        }

        #region System.ICloneable Members
        /// <summary>
        /// Shared by the HTL, UCL and predicted UCL curves of this set.
        /// </summary>
        private void OnAudiogramCurveChanged(object sender, AudiogramCurveChangedEventArgs e)
        {
            SendEvent();
        }
        
        public object Clone()
        {
            // MemberwiseClone keeps the event handlers, the action and the tinnitus list and
            // delegate, so the copy shares them with the source. predictedAidedHtlCurve is not
            // cloned either. The cloned Htl, Ucl and predicted Ucl curves are wired to the copy's
            // own handlers.
            AudiogramCurveSet retVal = (AudiogramCurveSet)this.MemberwiseClone();
            retVal.htlCurve = (ExtrapolatedToneAudiogramCurve)htlCurve.Clone();
            retVal.uclCurve = (ExtrapolatedToneAudiogramCurve)uclCurve.Clone();
            retVal.bcHtlCurve = (ExtrapolatedToneAudiogramCurve)bcHtlCurve.Clone();
            retVal.bcUclCurve = (ExtrapolatedToneAudiogramCurve)bcUclCurve.Clone();
            retVal.predictedUclCurve = (ExtrapolatedToneAudiogramCurve)predictedUclCurve.Clone();
            retVal.timestamp = this.timestamp;
            retVal.htlCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(retVal.HtlAudiogramChangedHandler);
            retVal.htlCurve.InvisiblePointMoved += new AudiogramCurveChangedEventHandler(retVal.htlCurve_InvisiblePointMoved);
            retVal.htlCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(retVal.OnAudiogramCurveChanged);
            retVal.uclCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(retVal.OnAudiogramCurveChanged);
            retVal.predictedUclCurve.AudiogramCurveChanged += new AudiogramCurveChangedEventHandler(retVal.OnAudiogramCurveChanged);
            return retVal;
        }


        #endregion
    

        /// <summary>
        /// HTL points that move while invisible are reported through InvisiblePointMoved, not
        /// AudiogramCurveChanged; this handler keeps the predicted UCL in step for them too.
        /// </summary>
        private void htlCurve_InvisiblePointMoved(object sender, AudiogramCurveChangedEventArgs e)
        {
            predictedUclCurve.SetPoint(e.Point.Frequency, PredictedUcl(e.Point.Level), false);
            
        }
    }
}
