using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// A DP-gram measure button's L1 or L2 level was changed in its context menu.
    /// </summary>
    public class LevelChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public LevelChangedEventArgs(int measureButtonIndex, int level)
            : base(measureButtonIndex)
        {
            this.Level = level;
        }

        public int Level { get; private set; }
    }

    /// <summary>
    /// A DP-gram measure button's frequency range and points per octave were changed; Validated tells
    /// whether the frequency dialog accepted them (the control panel drops unvalidated ranges).
    /// </summary>
    public class FrequencyChangedEventArgs : ButtonConfigChangedEventArgs
    {
        public FrequencyChangedEventArgs(int measureButtonIndex, double startFrequency, double endFrequency, PointsPerOctave pointsPerOctave, bool validated)
            : base(measureButtonIndex)
        {
            this.StartFrequency = startFrequency;
            this.EndFrequency = endFrequency;
            this.PointPerOctave = pointsPerOctave;
            this.Validated = validated;
        }

        public double StartFrequency { get; private set; }

        public double EndFrequency { get; private set; }

        public PointsPerOctave PointPerOctave { get; private set; }

        public bool Validated { get; private set; }
    }
}
