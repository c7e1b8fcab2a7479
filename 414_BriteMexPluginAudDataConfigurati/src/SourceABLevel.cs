/*
 * Groups two levels, A and B, each from -200 to 240 in steps of 1 starting at 0, and re-raises
 * their changes as its own through Notify. The levels always carry the FileSourceA and FileSourceB
 * IDs whichever source the pair represents, so an owner must translate them when the source
 * matters.
 */
using System;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	[TypeConverter(typeof(ExpandableObjectConverter<SourceABLevel, ConfigNotificationID>))]
  public class SourceABLevel : ExpandableOption<ConfigNotificationID>, ISourceABLevel
  {
    #region Private Data Members
    private const int sourceALevelDefault = 0;
    private const bool sourceAEnableDefault = true;
    private const int sourceBLevelDefault = 0;
    private const bool sourceBEnableDefault = true;

    private Level sourceA = new Level(-200, 240, sourceALevelDefault, 1, ConfigNotificationID.FileSourceA);
    private Level sourceB = new Level(-200, 240, sourceBLevelDefault, 1, ConfigNotificationID.FileSourceB);
    #endregion

    #region Construction
    public SourceABLevel() : base(ConfigNotificationID.Unspecified)
    {
      // Relays changes of sourceA and sourceB into this object's own notifications, which owners
      // in turn subscribe to.
      this.sourceA.OptionsChanged += new EventHandler(this.OnOptionsChanged);
      this.sourceB.OptionsChanged += new EventHandler(this.OnOptionsChanged);
    }
    #endregion

    private void OnOptionsChanged(object sender, EventArgs e)
    {
      this.Notify(e);
    }

    /// <summary>
    /// Exposes the Level object itself so callers can read its range, step and default.
    /// </summary>
    ILevel ISourceABLevel.SourceA { get { return this.sourceA; } }
    [DefaultValue(sourceALevelDefault)]
    [GlobalizedProperty("SourceALevel", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [TypeConverter(typeof(DecibelConverter))]
    public int SourceALevel
    {
      get { return this.sourceA.Value; }
      set { this.sourceA.Value = value; }
    }

    ILevel ISourceABLevel.SourceB { get { return this.sourceB; } }
    [DefaultValue(sourceBLevelDefault)]
    [GlobalizedProperty("SourceBLevel", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [TypeConverter(typeof(DecibelConverter))]
    public int SourceBLevel
    {
      get { return this.sourceB.Value; }
      set { this.sourceB.Value = value; }
    }

    #region ICloneable Members

    public override object Clone()
    {
      return this.Clone<SourceABLevel>(this);
    }

    #endregion
  }
}
