using System;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// One speech point offered in the speech graph's context menu: which measurement it belongs
    /// to (index, test type, side, aiding), its editable values (levels in dB, score in percent,
    /// SNR), which of them and which menu entries apply, and a snapshot taken when the menu opens
    /// (TransBegin) so that an edit can be detected (IsPointModified) or undone (TransRollback).
    /// </summary>
    public class SpeechGraphContextMenupoint : ViewModelBase
    {
        public int MeasurementId { get; set; }

        public SpeechTestType TestType { get; set; }

        public Side Side { get; set; }

        public AidedMode Aided { get; set; }

        /// <summary>The text of the point in the menu's list: test type, ear and transducer.</summary>
        public string Text { get; set; }

        /// <summary>The symbol of the point as the graph draws it.</summary>
        public object Symbol { get; set; }

        public bool LevelEnabled { get; set; }

        public double Level
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public bool Level2Enabled { get; set; }

        public double Level2
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public bool ScoreEnabled { get; set; }

        public double Score
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public bool WordsScoreEnabled { get; set; }

        public double WordsScore { get; set; }

        public bool WordsScoreVisibility { get; set; }

        public SnrMode SnrMode { get; set; }

        /// <summary>The SNR can be edited unless the measurement's SNR is averaged (then it is NaN).</summary>
        public bool SNREnabled
        {
            get { return !double.IsNaN(SNR); }
        }

        public double SNR
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public bool DeletePointEnabled { get; set; }

        public bool DeleteCurveEnabled { get; set; }

        public bool InsertNREnabled { get; set; }

        public bool InsertCNTEnabled { get; set; }

        public bool InsertDNTEnabled { get; set; }

        /// <summary>The values as they were at TransBegin; null before it.</summary>
        public SpeechGraphContextMenupoint OriginalPoint { get; private set; }

        /// <summary>Takes the snapshot the edit is compared with and rolled back to.</summary>
        public void TransBegin()
        {
            OriginalPoint = Copy(this);
        }

        /// <summary>Puts the edited values back as they were at TransBegin.</summary>
        public void TransRollback()
        {
            if (OriginalPoint == null)
            {
                return;
            }
            Level = OriginalPoint.Level;
            Level2 = OriginalPoint.Level2;
            Score = OriginalPoint.Score;
            SNR = OriginalPoint.SNR;
        }

        /// <summary>A level, the second level, the score or the SNR differs from the snapshot.</summary>
        public bool IsPointModified()
        {
            if (OriginalPoint == null)
            {
                return false;
            }
            return !SameValue(Level, OriginalPoint.Level)
                   || !SameValue(Level2, OriginalPoint.Level2)
                   || !SameValue(Score, OriginalPoint.Score)
                   || !SameValue(SNR, OriginalPoint.SNR);
        }

        /// <summary>The same point of the same measurement at another level.</summary>
        public static SpeechGraphContextMenupoint CreatePoint(SpeechGraphContextMenupoint menuPoint, double level)
        {
            var point = Copy(menuPoint);
            point.Level = level;
            return point;
        }

        private static bool SameValue(double a, double b)
        {
            return a.Equals(b);
        }

        private static SpeechGraphContextMenupoint Copy(SpeechGraphContextMenupoint p)
        {
            return new SpeechGraphContextMenupoint
            {
                MeasurementId = p.MeasurementId,
                TestType = p.TestType,
                Side = p.Side,
                Aided = p.Aided,
                Text = p.Text,
                Symbol = p.Symbol,
                LevelEnabled = p.LevelEnabled,
                Level = p.Level,
                Level2Enabled = p.Level2Enabled,
                Level2 = p.Level2,
                ScoreEnabled = p.ScoreEnabled,
                Score = p.Score,
                WordsScoreEnabled = p.WordsScoreEnabled,
                WordsScore = p.WordsScore,
                WordsScoreVisibility = p.WordsScoreVisibility,
                SnrMode = p.SnrMode,
                SNR = p.SNR,
                DeletePointEnabled = p.DeletePointEnabled,
                DeleteCurveEnabled = p.DeleteCurveEnabled,
                InsertNREnabled = p.InsertNREnabled,
                InsertCNTEnabled = p.InsertCNTEnabled,
                InsertDNTEnabled = p.InsertDNTEnabled
            };
        }
    }
}
