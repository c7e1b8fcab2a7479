using System;
using System.Runtime.InteropServices;
using IAudioEndpointVolume = BriteMex.WindowsAudioSessionControl.IAudioEndpointVolume;
using ISimpleAudioVolume = BriteMex.WindowsAudioSessionControl.ISimpleAudioVolume;
using MixerOutputReference = BriteMex.SoundUtility.MixerControl.MixerOutputReference;
using MixerInputReference = BriteMex.SoundUtility.MixerControl.MixerInputReference;
using MixerReferenceBase = BriteMex.SoundUtility.MixerControl.MixerReferenceBase;

namespace BriteMex.SoundUtility
{
  /// <summary>
  /// Provides routine to manage mixer fo Windows Vista or later.
  /// </summary>
  internal static class MixerVista
  {
    /// <summary>
    /// Opens an output mixer that the specified DSDevice object belongs to.
    /// </summary>
    /// <param name="dsDevice">
    /// The DSDevice object that the mixer to open belongs to.
    /// </param>
    /// <returns>
    /// The reference of the output mixer that the specified DSDevice object belongs to.
    /// </returns>
    internal static MixerOutputReference OpenOutputMixer(DSDevice dsDevice)
    {
      var mixerReference = new MixerOutputReference();

      InitializeMixerReference(dsDevice, mixerReference);

      return mixerReference;
    }

    /// <summary>
    /// Initializes a mixer reference with specified DSDevice object and the reference.
    /// </summary>
    /// <param name="dsDevice">
    /// The DSDevice object that the mixer belongs to.
    /// </param>
    /// <param name="mixerReference">
    /// The mixer reference to initialize.
    /// </param>
    static void InitializeMixerReference(DSDevice dsDevice, MixerReferenceBase mixerReference)
    {
      // The device is only referenced, not opened or copied, so closing the mixer has nothing to
      // release.
      var mmDevice = dsDevice.MmDevice;

      mixerReference.Vista.MmDevice = mmDevice;
      mixerReference.MixerName = dsDevice.MixerName;
    }

    /// <summary>
    /// Closes an output mixer that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to close.
    /// </param>
    internal static void CloseOutputMixer(MixerOutputReference mixerReference)
    {
      CloseMixer(mixerReference);
    }

    /// <summary>
    /// Closes an mixer that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to close.
    /// </param>
    /// <remarks>
    /// This method is shared between output mixer and input mixer.
    /// </remarks>
    static void CloseMixer(MixerReferenceBase mixerReference)
    {
      // Nothing to release
    }

    /// <summary>
    /// Saves the output mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to save its status.
    /// </param>
    internal static void SaveOutputMixerStatus(MixerOutputReference mixerReference)
    {
      SaveMixerStatus(mixerReference);
    }

    /// <summary>
    /// Saves the mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to save its status.
    /// </param>
    /// <remarks>
    /// This method is shared between output mixer and input mixer.
    /// </remarks>
    internal static void SaveMixerStatus(MixerReferenceBase mixerReference)
    {
      var audioEndpointVolume = mixerReference.Vista.MmDevice.AudioEndpointVolume;
      float masterVolume;
      // Each call returns an HRESULT; a failure code is turned into an exception so a partial save
      // never sets StatusSaved.
      int chunk = audioEndpointVolume.GetMasterVolumeLevelScalar(out masterVolume);

      Marshal.ThrowExceptionForHR(chunk);

      mixerReference.Vista.MasterVolume = masterVolume;

      bool masterMute;

      chunk = audioEndpointVolume.GetMute(out masterMute);

      Marshal.ThrowExceptionForHR(chunk);

      mixerReference.Vista.MasterMute = masterMute;

      int channelCount;

      chunk = audioEndpointVolume.GetChannelCount(out channelCount);

      Marshal.ThrowExceptionForHR(chunk);

      // A new list on each save, so saving again replaces earlier channel values rather than
      // appending to them.
      mixerReference.Vista.ChannelVolume = new System.Collections.Generic.List<float>();

      for (uint i = 0; i < channelCount; ++i) {
        // The master volume variable is reused as the out buffer; the master value has already
        // been stored above.
        chunk = audioEndpointVolume.GetChannelVolumeLevelScalar(i, out masterVolume);

        Marshal.ThrowExceptionForHR(chunk);

        mixerReference.Vista.ChannelVolume.Add(masterVolume);
      }

      mixerReference.StatusSaved = true;
    }

    /// <summary>
    /// Restores the output mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to restore its status.
    /// </param>
    internal static void RestoreOutputMixerStatus(MixerOutputReference mixerReference)
    {
      RestoreMixerStatus(mixerReference);
    }

