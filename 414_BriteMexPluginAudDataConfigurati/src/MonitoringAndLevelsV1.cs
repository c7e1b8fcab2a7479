/*
 * Holds the monitoring and level settings behind IMonitoringAndLevels, with separate tone and
 * speech levels for each monitoring channel. It also keeps a persisted initial talk-forward level
 * alongside the live one. Int properties read and write the Value of private Level and
 * LevelAndEnable objects, while the explicit interface members hand out those objects themselves
 * so callers can read range, step, default and enable state. The constructor subscribes handlers
 * to the children's OptionsChanged events and re-raises them through Notify. Every SourceABLevel
 * tags its two levels FileSourceA and FileSourceB, so the per-source handlers rename those IDs to
 * say which source pair changed.
 */
using System;
using BriteMex.Plugin;
using System.ComponentModel;
using BriteMex.Utility;
using System.Xml.Serialization;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Data.Configuration
{

	[TypeConverter(typeof(ExpandableObjectConverter<MonitoringAndLevelsV1, ConfigNotificationID>))]
  public sealed class MonitoringAndLevelsV1 : ExpandableOption<ConfigNotificationID>, IMonitoringAndLevels
  {
  #region Private Data Members
    /// <summary>
    /// Tone and speech levels of both channels share the -33 to 12 range and step 2 but start at
    /// -10; speech levels use the MonChan1Level and MonChan2Level IDs while tone levels have their
    /// own.
    /// </summary>
    private Level monitoringChannel1Tone = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel1LevelToneDefault, StepSizeDefault, ConfigNotificationID.MonChan1ToneLevel);
    private Level monitoringChannel2Tone = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel2LevelToneDefault, StepSizeDefault, ConfigNotificationID.MonChan2ToneLevel);
		private Level monitoringChannel1Speech = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel1LevelSpeechDefault, StepSizeDefault, ConfigNotificationID.MonChan1Level);
    private Level monitoringChannel2Speech = new Level(-33, 12 /* from -33 to 12 */, monitoringChannel2LevelSpeechDefault, StepSizeDefault, ConfigNotificationID.MonChan2Level);
    private readonly LevelAndEnable desktopMicrophoneSensitivity = new LevelAndEnable(-20, 24 /* from -20 to 24 */, desktopMicrophoneSensitivityDefault, 1, true, ConfigNotificationID.DesktopMicrophoneSensitivity);
    private readonly LevelAndEnable headsetMicrophoneSensitivity = new LevelAndEnable(-20, 24 /* from -20 to 24 */, headsetMicrophoneSensitivityDefault, 1, true, ConfigNotificationID.HeadsetMicrophoneSensitivity);
    private SourceABLevel fileSourceLevels = new SourceABLevel();
    private SourceABLevel cdSourceLevels = new SourceABLevel();
    private SourceABLevel lineInSourceLevels = new SourceABLevel();

    private readonly LevelAndEnable talkForward = new LevelAndEnable(30, 90 /* from 30 to +90 */, talkForwardLevelDefault, 1, talkForwardEnableDefault, ConfigNotificationID.TalkForward);
    /// <summary>
    /// Mirrors talkForward's range 30 to 90, step 1, default 65 and disabled state.
    /// </summary>
    private readonly LevelAndEnable initialTalkForward = new LevelAndEnable(30, 90 /* from 30 to +90 */, initialTalkForwardLevelDefault, 1, initialTalkForwardEnableDefault, ConfigNotificationID.TalkForward);

    private Level talkback = new Level(-20, 24 /* from -20 to 24 */, talkbackLevelDefault, 2, ConfigNotificationID.Talkback);
    #endregion
    
    #region Construction
    public MonitoringAndLevelsV1() : base (ConfigNotificationID.Unspecified)
    {
      // Each subscription routes a child's change into OnOptionsChanged so it is re-raised from
      // this object.
      this.monitoringChannel1Tone.OptionsChanged += new EventHandler(this.OnOptionsChanged);
      this.monitoringChannel2Tone.OptionsChanged += new EventHandler(this.OnOptionsChanged);
			this.monitoringChannel1Speech.OptionsChanged += new EventHandler(this.OnOptionsChanged);
			this.monitoringChannel2Speech.OptionsChanged += new EventHandler(this.OnOptionsChanged);
      this.desktopMicrophoneSensitivity.OptionsChanged += new EventHandler(this.OnOptionsChanged);
      this.headsetMicrophoneSensitivity.OptionsChanged += new EventHandler(this.OnOptionsChanged);

      this.talkForward.OptionsChanged += new EventHandler(this.OnOptionsChanged);
      this.talkback.OptionsChanged += new EventHandler(this.OnOptionsChanged);

      // Source pairs go through dedicated handlers because their event IDs must be rewritten; the
      // property setters move these subscriptions when a pair is replaced.
      fileSourceLevels.OptionsChanged += new EventHandler(fileSourceLevels_OptionsChanged);
      cdSourceLevels.OptionsChanged += new EventHandler(cdSourceLevels_OptionsChanged);
      lineInSourceLevels.OptionsChanged += new EventHandler(lineInSourceLevels_OptionsChanged);
    }

    private void lineInSourceLevels_OptionsChanged(object sender, EventArgs e)
    {
      // Events carrying anything other than EventArgs<ConfigNotificationID> skip the switch and
      // are forwarded as they came.
      EventArgs<ConfigNotificationID> lEA = e as EventArgs<ConfigNotificationID>;
      if (lEA != null)
      {
        // For example, a change to LineInSourceLevels.SourceBLevel arrives as FileSourceB and
        // leaves as LineInSourceBEnable; IDs other than the two source IDs pass through unchanged.
        switch (lEA.Value)
        {
          case ConfigNotificationID.FileSourceA:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.LineInSourceAEnable);
            break;

          case ConfigNotificationID.FileSourceB:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.LineInSourceBEnable);
            break;
        }
      }
      OnOptionsChanged(sender, e);
    }

    private void cdSourceLevels_OptionsChanged(object sender, EventArgs e)
    {
      EventArgs<ConfigNotificationID> lEA = e as EventArgs<ConfigNotificationID>;
      if (lEA != null)
      {
        // Maps the shared FileSourceA and FileSourceB IDs to CdSourceAEnable and CdSourceBEnable.
        switch (lEA.Value)
        {
          case ConfigNotificationID.FileSourceA:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.CdSourceAEnable);
            break;

          case ConfigNotificationID.FileSourceB:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.CdSourceBEnable);
            break;
        }
      }
      OnOptionsChanged(sender, e);
    }

    private void fileSourceLevels_OptionsChanged(object sender, EventArgs e)
    {
      EventArgs<ConfigNotificationID> lEA = e as EventArgs<ConfigNotificationID>;
      if (lEA != null)
      {
        // Even for the file pair the ID is rewritten, from FileSourceA to FileSourceAEnable and
        // from FileSourceB to FileSourceBEnable.
        switch (lEA.Value)
        {
          case ConfigNotificationID.FileSourceA:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.FileSourceAEnable);
            break;

          case ConfigNotificationID.FileSourceB:
            e = new EventArgs<ConfigNotificationID>(ConfigNotificationID.FileSourceBEnable);
            break;
        }
      }
      OnOptionsChanged(sender, e);
    }

    #endregion

    /// <summary>
    /// Single relay point for all child changes; only the event args reach Notify, and the sender
    /// is not passed on.
    /// </summary>
    private void OnOptionsChanged(object sender, EventArgs e)
    {
      this.Notify(e);
    }

    #region Properties
    /// <summary>
    /// Returns the Level object itself, not a copy, so changes made through the interface act on
    /// this configuration's own state.
    /// </summary>
    ILevel IMonitoringAndLevels.MonitoringChannel1Tone
    {
      get { return this.monitoringChannel1Tone; }
    }

    private const int StepSizeDefault = 2;

    private const int monitoringChannel1LevelToneDefault = -10;

		/// <summary>
		/// In this class the properties carry only DefaultValue, without the GlobalizedProperty or
		/// DecibelConverter attributes.
		/// </summary>
		[DefaultValue(monitoringChannel1LevelToneDefault)]
    public int MonitoringChannel1LevelTone
    {
      get { return this.monitoringChannel1Tone.Value; }
      set { this.monitoringChannel1Tone.Value = value; }
    }

    ILevel IMonitoringAndLevels.MonitoringChannel2Tone
    {
      get { return this.monitoringChannel2Tone; }
    }

    private const int monitoringChannel2LevelToneDefault = -10;
		[DefaultValue(monitoringChannel2LevelToneDefault)]
    public int MonitoringChannel2LevelTone
    {
      get { return this.monitoringChannel2Tone.Value; }
      set { this.monitoringChannel2Tone.Value = value; }
    }

    ILevel IMonitoringAndLevels.MonitoringChannel1Speech
    {
			get { return this.monitoringChannel1Speech; }
    }

    private const int monitoringChannel1LevelSpeechDefault = -10;

		[DefaultValue(monitoringChannel1LevelSpeechDefault)]
    public int MonitoringChannel1LevelSpeech
    {
			get { return this.monitoringChannel1Speech.Value; }
			set { this.monitoringChannel1Speech.Value = value; }
    }

    ILevel IMonitoringAndLevels.MonitoringChannel2Speech
    {
			get { return this.monitoringChannel2Speech; }
    }

    private const int monitoringChannel2LevelSpeechDefault = -10;
		[DefaultValue(monitoringChannel2LevelSpeechDefault)]
    public int MonitoringChannel2LevelSpeech
    {
			get { return this.monitoringChannel2Speech.Value; }
			set { this.monitoringChannel2Speech.Value = value; }
    }


    private const int desktopMicrophoneSensitivityDefault = 0;
    /// <summary>
    /// Exposes the LevelAndEnable object, whose Enable flag this class reaches only through this
    /// interface view, since no public property here wraps it.
    /// </summary>
    ILevelAndEnable IMonitoringAndLevels.DesktopMicrophoneSensitivity
    {
      get { return this.desktopMicrophoneSensitivity; }
    }

		[DefaultValue(desktopMicrophoneSensitivityDefault)]
    public int DesktopMicrophoneSensitivity
    {
      get { return this.desktopMicrophoneSensitivity.Value; }
      set { this.desktopMicrophoneSensitivity.Value = value; }
    }

    private const int headsetMicrophoneSensitivityDefault = 0;
    ILevelAndEnable IMonitoringAndLevels.HeadsetMicrophoneSensitivity
    {
      get { return this.headsetMicrophoneSensitivity; }
    }

		[DefaultValue(headsetMicrophoneSensitivityDefault)]
    public int HeadsetMicrophoneSensitivity
    {
      get { return this.headsetMicrophoneSensitivity.Value; }
      set { this.headsetMicrophoneSensitivity.Value = value; }
    }

    /// <summary>
    /// The setter replaces the object and moves the subscription from the constructor, so
    /// events from an assigned instance are relayed by this class.
    /// </summary>
    public SourceABLevel FileSourceLevels
    {
      get { return fileSourceLevels; }
      set
      {
        // Delegates made from the same target and method compare equal, so this removes the
        // handler added in the constructor or an earlier set; without it a replaced pair would
        // keep relaying its changes here.
        if (fileSourceLevels != null) fileSourceLevels.OptionsChanged -= new EventHandler(fileSourceLevels_OptionsChanged);
        fileSourceLevels = value;
        // A null value leaves nothing subscribed, and the getter then returns null.
        if (fileSourceLevels != null) fileSourceLevels.OptionsChanged += new EventHandler(fileSourceLevels_OptionsChanged);
      }
    }

    ISourceABLevel IMonitoringAndLevels.FileSourceLevels
    {
      // Goes through the public property so the interface sees whatever instance was last
      // assigned.
      get { return this.FileSourceLevels; }
    }

    public SourceABLevel CDSourceLevels
    {
      get { return cdSourceLevels; }
      set
      {
        // Same unsubscribe-then-subscribe sequence as FileSourceLevels, bound to the CD handler.
        if (cdSourceLevels != null) cdSourceLevels.OptionsChanged -= new EventHandler(cdSourceLevels_OptionsChanged);
        cdSourceLevels = value;
        if (cdSourceLevels != null) cdSourceLevels.OptionsChanged += new EventHandler(cdSourceLevels_OptionsChanged);
      }
    }

    ISourceABLevel IMonitoringAndLevels.CDSourceLevels
    {
      get { return this.CDSourceLevels; }
    }
    
    public SourceABLevel LineInSourceLevels
    {
      get { return lineInSourceLevels; }
      set
      {
        // Bound to the line-in handler, which maps the source IDs to the line-in enable IDs.
        if (lineInSourceLevels != null) lineInSourceLevels.OptionsChanged -= new EventHandler(lineInSourceLevels_OptionsChanged);
        lineInSourceLevels = value;
        if (lineInSourceLevels != null) lineInSourceLevels.OptionsChanged += new EventHandler(lineInSourceLevels_OptionsChanged);
      }
    }

    ISourceABLevel IMonitoringAndLevels.LineInSourceLevels
    {
      get { return this.LineInSourceLevels; }
    }

    ILevelAndEnable IMonitoringAndLevels.TalkForward
    {
      get { return this.talkForward; }
    }

    private const int talkForwardLevelDefault = 65;
    private const bool talkForwardEnableDefault = false;

    /// <summary>
    /// XmlIgnore keeps the live talk-forward level out of XML, so after deserialization it holds
    /// its initial 65 unless set in code; InitialTalkForwardLevel is the value that is written and
    /// read.
    /// </summary>
    [DefaultValue(talkForwardLevelDefault)]
    [XmlIgnore]
    public int TalkForwardLevel
    {
      get { return this.talkForward.Value; }
      set { this.talkForward.Value = value; }
    }

    ILevelAndEnable IMonitoringAndLevels.InitialTalkForward
    {
      // Shares talkForward's range and defaults but is a separate object, so setting one never
      // changes the other.
      get { return this.initialTalkForward; }
    }

    private const int initialTalkForwardLevelDefault = 65;
    private const bool initialTalkForwardEnableDefault = false;

    [DefaultValue(initialTalkForwardLevelDefault)]
    public int InitialTalkForwardLevel
    {
      get { return this.initialTalkForward.Value; }
      set { this.initialTalkForward.Value = value; }
    }

    ILevel IMonitoringAndLevels.Talkback
    {
      get { return this.talkback; }
    }

    private const int talkbackLevelDefault = 0;

    [DefaultValue(talkbackLevelDefault)]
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
      return this.Clone<MonitoringAndLevelsV1>(this);
    }
    #endregion

  }
}
