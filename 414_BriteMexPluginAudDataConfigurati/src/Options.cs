/*
 * Provides the bounded integer settings used by the configuration classes. Level<T> stores a value
 * between a minimum and a maximum. It snaps each assignment to a step size, clamps it, and hands
 * the result to SetAndNotify with the level's notification ID. LevelAndEnable<T> adds an Enable
 * flag reported under the same ID. The concrete Level and LevelAndEnable close these over
 * ConfigNotificationID, and GenLocalLevel closes them over GeneralChannel.GenLocalNotificationID,
 * each with Unspecified as the default notification.
 */
using System;
using System.ComponentModel;

using BriteMex.Plugin;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
  #region LevelAndEnable
  
  public class LevelAndEnable : LevelAndEnable<ConfigNotificationID>
  {
    public LevelAndEnable() : base (ConfigNotificationID.Unspecified){}
    internal LevelAndEnable(int minValue, int maxValue, int defaultValue, int stepSize, bool defaultEnable, ConfigNotificationID notificationID):
      base(minValue, maxValue, defaultValue, stepSize, defaultEnable, notificationID, ConfigNotificationID.Unspecified)
    {
    }
    #region ICloneable Members
    public override object Clone()
    {
      return this.Clone<LevelAndEnable>(this);
    }
    #endregion
  }

  #endregion
  
  #region Level
  public class Level : Level<ConfigNotificationID>
  {
    public Level() : base (ConfigNotificationID.Unspecified){}
    internal Level(int minValue, int maxValue, int defaultValue, int stepSize, ConfigNotificationID notificationID):
      base(minValue, maxValue, defaultValue, stepSize, notificationID, ConfigNotificationID.Unspecified)
    {
    }
    #region ICloneable Members
    public override object Clone()
    {
      return this.Clone<Level>(this);
    }
    #endregion
  }

  public class GenLocalLevel : Level<GeneralChannel.GenLocalNotificationID>
  {
    public GenLocalLevel() : base(GeneralChannel.GenLocalNotificationID.Unspecified){}
    internal GenLocalLevel(int minValue, int maxValue, int defaultValue, int stepSize, GeneralChannel.GenLocalNotificationID notificationID):
      base(minValue, maxValue, defaultValue, stepSize, notificationID, GeneralChannel.GenLocalNotificationID.Unspecified)
    {
    }
    #region ICloneable Members
    public override object Clone()
    {
      return this.Clone<GenLocalLevel>(this);
    }
    #endregion
  }

  public abstract class LevelAndEnable<T> : Level<T>, ILevelAndEnable
  {
    public LevelAndEnable(T defaultNotification):
      base(defaultNotification)
    {
    }
    /// <summary>
    /// Enable starts at defaultEnable, and the readonly copy keeps that starting value for
    /// ILevelAndEnable.DefaultEnable.
    /// </summary>
    internal LevelAndEnable(int minValue, int maxValue, int defaultValue, int stepSize, bool defaultEnable, T notificationID, T defaultNotification)
      : base(minValue, maxValue, defaultValue, stepSize, notificationID, defaultNotification)
    {
      this.enable = defaultEnable;
      this.defaultEnable = defaultEnable;
    }

    bool ILevelAndEnable.DefaultEnable { get { return this.defaultEnable; } }

    private readonly bool defaultEnable;
    private bool enable;
    public bool Enable
    {
      get { return this.enable; }
      // Uses the level's notificationID, so level and enable changes are reported under the same
      // ID.
      set { this.SetAndNotify(ref this.enable, value, this.notificationID); }
    }
  }

  public abstract class Level<T> : BaseOptions<T>, ILevel
  {
    protected readonly T notificationID;
  #region Private Data Members
    private readonly int minValue;
    private readonly int maxValue;
    /// <summary>
    /// The initializer of 1 matters only for the parameterless constructor; the other constructor
    /// overwrites it.
    /// </summary>
    private readonly int stepSize = 1;
    private readonly int defaultValue;
    private int value;
    #endregion
    
    #region Construction
    /// <summary>
    /// Leaves min, max and default at 0, step at 1 and notificationID at default(T); with a 0..0
    /// range every assigned value is clamped to 0.
    /// </summary>
    public Level(T defaultNotification) : base(defaultNotification)
    {
    }
    internal Level(int minValue, int maxValue, int defaultValue, int stepSize, T notificationID, T defaultNotification)
      :base(defaultNotification)
    {
      // The default is stored directly, bypassing the Value setter, so it is neither snapped,
      // clamped nor notified.
      this.value = defaultValue;
      this.minValue = minValue;
      this.maxValue = maxValue;
      this.defaultValue = defaultValue;
      // A zero or negative step is rejected, which aborts construction even though value, range
      // and default are already assigned.
      if (stepSize <= 0)
      {
        throw new ArgumentOutOfRangeException("stepSize");
      }
      this.stepSize = stepSize;
      this.notificationID = notificationID;
    }
    #endregion

    int ILevel.MinValue {get {return this.minValue;}}
    int ILevel.MaxValue {get {return this.maxValue;}}
    int ILevel.StepSize {get {return this.stepSize;}}
    int ILevel.DefaultValue {get {return this.defaultValue;}}

    #region Properties
    public int Value
    {
      get { return this.value; }
      set
      {
        // Order is snap to step, clamp to range, range check, then store; the range check runs on
        // the already clamped value.
        int lv = ForceToStepSize(value, this.stepSize, defaultValue);
        int resValue = this.correctRange(lv);
        if(!CheckRange(resValue, this.minValue, this.maxValue))
        {
          ThrowRangeException("Level Value", resValue, this.minValue, this.maxValue);
        }

        this.SetAndNotify(ref this.value, resValue, this.notificationID);
      }
    }

    /// <summary>
    /// Clamps into minValue..maxValue and traces any change; for example with -20..24, 30 becomes
    /// 24, -25 becomes -20 and 10 is returned as is.
    /// </summary>
    private int correctRange(int level)
    {
      int origLevel = level;
      int resLevel = level;
      if (level < this.minValue)
      {
        resLevel = this.minValue;
        OdsTrace.Instance.WriteVerbose("correctRange says: changing level from " + origLevel + " to minLevel " + resLevel);
      }
      if (level > this.maxValue)
      {
        resLevel = this.maxValue;
        OdsTrace.Instance.WriteVerbose("correctRange says: changing level from " + origLevel + " to maxLevel " + resLevel);
      }
      return resLevel;
    }
    #endregion
  }
  #endregion
}
