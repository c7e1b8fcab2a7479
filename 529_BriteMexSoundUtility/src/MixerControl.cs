namespace BriteMex.SoundUtility
{
  /// <summary>
  /// Holds references for a mixer to control on output or input.
  /// </summary>
  /// <remarks>
  /// The same methods serve output and input. They are commonly needed to open, save status
  /// of, setup and restore status of mixer.
  /// </remarks>
  public static partial class MixerControl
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
    public static MixerOutputReference OpenOutputMixer(DSDevice dsDevice)
    {
      // Every call here forwards to MixerVista, so the save, setup and restore rules live there;
      // this class only fixes which reference type each direction uses.
      return MixerVista.OpenOutputMixer(dsDevice);
    }

    /// <summary>
    /// Closes an output mixer that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to close.
    /// </param>
    public static void CloseOutputMixer(MixerOutputReference mixerReference)
    {
      MixerVista.CloseOutputMixer(mixerReference);
    }

    /// <summary>
    /// Saves the output mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to save its status.
    /// </param>
    public static void SaveOutputMixerStatus(MixerOutputReference mixerReference)
    {
      // Must run before setup; restore does nothing unless a status has been saved.
      MixerVista.SaveOutputMixerStatus(mixerReference);
    }

    /// <summary>
    /// Restores the output mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to restore its status.
    /// </param>
    public static void RestoreOutputMixerStatus(MixerOutputReference mixerReference)
    {
      // Restoring is skipped when nothing was saved or setup never ran, so calling it twice or
      // without setup is harmless.
      MixerVista.RestoreOutputMixerStatus(mixerReference);
    }

    /// <summary>
    /// Prepares the output mixer referred by the specified reference to be setup to play.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the output mixer to prepare to be setup.
    /// </param>
    public static void PrepareOutputMixerToPlay(MixerOutputReference mixerReference)
    {
      // This only sets a flag on the reference and touches no device setting.
      MixerVista.PrepareOutputMixerToPlay(mixerReference);
    }

    /// <summary>
    /// Setups the output mixer referred by the specified reference to play a sound.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to prepare to be setup.
    /// </param>
    public static void SetupOutputMixerToPlay(MixerOutputReference mixerReference)
    {
      // This marks the mixer modified before changing any level, so a later restore puts back the
      // saved values even when setup fails partway.
      MixerVista.SetupOutputMixerToPlay(mixerReference);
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
    public static MixerInputReference OpenInputMixer(DSDevice dsDevice)
    {
      return MixerVista.OpenInputMixer(dsDevice);
    }

    /// <summary>
    /// Closes an input mixer that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to close.
    /// </param>
    public static void CloseInputMixer(MixerInputReference mixerReference)
    {
      MixerVista.CloseInputMixer(mixerReference);
    }

    /// <summary>
    /// Saves the input mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to save its status.
    /// </param>
    public static void SaveInputMixerStatus(MixerInputReference mixerReference)
    {
      MixerVista.SaveInputMixerStatus(mixerReference);
    }

    /// <summary>
    /// Restores the input mixer status that the specified reference refers to.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to restore its status.
    /// </param>
    public static void RestoreInputMixerStatus(MixerInputReference mixerReference)
    {
      MixerVista.RestoreInputMixerStatus(mixerReference);
    }

    /// <summary>
    /// Prepares the input mixer referred by the specified reference to be setup to play.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the input mixer to prepare to be setup.
    /// </param>
    public static void PrepareInputMixerToCapture(MixerInputReference mixerReference)
    {
      MixerVista.PrepareInputMixerToCapture(mixerReference);
    }

    /// <summary>
    /// Setups the input mixer referred by the specified reference to play a sound.
    /// </summary>
    /// <param name="mixerReference">
    /// The reference of the mixer to prepare to be setup.
    /// </param>
    public static void SetupInputMixerToCapture(MixerInputReference mixerReference)
    {
      MixerVista.SetupInputMixerToCapture(mixerReference);
    }

    /// <summary>
    /// Base class that holds a reference of a mixer.
    /// </summary>
    public abstract class MixerReferenceBase
    {
      /// <summary>
      /// Initializes a new referent of a mixer.
      /// </summary>
      /// <remarks>
      /// Only derived classes can construct this class.
      /// </remarks>
      protected MixerReferenceBase()
      {
        // Each reference owns its own information object, so output and input references never
        // share saved volumes.
        Vista = new VistaMixerInformation();
      }

      /// <summary>
      /// Gets or sets the name of the device of the mixer that the referent refers to.
      /// </summary>
      /// <value>
      /// The device name of the mixer that the referent refers to.
      /// </value>
      internal string MixerName {
        get;
        set;
      }

      /// <summary>
      /// The status of control information on the input mixer device saved.
      /// </summary>
      /// <value>
      /// true if the status is saved; otherwise, false.
      /// </value>
      internal bool StatusSaved {
        get;
        // Set only after every channel level has been read; a failed save leaves it false and
        // restore then does nothing.
        set;
      }

      /// <summary>
      /// The status of control information on the input mixer has been modified.
      /// </summary>
      /// <value>
      /// trueif the status is saved; otherwise, false.
      /// </value>
      internal bool MixerModified {
        get;
        // Set true at the start of setup and cleared only after a full restore succeeds, so a
        // failed restore can be retried.
        set;
      }

      /// <summary>
      /// Holds information of Vista audio APIs.
      /// </summary>
      internal VistaMixerInformation Vista {
        get;
        private set;
      }

      /// <summary>
      /// Sets a state that the referent is available and ready to setup.
      /// </summary>
      /// <value>
      /// true if the referent is available and ready to setup; otherwise, false.
      /// </value>
      internal bool PreparedToPlay {
        get;
        // Shared by output and input references; for input it marks readiness to capture.
        set;
      }
    }

    /// <summary>
    /// Mixer reference that is used for playing (rendering).
    /// </summary>
    public sealed class MixerOutputReference : MixerReferenceBase
    {
    }

    /// <summary>
    /// Mixer reference that is used for capturing.
    /// </summary>
    public sealed class MixerInputReference : MixerReferenceBase
    {
    }
  }
}
