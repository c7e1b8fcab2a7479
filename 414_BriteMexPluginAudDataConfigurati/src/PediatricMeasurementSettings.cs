/*
 * Singleton of pediatric measurement settings: aided condition, pulsed stimulus, two channel
 * objects and a VRA configuration. The constructor subscribes to each child's OptionsChanged and
 * re-raises it through Notify, so listeners on the singleton also see changes made inside the
 * children. License changes reach both channels through UpdateLicense.
 */
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration;

public class PediatricMeasurementSettings : BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>, IPediatricMeasurementSettings
{
    #region AidedCondition property

    const AidedCondition AidedConditionDefault = AidedCondition.Unknown;
    private AidedCondition _aidedCondition;

    [DefaultValue(AidedCondition.Unknown)]
    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [GlobalizedProperty("AidedCondition", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public AidedCondition AidedCondition
    {
        get => _aidedCondition;
        set => SetAndNotify(ref _aidedCondition, value, AudNotificationID.SetAidedCondition);
    }

    #endregion

    #region Pulsed property

    const bool PulsedDefault = false;
    private bool pulsed;

    [DefaultValue(false)]
    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [TypeConverter(typeof(OnOffConverter))]
    [GlobalizedProperty("Pulsed", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public bool Pulsed
    {
        get => pulsed;
        set => SetAndNotify(ref pulsed, value, AudNotificationID.SetPediatricPulsation);
    }

    #endregion

    /// <summary>
    /// Field initializers run before this body, so the three children already exist when the
    /// handlers are attached.
    /// </summary>
    public PediatricMeasurementSettings() : base(AudNotificationID.Undefined)
    {
        pediatricChannel.OptionsChanged += (sender, e) => Notify(e);
        pediatricChannel2.OptionsChanged += (sender, e) => Notify(e);
        vraConfiguration.OptionsChanged += (sender, e) => Notify(e);
    }

    public void UpdateLicense()
    {
        pediatricChannel.UpdateLicense();
        pediatricChannel2.UpdateLicense();
    }

    private PediatricChannel pediatricChannel = new PediatricChannel();
    /// <summary>
    /// Declared as the base type but created as PediatricChannel2, so channel 2 uses its own signal
    /// default and notification IDs.
    /// </summary>
    private PediatricChannel pediatricChannel2 = new PediatricChannel2();
    private VraConfiguration vraConfiguration = new VraConfiguration();

    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public PediatricChannel PediatricChannel { get => pediatricChannel; set => (pediatricChannel).Initialize(value); }
    /// <summary>
    /// The interface members expose the same instances as the public properties.
    /// </summary>
    IPediatricChannel IPediatricMeasurementSettings.Channel1 => pediatricChannel;

    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public PediatricChannel PediatricChannel2 { get => pediatricChannel2; set => (pediatricChannel2).Initialize(value); }
    IPediatricChannel IPediatricMeasurementSettings.Channel2 => pediatricChannel2;

    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [GlobalizedProperty("VraConfiguration", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public VraConfiguration VraConfiguration { get => vraConfiguration; set => (vraConfiguration).Initialize(value); }
    IVraConfiguration IPediatricMeasurementSettings.VraConfiguration => vraConfiguration;
}
