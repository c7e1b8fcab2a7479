/*
 * Ordered list of signal bandwidths, each pairing a frequency with a percent, that raises
 * OptionsChanged carrying the notification ID given at construction. The public SetWidth changes
 * an existing frequency and notifies. The internal overload writes by index without notifying.
 * Initialize and CloneTyped copy the entries into a fresh list. GetDefaultIsts builds the 17-entry
 * default set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using XmlIncludeAttribute = System.Xml.Serialization.XmlIncludeAttribute;

namespace BriteMex.Plugin.Aud.Data.Configuration;

public class SignalBandwidths : ICloneable, ISignalBandwidths
{
    private ConfigNotificationID notificationId;

    #region BandWidth functionality
    private void Notify()
    {
        if (OptionsChanged != null)
            OptionsChanged(this, new BriteMex.Plugin.EventArgs<ConfigNotificationID>(notificationId));
    }

    [XmlArray]
    [DefaultValue(null)]
    public List<BandWidth> Widths
    {
        get
        {
            return widths;
        }

        set => widths = value;
    }

    /// <summary>
    /// Instantiate default value instance.
    /// </summary>
    public SignalBandwidths()
        : this(ConfigNotificationID.Undefined)
    {
    }

    /// <summary>
    /// Instantiate default value instance.
    /// </summary>
    public SignalBandwidths(ConfigNotificationID notificationId)
    {
        this.notificationId = notificationId;
    }

    /// <summary>
    /// Set Percent specified by Frequency.
    /// </summary>
    /// <param name="frequency">Frequency specified.</param>
    /// <param name="percent">Percent to set.</param>
    public void SetWidth(int frequency, double percent)
    {
        // Only the first entry with this frequency is considered. An unknown frequency or an
        // unchanged percent does nothing and raises no event.
        var index = widths.FindIndex(w => w.Frequency == frequency);
        if (index >= 0 && widths[index].Percent != percent)
        {
            widths[index] = new BandWidth(frequency, percent);
            Notify();
        }
    }

    public event EventHandler OptionsChanged;
    private List<BandWidth> widths = [];

    /// <summary>
    /// Writes position index unless the frequency already exists at a different index, in which
    /// case the call is ignored. It raises no notification, and an index outside the list throws
    /// ArgumentOutOfRangeException from the list indexer.
    /// </summary>
    internal void SetWidth(int index, int frequency, double percent)
    {
        var indexes = Widths.IndexesWhere(bandWidth => bandWidth.Frequency == frequency).ToList();
        if (indexes.Any() && !indexes.Contains(index))
            return;

        Widths[index] = new BandWidth(frequency, percent);
    }


    /// <summary>
    /// Fills a new list rather than sharing the other's, so later adds and replacements on either
    /// object stay separate. It then notifies with this object's ID.
    /// </summary>
    public void Initialize(SignalBandwidths other)
    {
        Widths = new(other.Widths.Count);
        foreach (var t in other.Widths)
            widths.Add(t);

        Notify();
    }
    #endregion

    #region ICloneable members

    /// <summary>
    /// Keeps the notification ID and copies the entries into a new list. Unlike Initialize, it
    /// raises no event.
    /// </summary>
    public SignalBandwidths CloneTyped()
    {
        var newOptions = new SignalBandwidths(notificationId)
        {
            Widths = new(Widths.Count)
        };
        foreach (var w in Widths)
            newOptions.widths.Add(w);

        return newOptions;
    }

    public object Clone() => CloneTyped();
    #endregion

    /// <summary>
    /// Used only while building defaults, so it does not notify.
    /// </summary>
    private void Add(int frequency, double percent)
    {
        widths.Add(new BandWidth(frequency, percent));
    }

    public static SignalBandwidths GetDefaultIsts()
    {
        // These are the original values. ISTS were derived from these.
        int[] freqs = [125, 250, 500, 750, 1000, 1500,
                            2000, 3000, 4000, 6000, 8000, 9000,
                            10000, 11200, 12500, 16000, 20000];
        // Pairs element-wise with freqs, and the loop doubles each percent. For example, 125 Hz
        // becomes 58, 1000 Hz becomes 34, and every frequency from 4000 Hz up becomes 16.
        double[] percents = [29, 29, 24, 20, 17, 13, 11, 9, 8, 8, 8,
                            8, 8, 8, 8, 8, 8];

        var widths = new SignalBandwidths(ConfigNotificationID.SetSignalBandwidths);
        for (var i = 0; i < freqs.Length; i++)
            widths.Add(freqs[i], percents[i] * 2);
        return widths;
    }
}