    /// <summary>
    /// Restores the mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to restore its status.
    /// </param>
    /// <remarks>
    /// This method is shared between output mixer and input mixer.
    /// </remarks>
    internal static void RestoreMixerStatus(MixerReferenceBase mixerReference)
    {
      // Check whether the status of mixer saved or not
      if (!mixerReference.StatusSaved) {
        // Without a saved status the channel list may be null, so returning here avoids restoring
        // nothing or garbage.
        return;
      }

      // Check whether the status of mixer modified or not
      if (!mixerReference.MixerModified) {
        // Skipping an unmodified mixer keeps any change the user made after the save.
        return;
      }

      var audioEndpointVolume = mixerReference.Vista.MmDevice.AudioEndpointVolume;

      int channelCount = mixerReference.Vista.ChannelVolume.Count;

      // Channels are restored before master, reversing the order setup wrote them; the restore
      // walks the saved count, not the device's current count.
      for (int i = 0; i < channelCount; ++i) {
        // Request restore volume of specified sound channel
        int chunk = audioEndpointVolume.SetChannelVolumeLevelScalar((uint)i, mixerReference.Vista.ChannelVolume[i],
          Guid.Empty);

        Marshal.ThrowExceptionForHR(chunk);
      }

      // Request restore master volume
      int theChunk = audioEndpointVolume.SetMasterVolumeLevelScalar(mixerReference.Vista.MasterVolume, Guid.Empty);

      Marshal.ThrowExceptionForHR(theChunk);

      // Request restore master mute
      theChunk = audioEndpointVolume.SetMute(mixerReference.Vista.MasterMute, Guid.Empty);

      Marshal.ThrowExceptionForHR(theChunk);

      // Cleared last so any earlier failure leaves the mixer marked modified.
      mixerReference.MixerModified = false;
    }

    /// <summary>
    /// Prepares the output mixer referred by the specified reference to be setup to play.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to prepare to be setup.
    /// </param>
    internal static void PrepareOutputMixerToPlay(MixerOutputReference mixerReference)
    {
      mixerReference.PreparedToPlay = true;
    }

    /// <summary>
    /// Setups the output mixer referred by the specified reference to play a sound.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to prepare to be setup.
    /// </param>
    internal static void SetupOutputMixerToPlay(MixerOutputReference mixerReference)
    {
      SetupMixerToPlayOrCapture(mixerReference);
    }

    /// <summary>
    /// Setups the output mixer or input mixer referred by the specified reference to play a sound.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to prepare to be setup.
    /// </param>
    internal static void SetupMixerToPlayOrCapture(MixerReferenceBase mixerReference)
    {
      // Marked before any change so a restore still runs if a later step throws and leaves levels
      // half set.
      mixerReference.MixerModified = true;

      // The simple volume is set to full and unmuted but its prior state is never saved, so
      // restore does not put it back.
      ISimpleAudioVolume simpleAudioVolumn = mixerReference.Vista.MmDevice.SimpleAudioVolume;

      int chunk = simpleAudioVolumn.SetMasterVolume(1.0f, Guid.Empty);

      Marshal.ThrowExceptionForHR(chunk);

      chunk = simpleAudioVolumn.SetMute(false, Guid.Empty);

      Marshal.ThrowExceptionForHR(chunk);

      // Get audio endpoint
      var theAudioEndpointVolume = mixerReference.Vista.MmDevice.AudioEndpointVolume;

      int theChannelCount;

      // The channel count is read afresh from the device rather than taken from the saved list.
      chunk = theAudioEndpointVolume.GetChannelCount(out theChannelCount);

      Marshal.ThrowExceptionForHR(chunk);

      // Set volume of each channel to 100%
      for (uint i = 0; i < theChannelCount; ++i) {
        chunk = theAudioEndpointVolume.SetChannelVolumeLevelScalar(i, 1.0f, Guid.Empty);

        Marshal.ThrowExceptionForHR(chunk);
      }

      // Set master volume to 100%
      chunk = theAudioEndpointVolume.SetMasterVolumeLevelScalar(1.0f, Guid.Empty);

      Marshal.ThrowExceptionForHR(chunk);

      // Remove mute
      chunk = theAudioEndpointVolume.SetMute(false, Guid.Empty);

      // Unmuting last means sound is only let through once every level is already at full.
      Marshal.ThrowExceptionForHR(chunk);
    }

    /// <summary>
    /// Opens an input mixer that the specified DSDevice object belongs to.
    /// </summary>
    /// <param name="dsDevice">
    /// The DSDevice object that the mixer to open belongs to.
    /// </param>
    /// <returns>
    /// The reference of the input mixer that the specified DSDevice object belongs to.
    /// </returns>
    internal static MixerInputReference OpenInputMixer(DSDevice dsDevice)
    {
      var mixerReference = new MixerInputReference();

      InitializeMixerReference(dsDevice, mixerReference);

      return mixerReference;
    }

    /// <summary>
    /// Closes an input mixer that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to close.
    /// </param>
    internal static void CloseInputMixer(MixerInputReference mixerReference)
    {
      CloseMixer(mixerReference);
    }

    /// <summary>
    /// Saves the input mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to save its status.
    /// </param>
    internal static void SaveInputMixerStatus(MixerInputReference mixerReference)
    {
      SaveMixerStatus(mixerReference);
    }

    /// <summary>
    /// Restores the input mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to restore its status.
    /// </param>
    internal static void RestoreInputMixerStatus(MixerInputReference mixerReference)
    {
      RestoreMixerStatus(mixerReference);
    }

    /// <summary>
    /// Prepares the input mixer referred by the specified reference to be setup to play.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to prepare to be setup.
    /// </param>
    internal static void PrepareInputMixerToCapture(MixerInputReference mixerReference)
    {
      mixerReference.PreparedToPlay = true;
    }

    /// <summary>
    /// Setups the input mixer referred by the specified reference to play a sound.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to prepare to be setup.
    /// </param>
    internal static void SetupInputMixerToCapture(MixerInputReference mixerReference)
    {
      SetupMixerToPlayOrCapture(mixerReference);
    }
  }
}
