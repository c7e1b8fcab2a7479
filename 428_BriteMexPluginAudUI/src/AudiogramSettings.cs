using System.Configuration;
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// The user settings of the audiogram graphs (background colour of the plot).
  /// </summary>
  internal sealed class AudiogramSettings : ApplicationSettingsBase
  {
    private static readonly AudiogramSettings defaultInstance = (AudiogramSettings)Synchronized(new AudiogramSettings());

    public static AudiogramSettings Default
    {
      get { return defaultInstance; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("White")]
    public Color GraphBackgroundColor
    {
      get { return (Color)this["GraphBackgroundColor"]; }
      set { this["GraphBackgroundColor"] = value; }
    }
  }
}
