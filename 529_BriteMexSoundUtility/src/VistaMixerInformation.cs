using System.Collections.Generic;

namespace BriteMex.SoundUtility
{
  /// <summary>
  /// Stores information of Vista audio APIs.
  /// </summary>
  internal class VistaMixerInformation
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="VistaMixerInformation" /> class.
    /// </summary>
    internal VistaMixerInformation()
    {
      // Defaults to true; nothing in the shown code reads or clears it.
      ControlVolumeChange = true;
    }

    /// <summary>
    /// Gets or sets an instance of <see cref="MMDevice" /> to provide multimedia device information.
    /// </summary>
    /// <value>
    /// An instance of <see cref="MMDevice" /> to provide multimedia device information.
    /// </value>
    internal MMDevice MmDevice {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value that indicates the master volume in a range between 0.0 and 1.0.
    /// </summary>
    /// <value>
    /// The master volume in a range between 0.0 and 1.0.
    /// </value>
    internal float MasterVolume {
      get;
      // Saved from the endpoint as a scalar, 0.0 to 1.0, not in decibels.
      set;
    }

    /// <summary>
    /// Gets or sets a value that indicates master mute is turned on or off.
    /// </summary>
    /// <value>
    /// true if master mute is turned on; otherwise, false.
    /// </value>
    internal bool MasterMute {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value that indicates whether volume of sound will be changed.
    /// </summary>
    /// <value>
    /// true if volume of sound will be changed; otherwise, false.
    /// </value>
    internal bool ControlVolumeChange {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the volume of each sound channel.
    /// </summary>
    /// <value>
    /// The volume of each sound channel.
    /// </value>
    internal List<float> ChannelVolume {
      get;
      // Null until a status is saved; one entry per channel in channel order, e.g. a stereo device
      // gives two values, index 0 and 1.
      set;
    }
  }
}
