/*
 * Holds per-frequency loudness-scaling level limits for eleven audiometric frequencies from 125 to
 * 8000 Hz, as editable options that raise AudNotificationID notifications. LoudnessScalingMinLevel
 * does all the work, and LoudnessScalingMaxLevel only changes the default and the allowed range in
 * its constructor. Each level field starts at the UndefinedLevel sentinel. The getters turn the
 * sentinel into DefaultValue, so callers never see -32767. Setters route through one SetAndNotify
 * helper that maps the sentinel to the default and passes the class's MinLevel/MaxLevel bounds to
 * the base overload.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration;

/// <summary>
/// Upper-limit variant. It shares every property and the LsMaxLevelSet notification with the
/// lower-limit class and differs only in the values set by its constructor.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<LoudnessScalingMaxLevel, AudNotificationID>))]
public class LoudnessScalingMaxLevel : LoudnessScalingMinLevel
{
    /// <summary>
    /// These assignments run after the base field initializers, so they replace the base range
    /// -10..60 with 70..120 and the default 0 with 100. For example, an unset Level1000 reads back
    /// as 100 here and as 0 in the base class.
    /// </summary>
    public LoudnessScalingMaxLevel()
    {
        DefaultValue = 100;
        MinLevel = 70;
        MaxLevel = 120;
    }
}

/// <summary>
/// Lower-limit variant and the shared implementation for both variants. Subclasses adjust
/// DefaultValue, MinLevel and MaxLevel to reuse the eleven properties.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<LoudnessScalingMinLevel, AudNotificationID>))]
public class LoudnessScalingMinLevel : ExpandableOption<AudNotificationID>, ILoudnessScalingMinMaxLevel
{
    /// <summary>
    /// Value substituted whenever a level is undefined. It has no initializer and the base
    /// constructor leaves it unset, so it is 0 unless a subclass assigns it.
    /// </summary>
    protected int DefaultValue;

    /// <summary>
    /// Bounds handed to the base SetAndNotify on every set. They are instance fields rather than
    /// constants so that the max-level subclass can override them in its constructor.
    /// </summary>
    protected int MinLevel = -10;
    protected int MaxLevel = 60;

    /// <summary>
    /// Marker meaning "no value stored for this frequency"; the same number is used as the designer
    /// DefaultValue on each property.
    /// </summary>
    private const short UndefinedLevel = -32767;

    public LoudnessScalingMinLevel()
        : base(AudNotificationID.Undefined)
    {
    }

    /// <summary>
    /// Copies all eleven levels from another instance through its public getters, so undefined
    /// levels on the source arrive here as the source's DefaultValue. Values are written straight
    /// into the fields, so no range check and no notification happen. The argument must be a
    /// LoudnessScalingMinLevel or a derived type, or the cast throws InvalidCastException.
    /// </summary>
    public override void Initialize(object initialObject)
    {
        var levels = (LoudnessScalingMinLevel)initialObject;
        _level125 = levels.Level125;
        _level250 = levels.Level250;
        _level500 = levels.Level500;
        _level750 = levels.Level750;
        _level1000 = levels.Level1000;
        _level1500 = levels.Level1500;
        _level2000 = levels.Level2000;
        _level3000 = levels.Level3000;
        _level4000 = levels.Level4000;
        _level6000 = levels.Level6000;
        _level8000 = levels.Level8000;
    }

    /// <summary>
    /// Common setter for every level. A sentinel input becomes DefaultValue before the range bounds
    /// are applied. For example, setting -32767 on the max-level class stores 100. Both classes
    /// report changes with LsMaxLevelSet.
    /// </summary>
    protected void SetAndNotify(ref int destination, int source)
    {
        if (source == UndefinedLevel)
            source = DefaultValue;

        SetAndNotify(ref destination, source, MinLevel, MaxLevel, AudNotificationID.LsMaxLevelSet);
    }

    /// <summary>
    /// One backing field per frequency, each starting undefined until set or initialized.
    /// </summary>
    private int _level125 = UndefinedLevel;
    private int _level250 = UndefinedLevel;
    private int _level500 = UndefinedLevel;
    private int _level750 = UndefinedLevel;
    private int _level1000 = UndefinedLevel;
    private int _level1500 = UndefinedLevel;
    private int _level2000 = UndefinedLevel;
    private int _level3000 = UndefinedLevel;
    private int _level4000 = UndefinedLevel;
    private int _level6000 = UndefinedLevel;
    private int _level8000 = UndefinedLevel;

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency125", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level125
    {
        // Every getter follows this pattern, so a read never returns the sentinel.
        get => _level125 == UndefinedLevel ? DefaultValue : _level125;
        set => SetAndNotify(ref _level125, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency250", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level250
    {
        get => _level250 == UndefinedLevel ? DefaultValue : _level250;
        set => SetAndNotify(ref _level250, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level500
    {
        get => _level500 == UndefinedLevel ? DefaultValue : _level500;
        set => SetAndNotify(ref _level500, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency750", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level750
    {
        get => _level750 == UndefinedLevel ? DefaultValue : _level750;
        set => SetAndNotify(ref _level750, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency1000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level1000
    {
        get => _level1000 == UndefinedLevel ? DefaultValue : _level1000;
        set => SetAndNotify(ref _level1000, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency1500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level1500
    {
        get => _level1500 == UndefinedLevel ? DefaultValue : _level1500;
        set => SetAndNotify(ref _level1500, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency2000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level2000
    {
        get => _level2000 == UndefinedLevel ? DefaultValue : _level2000;
        set => SetAndNotify(ref _level2000, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency3000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level3000
    {
        get => _level3000 == UndefinedLevel ? DefaultValue : _level3000;
        set => SetAndNotify(ref _level3000, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency4000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level4000
    {
        get => _level4000 == UndefinedLevel ? DefaultValue : _level4000;
        set => SetAndNotify(ref _level4000, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency6000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level6000
    {
        get => _level6000 == UndefinedLevel ? DefaultValue : _level6000;
        set => SetAndNotify(ref _level6000, value);
    }

    [System.ComponentModel.DefaultValue(UndefinedLevel)]
    [GlobalizedProperty("Frequency8000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    [System.ComponentModel.TypeConverter(typeof(BriteMex.Plugin.Aud.DecibelConverter))]
    public int Level8000
    {
        get => _level8000 == UndefinedLevel ? DefaultValue : _level8000;
        set => SetAndNotify(ref _level8000, value);
    }

    /// <summary>
    /// Delegates to the base generic Clone helper with this instance.
    /// </summary>
    public override object Clone() => Clone(this);

    /// <summary>
    /// Snapshot of the eleven levels in ascending frequency order, read through the getters so
    /// undefined entries appear as DefaultValue. It is a new list on each call and is hidden from
    /// the property grid.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public System.Collections.Generic.List<int> AllLevels => [Level125, Level250, Level500, Level750, Level1000, Level1500, Level2000, Level3000, Level4000, Level6000, Level8000];
}
