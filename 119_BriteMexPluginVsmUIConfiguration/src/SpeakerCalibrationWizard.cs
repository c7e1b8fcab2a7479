/*
 * Builds the pages of a speaker calibration wizard into one ControlCollection and drives the
 * speaker calibration service behind them. GetWizardPages must run first, because UseVsm, the
 * result handlers and the completion methods all reach pages by fixed index. An automatic run
 * connects, subscribes to device object changes and calibrates the left speaker. Each reported
 * result is routed through SpeakerCalibResult, and then the right speaker is calibrated too unless
 * the device has a single speaker. Final offsets are pushed to the last page. SaveCalibration or
 * Cancelled ends the session by disconnecting.
 */
using System;
using System.Windows.Forms;

using BriteMex.Utility;

using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationCalibration
{
	public interface ISpeakerCalib
	{
        ProbeCalibrationData GetCurrentCalib(EarStates ear);
        void StartCalibration( bool automatic, EarStates ear, IWin32Window ownerWindow ) ;
        void StopCalibration();
        void SaveCalibration();
        void Cancelled();

		bool UseVsm {get; set; }
		double CalibOffsetRight { get; set; }
		double CalibOffsetLeft{ get; set; }
		string HelpNameSpace{ get; set; }
		string HelpKeyWord{ get; set; }

		int CurrentSpl { get; set; }
        double CalibrationVolume { set; }
		void ManualSpeakerCalibComplete();

		SpeakerCalibrationResult CalculateNewSpeakerCalibrationOffset(EarStates ear);

	}

	public class SpeakerCalibrationWizard : ISpeakerCalib
	{
		/// <summary>
		/// True only during the first (left) automatic pass; SpeakerCalibComplete clears it, so the
		/// next Ok result is treated as the right-ear pass.
		/// </summary>
		private bool autoCalib = false;
        private double calibOffsetR = 0;
        private double calibOffsetL = 0;
        public double CalibOffsetRight
        {
            get { return calibOffsetR; }
            set { calibOffsetR = value; }
        }
        public double CalibOffsetLeft
        {
            get { return calibOffsetL; }
            set { calibOffsetL = value; }
        }

        private Configuration configuration;

        private ISpeakerCalibration speakerCalibration;
        private IPlayerControl playerControl;

		private VsmServiceInterface service;

	    /// <summary>
	    /// Page order is fixed: 0 SpeakerCalib1, 1 DeviceValidatorPage, 2 SpeakerCalib2Manual, 3
	    /// left manual, 4 right manual, 5 SpeakerCalib3. SetWizardFlow and the Set* helpers index
	    /// these positions directly.
	    /// </summary>
	    private ControlCollection controls;

        private enum wizardMode { automaticLocal, automaticConfWizard, manualLocal }; 

        private DeviceValidator deviceValidator;

		private string helpNameSpace;
		private string helpKeyWord;

        /// <summary>
        /// The speaker calibration object is not fetched here; StartCalibration or the CurrentSpl
        /// setter takes it from the service on first use.
        /// </summary>
        public SpeakerCalibrationWizard(Configuration configuration,  IPlayerControl playerControl, VsmServiceInterface service)
		{
            deviceValidator = new DeviceValidator(service, configuration.PersistedConfiguration, false, false);
		    this.configuration = configuration;
			speakerCalibration=null;
			this.service=service;
			this.playerControl=playerControl;
			controls=new ControlCollection();
		}

		private bool useVsm = true;
		/// <summary>
		/// Backs CurrentSpl, which returns 600 until the setter is called.
		/// </summary>
		private int spldB10 = 600;


		/// <summary>
		/// All three modes build the same six pages; which ones appear is decided afterwards by
		/// SetWizardFlow. Clearing first makes a repeated call replace the pages rather than append
		/// to them.
		/// </summary>
		private void SetupPages(wizardMode mode)
		{
		    controls.Clear();
		    try
		    {
		        switch (mode)
		        {
		            case wizardMode.automaticLocal:
		            case wizardMode.automaticConfWizard:
		            case wizardMode.manualLocal:
		            {
		                controls.Insert(0,
		                    new SpeakerCalib1(this, configuration.PersistedConfiguration,
		                        helpNameSpace, HelpKeyWord));
		                controls.Insert(1,
		                    new DeviceValidatorPage(deviceValidator, configuration.PersistedConfiguration, true,
		                        helpNameSpace, HelpKeyWord));
		                controls.Insert(2, new SpeakerCalib2Manual(this, helpNameSpace, HelpKeyWord));
		                controls.Insert(3,
		                    new SpeakerCalib3Manual(this, helpNameSpace, HelpKeyWord, EarStates.Left, false,
		                        configuration.PersistedConfiguration.Devices));
		                controls.Insert(4,
		                    new SpeakerCalib3Manual(this, helpNameSpace, HelpKeyWord, EarStates.Right, false,
		                        configuration.PersistedConfiguration.Devices));
		                controls.Insert(5,
		                    new SpeakerCalib3(this, helpNameSpace, HelpKeyWord, EarStates.Both,
		                        configuration.PersistedConfiguration.Devices, configuration.PersistedConfiguration));
		            }
		                break;
		        }
		    }
		    catch (Exception E)
		    {
		        string s = E.Message;
		        throw E;
		    }
		}

		/// <summary>
		/// Automatic mode shows the device validator and hides the manual pages, while manual mode
		/// does the reverse. Page 0 is never touched, and automaticConfWizard changes nothing here.
		/// </summary>
		private void SetWizardFlow(wizardMode mode)
		{
			switch (mode)
			{
				case wizardMode.automaticLocal:
				ControlCollection cc = controls;
					((WizardBase)cc[1]).ShowMe = true;
					((WizardBase)cc[2]).ShowMe = false;
					((WizardBase)cc[3]).ShowMe = false;
					((WizardBase)cc[4]).ShowMe = false;
					((SpeakerCalib3)cc[5]).AutomaticMode = true;
					break;
				case wizardMode.manualLocal:
					
					((WizardBase)controls[1]).ShowMe = false;
					((WizardBase)controls[2]).ShowMe = true;
					((WizardBase)controls[3]).ShowMe = true;
					// With a single speaker the right-ear manual page (index 4) stays hidden.
					if (configuration.PersistedConfiguration.Devices.SingleSpeaker == false)
					{
						((WizardBase)controls[4]).ShowMe = true;
					}
					else
					{
					 	((WizardBase)controls[4]).ShowMe =false;

					}
					((SpeakerCalib3)controls[5]).AutomaticMode = false;

					break;
			}
		}


		/// <summary>
		/// Trace with two speakers: the first Ok arrives with autoCalib true, so the left offset is
		/// stored and a right pass starts. The second Ok arrives with autoCalib false, so the right
		/// offset is stored and results are shown. With one speaker the right offset keeps its
		/// previous value.
		/// </summary>
		private void  SpeakerCalibComplete()
		{
			bool showClipScreen=false; 
			if (autoCalib==true)
			{
				autoCalib=false;
				CalibOffsetLeft=speakerCalibration.CalibOffsetLeft;
				if (configuration.PersistedConfiguration.Devices.SingleSpeaker==false)
				{
				    // Lets pending window messages be processed before the right-ear pass starts.
				    Application.DoEvents();
					speakerCalibration.StartCalibration(true, EarStates.Right);
				}
				else
				{
					showClipScreen=true;
				}
			}
			else
			{
				CalibOffsetRight=speakerCalibration.CalibOffsetRight;
				showClipScreen=true;
			}
			if (showClipScreen==true)
			{
				// Unsubscribes from device events, so no further results are handled after this
				// point.
				StopCalibration();
				((SpeakerCalib3)controls[controls.Count-1]).SetOffsets(CalibOffsetLeft, CalibOffsetRight);
				speakerCalibration.Disconnect();
			}
		}
 
		/// <summary>
		/// Called by the manual pages; it copies both offsets at once and leaves the connection
		/// open until SaveCalibration or Cancelled.
		/// </summary>
		public void ManualSpeakerCalibComplete()
		{
			StopCalibration();
			CalibOffsetLeft=speakerCalibration.CalibOffsetLeft;
			CalibOffsetRight=speakerCalibration.CalibOffsetRight;
			((SpeakerCalib3)controls[controls.Count-1]).SetOffsets(CalibOffsetLeft, CalibOffsetRight);
		}

		public SpeakerCalibrationResult CalculateNewSpeakerCalibrationOffset(EarStates ear)
		{
			return speakerCalibration.CalculateNewSpeakerCalibrationOffset(ear);
		}

		public void SpeakerCalibResult( SpeakerCalibrationResult Result)
		{
			switch (Result)
			{
				case SpeakerCalibrationResult.Ok:
					SpeakerCalibComplete();
				break;
				case SpeakerCalibrationResult.VuNotStable:
					// Only the service calibration is stopped, not this class's StopCalibration.
					// The event subscription therefore stays, and the right-ear result after the
					// restart in SpeakerCalibComplete still arrives.
					speakerCalibration.StopCalibration();
					SetLimitedAmp(true);
					SpeakerCalibComplete();
				break;
				case SpeakerCalibrationResult.VuTooLow:
					speakerCalibration.StopCalibration();
					SetLimitedAmp(false);
					SpeakerCalibComplete();
				break;
				case SpeakerCalibrationResult.ClippingDetected:
					// Failure results unsubscribe, mark the results page failed and disconnect; no
					// offsets are copied.
					StopCalibration();
					SetCalibFailed();
					speakerCalibration.Disconnect();
				break;
				case SpeakerCalibrationResult.SignalTooLow:
					StopCalibration();
					SetCalibFailed();
					speakerCalibration.Disconnect();
				break;
			    case SpeakerCalibrationResult.FaultyMicroPhone:
			        StopCalibration();
			        SetCalibFailed();
			        SetFaultyMicrophone();
			        speakerCalibration.Disconnect();
			        break;
			    case SpeakerCalibrationResult.VULevelsTooDifferent:
			        StopCalibration();
			        SetCalibFailed();
			        SetVULevelsTooDifferent();
			        speakerCalibration.Disconnect();
			        break;
			}
		}


		/// <summary>
		/// Each Set* helper casts the last page to SpeakerCalib3. An empty collection gives index
		/// -1 and throws, and the null check covers only a null entry.
		/// </summary>
		private void SetLevelTooLow()
		{
			SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count-1];
			if (spkCalib3Page!=null)
			{
				spkCalib3Page.SetLevelTooLow();
			}
		}

		private void SetLevelUnstable()
		{
			SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count-1];
			if (spkCalib3Page!=null)
			{
				spkCalib3Page.SetLevelUnstable();
			}
		}

		private void SetFaultyMicrophone()
		{
			SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count-1];
			if (spkCalib3Page!=null)
			{
				spkCalib3Page.SetFaultyMicrophone(speakerCalibration.FaultyMicrophones);
			}
		}

		private void SetCalibFailed()
		{
			SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count-1];
			if (spkCalib3Page!=null)
			{
				spkCalib3Page.SetCalibFailed();
			}
		}

		private void SetLimitedAmp(bool veryLimited)
		{
			SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count-1];
			if (spkCalib3Page!=null)
			{
				spkCalib3Page.SetLimitedAmp(veryLimited);
			}
		}
        private void SetVULevelsTooDifferent()
        {
            SpeakerCalib3 spkCalib3Page = (SpeakerCalib3)controls[controls.Count - 1];
            if (spkCalib3Page != null)
            {
                spkCalib3Page.RoomCalibrationVULevelsToDifferent();
            }
        }

		/// <summary>
		/// The same collection instance is returned each time, rebuilt by SetupPages; both branches
		/// produce identical pages.
		/// </summary>
		public ControlCollection GetWizardPages(bool configurationWizard)
		{
			if (configurationWizard)
			{
				SetupPages( wizardMode.automaticConfWizard);
			} 
			else
			{
				SetupPages(wizardMode.automaticLocal);
			}
			return controls;
		}

		public string HelpNameSpace
		{
			get { return helpNameSpace; }
			set { helpNameSpace = value; }
		}
		public string HelpKeyWord
		{
			get { return helpKeyWord; }
			set { helpKeyWord = value; }
		}



		public bool UseVsm
		{
			get
			{
				return useVsm;
			}
			// Applies the page flow immediately, so it needs the pages from GetWizardPages to
			// exist already.
			set
			{
				useVsm =value;
				if (value==true)
				{
					SetWizardFlow(wizardMode.automaticLocal); 
				} 
				else
				{
					SetWizardFlow(wizardMode.manualLocal); 
				}
			}
		}

		
        /// <summary>
        /// Does nothing if no calibration object was ever obtained.
        /// </summary>
        public void SaveCalibration()
        {
            if (speakerCalibration!=null)
            { 
                speakerCalibration.StoreCalibOffset();
                speakerCalibration.Disconnect();
            }
        }

        public void Cancelled()
        {
            if (speakerCalibration != null)
            {
                speakerCalibration.Disconnect();
            }
        }
        [Obsolete()]
		public ProbeCalibrationData GetCurrentCalib(EarStates ear)
		{
			return null;
		}
		
		public void StartCalibration(bool automatic, EarStates ear, IWin32Window ownerWindow)
		{
			// Manual starts set this false, so a later Ok result would take the right-ear branch
			// of SpeakerCalibComplete.
			autoCalib = automatic;
			try
			{
				if(speakerCalibration == null)
					speakerCalibration = ((IService)service).SpeakerCalibration;

				if (automatic)
				{
					if (speakerCalibration.Connect(ownerWindow))
					{
						// Only automatic runs subscribe; manual runs report completion through
						// ManualSpeakerCalibComplete instead.
						service.DeviceObjectChangedAsync += new DeviceObjectEventHandler(service_DeviceObjectChanged);
						// The ear argument is ignored here; automatic runs always start with the
						// left speaker.
						speakerCalibration.StartCalibration( true, EarStates.Left );
					}
					else
					{
						// A failed Connect disconnects anyway and reports failure on the results
						// page.
						speakerCalibration.Disconnect();
						SetCalibFailed();
					}
				}
				else
				{
					speakerCalibration.StartCalibration( false, ear );
				}
			}
			catch (Exception)
			{
                StopCalibration();
				speakerCalibration.Disconnect();
				SetCalibFailed();
			}
		}

		/// <summary>
		/// A newly built delegate still removes the earlier subscription because delegate equality
		/// compares target and method. If nothing is subscribed, the removal does nothing.
		/// </summary>
		public void StopCalibration()
		{
            service.DeviceObjectChangedAsync -= new DeviceObjectEventHandler(service_DeviceObjectChanged);

            if ( speakerCalibration!=null)
            { 
				speakerCalibration.StopCalibration();
			}
		}

		/// <summary>
		/// The setter stores the value and sends it to both ears, fetching the calibration object
		/// first if needed.
		/// </summary>
		public int  CurrentSpl
		{
			get
			{
				return spldB10;
			}
			set
			{
				spldB10=value;
				if(speakerCalibration == null)
					speakerCalibration = ((IService)service).SpeakerCalibration;
				speakerCalibration.SetSpl(EarStates.Right, value);
				speakerCalibration.SetSpl(EarStates.Left, value);
			}
		}
        /// <summary>
        /// There is no null check here, so StartCalibration or the CurrentSpl setter must have
        /// obtained the calibration object first.
        /// </summary>
        public double CalibrationVolume
        {
            
            set
            {
                speakerCalibration.SetNewCalibrationVolume(value);
            }
        }

        void service_DeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            OnDeviceSyncObjectChanged(sender, e);
        }

        void OnDeviceSyncObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            DeviceObjectId id = e.DeviceObjectId;
            // Only the speaker calibration result id is handled; its DeviceObject is cast to
            // SpeakerCalibrationResult, and every other id is ignored.
            switch (id)
            {
                case DeviceObjectId.Vsm_Shared_SetSpeakerCalibrationResult:
                    SpeakerCalibResult((SpeakerCalibrationResult)e.DeviceObject);
                    break;
            }
        }

    }
}
