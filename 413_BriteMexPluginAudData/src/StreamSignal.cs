/*
 * Routes stream handling for one signal type to the matching file-based helper (TEN, ISTS or
 * FRESH) and gives stored gains for the two noise types. SetupAndCalculateGain_dB configures the
 * given sound control and returns the gain. CalculateGain_dB runs the same computation against a
 * throwaway control whose members do nothing, so the gain can be had without changing playback.
 * NeedNewStream and FilePath use the same dispatch, so all four methods agree on which helper
 * serves a signal type.
 */
using System;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data
{
    public class StreamSignal
    {
        /// <summary>
        /// Time needed for the audiometer to mute signal after TimerStimulusStop event.
        /// </summary>
        public const Int32 WaitForAudiometerToMute_ms = 300;

        /// <summary>
        /// Time used between starting to play stream signal and UnMute to stimulus.
        /// </summary>
        public const Int32 WaitForStreamBeforeUnMuteTime_ms = 100;

        /// <summary>
        /// Set at construction; it picks the branch in every dispatch method.
        /// </summary>
        private TSignalType signalType;

        public StreamSignal(TSignalType signalType)
        {
            this.signalType = signalType;
        }

        /// <summary>
        /// Noise types and unlisted types never need a new stream. The file types defer to their
        /// helper, which checks the channel's signal output in the delta and the loaded file.
        /// </summary>
        public bool NeedNewStream(IMeasurementSettings meas, IDeltaMeasurementSettings delta, Channel channel, IAudSoundControl soundcontrol)
        {
            switch (signalType)
            {
                    
                case TSignalType.ttTEN_emIn :  
                    return StreamTen.NeedNewStream(meas, delta, channel, soundcontrol);
                    
                case TSignalType.ttISTS :
                    return StreamIsts.NeedNewStream(meas, delta, channel, soundcontrol);

                case TSignalType.tt_FreshenEnv:
                    return StreamFresh.NeedNewStream(meas, delta, channel, soundcontrol);

                case TSignalType.ttNoise_FF_On :
                case TSignalType.ttNoise_IP_On :                
                default :
                    return false;
            }
        }

        /// <summary>
        /// Null for types without a file; FRESH passes the first tone frequency, so its path
        /// follows the test frequency.
        /// </summary>
        public String FilePath(IMeasurementSettings meas)
        {
            switch (signalType)
            {
                    
                case TSignalType.ttTEN_emIn :  
                    return StreamTen.FilePath(meas);
                    
                case TSignalType.ttISTS :
                    return StreamIsts.FilePath;                    

                case TSignalType.tt_FreshenEnv:
                    return StreamFresh.FilePath(meas.TonePoint.Freq1); 

                default :
                    return null;
            }
        }        

        /// <summary>
        /// The two noise types use no file and no equalizer: their gain is the channel's stored
        /// fake offset scaled by 0.1, so a stored 125 gives 12.5 dB. Left reads fakeOffset1 and
        /// every other channel fakeOffset2. The channel argument matters only for these types.
        /// </summary>
        public double SetupAndCalculateGain_dB(IMeasurementSettings meas, AlligatorSharedMembers sharedMembers, Channel channel, IAudSoundControl audSoundControl)
        {
            switch (signalType)
            {
                case TSignalType.ttTEN_emIn:
                    return StreamTen.SetupAndCalculateGain_dB(meas, sharedMembers, audSoundControl);

                case TSignalType.ttISTS:
                    return StreamIsts.SetupAndCalculateGain_dB(meas, sharedMembers, audSoundControl);

                case TSignalType.tt_FreshenEnv:
                    return StreamFresh.SetupAndCalculateGain_dB(meas, sharedMembers, audSoundControl);

                case TSignalType.ttNoise_FF_On:
                case TSignalType.ttNoise_IP_On:
                    return 0.1 * (channel == Channel.Left ? sharedMembers.fakeOffset1 : sharedMembers.fakeOffset2);

                default:
                    return 0.0;
            }
        }

		/// <summary>
		/// Gives the same results as SetupAndCalculateGain_dB. The helpers write their playback
		/// settings and equalizer into a new dummy control on each call, leaving the real sound
		/// control untouched.
		/// </summary>
		public double CalculateGain_dB(IMeasurementSettings meas, AlligatorSharedMembers sharedMembers, Channel channel)
		{
			var dummyAudioControl = new DummyIAudSoundControl();

			switch (signalType)
			{
				case TSignalType.ttTEN_emIn:
					return StreamTen.SetupAndCalculateGain_dB(meas, sharedMembers, dummyAudioControl);

				case TSignalType.ttISTS:
					return StreamIsts.SetupAndCalculateGain_dB(meas, sharedMembers, dummyAudioControl);

				case TSignalType.tt_FreshenEnv:
					return StreamFresh.SetupAndCalculateGain_dB(meas, sharedMembers, dummyAudioControl);

				case TSignalType.ttNoise_FF_On:
				case TSignalType.ttNoise_IP_On:
					return 0.1 * (channel == Channel.Left ? sharedMembers.fakeOffset1 : sharedMembers.fakeOffset2);

				default:
					return 0.0;
			}
		}
    }

	/// <summary>
	/// Do-nothing sound control: auto-properties keep whatever is set and methods return without
	/// effect. DefaultSoundCardConflict is false, and Instance and GetCDContent return null.
	/// </summary>
	internal class DummyIAudSoundControl : IAudSoundControl
	{
		public void ChangeSetup(SoundSource soundSource, string fileSelection, char cdDrive, int cdTrackIndex, bool stopPlayback)
		{
			
		}

		public void SoundSourceSelection(SoundSource soundSource)
		{
			
		}

		/// <summary>
		/// Holds the path the setup methods assign; it is dropped along with the dummy.
		/// </summary>
		public string FileSelection { get; set; }
		public object Tag { get; set; }

		public void SelectDrive(char drive)
		{
			
		}

		public void SelectTrackIndex(int trackIndex)
		{
			
		}

		public bool DefaultSoundCardConflict { get { return false; }
		}

		public void Play()
		{
			
		}

		public void PlaySync()
		{
			
		}

		public void Play(int startPosmSec, int durationmSec)
		{
			
		}

		public void PlayWithCurrentStartAndDuration()
		{
			
		}

		public void Stop(bool clearGraphs = false)
		{
			
		}

		public void Pause()
		{
			
		}

		public bool RepeatPlaying { get; set; }

		public void SetEqualizer(double[] frequencies, double[] equalizerValues_dB)
		{
			
		}

		public void SetEqualizerBandpass(double f0, double f1, double gain_dB)
		{
			
		}

		public bool EqualizerOn { get; set; }

		public StereoMix MixA { get; set; }
		public StereoMix MixB { get; set; }

		public int? SamplerateRequest { get; set; }

		public SoundUtility.PlayState State { get; set; }
		public bool PlayToEndOfStream { get; set; }

		public IAudSoundControl Instance(string key)
		{
			return null;
		}

		public string SoundDevice { get; set; }
		public SoundUtility.USB_ID UsbId { get; set; }
		public char[] AvailableCDDrives { get; set; }
		public bool AudioCdIsPresent { get; set; }
		public SoundUtility.ICdContent GetCDContent()
		{
			return null;
		}

		public event EventHandler<EventArgs<bool>> CdIsPresentChanged;
		public event EventHandler DeviceLost;
		public event EventHandler PlayingAutoStopped;
		public event EventHandler<EventArgs<bool>> Presenting;
		public event EventHandler<EventArgs<MeasurementState>> PlayStateChanged;
		public event EventHandler<EventArgs<TimeSpan>> RemainingTimeChanged;
		public event EventHandler<EventArgs<TimeSpan>> TimePositionChanged;
		public event EventHandler<SoundUtility.WarningEventArgs> Warning;
		public int StartMsec { get; set; }
		public int DurationMsec { get; set; }
		public int StopMsec { get; set; }
		public int PositionMsec { get; set; }
		public TimeSpan RemainingTime { get; set; }
		public void Dispose()
		{
			
		}
	}
}
