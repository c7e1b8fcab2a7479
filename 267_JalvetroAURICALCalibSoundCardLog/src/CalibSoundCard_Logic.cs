using System;
using System.ComponentModel;
using BriteMex.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using BriteMex.SoundUtility;
using Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing;
using System.IO;
using System.Windows.Forms;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
	/// <summary>
	/// Our interface to the sound card calibration logic
	/// </summary>
	public class CalibSoundCard_Logic : IJalvetroCalibSoundCard, IDisposable
	{
		/// <summary>
		/// Error event from the logic when it has an error to send to the application layer.
		/// </summary>
		public static event ExceptionHandler Error = null;

		/// <summary>
		/// This is the public handler of the <c>ConnectCompleted</c> event that gets fired when the Connect Completes.
		/// The sender is a reference to the <c>Connection</c> singleton object that is reaally doing the connection.
		/// </summary>
		public static event AsyncCompletedEventHandler ConnectCompleted = null;

		/// <summary>
		/// This is the public handler of the <c>SLMdata</c> event that gets fired when a set of data are read.
		/// </summary>
		public static event Action <double[]> SLMdata = null;

		/// <summary>
		/// Event raised during call to <see cref="Perform_Calibration"/> when progress
		/// has been made. <c>percentready</c> is a value between 0 <= percentReady <= 100 indicating current
		/// progress.
		/// </summary>
		public static event Action<int> CalibrationOngoingPercent = null;

	    /// <summary>
        /// We allow public reads of if the actions have been aborted but never writes.  This is a filtered view of the 
        /// abort state of the audio data handling.
        /// </summary>
        public static bool IsAborted
        {
	        get
            {
	            _isAborted = PCAudioData.ActionsAborted;
	            return _isAborted;
            }
        }

		/// <summary>
		/// We allow public reads of if we are connected but never writes.  This is a filtered view of the 
		/// actual connection with the object doing the connecting.
		/// </summary>
		public static bool IsConnected
		{
			get
		    {
				_isConnected = Connection.Instance.IsConnected();
				return _isConnected;
	        }
        }
        /// <summary>If true, Perform_Calibration will include FindStartVolumeGainPC, to find a new Volume Gain PC.</summary>
        public static bool DoRunFullCalibration
        {
            get { return _doRunFullCalibration; }
            set { _doRunFullCalibration = value; }
        }



		/// <summary>
		/// Constructor that hooks up to the singleton <c>Connection</c> object that
		/// we will actually be doing all the real work in.
		/// </summary>
		public CalibSoundCard_Logic()
		{
			Connection.Instance.ConnectCompleted += OnConnectCompleted;
			ErrorHandling.DeviceError += new ThreadExceptionEventHandler(OnDeviceError);
			ErrorHandling.SendError += OnShowError;
			PCAudioData.SLMdata += PCAudioData_SlmData;
		}

		private void OnDeviceError(object sender, ThreadExceptionEventArgs e)
		{
			if (Error != null)
				Error(e.Exception.Message);
		}

		private static void OnShowError(string errorMesage)
		{
			if (Error != null)
				Error(errorMesage);
		}
        /// <summary>
        /// Send out Slm data to external blocks.
        /// </summary>
        /// <param name="data"></param>
		private void PCAudioData_SlmData(double[] data)
		{
			if (SLMdata != null)
				SLMdata(data);
		}

		/// <summary>
		/// This is our internal callback that gets triggered by the singelton Connection object
		/// that is being controlled by it, specifically, this can get routed out of the public 
		/// function <see cref="Connect"/> handler as the function that is supposed to get called
		/// when it's done as specified in the arguments for the call to <see cref="BaseConnection.Connect"/>.
		/// </summary>
		/// <param name="sender"> a reference to the instance of <c>Connection</c> invoking this function.</param>
		/// <param name="e">a reference to an <c>AsyncCompletedEventArgs</c> objecxt that contains the actual arguments to all this.</param>
		private static void OnConnectCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (ConnectCompleted != null)
				ConnectCompleted(sender, e);
		}

		/// <summary>
		/// Conenct function that is identical to <see cref="BaseConnection.Connect"/>.
		/// </summary>
		/// <param name="syncObject"></param>
		public void Connect(ISynchronizeInvoke syncObject)
		{
            try
          {
            SoundcardHandler.SetSynchronizationContext(SynchronizationContext.Current);  //It is not possible to change the current soundcard after this call

			if (!IsConnected)
				Connection.Instance.Connect(syncObject);
          }
          catch (Exception ex)
          {
            if (Error != null)
              Error(ex.Message);

          }
		}

		/// <summary>
		/// 
		/// Disconnect function that is identical to <see cref="BaseConnection.Disconnect"/> except for the fact
		/// from using it from C# instead of C++/CLI, the rest.. is the same.  Same comments apply, the objects
		/// are only disconnected, not disposed.
		/// </summary>
		public void Disconnect()
		{
            try
            {
                if (IsConnected)
                    Connection.Instance.Disconnect();
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
            }

		}


        /// <summary>
        /// Runs one equalization pass for the given speaker and reports progress at 10, 20 (only
        /// when a start gain is searched), 50, 90 and 100 percent. Returns true only when
        /// coefficients come back; errorCodeInt is 0 or the SystemCheckError value on the normal
        /// path, and 1 if an exception is caught.
        /// </summary>
        public bool Perform_Calibration(SpeakerChannel spkCh, out int errorCodeInt)
        {
            try
            {
                // Clears any earlier abort first, otherwise a previous Abort_Calibration would
                // stop this run before it starts.
                PCAudioData.ActionsAborted = false;
                
                fireCalibrationOngoingPercent(10);
                string playfile = GetPlayFileFromSpkChannel(spkCh);
                int Ncycles = 5;
                SystemCheckError errorCode = SystemCheckError.Invalid;

                // Find start Volume Gain:
                if (Double.IsNaN(Configuration.PersistedConfiguration.VolumeGainPC) || DoRunFullCalibration)
                {
                    fireCalibrationOngoingPercent(20);
                    errorCodeInt = this.FindStartVolumeGainPC(spkCh);
                    // A nonzero result from the search ends the run here and is passed out
                    // unchanged as the error code.
                    if (errorCodeInt != 0)
                        return false;
                }
                
                fireCalibrationOngoingPercent(50);
                // The 76 matches Common.SPLgoal, the target level used by FindStartVolumeGainPC as
                // well.
                List<double> coeff = PCAudioData.CheckSystemAndCalibrate(playfile, 76, Ncycles, out errorCode, null);
                errorCodeInt = (int)errorCode;

                if (coeff != null)
                {
                    fireCalibrationOngoingPercent(90);
                    // The coefficients are computed against the gain as it stands now, which may
                    // have just been updated and saved by FindStartVolumeGainPC.
                    SignalAnalyse.Calc_EQ_coeff(spkCh, coeff, Configuration.PersistedConfiguration.VolumeGainPC);
                    Common.TrackFeature("speakerCalibration", "Completed");

                    fireCalibrationOngoingPercent(100);
                    return true;
                }
                else
                    return false;

            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("****** ERROR in Performing Calibration : " + ex.Message);
                errorCodeInt = 1;
                return false;
            }

        }

        private static void fireCalibrationOngoingPercent(int percent)
        {

            if (CalibrationOngoingPercent != null)
            {
                CalibrationOngoingPercent(percent);
            }
        }

        private string GetPlayFileFromSpkChannel(SpeakerChannel spkCh)
        {
            string playfile;
            switch (spkCh)
            {
                case SpeakerChannel.Spk_1_PMM:
                    playfile = Functions.GetFileFrom_CalibrationSounds("RT_PinkNoise_Ch1.wav");
                    break;
                case SpeakerChannel.Spk_2:
                    playfile = Functions.GetFileFrom_CalibrationSounds("RT_PinkNoise_Ch2.wav");
                    break;
                default:
                    // Only the two known channels have a pink noise file; any other value ends
                    // Perform_Calibration or FindStartVolumeGainPC through their catch blocks.
                    throw new System.ArgumentException("Unknown SpeakerChannel: " + spkCh);
            }
            return playfile;
        }

        public void Abort_Calibration() 
        {
            // Sets the shared abort flag that IsAborted reads and that Perform_Calibration clears
            // at its start.
            PCAudioData.AbortActions();
        }

        /// <summary>
        /// Finds the start Volume Gain PC and saves the configuration.
        /// </summary>
        /// <param name="spkCh">Speaker channel used for calibration</param>
        /// <returns>The result code of the search, -1 on error</returns>
        public int FindStartVolumeGainPC(SpeakerChannel spkCh)
        {
            try
            {
                string playfile = GetPlayFileFromSpkChannel(spkCh);
                fireCalibrationOngoingPercent(50);
                double Ldayclass = -70;
                // Target level 76 is the same as Common.SPLgoal. The gain found is expected in
                // PersistedConfiguration, since that object is what gets written next.
                SystemCheckError runresult = PCAudioData.FindStartLevel(playfile, Ldayclass, 76, null);
                // Saves whatever the search left in the configuration, even when runresult is an
                // error code.
                Configuration.Save();
                fireCalibrationOngoingPercent(100);
                return (int)runresult;
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
                return -1;
            }

        }



        public void Set_SpeakerConfig(int spkConfig)
        {
            try
            {
                Communication.Set_SpkConfigInDevice((SpeakerConfig)spkConfig);
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
            }
        }

        public int Get_SpeakerConfig()
        {
            try
            {
                return (int)Communication.Get_SpkConfigFromDevice();
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
                return -1;
            }

        }

        public int Get_CalibStatus()
        {
            try
            {
                return (int)Communication.Get_CalibStateFromDevice();
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
                return -1;
            }

        }

        public string Get_LastCalibDateTime()
        {
            try
            {
                return Communication.Get_CalibDateTime();
            }
            catch
            {
                return "-";
            }

        }

        public void Disable_Equalization()
        {

            try
            {
                Communication.Disable_Calibration(SpeakerChannel.Spk_1_PMM);
                Communication.Disable_Calibration(SpeakerChannel.Spk_2);
                // Waits 2 s while still pumping UI messages, so the disabled state is in place
                // before anything is played next.
                Common.MyThreadSleep(2000);

            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
            }
        }

		public void Dispose()
		{
			Connection.Instance.DisposeDevice();
		}



        public void Set_MicOffset(double offset_dB)
        {

            try
            {
                Communication.Set_MicOffset(offset_dB);
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
            }

        }

        public double Get_MicOffset()
        {
            try
            {

                return Communication.Get_MicOffset();
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
                return Double.NaN;
            }


        }

        public string Get_LastMicrophoneCalibDateTime()
        {
            try
            {
                return Communication.Get_MicCalibDate();
            }
            catch
            {
                return "-";
            }

        }

        public void Set_MicPassword(string newPassword)
        {
            try
            {
                Communication.Set_MicCalibPassword(newPassword);
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
            }
        }

        public string Get_MicPassword()
        {
            try
            {
                return Communication.Get_MicCalibPassword();
            }
            catch
            {
                return "";

            }
        }

        public bool Perform_MicCalibration()
        { 
            try
            {
                // disable mic offset
                Double MicOffset = 0;
                Set_MicOffset(MicOffset);

                // Index 2 is the sound card channel read as the microphone input.
                int indMicCh = 2;
                double test1 = PCAudioData.GetAmplitudeOnSoundCard(indMicCh, null);
                if (Double.IsNaN(test1))  
                    return false;
                
                Application.DoEvents();
                // Offset that brings the raw level to -10 dB (Common.micAtten). Example: a reading
                // of -12.5 dB gives an offset of +2.5 dB.
                double extra_attenuation = -10.0 - test1;

                OdsTrace.Instance.WriteVerbose("***** Absolute calibration value: " + Math.Round(test1,1) + " dB - " + (-10) + " dB = " + Math.Round(extra_attenuation,1) + " dB *****");
                // Allowed offsets are -10 to +3 dB, so raw readings from -13 to 0 dB pass;
                // anything else is reported as the wrong microphone through Error.
                if (extra_attenuation < -10.0 || extra_attenuation > 3)  //Wrong Calibration amplitude, more than 3 dB from nominal
                    throw new Exception(Properties.Resources.Msg_WrongMic);

                Set_MicOffset(extra_attenuation);

                double test1b = PCAudioData.GetAmplitudeOnSoundCard(indMicCh, null);
                if (Double.IsNaN(test1b))
                    return false;

                // Adding Common.SLMconvAmp (104.2) turns the corrected reading into SPL. Example:
                // -10.1 + 104.2 gives 94.1 dB, which is within the 93 to 95 dB window for the 94
                // dB calibrator.
                double diff = Common.SLMconvAmp + test1b;
                OdsTrace.Instance.WriteVerbose("***** 94 dB calibrator value, SPL: 94.0 dB = " + Math.Round(diff,1) + " dB *****");

                if (diff < 93.0 || diff > 95.0) // More than 1 dB from nominal value
                    return false;
                
                Common.TrackFeature("micCalibration", "Completed");
                return true;

            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(ex.Message);
                return false;
            }
        }



        // SLM setup function
        public void SLM_SetUp()
        {
            PCAudioData.SLM_SetUp();
            Common.TrackFeature("slm", "Open");
        }

            /// <summary>
        /// Method that processes audio data and calculates RMS value with and without a frequency weighting factor.
        /// </summary>
        /// <param name="data">The array containing the data used for processing.</param>
        /// <returns>The processed RMS value.</returns>
        /// <remarks>
        /// The proper input to the method is an array of double values with a length equal to the frame size.
        /// Example: { 1200.4  1250.3  1149.8 1201.1}
        /// The method returns the total RMS value.
        /// </remarks>
        public double SLM_calcData(double[] data, out double[] oneThirdOct)
        {
            return PCAudioData.SLM_calcData(data, out oneThirdOct);
            
        }

        // SLM dispose function

        public void SLM_Dispose()
        {
            PCAudioData.SLM_Dispose();
        }

        public void Set_CalibDateTime()
        {
            Communication.Set_CalibDateTime();
        }


        public string Verify_Equalization(SpeakerChannel speaker)
        {
            OdsTrace.Instance.WriteVerbose("------------- Verification of Equalization for Spk 1 -----------------------");
            OdsTrace.Instance.WriteVerbose("----------------------------------------------------------------------------");

            string playfile = speaker == SpeakerChannel.Spk_1_PMM ? Functions.GetFileFrom_CalibrationSounds("PinkNoise.wav") : Functions.GetFileFrom_CalibrationSounds("PinkNoise2.wav");
            int Ncycles = 3;
            double gain = Configuration.PersistedConfiguration.VolumeGainPC;
            string tempDir = Path.GetTempPath() + "RoomTune\\";
            DirectoryInfo myLogDir = new DirectoryInfo(tempDir);
            if (myLogDir.Exists == false)
                myLogDir.Create();
            OdsTrace.Instance.WriteVerbose("------------- Disable equalization for Spk 1 -----------------------");
            Disable_Equalization();

            // Play and record Pink noise
            OdsTrace.Instance.WriteVerbose("------------- Record Pink noise - EQ Disabled -----------------------");

            string recordfile = tempDir + string.Format("Rec_calibration_disabled{0}.wav", (speaker == SpeakerChannel.Spk_1_PMM ? "Spk_1" : "Spk_2"));
            // Recording made with equalization off, kept in tempDir next to the later recording
            // with equalization on so the two can be compared.
            List<double> recordedData = PCAudioData.PlayNrecord(playfile, Ncycles, gain, recordfile);
            int errorCode = -1;
            OdsTrace.Instance.WriteVerbose("------------- Performing Calibration... -----------------------");
            // The result and error code are not checked, so the coefficient file and second
            // recording are made even if calibration failed.
            bool calibrateResult = Perform_Calibration(speaker, out errorCode);
            string coefffile = string.Format("EQcoefficients{0}.txt", (speaker == SpeakerChannel.Spk_1_PMM ? "Spk_1" : "Spk_2"));
            Functions.write_to_file(SignalAnalyse.CoeffNormalized.ToArray(), tempDir, coefffile);
            // Pauses 3 s before the second recording. This blocks the calling thread and does not
            // pump UI messages.
            System.Threading.Thread.Sleep(3000);

            // Play and record Pink noise
            OdsTrace.Instance.WriteVerbose("------------- Record Pink noise - EQ Enabled -----------------------");
            recordfile = tempDir + string.Format("Rec_calibration_enabled{0}.wav", (speaker == SpeakerChannel.Spk_1_PMM ? "Spk_1" : "Spk_2"));
            recordedData = PCAudioData.PlayNrecord(playfile, Ncycles, gain, recordfile);

            OdsTrace.Instance.WriteVerbose("------------- Finished successfully! -----------------------");
            OdsTrace.Instance.WriteVerbose("------------- Temp directory for files: " + tempDir);

            // Callers get the folder that holds both recordings and the coefficient file.
            return tempDir;
        }

        private static bool _isAborted = false;
        private static bool _isConnected = false;
        private static bool _doRunFullCalibration = false;

        public delegate void ExceptionHandler(string exMessage);

    }

}
