/*
 * Pairs a left and a right AudiogramCurveSet and forwards each change from either ear as
 * AudiogramCurveSetPairChanged. Between its private HoldEvents and ReleaseEvents it merges those
 * changes into one event. Initialize and ClearAllCurves are the bulk operations that use this
 * hold, and HoldEventsChanged tells listeners when Initialize starts and ends. Clone gives a copy
 * whose ears report to the copy.
 */
using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	public class AudiogramCurveSetPair : IAudiogramCurveSetPair, BriteMex.Plugin.IPluginMeasurementData, System.ICloneable, INoahConverter
	{

        public event System.EventHandler AudiogramCurveSetPairChanged;
        public event BoolEventHandler HoldEventsChanged;

        /// <summary>
        /// The field initializers create both ears before this body runs. Both get the same
        /// timestamp and their Ear value, which GetAllTinnitusPoints needs to look up tinnitus
        /// points.
        /// </summary>
        public AudiogramCurveSetPair() {
            left.AudiogramCurveSetChanged += new System.EventHandler(OnAudiogramCurveSetChanged);
            right.AudiogramCurveSetChanged += new System.EventHandler(OnAudiogramCurveSetChanged);
            System.DateTime now = System.DateTime.Now;
            left.Timestamp = now;
            right.Timestamp = now;
            left.Ear = EarStates.Left;
            right.Ear = EarStates.Right;
        }

        /// <summary>
        /// The given sets are used as they are; their Ear and timestamp are not set here.
        /// </summary>
        public AudiogramCurveSetPair(AudiogramCurveSet left, AudiogramCurveSet right) {
            this.left = left;
            this.right = right;
            this.left.AudiogramCurveSetChanged += new System.EventHandler(OnAudiogramCurveSetChanged);
            this.right.AudiogramCurveSetChanged += new System.EventHandler(OnAudiogramCurveSetChanged);
        }

		/// <summary>
		/// Unwraps a PluginMeasurementData to its Cloneable and otherwise uses the input itself,
		/// which must implement ICloneable or the cast throws InvalidCastException. The result is
		/// passed to CastWithErrorLog.
		/// </summary>
		public static AudiogramCurveSetPair FromPluginMeasurementData(BriteMex.Plugin.IPluginMeasurementData cwis)
		{
			BriteMex.Plugin.PluginMeasurementData pluginMeth = cwis as BriteMex.Plugin.PluginMeasurementData;
			return OdsTrace.Instance.CastWithErrorLog<AudiogramCurveSetPair>(pluginMeth==null ? (ICloneable)cwis : pluginMeth.Cloneable);
		}
		public static IAudiogramCurveSetPair FromPluginMeasurementData_interface(BriteMex.Plugin.IPluginMeasurementData cwis)
		{
			BriteMex.Plugin.PluginMeasurementData pluginMeth = cwis as BriteMex.Plugin.PluginMeasurementData;
			return OdsTrace.Instance.CastWithErrorLog<IAudiogramCurveSetPair>(pluginMeth==null ? (ICloneable)cwis : pluginMeth.Cloneable);
		}

        #region Plugin.Shared.Vsm.Data.StateStore.IAudiogramCurveSetPair Members

        IAudiogramCurveSet IAudiogramCurveSetPair.this[EarStates ear]
        {
            get { return this[ear]; }
        }

        /// <summary>
        /// Only Left and Right are accepted; any other value is logged and throws
        /// UnsupportedEarStateException.
        /// </summary>
        public AudiogramCurveSet this[EarStates ear]
        {
            get
            {
                if (ear == EarStates.Left)
                {
                    return left;
                }
                if (ear == EarStates.Right)
                {
                    return right;
                }
                OdsTrace.Instance.WriteError(String.Format("Unsupported Earstate. ear = {0}",ear.ToString()));
                throw new UnsupportedEarStateException();
            }
        }

	    /// <summary>
	    /// Each ear raises at most one change, and the two are merged here into one pair change.
	    /// HoldEventsChanged(false) comes after ReleaseEvents, so listeners get the pair change
	    /// before they learn the hold has ended.
	    /// </summary>
	    public void Initialize(AudiogramCurveSetPair initialCurveSetPair)
	    {
	    	this.HoldEvents();
	    	try
	    	{
                if (HoldEventsChanged != null )
                    HoldEventsChanged(this,new BoolEventArgs(true));
	    		left.InitializeCurveSet(initialCurveSetPair[EarStates.Left]);
	    		right.InitializeCurveSet(initialCurveSetPair[EarStates.Right]);
	    	}
	    	finally
	    	{
	    		this.ReleaseEvents();
                if (HoldEventsChanged != null) 
                    HoldEventsChanged(this,new BoolEventArgs(false));
	    	}
	    }
	    
	    
        
	    public void ClearAllCurves()
	    {
	    	this.HoldEvents();
	    	try
	    	{
	    		//Passing changed by timestamp.
	    		System.DateTime now = System.DateTime.Now;
	    		// LocalTimestamp is used so both ears get the same time even when an Action is
	    		// set, which would otherwise redirect the Timestamp setter.
	    		this.left.LocalTimestamp = now;
	    		this.right.LocalTimestamp = now;
	    		
	    		this.left.ClearAllCurves();
	    		this.right.ClearAllCurves();
	    	}
	    	finally
	    	{
	    		this.ReleaseEvents();
	    	}
	    }
	    
	    /// <summary>
	    /// A single flag, like the one in AudiogramCurveSet; nested holds are not counted.
	    /// </summary>
	    private void HoldEvents()
        {
        	OdsTrace.Instance.WriteVerbose("AudiogramCurveSetPair Hold Events");
        	this.eventsReceived  = false;
        	this.holdEvents = true;
        }
        
        
        private void ReleaseEvents()
        {
        	OdsTrace.Instance.WriteVerbose("AudiogramCurveSetPair Release Events");
        	try
        	{
	        	if(this.eventsReceived  && this.AudiogramCurveSetPairChanged != null)
	        	{
	        		this.AudiogramCurveSetPairChanged(this,System.EventArgs.Empty);
	        	}
        	}
        	finally
        	{
        		this.holdEvents = false;
        	}
        }
        
        private void SendEvent()
        {
        	if(this.holdEvents)
        	{
        		this.eventsReceived = true;
        	}
	        else
	        {
	        	if(this.AudiogramCurveSetPairChanged != null)
	        	{
	        		this.AudiogramCurveSetPairChanged(this,System.EventArgs.Empty);
	        	}
	        }
        }

        

        #endregion

    	/// <summary>
    	/// Write-only; gives both ears the same level.
    	/// </summary>
    	public int LimitCheckLevel  {
    			set { this.left.LimitCheckLevel = value; this.right.LimitCheckLevel = value; }
    	}

    	private bool holdEvents = false;
        private bool eventsReceived = false;
        private AudiogramCurveSet left = new AudiogramCurveSet();
        private AudiogramCurveSet right = new AudiogramCurveSet();

        private void OnAudiogramCurveSetChanged(object sender, System.EventArgs e)
        {
            SendEvent();
        }

        #region System.ICloneable Members
		public bool IsEmpty
		{
			get { return this.left.IsEmpty && this.right.IsEmpty; }
		}

        /// <summary>
        /// Clone and return a deep copy of the AudiogramCurveSetPair.
        /// </summary>
        /// <returns>Return a deep copy of the AudiogramCurveSetPair</returns>
        public object Clone()
        {
            // The copy shares the source's event subscribers through MemberwiseClone. The cloned
            // ears are moved from the source's OnAudiogramCurveSetChanged to this copy's.
            AudiogramCurveSetPair retVal = (AudiogramCurveSetPair)this.MemberwiseClone();
            retVal.left = (AudiogramCurveSet)left.Clone();
            retVal.right = (AudiogramCurveSet)right.Clone();
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            retVal.left.AudiogramCurveSetChanged -= new System.EventHandler(this.OnAudiogramCurveSetChanged);
            retVal.right.AudiogramCurveSetChanged -= new System.EventHandler(this.OnAudiogramCurveSetChanged);
            retVal.left.AudiogramCurveSetChanged += new System.EventHandler(retVal.OnAudiogramCurveSetChanged);
            retVal.right.AudiogramCurveSetChanged += new System.EventHandler(retVal.OnAudiogramCurveSetChanged);
            return retVal;
        }

        #endregion

        #region Plugin.INoahConverter Members

        /// <summary>
        /// Only the given action is passed to the converter; this pair's curves are not used here.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
        	return AudConverters.AudiogramToNoah(action);
        }

        #endregion
    }
}
