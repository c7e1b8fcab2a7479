using System.Collections.Generic;

namespace BriteMex.SoundUtility
{
  public static partial class MixerControl
  {
    /// <summary>
    /// How a graph treats the sound card's mixer while it plays.
    /// </summary>
    public class MixerPreferences
    {
      /// <summary>
      /// Whether the mixer lines the graph does not use are set too (muted), so nothing else
      /// mixes into the output.
      /// </summary>
      public bool ControlUnusedMixerLines { get; set; }

      /// <summary>
      /// Friendly names of input lines to mute while playing, e.g. a microphone that would
      /// otherwise be heard.
      /// </summary>
      public List<string> InputsToMute { get; set; } = new List<string>();
    }
  }
}
