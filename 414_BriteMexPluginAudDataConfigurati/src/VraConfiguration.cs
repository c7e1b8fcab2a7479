/*
 * Visual reinforcement audiometry options: a pattern number and an effect number, each raising its
 * own AudNotificationID when set.
 */
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration;

[System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<VraConfiguration, AudNotificationID>))]
public class VraConfiguration : ExpandableOption<AudNotificationID>, IVraConfiguration
{
    #region Pattern property

    const int PatternDefault = 1;
    const int PatternMin = 1;
    const int PatternMax = 5;
    private int pattern = PatternDefault;

    [DefaultValue(PatternDefault)]
    [GlobalizedProperty("VraPattern", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public int Pattern
    {
        get => pattern;
        set
        {
            // Pattern values outside 1..5 go to ThrowRangeException with the localized VraPattern
            // label before anything is stored.
            if (!CheckRange(value, PatternMin, PatternMax))
                ThrowRangeException(MeasurementSettings.VraPattern, value, PatternMin, PatternMax);

            SetAndNotify(ref pattern, value, AudNotificationID.VraPattern);
        }
    }

    #endregion

    #region Effect property

    const int EffectDefault = 1;
    const int EffectMin = 1;
    const int EffectMax = 3;
    private int effect = EffectDefault;

    [DefaultValue(EffectDefault)]
    [GlobalizedProperty("Effect", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public int Effect
    {
        get => effect;
        set => SetAndNotify(ref effect, value, AudNotificationID.VraEffect);
    }

    #endregion

    public VraConfiguration() : base(AudNotificationID.Undefined)
    {
    }

    public override object Clone() => Clone(this);
}
