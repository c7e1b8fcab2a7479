/*
 * Per-channel pediatric settings: an Inverse flag and a Signal restricted to a whitelist, with
 * channel 2 as a subclass that has its own defaults and notification IDs. Each setter raises a
 * notification whose ID depends on the channel. Assigning a signal outside LegalSignalValues
 * throws ArgumentOutOfRangeException. UpdateLicense adds or removes OfflineSignal from the
 * whitelist according to the Faver feature license and moves the current signal off it when it is
 * removed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using XmlIncludeAttribute = System.Xml.Serialization.XmlIncludeAttribute;

namespace BriteMex.Plugin.Aud.Data.Configuration;

/// <summary>
/// XmlInclude lets XmlSerializer write and read a PediatricChannel2 where the declared type is
/// PediatricChannel.
/// </summary>
[System.Xml.Serialization.XmlInclude(typeof(PediatricChannel2))]
[System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<PediatricChannel, AudNotificationID>))]
public class PediatricChannel : ExpandableOption<AudNotificationID>, IPediatricChannel
{
    /// <summary>
    /// Decides which notification IDs the setters use. The base constructor sets Channel1, and the
    /// channel 2 subclass overwrites it in its own constructor.
    /// </summary>
    protected Channel Channel;

    #region Inverse property

    const bool InverseDefault = false;
    private bool inverse;

    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.TypeConverter(typeof(OnOffConverter))]
    [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
    [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public bool Inverse
    {
        get => inverse;
        // The same Inverse property reports SetPediatricInverse for channel 1 and
        // SetPediatricInverse2 for channel 2.
        set => SetAndNotify(ref inverse, value, Channel == Channel.Channel1 ? AudNotificationID.SetPediatricInverse : AudNotificationID.SetPediatricInverse2);
    }

    #endregion

    #region SignalType property

    private Signal signal;
    /// <summary>
    /// Whitelist checked by both Signal setters. It is filled in the base constructor, so both
    /// channels start with the same nine signals.
    /// </summary>
    protected internal ArrayList LegalSignalValues = new ArrayList();

    public PediatricChannel() : base(AudNotificationID.Undefined)
    {
        LegalSignalValues.Add(Signal.Speech);
        LegalSignalValues.Add(Signal.WhiteNoise);
        LegalSignalValues.Add(Signal.WarbleTone);
        LegalSignalValues.Add(Signal.BroadBandNoise);
        LegalSignalValues.Add(Signal.NarrowBandNoise);
        LegalSignalValues.Add(Signal.FaverStepByStep);
        // the pure tone and TEN of the pediatric panel, which the audiometer reports back
        LegalSignalValues.Add(Signal.Tone);
        LegalSignalValues.Add(Signal.TEN);
        // OfflineSignal is added unconditionally, so it stays selectable until UpdateLicense runs
        // and finds the Faver license off.
        LegalSignalValues.Add(Signal.OfflineSignal);
        Channel = Channel.Channel1;
    }

    public void UpdateLicense()
    {
        // Any result other than true counts as not licensed.
        var faverEnabled = FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.Faver) == true;
        if (faverEnabled && !LegalSignalValues.Contains(Signal.OfflineSignal))
        {
            LegalSignalValues.Add(Signal.OfflineSignal);
        }
        if (!faverEnabled && LegalSignalValues.Contains(Signal.OfflineSignal))
        {
            // Moves the current signal to FaverStepByStep before OfflineSignal leaves the
            // whitelist, so the stored signal is never outside the list. Signal is virtual, so on
            // channel 2 this reads and writes the subclass's own field.
            if (Signal == Signal.OfflineSignal)
                Signal = Signal.FaverStepByStep;
            LegalSignalValues.Remove(Signal.OfflineSignal);
        }
    }

    [System.ComponentModel.DefaultValue(Signal.WhiteNoise)]
    [System.ComponentModel.TypeConverter(typeof(PediatricSignalEnumTypeConverter))]
    [GlobalizedProperty("Signal", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public virtual Signal Signal
    {
        get => signal;
        set
        {
            // Only whitelisted values are stored. Anything else throws with a localized message
            // naming the rejected value, and the stored signal is left unchanged.
            if (LegalSignalValues.Contains(value))
                SetAndNotify(ref signal, value, AudNotificationID.SetPediatricSignal);
            else
            {
                var msg = string.Format(StringResource.IllegalValueString, NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(value));
                throw new ArgumentOutOfRangeException(null, msg);
            }
        }
    }

    #endregion


    public override object Clone() => Clone(this);
}

/// <summary>
/// Derived for channel 2 defaults.
/// </summary>
public class PediatricChannel2 : PediatricChannel
{
    public PediatricChannel2()
    {
        // Runs after the base constructor, switching Inverse notifications to the channel 2 ID.
        Channel = Channel.Channel2;
    }

    [System.ComponentModel.DefaultValue(Signal.NarrowBandNoise)]
    [System.ComponentModel.TypeConverter(typeof(PediatricSignalEnumTypeConverter))]
    [GlobalizedProperty("Signal", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
    public override Signal Signal
    {
        get => signal;
        set
        {
            if (LegalSignalValues.Contains(value))
                SetAndNotify(ref signal, value, AudNotificationID.SetPediatricSignal2);
            else
            {
                var msg = string.Format(StringResource.IllegalValueString, NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(value));
                throw new ArgumentOutOfRangeException(null, msg);
            }
        }
    }
    private Signal signal = Signal.NarrowBandNoise;
}
