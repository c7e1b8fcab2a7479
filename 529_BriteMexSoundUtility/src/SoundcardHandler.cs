using BriteMex.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BriteMex.SoundUtility
{
	/// <summary>
	/// Intermediary between sound players and the soundcard, standard player uses this class
	/// </summary>
	public static class SoundcardHandler
	{
		#region SoundcardUsers Management

		/// <summary>
		/// Keyed by renderer MixerName, so graphs on the same mixer share one entry and one saved
		/// mixer state.
		/// </summary>
		private static Dictionary<object, MixerAndGraphList> soundcardUsers;

		private static Dictionary<object, MixerAndGraphList> SoundcardUsers
		{
			get
			{
				if (soundcardUsers is null)
				{
					soundcardUsers = new Dictionary<object, MixerAndGraphList>();
				}

				return soundcardUsers;
			}
		}

		//  A MixerAndGraphList contains possibly many ManagedMixerOutputReference objects and a list of the graphs currently using them
		private class MixerAndGraphList
		{
			/// <summary>
			/// Saves instance of the Mixer
			/// </summary>
			public MixerControl.MixerOutputReference Mixer { get; set; }

			/// <summary>
			/// Lists a graph using the sound-out mixer
			/// </summary>
			private List<object> graphs { get; set; }

			public MixerAndGraphList()
			{
				graphs = new List<object>();
			}

			/// <summary>
			/// Reference equality stops double registration, so GraphCount stays a true count of
			/// distinct graphs.
			/// </summary>
			public void RegisterGraph(object graph)
			{
				bool alreadyRegistered = false;

				for (int i = 0; i < graphs.Count; i++)
				{
					if (graphs[i] == graph)
						alreadyRegistered = true;
				}

				if (!alreadyRegistered)
					graphs.Add(graph);
			}

			public void UnregisterGraph(object graph)
			{
				for (int i = graphs.Count - 1; i >= 0; i--)
				{
					if (graphs[i] == graph)
					{
						graphs.Remove(graph);
						break;
					}
				}
			}

			public int GraphCount
			{
				get { return graphs.Count; }
			}
		}

		#endregion //SoundcardUsers Management

		#region public methods

		/// <summary>
		/// Provide the synchronization context where default soundcard will be switched
		/// </summary>
		/// <param name="synchronizationContext">the context to use when switching soundcards</param>
		public static void SetSynchronizationContext(SynchronizationContext synchronizationContext)
		{
			// The first context wins; later calls cannot replace it.
			if (_synchronizationContext is null)
			{
				_synchronizationContext = synchronizationContext;
			}
		}

		/// <summary>
		/// Registers the sound player in the mixer control
		/// </summary>
		/// <param name="graph">mixer control player node</param>
		/// <param name="audioRenderer">the audio renderer</param>
		/// <param name="outputMixer">the mixer for this player</param>
		public static void RegisterGraphToMixer(object graph, DSDevice audioRenderer, MixerControl.MixerOutputReference outputMixer)
		{
			try
			{
				if (outputMixer != null)
				{
					if (!SoundcardUsers.ContainsKey(audioRenderer.MixerName))
					{
						SoundcardUsers.Add(audioRenderer.MixerName, new MixerAndGraphList());
					}

					// Only the first graph on a mixer switches the default device and sets up the
					// mixer, so later graphs do not overwrite the saved state.
					if (SoundcardUsers[audioRenderer.MixerName].GraphCount == 0)
					{
						// Core Audio default switching needs Windows major version 6 or later.
						if (Environment.OSVersion.Version.Major > 5)
						{
							VerifyDefaultAudioEndPointSelection(audioRenderer.MmDevice);
						}

						MixerControl.SetupOutputMixerToPlay(outputMixer);

						SoundcardUsers[audioRenderer.MixerName].Mixer = outputMixer;
					}

					// Registration happens after setup, so a setup failure leaves the count at
					// zero and the next register retries.
					SoundcardUsers[audioRenderer.MixerName].RegisterGraph(graph);
				}
			}
			catch (Exception x)
			{
				// Failures are only logged; callers never see an exception from registration.
				OdsTrace.Instance.WriteWarning("RegisterGraphToMixer failed: " + x.GetType().Name + " " + x.Message);
			}
		}

		/// <summary>
		/// Unregister the sound player in the mixer control
		/// </summary>
		/// <param name="graph">mixer player node</param>
		/// <param name="audioRenderer">the audio renderer</param>
		public static void UnregisterGraphToMixer(object graph, DSDevice audioRenderer)
		{
			try
			{
				if (SoundcardUsers.ContainsKey(audioRenderer.MixerName))
				{
					// The mixer and default device are restored only when the last registered graph
					// leaves; unregistering a graph that was never registered leaves the count as it is.
					int graphCountBefore = SoundcardUsers[audioRenderer.MixerName].GraphCount;

					SoundcardUsers[audioRenderer.MixerName].UnregisterGraph(graph);

					if (graphCountBefore == 1 && SoundcardUsers[audioRenderer.MixerName].GraphCount == 0)
					{
						MixerControl.RestoreOutputMixerStatus(SoundcardUsers[audioRenderer.MixerName].Mixer);

						// The default device is restored by the mixer whose first graph switched it away
						// (its saved mixer holds that graph's device), whichever endpoint of it leaves last.
						if (Environment.OSVersion.Version.Major > 5 && SoundcardUsers[audioRenderer.MixerName].Mixer.Vista.MmDevice.Id == _restoreDefaultAudioDeviceId)
						{
							RestoreDefaultAudioEndpoint();
						}
					}
				}
			}
			catch (Exception x)
			{
				OdsTrace.Instance.WriteWarning("UnregisterGraphToMixer failed: " + x.GetType().Name + " " + x.Message);
			}
		}

		/// <summary>
		/// Indicates if the audiometer is set as default soundcard
		/// </summary>
		public static bool SilentSoundcardSetAsDefault
		{
			// Holds the product ID of the audiometer that was swapped out; zero means no swap is
			// pending.
			get { return _restoreAudiometerAsDefaultSoundcard != 0; }
		}

		#endregion public methods

		#region vista Soundcard

		private static string _temporaryDefaultAudioDeviceId;
		private static string _defaultAudioDeviceId;
		private static string _restoreDefaultAudioDeviceId;
		private static SynchronizationContext _synchronizationContext;
		private static MMDeviceEnumerator _deviceEnumerator;
		private static PolicyConfigVista _policyConfigClient;
		private static int _restoreAudiometerAsDefaultSoundcard;

		private static MMDeviceEnumerator DeviceEnumerator
		{
			get
			{
				if (_deviceEnumerator is null)
				{
					_deviceEnumerator = new MMDeviceEnumerator();
				}
				return _deviceEnumerator;
			}
		}

		private static PolicyConfigVista PolicyConfigClient
		{
			get
			{
				if (_policyConfigClient is null)
				{
					_policyConfigClient = new PolicyConfigVista();
				}

				return _policyConfigClient;
			}
		}

		#region switch soundcard when stimulus is played

		private static void VerifyDefaultAudioEndPointSelection(MMDevice currentDevice)
		{
			// The default is recorded on every first registration, so switching happens only when
			// the player renders to the current default device.
			_defaultAudioDeviceId = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.eRender, ERole.eMultimedia).Id;

			if (currentDevice.Id == _defaultAudioDeviceId)
			{
				if (_synchronizationContext is null)
				{
					OdsTrace.Instance.WriteWarning(string.Format("SoundcardHandler.RegisterGraphToMixer() No synchronization context, default soundcard not changed"));
					return;
				}

				_restoreDefaultAudioDeviceId = _defaultAudioDeviceId;

				// The cached silent-device ID is tried first; if it is null, the devices are
				// enumerated again.
				string selectedDevice = GetTemporaryDefaultAudioDeviceId(false) ?? GetTemporaryDefaultAudioDeviceId(true);
				
				if (selectedDevice is null)
					return;

				// The switch runs synchronously on the stored context; a copy of the ID is passed
				// as the state.
				_synchronizationContext.Send(x => PolicyConfigClient.SetDefaultEndpoint((string)x, ERole.eMultimedia), string.Copy(selectedDevice));
			}
			else if (_defaultAudioDeviceId != _temporaryDefaultAudioDeviceId)
			{
				// Playback on a non-default device leaves the default untouched, and a null here
				// makes RestoreDefaultAudioEndpoint do nothing.
				_restoreDefaultAudioDeviceId = null;
			}
		}

		#endregion switch soundcard when stimulus is played
		#region Multimedia general default soundcarf functions

		/// <summary>
		/// Gets the default audio endpoint device id for the given device role (communications, etc)
		/// </summary>
		/// <param name="role">Role to fetch default for (eg communication, multimedia)</param>
		public static string GetDefaultAudioEndpoint(ERole role)
		{
			MMDevice currentDevice = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.eRender, role);

			if (currentDevice != null)
				return currentDevice.Id;

			return null;
		}

		private static MMDevice GetDefaultAudioEndpointDevice(ERole role)
		{
			return DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.eRender, role);
		}

		/// <summary>
		/// Sets the default audio endpoint for the given device role (eg Multimedia, Communications)
		/// </summary>
		/// <param name="newDefaultEndpoint">Device ID of the default audio endpoint</param>
		/// <param name="role">Role to reflect the default audio endpoint</param>
		public static void SetDefaultAudioEndpoint(string newDefaultEndpoint, ERole role)
		{
			if (newDefaultEndpoint is null)
				return;

			// use synchronizationContext (this might be called from background-thread)
			if (_synchronizationContext != null)
			{
				_synchronizationContext.Send(x => PolicyConfigClient.SetDefaultEndpoint((string)x, role), string.Copy(newDefaultEndpoint));
				return;
			}

			PolicyConfigClient.SetDefaultEndpoint(string.Copy(newDefaultEndpoint), role);
		}

		private static string GetDefaultAudioEndpoint()
		{
			var defaultAudioOutputDevice = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.eRender, ERole.eMultimedia);

			if (defaultAudioOutputDevice != null)
				_restoreDefaultAudioDeviceId = defaultAudioOutputDevice.Id;

			return _restoreDefaultAudioDeviceId;
		}

		private static void RestoreDefaultAudioEndpoint()
		{
			if (_restoreDefaultAudioDeviceId != null)
			{
				if (_synchronizationContext != null)
				{
					// The restore ID is cleared after this whether or not the switch ran, so the
					// restore is tried only once.
					_synchronizationContext.Send(x => PolicyConfigClient.SetDefaultEndpoint((string)x, ERole.eMultimedia), string.Copy(_restoreDefaultAudioDeviceId));
				}
				else
				{
					OdsTrace.Instance.WriteWarning(string.Format("SoundcardHandler.RegisterGraphToMixer() No synchronization context, default soundcard not changed"));
				}
				_restoreDefaultAudioDeviceId = null;
			}
		}

		private static string GetTemporaryDefaultAudioDeviceId(bool forceEnumeration)
		{
			// Forcing clears the cache, so a device that was unplugged or re-added is found again.
			if (forceEnumeration)
				_temporaryDefaultAudioDeviceId = null;

			if (_temporaryDefaultAudioDeviceId is null)
			{
				MMDeviceCollection devices = DeviceEnumerator.EnumerateAudioEndPoints(DataFlow.eRender, EDeviceState.DEVICE_STATE_ACTIVE);

				for (int i = 0; i < devices.Count; i++)
				{
					MMDevice device = devices[i];

					if (device.FriendlyName.Contains("Jaltatec Silent Sound Card"))
					{
						_temporaryDefaultAudioDeviceId = device.Id;
						break;
					}
				}
			}

			return _temporaryDefaultAudioDeviceId;
		}

		#endregion Multimedia general default soundcarf functions

		#region switching Audiometer to silent

		/// <summary>
		/// Switches the default soundcard for the Jaltatec AudioCard to the Silent Soundcard asio
		/// </summary>
		public static void SwitchDefaultSoundcardFromAudiometerToSilent()
		{
			if (Environment.OSVersion.Version.Major <= 5)
				return;

			// sometimes the UI is not ready when this is run (possibly the reason for the switching between silent and audiometer during boot)
			if (_synchronizationContext is null)
			{
				OdsTrace.Instance.WriteWarning(string.Format("SoundcardHandler.SwitchDefaultSoundcardFromAuricalAudToSilent() No synchronization context, default soundcard not changed"));
				return;
			}

			string silentSoundcard = string.Empty;

			// Enumerate audio endpoints
			MMDeviceCollection devices = DeviceEnumerator.EnumerateAudioEndPoints(DataFlow.eRender, EDeviceState.DEVICE_STATE_ACTIVE);

			var currentDefaultDevice = GetDefaultAudioEndpointDevice(ERole.eMultimedia);

			OdsTrace.Instance.WriteVerbose(string.Format("SoundcardHandler.SwitchDefaultSoundcardFromAuricalAudToSilent() Default soundcard: {0}", currentDefaultDevice != null ? currentDefaultDevice.FriendlyName : "null"));

			// set the default to silent, but only if
			// current default is an audiometer
			if (currentDefaultDevice != null && currentDefaultDevice.USB_ID.VID == 3123)
			{
				if (currentDefaultDevice.USB_ID.PID == 26 || currentDefaultDevice.USB_ID.PID == 49)
				{
					for (int i = 0; i < devices.Count; i++)
					{
						MMDevice device = devices[i];

						if (device.FriendlyName.Contains("Jaltatec Silent Sound Card"))
						{
							OdsTrace.Instance.WriteVerbose(string.Format("SoundcardHandler.SwitchDefaultSoundcardFromAuricalAudToSilent() Switch default soundcard to: {0}", device.FriendlyName));
							silentSoundcard = device.Id;
							break;
						}
					}

					if (silentSoundcard != string.Empty)
					{
						SetDefaultAudioEndpoint(silentSoundcard, ERole.eMultimedia);
						// The product ID is stored so the restore can find this same audiometer
						// model again.
						_restoreAudiometerAsDefaultSoundcard = currentDefaultDevice.USB_ID.PID;
					}
				}
			}
		}

		/// <summary>
		/// Restores the default soundcard to the previously stored Jaltatec AudioCard
		/// </summary>
		public static void RestoreDefaultSoundcardFromSilent()
		{
			if (Environment.OSVersion.Version.Major <= 5)
				return;

			// sometimes the UI is not ready when this is run (possibly the reason for the switching between silent and audiometer during boot)
			if (_synchronizationContext is null)
			{
				OdsTrace.Instance.WriteWarning(string.Format("SoundcardHandler.RestoreDefaultSoundcardFromSilent() No synchronization context, default soundcard not changed"));
				return;
			}

			OdsTrace.Instance.WriteVerbose(string.Format("SoundcardHandler.RestoreDefaultSoundcardFromSilent() restore={0}", _restoreAudiometerAsDefaultSoundcard.ToString()));

			if (_restoreAudiometerAsDefaultSoundcard != 0)
			{
				MMDevice currentDefaultDevice = GetDefaultAudioEndpointDevice(ERole.eMultimedia);

				// Without a default device the restore stays pending for a later call.
				if (currentDefaultDevice is null)
					return;

				OdsTrace.Instance.WriteVerbose(string.Format("SoundcardHandler.RestoreDefaultSoundcardFromSilent() Default soundcard is: {0}", currentDefaultDevice.FriendlyName));

				// Enumerate audio endpoints
				MMDeviceCollection devices = DeviceEnumerator.EnumerateAudioEndPoints(DataFlow.eRender, EDeviceState.DEVICE_STATE_ACTIVE);

				// set default back to audiometer, but only if
				// current default is set to silent
				// additional test: is audiometer still connected

				if (currentDefaultDevice.FriendlyName.Contains("Jaltatec Silent Sound Card"))
				{
					for (int i = 0; i < devices.Count; i++)
					{
						MMDevice device = devices[i];

						if (device.USB_ID.VID == 3123 && device.USB_ID.PID == _restoreAudiometerAsDefaultSoundcard)
						{
							OdsTrace.Instance.WriteVerbose(string.Format("SoundcardHandler.RestoreDefaultSoundcardFromSilent() Restore default soundcard to: {0}", device.FriendlyName));
							SetDefaultAudioEndpoint(device.Id, ERole.eMultimedia);
							// Cleared only when the audiometer is found, so a disconnected
							// audiometer leaves the restore pending for a later call.
							_restoreAudiometerAsDefaultSoundcard = 0;
							break;
						}
					}
				}
			}
		}

		#endregion switching Audiometer to silent

		#endregion vista Soundcard
	}
}
