using System;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// Event data of a measure button's context menu: which button's setting changed. The OAE control
    /// panels take the new value from the derived classes and write it into that button's configuration.
    /// </summary>
    public class ButtonConfigChangedEventArgs : EventArgs
    {
        public ButtonConfigChangedEventArgs(int measureButtonIndex)
        {
            this.MeasureButtonIndex = measureButtonIndex;
        }

        public int MeasureButtonIndex { get; private set; }
    }

    /// <summary>
    /// A yes/no setting of a measure button was switched.
    /// </summary>
    public class EnableChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public EnableChangedEventArgs(int measureButtonIndex, bool enable)
            : base(measureButtonIndex)
        {
            this.Enable = enable;
        }

        public bool Enable { get; private set; }
    }

    /// <summary>
    /// A measure button got a new title.
    /// </summary>
    public class TitleChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public TitleChangedEventArgs(int measureButtonIndex, string title)
            : base(measureButtonIndex)
        {
            this.Title = title;
        }

        public string Title { get; private set; }
    }

    /// <summary>
    /// A numeric criterion of a measure button (SNR, DP amplitude, percent passed, ...) and whether it is used.
    /// </summary>
    public class CustomDoubleValueChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public CustomDoubleValueChangedEventArgs(int measureButtonIndex, double customValue, bool enable)
            : base(measureButtonIndex)
        {
            this.CustomValue = customValue;
            this.Enable = enable;
        }

        public double CustomValue { get; private set; }

        public bool Enable { get; private set; }
    }

    /// <summary>
    /// A whole-number setting of a measure button (the TE stimulus level) and whether it is used.
    /// </summary>
    public class CustomIntValueChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public CustomIntValueChangedEventArgs(int measureButtonIndex, int customValue, bool enable)
            : base(measureButtonIndex)
        {
            this.CustomValue = customValue;
            this.Enable = enable;
        }

        public int CustomValue { get; private set; }

        public bool Enable { get; private set; }
    }

    /// <summary>
    /// A measure button's sweep direction was changed.
    /// </summary>
    public class SweepDirectionChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public SweepDirectionChangedEventArgs(int measureButtonIndex, SweepDirection sweepDirection)
            : base(measureButtonIndex)
        {
            this.SweepDirection = sweepDirection;
        }

        public SweepDirection SweepDirection { get; private set; }
    }
}
