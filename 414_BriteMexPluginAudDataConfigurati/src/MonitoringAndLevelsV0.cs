/*
 * Holds one version of the audio configuration's monitoring and level settings. It covers two
 * monitoring channel levels, desktop and headset microphone sensitivities, file, CD and line-in
 * source level pairs, and talk-forward and talkback levels. Each int property reads and writes the
 * Value of a private Level or LevelAndEnable object. That object snaps the value to its step size
 * and clamps it into its range. The source pairs are SourceABLevel objects that are exposed whole
 * and replaced by plain assignment.
 */
using System;
using System.ComponentModel;
using BriteMex.Utility;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.Configuration
{

	[TypeConverter(typeof(ExpandableObjectConverter<MonitoringAndLevelsV0, ConfigNotificationID>))]
  public sealed class MonitoringAndLevelsV0 : ExpandableOption<ConfigNotificationID>
  {
  #region Private Data Members
    /// <summary>
    /// Both monitoring channels accept -33 to 12 in steps of StepSizeDefault (2), start at 0 and
    /// tag their changes with their own notification ID.
    /// </summary>
    private Level monitoringChannel1 = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel1LevelDefault, StepSizeDefault, ConfigNotificationID.MonChan1Level);
    private Level monitoringChannel2 = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel2LevelDefault, StepSizeDefault, ConfigNotificationID.MonChan2Level);
    /// <summary>
    /// Microphone sensitivities span -20 to 24 in steps of 1 and start enabled; only their level is
    /// reachable through this class's properties.
    /// </summary>
    private readonly LevelAndEnable desktopMicrophoneSensitivity = new LevelAndEnable(-20, 24 /* from -20 to 24 */, desktopMicrophoneSensitivityDefault, 1, true, ConfigNotificationID.DesktopMicrophoneSensitivity);
    private readonly LevelAndEnable headsetMicrophoneSensitivity = new LevelAndEnable(-20, 24 /* from -20 to 24 */, headsetMicrophoneSensitivityDefault, 1, true, ConfigNotificationID.HeadsetMicrophoneSensitivity);
    private SourceABLevel fileSourceLevels = new SourceABLevel();
    private SourceABLevel cdSourceLevels = new SourceABLevel();
    private SourceABLevel lineInSourceLevels = new SourceABLevel();

    /// <summary>
    /// Talk-forward spans 30 to 90 in steps of 1, starts at 65 and disabled; only the level is
    /// exposed here.
    /// </summary>
    private readonly LevelAndEnable talkForward = new LevelAndEnable(30, 90 /* from 30 to +90 */, talkForwardLevelDefault, 1, talkForwardEnableDefault, ConfigNotificationID.TalkForward);

    /// <summary>
    /// Talkback spans -20 to 24 with a step of 2 and starts at 0.
    /// </summary>
    private Level talkback = new Level(-20, 24 /* from -20 to 24 */, talkbackLevelDefault, 2, ConfigNotificationID.Talkback);
    #endregion
    
    #region Construction
    public MonitoringAndLevelsV0() : base (ConfigNotificationID.Unspecified)
    {
    }
    #endregion

    #region Properties
    private const int monitoringChannel1LevelDefault = 0;
    /// <summary>
    /// The constant feeds both the field initializer and DefaultValue, so the two stay in step;
    /// XmlSerializer and property designers treat a value equal to it as the default.
    /// </summary>
    [DefaultValue(monitoringChannel1LevelDefault)]
    [GlobalizedProperty("MonitoringChannel1Level", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [PropertyOrder(5)]
    [TypeConverter(typeof(DecibelConverter))]
    public int MonitoringChannel1Level
    {
      get { return this.monitoringChannel1.Value; }
      // After step snapping, the Level clamps the result into -33..12, so for example a snapped
      // value of 20 is stored as 12 rather than throwing.
      set { this.monitoringChannel1.Value = value; }
    }

    private const int StepSizeDefault = 2;
    private const int monitoringChannel2LevelDefault = 0;
    [DefaultValue(monitoringChannel2LevelDefault)]
    [GlobalizedProperty("MonitoringChannel2Level", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [TypeConverter(typeof(DecibelConverter))]
    public int MonitoringChannel2Level
    {
      get { return this.monitoringChannel2.Value; }
      set { this.monitoringChannel2.Value = value; }
    }

    private const int desktopMicrophoneSensitivityDefault = 0;
    [DefaultValue(desktopMicrophoneSensitivityDefault)]
    [GlobalizedProperty("DesktopMicrophoneSensitivity", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [TypeConverter(typeof(DecibelConverter))]
    public int DesktopMicrophoneSensitivity
    {
      get { return this.desktopMicrophoneSensitivity.Value; }
      set { this.desktopMicrophoneSensitivity.Value = value; }
    }

    private const int headsetMicrophoneSensitivityDefault = 0;
    [DefaultValue(headsetMicrophoneSensitivityDefault)]
    [GlobalizedProperty("HeadsetMicrophoneSensitivity", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [TypeConverter(typeof(DecibelConverter))]
    public int HeadsetMicrophoneSensitivity
    {
      get { return this.headsetMicrophoneSensitivity.Value; }
      set { this.headsetMicrophoneSensitivity.Value = value; }
    }

    public SourceABLevel FileSourceLevels
    {
      get { return fileSourceLevels; }
      // The setter swaps the whole object with no event wiring; the getter returns the held
      // instance, so callers edit it in place.
      set { fileSourceLevels = value; }
    }

    public SourceABLevel CDSourceLevels
    {
      get { return cdSourceLevels; }
      set { cdSourceLevels = value; }
    }

    public SourceABLevel LineInSourceLevels
    {
      get { return lineInSourceLevels; }
      set { lineInSourceLevels = value; }
    }

    private const int talkForwardLevelDefault = 65;
    private const bool talkForwardEnableDefault = false;

    /// <summary>
    /// Unlike the other level properties, this one and TalkbackLevel carry no DecibelConverter.
    /// </summary>
    [DefaultValue(talkForwardLevelDefault)]
    [GlobalizedProperty("TalkForwardLevel", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public int TalkForwardLevel
    {
      get { return this.talkForward.Value; }
      set { this.talkForward.Value = value; }
    }

    private const int talkbackLevelDefault = 0;

    [DefaultValue(talkbackLevelDefault)]
    [GlobalizedProperty("TalkbackLevel", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public int TalkbackLevel
    {
      get { return this.talkback.Value; }
      set { this.talkback.Value = value; }
    }
    #endregion
    
    #region ICloneable Members
    
    public override object Clone()
    {
      // Copies through the base class's generic Clone helper, typed as this class.
      return this.Clone<MonitoringAndLevelsV0>(this);
    }
    #endregion

  }
}
