using System.ComponentModel;
using System.Drawing.Design;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    #region Enumerations
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ArrowKeys
    {
        UpIncrease,
        UpGraphCursor

    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BekesyFreqControl
    {
        Fixed,
        SweepUp,
        SweepDown
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ACTransducers4View
    {
        InsertPhone,
        CircumAural,
        SupraAural,
        InsertFoamTip,
        InsertEarMould,
        Mixed
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ERATransducer
    {
        InsertFoamTip,
        InsertEarMould
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AidedCondition
    {
        Unaided,
        Aided1,
        Aided2
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AidedConditionSimple
    {
        Unaided,
        Aided
    }

    /// <summary>
    /// All is 0 and ranks ahead of the real conditions, so it does not line up numerically with
    /// AidedCondition.
    /// </summary>
    public enum AidedMode
    {
        All,
        Unaided,
        Aided1,
        Aided2
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum BoxPlacement
    {
        Horizontal,
        Vertical
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FrequencyRange
    {
        Normal,
        Full,
        ZoomedHigh
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum FrequencyShiftOnStore
    {
        None,
        Wrap,
        Butterfly
    }
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum AutoScoreMode
    {
        Ignore,
        CorrectsOnly,
        IncorrectsOnly
    }

    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum GraphViewMode
    {
        SplitView,
        CombinedView
    }

    #endregion
}
