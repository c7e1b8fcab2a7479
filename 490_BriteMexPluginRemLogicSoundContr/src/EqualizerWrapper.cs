using System;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin;
using BriteMex.Diagnostics;
using BriteMex.SoundCardIO;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// A wrapper to the Equalizer filter for easily updating levels
    /// </summary>
    public class EqualizerWrapper : IDisposable
    {
        /// <summary>
        /// This constant, 200 cB (20 dB), is not used by the code shown.
        /// </summary>
        private const int DiffMaxLevelFullScale = 200;

        #region Private members

        /// <summary>
        /// Counter for signaling that something is being updated and update event should not be called.
        /// </summary>
        private int counter;

        /// <summary>
        /// The real-ear calibration for each ear's speakers.
        /// </summary>
        private Dictionary<Ear, int> speakerCalibration_cB;

        /// <summary>
        /// The balance between the ears.
        /// </summary>
        private Dictionary<Ear, int> balance_cB;

        /// <summary>
        /// The input attenuation in cB.
        /// </summary>
        private int inputAttenuation_cB;

        /// <summary>
        /// The Side Overall for each ear.
        /// </summary>
        private Dictionary<Ear, int> side_cB;

        /// <summary>
        /// The room calibration.
        /// </summary>
        private RoomCalibration roomCalibration_cB;

        /// <summary>
        /// The vocal effort.
        /// </summary>
        private int[] vocalEffort_cB;

        /// <summary>
        /// The offset.
        /// </summary>
        private int[] offset_cB;

        /// <summary>
        /// The volume for each ear.
        /// </summary>
        private Dictionary<Ear, int[]> volume_cB;

        private bool calibrating;

        #endregion Private members

        /// <summary>
        /// Setting a filter replaces the control and sets it up with 1024 taps at 44100 Hz, the
        /// current mono setting and the buffer size, and then pushes the current levels. Setting
        /// null drops the control.
        /// </summary>
        public IGNOFirFilter FirFilter
        {
            get
            {
                if (firFilterControl == null) return null;
                return firFilterControl.FirFilter;
            }
            set
            {
                if (value==null) firFilterControl=null;
                else firFilterControl=new FirFilterControl(value);
                if (firFilterControl!=null)
                {
                    firFilterControl.NumberOfTaps =1024;
                    firFilterControl.Samplerate = 44100;
                    firFilterControl.SetMonoOutput(forceMono);
                    // The buffer size is given in samples. For example, a 50 ms buffer at 44100 Hz
                    // is 2205 samples. When no output buffer time has been set, 50 ms is used.
                    int targetBufferTime=(this.bufferTimeOut!=0) ? (int)this.bufferTimeOut : 50;
                    firFilterControl.RequestBufferSize((firFilterControl.Samplerate * targetBufferTime)/1000);
                    UpdateLevels();
                }

            }
        }
        private FirFilterControl firFilterControl;
        private uint bufferTimeOut= 0;
        private bool forceMono= false;
        private EqualizerParameterSet currentParameterSet;
        private FreeFitEqualizerParameters freefitEqualizerParameters;
        private HitBoxEqualizerParameters hitBoxEqualizerParameters;
        private IEqualizerParameters currentParameters;

        private EarStates measurementEar = EarStates.LeftRight;
        /// <summary>
        /// Constructor
        /// </summary>
        public EqualizerWrapper()
            : base()
        {
            // Outputs
            speakerCalibration_cB = new Dictionary<Ear, int>();
            balance_cB = new Dictionary<Ear, int>();
            side_cB = new Dictionary<Ear, int>();
            roomCalibration_cB = new RoomCalibration();

            // Input
            volume_cB = new Dictionary<Ear, int[]>();
            // Both ear volume arrays are created with the length of the r2_5 curve resolution, so
            // GetVolume returns an array for each ear from the start.
            int targetLength = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R2Length(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.r2_5);
            volume_cB[Ear.Left] = new int[targetLength];
            volume_cB[Ear.Right] = new int[targetLength];

            freefitEqualizerParameters = new FreeFitEqualizerParameters();
            hitBoxEqualizerParameters =new HitBoxEqualizerParameters();
            currentParameters = freefitEqualizerParameters;
            this.currentParameterSet = EqualizerParameterSet.FreeFit;
        }

        /// <summary>
        /// Cleaning up.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the per-ear dictionaries are empty. GetSideOverall and GetVolume then
            // return null.
            System.GC.SuppressFinalize(this);
            speakerCalibration_cB.Clear();
            balance_cB.Clear();
            side_cB.Clear();
            volume_cB.Clear();
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the platform is calibrating sound.
        /// </summary>
        /// <value><c>true</c> if calibrating; otherwise, <c>false</c>.</value>
        internal bool Calibrating
        {
            set
            {
                calibrating = value;
            }
        }

        /// <summary>
        /// Starts a sequence of updates where the EqulizerWrapper will not call ValuesUpdated().
        /// </summary>
        public void BeginUpdate()
        {
            counter++;
        }

        /// <summary>
        /// Ends a sequence of updates where the EqulizerWrapper will not call ValuesUpdated().
        /// </summary>
        public void EndUpdate()
        {
            counter--;
            if (counter == 0)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Any set other than FreeFit or HitBox leaves the current parameters unchanged but still
        /// records the set. That recorded set also chooses the frequency table in
        /// IntR80FreqsToFcDoubles.
        /// </summary>
        public void SetEqualizerParameters(EqualizerParameterSet parameterSet)
        {
            this.currentParameterSet = parameterSet;
            if (parameterSet == EqualizerParameterSet.FreeFit)
            {
                currentParameters = freefitEqualizerParameters;
            }
            else if (parameterSet == EqualizerParameterSet.HitBox)
            {
                currentParameters = hitBoxEqualizerParameters;
            }
        }

        #region Setters

        /// <summary>
        /// Sets the speaker calibration.
        /// </summary>
        /// <param name="left_cB">The left ear.</param>
        /// <param name="right_cB">The right ear.</param>
        public void SetSpeakerCalibration(int left_cB, int right_cB)
        {
            BeginUpdate();
            try
            {
                this.speakerCalibration_cB[Ear.Left] = left_cB;
                this.speakerCalibration_cB[Ear.Right] = right_cB;

                // Both ears are stored here, but only the left value is passed to the equalizer
                // parameters.
                this.currentParameters.SetSpeakerCalibration(left_cB);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Sets the balance.
        /// </summary>
        /// <param name="left_cB">The left ear.</param>
        /// <param name="right_cB">The right ear.</param>
        public void SetBalance(int left_cB, int right_cB)
        {
            BeginUpdate();
            try
            {
                this.balance_cB[Ear.Left] = left_cB;
                this.balance_cB[Ear.Right] = right_cB;

                // As with speaker calibration, only the left value reaches the equalizer
                // parameters.
                this.currentParameters.SetBalance(left_cB);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Sets the input attenuation in cB.
        /// </summary>
        /// <param name="cB">The cB.</param>
        public void SetInputAttenuation(int cB)
        {
            BeginUpdate();
            try
            {
                inputAttenuation_cB = cB;
                currentParameters.SetInputAttenuation(cB);
            }
            finally
            {
                EndUpdate();
            }
        }
        
        /// <summary>
        /// Sets the room calibration.
        /// </summary>
        /// <param name="roomCalibration">The value.</param>
        public void SetRoomCalibration(RoomCalibration roomCalibration)
        {
            BeginUpdate();
            try
            {
                roomCalibration_cB = roomCalibration;
                // The room calibration must hold FixedIntVector entries for LeftRight, Left and
                // Right. A missing entry or another vector type makes the cast or the lookup
                // throw. EndUpdate still runs.
                this.currentParameters.Updatelevels(((FixedIntVector)roomCalibration[EarStates.LeftRight]).Data, EarStates.LeftRight);
                this.currentParameters.Updatelevels(((FixedIntVector)roomCalibration[EarStates.Left]).Data, EarStates.Left);
                this.currentParameters.Updatelevels(((FixedIntVector)roomCalibration[EarStates.Right]).Data, EarStates.Right);
            }
            finally
            {
                EndUpdate();
            }
        }

        public void SetVocalEffort(IntVector21 vocalEffort)
        {
            BeginUpdate();
            try
            {
                // The stored array and the one passed to the parameters both come from the
                // caller's vector.
                this.vocalEffort_cB = ((FixedIntVector)vocalEffort).Data;
                this.currentParameters.UpdateVocalEffort(((FixedIntVector)vocalEffort).Data);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Returns null until SetVocalEffort has been called.
        /// </summary>
        public int[] GetVocalEffort()
        {
            return this.vocalEffort_cB;
        }

        public void SetOffset(IntVector161 offset)
        {
            BeginUpdate();
            try
            {
                this.offset_cB = ((FixedIntVector)offset).Data;
                this.currentParameters.UpdateOffset(((FixedIntVector)offset).Data);
            }
            finally
            {
                EndUpdate();
            }
        }

        public void SetMeasurementEar(EarStates side)
        {
            BeginUpdate();
            try
            {
                // The check runs inside the try, so EndUpdate still balances the counter when it
                // throws.
                if ((side != EarStates.Left) && (side != EarStates.Right) && (side != EarStates.LeftRight))
                    throw new System.ArgumentException("Only \"Left\" / \"Right\" / \"Both\" setting supported");
                this.measurementEar = side;
            }
            finally
            {
                EndUpdate();
            }
        }

        public int? GetSideOverall(Ear ear)
        {
            if (this.side_cB.ContainsKey(ear))
            {
                return this.side_cB[ear];
            }
            else
            {
                return null;
            }
        }

        public int[] GetVolume(Ear ear)
        {
            if (this.volume_cB.ContainsKey(ear))
            {
                return this.volume_cB[ear];
            }
            else
            {
                return null;
            }
        }

        #endregion Setters

        #region Event ValuesUpdated

        public event System.EventHandler ValuesUpdated;

        #endregion Event ValuesUpdated

        /// <summary>
        /// Set the value for the member variables that earlier was passed on to the engine.
        /// </summary>
        /// <param name="bufferTimeIn"></param>
        /// <param name="bufferTimeOut"></param>
        public void SetBufferParameters(uint bufferTimeIn, uint bufferTimeOut)
        {
            this.bufferTimeOut = bufferTimeOut;
        }

        /// <summary>
        /// Set the value for the member variable forceMono.
        /// </summary>
        /// <param name="forceMono"></param>
        public void SetForceMono(bool forceMono)
        {
            this.forceMono= forceMono;
            // The setting is always stored. It is sent to the filter now only if a control exists
            // and can be accessed; otherwise it is applied when the filter is next set.
            if (firFilterControl!=null  && firFilterControl.CanAccess)
            {
                this.firFilterControl.SetMonoOutput(forceMono);
            }
        }

        #region Private methods

        /// <summary>
        /// Maps nominal R80 frequency codes to the exact centre frequencies in the table for the
        /// current set. A code that is not in the table is passed through as a frequency.
        /// </summary>
        private double[] IntR80FreqsToFcDoubles(int[] intAr)
        {
            System.Collections.Generic.Dictionary<double, double> dict =
                this.currentParameterSet== EqualizerParameterSet.FreeFit ? DspLib.IsoR80SpeechLink100Dictionary : DspLib.IsoR80FmDictionary;
            double[] doubles = new double[intAr.Length];
            for (int i = 0; i < intAr.Length; ++i)
            {
                double key = (double)intAr[i];
                if (dict.ContainsKey(key))
                {
                    doubles[i] = dict[key];
                }
                else
                {
                    doubles[i] = (double)intAr[i];
                }
            }
            return doubles;
        }

        /// <summary>
        /// Update levels
        /// </summary>
        private void UpdateLevels()
        {
            if (this.firFilterControl != null)
            {
                /* For unknown reasons the non-measured ear seems to benefit from removing the measured ears value. This has been repeatedly tried without success. The decision was made to leave as is. */
                this.firFilterControl.SetFreqRespInterpolated(this.IntR80FreqsToFcDoubles(this.currentParameters.Frequencies),
                    EqualizerWrapper.cbTodB(this.currentParameters.EqualizerLevels(this.measurementEar)),
                    EqualizerWrapper.cbTodB(this.currentParameters.EqualizerLevels(this.measurementEar)), true, DspLib.TimeWindowType.Hamming11);
                //setFreqRespInterpolated instead of setFreqResp, due to interpolation of frequencies, not allowed otherwise.
            }
        }

        /// <summary>
        /// Sets the equalization in the audio engine and will update
        /// Armband through the use of the ValuesUpdated event.
        /// </summary>
        private void Refresh()
        {
            // Logged at warning level so that every refresh shows up in the trace.
            OdsTrace.Instance.WriteWarning("EQWrapper: Refreshing - measurement ear " + measurementEar);

            // Observers are notified before the filter is updated, so during the event they see
            // the new values while the engine still has the old ones.
            if (ValuesUpdated != null)
            {
                //Updates level meter and all other observers
                this.ValuesUpdated.Invoke(this, null);
            }

            //Updates the equalizer engine values. 
            UpdateLevels();
        }
        #endregion Private methods

        #region Static methods

        /// <summary>
        /// CB to dB conversion.
        /// </summary>
        /// <param name="cb">cB</param>
        /// <returns>dB</returns>
        private static double[] cbTodB(int[] cb)
        {
            double[] dB = new double[cb.Length];
            for (int i = 0; i < cb.Length; i += 1)
            {
                if (cb[i] == -32767)
                {
                    dB[i] = 0;
                }
                else
                {
                    dB[i] = ((double)(cb[i])) / 10.0;
                }
            }
            return dB;
        }

        #endregion Static methods


    }
}
