/*
 * Event-argument types that carry the MeasureButton whose setting changed, plus one new value per
 * type. Every type except SequenceCheckChangedEventArgs derives from ButtonConfigChangedEventArgs,
 * so a handler typed for the base can still read the button. Each type keeps a single field that
 * its constructor fills and whose property stays settable, so a handler can overwrite the value it
 * received. Several types have the same shape, such as the three double levels; the event-args
 * type is what tells a handler which setting changed.
 */
using BriteMex.Plugin.Rem.UI.ComponentTools;
using System;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Base for the per-setting arguments; it holds only the button, so a handler can tell which
    /// button changed without knowing which setting.
    /// </summary>
    public class ButtonConfigChangedEventArgs : EventArgs
    {
        private MeasureButton measureButton;

        public MeasureButton MeasureButton
        {
            get { return measureButton; }
            set { measureButton = value; }
        }
        public ButtonConfigChangedEventArgs(MeasureButton measureButton)
        {
            this.measureButton = measureButton;
        }
    }

    /// <summary>
    /// The field initializer to an empty string runs before the constructor body, so the
    /// constructor argument always replaces it, even when that argument is null.
    /// </summary>
    public class SignalTypeChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public SignalTypeChangedEventArgs(MeasureButton measureButton, string signalType)
            : base(measureButton)
        {
            this.signalType = signalType;
        }

        public string SignalType
        {
            get { return signalType; }
            set { signalType = value; }
        }

        private string signalType = string.Empty;
    }

    /// <summary>
    /// Generic carrier for settings that have no dedicated type; T is the type of the new value,
    /// for example ButtonValueChangedEventArgs&lt;bool&gt;.
    /// </summary>
    public class ButtonValueChangedEventArgs<T> : ButtonConfigChangedEventArgs
    {
        private T value;

        public T Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public ButtonValueChangedEventArgs(MeasureButton measureButton, T value)
            : base(measureButton)
        {
            this.value = value;
        }
    }

    /// <summary>
    /// The same shape as the two MPO level types below; handlers tell them apart only by type, so
    /// pick the type that matches the setting you raise.
    /// </summary>
    public class LevelChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private double level;

        public double Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public LevelChangedEventArgs(MeasureButton measureButton, double level)
            : base(measureButton)
        {
            this.level = level;
        }
    }

    /// <summary>
    /// Level for the MPO coupler case, kept apart from the real-ear MPO level in the next type.
    /// </summary>
    public class MPOCouplerLevelChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private double level;

        public double Level
        {
            get { return level; }
            set { level = value; }
        }

        public MPOCouplerLevelChangedEventArgs(MeasureButton measureButton, double level)
            : base(measureButton)
        {
            this.level = level;
        }
    }

    public class MPORealEarLevelChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private double level;

        public double Level
        {
            get { return level; }
            set { level = value; }
        }

        public MPORealEarLevelChangedEventArgs(MeasureButton measureButton, double level)
            : base(measureButton)
        {
            this.level = level;
        }
    }

    public class DurationChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private double duration;

        public double Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public DurationChangedEventArgs(MeasureButton measureButton, double duration)
            : base(measureButton)
        {
            this.duration = duration;
        }
    }

    public class EnableChangedEventArgs : ButtonConfigChangedEventArgs
    {
        /// <summary>
        /// The array reference is stored as given, not copied, so later changes to that array by
        /// the sender are visible through CheckedValue.
        /// </summary>
        private int[] checkedValue;

        public int[] CheckedValue
        {
            get { return checkedValue; }
            set { checkedValue = value; }
        }

        public EnableChangedEventArgs(MeasureButton measureButton, int[] checkedValue)
            : base(measureButton)
        {
            this.checkedValue = checkedValue;
        }
    }

    public class ButtonFunctionChangedEventArgs : ButtonConfigChangedEventArgs
    {
        /// <summary>
        /// Uses the configuration's ButtonFunction type, so the value can be written back to the
        /// button configuration without conversion.
        /// </summary>
        private Plugin.Rem.Data.Configuration.ButtonFunction buttonFunction;

        public Plugin.Rem.Data.Configuration.ButtonFunction ButtonFunction
        {
            get { return buttonFunction; }
            set { buttonFunction = value; }
        }

        public ButtonFunctionChangedEventArgs(MeasureButton measureButton, Plugin.Rem.Data.Configuration.ButtonFunction buttonFunction)
            : base(measureButton)
        {
            this.buttonFunction = buttonFunction;
        }
    }

    public class TitleChangedEventArgs : ButtonConfigChangedEventArgs
    {
        private string title = string.Empty;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public TitleChangedEventArgs(MeasureButton measureButton, string title)
            : base(measureButton)
        {
            this.title = title;
        }
    }

    public class CdTrackChangedEventArgs : ButtonConfigChangedEventArgs
    {
        /// <summary>
        /// The -1 initializer never survives construction, because the only constructor assigns
        /// trackIndx; a caller that wants "no track" must pass -1 itself.
        /// </summary>
        private int trackIndx = -1;

        public int TrackIndx
        {
            get { return trackIndx; }
            set { trackIndx = value; }
        }

        public CdTrackChangedEventArgs(MeasureButton measureButton, int trackIndx)
            : base(measureButton)
        {
            this.trackIndx = trackIndx;
        }
    }

    /// <summary>
    /// Derives from EventArgs, not ButtonConfigChangedEventArgs, so handlers written for the
    /// button-config base type do not accept it.
    /// </summary>
    public class SequenceCheckChangedEventArgs : EventArgs
    {
        private MeasureButton measureButton;
        private bool isChecked;

        public SequenceCheckChangedEventArgs(MeasureButton measureButton, bool isChecked)
        {
            this.measureButton = measureButton;
            this.isChecked = isChecked;
        }

        public MeasureButton MeasureButton
        {
            get { return measureButton; }
            set { measureButton = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }
    }
}
