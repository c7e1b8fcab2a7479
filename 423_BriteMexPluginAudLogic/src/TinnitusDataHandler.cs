using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Singleton that holds the active tinnitus evaluation and changes the tinnitus data of the
    /// audiogram held by AudService, routing every change through AudKernelAccess.ChangeData so it
    /// carries an undo description. Evaluations of earlier stored actions are listed too, but only
    /// those of the open audiogram can be changed.
    /// </summary>
    public class TinnitusDataHandler
    {
        /// <summary>The date the user picked; null follows the newest evaluation.</summary>
        private DateTime? activeEvaluationDateTime;

        private TinnitusDataHandler()
        {
            // A new or reloaded audiogram has other evaluations: follow its newest one.
            AudService.Instance.AudiogramChanged += (sender, e) =>
            {
                activeEvaluationDateTime = null;
                OnDataChanged();
            };
        }

        /// <summary>Raised after the evaluations or the active evaluation changed.</summary>
        public event System.Action DataChanged;

        private void OnDataChanged()
        {
            var handler = DataChanged;
            if (handler != null)
                handler();
        }

        #region Getters

        private static TinnitusData CurrentTinnitusData
        {
            get
            {
                var audiogram = AudService.Instance.Audiogram;
                return audiogram == null ? null : audiogram.TinnitusData;
            }
        }

        /// <summary>
        /// The tinnitus data of the stored actions other than the open audiogram, each with its
        /// audiogram. Actions holding other measurement data are skipped.
        /// </summary>
        private static IEnumerable<AudioMeasurement> GetStoredMeasurements()
        {
            var actions = AudService.Instance.AllActions;
            if (actions == null)
                yield break;
            var current = AudService.Instance.Audiogram;
            foreach (var action in actions)
            {
                var measurement = action.MeasurementData as AudioMeasurement;
                if (measurement == null || measurement.TinnitusData == null)
                    continue;
                if (current != null && measurement.ActionDate == current.ActionDate)
                    continue;
                yield return measurement;
            }
        }

        /// <summary>
        /// The evaluations of the open audiogram, and with includeStored those of the other stored
        /// actions too, newest first (callers draw the first one as the latest).
        /// </summary>
        public List<TinnitusEvalData> GetEvaluations(bool includeStored)
        {
            var evaluations = new List<TinnitusEvalData>();
            var current = CurrentTinnitusData;
            if (current != null)
                evaluations.AddRange(current.GetEvaluations());
            if (includeStored)
            {
                foreach (var measurement in GetStoredMeasurements())
                {
                    evaluations.AddRange(measurement.TinnitusData.GetEvaluations()
                        .Where(eval => !evaluations.Any(e => e.DateTime == eval.DateTime)));
                }
            }
            return evaluations.OrderByDescending(eval => eval.DateTime).ToList();
        }

        public List<DateTime> GetEvaluationDates(bool includeStored)
        {
            return GetEvaluations(includeStored).Select(eval => eval.DateTime).ToList();
        }

        /// <summary>
        /// The date of the evaluation shown: the one picked, else the newest; null when there is
        /// none. Setting it raises DataChanged.
        /// </summary>
        public DateTime? ActiveEvaluationDateTime
        {
            get
            {
                var evaluation = ActiveEvaluation;
                return evaluation == null ? (DateTime?)null : evaluation.DateTime;
            }
            set
            {
                activeEvaluationDateTime = value;
                OnDataChanged();
            }
        }

        public TinnitusEvalData ActiveEvaluation
        {
            get
            {
                var evaluations = GetEvaluations(true);
                if (activeEvaluationDateTime.HasValue)
                {
                    var picked = evaluations.FirstOrDefault(eval => eval.DateTime == activeEvaluationDateTime.Value);
                    if (picked != null)
                        return picked;
                }
                return evaluations.FirstOrDefault();
            }
        }

        /// <summary>
        /// True when the active evaluation belongs to the open audiogram (or there is none yet and
        /// an audiogram is open, so a first one can be made).
        /// </summary>
        public bool ActiveEvaluationEditable
        {
            get
            {
                var current = CurrentTinnitusData;
                if (current == null)
                    return false;
                var evaluation = ActiveEvaluation;
                return evaluation == null || current.GetEvaluation(evaluation.DateTime) != null;
            }
        }

        /// <summary>The date of the open audiogram; DateTime.MinValue when none is open.</summary>
        public DateTime GetCurrentAudiogramDate()
        {
            var audiogram = AudService.Instance.Audiogram;
            return audiogram == null ? DateTime.MinValue : audiogram.ActionDate;
        }

        /// <summary>
        /// The tone audiograms measured with the active evaluation (those of the audiogram or stored
        /// action that holds it) and that audiogram's date; null when there is no active evaluation.
        /// </summary>
        public Tuple<IEnumerable<IToneAudiogram>, DateTime> GetActiveToneAudiograms()
        {
            var evaluation = ActiveEvaluation;
            if (evaluation == null)
                return null;
            var audiogram = AudService.Instance.Audiogram;
            if (audiogram == null || audiogram.TinnitusData.GetEvaluation(evaluation.DateTime) == null)
            {
                audiogram = GetStoredMeasurements()
                    .FirstOrDefault(measurement => measurement.TinnitusData.GetEvaluation(evaluation.DateTime) != null);
            }
            if (audiogram == null)
                return null;
            return new Tuple<IEnumerable<IToneAudiogram>, DateTime>(audiogram.Tone.Audiograms, audiogram.ActionDate);
        }

        #endregion

        #region Changes

        /// <summary>Adds an empty evaluation stamped now to the open audiogram and makes it active.</summary>
        public void CreateNewEvaluation()
        {
            if (AudService.Instance.Audiogram == null)
                return;
            var evaluation = new TinnitusEvalData();
            activeEvaluationDateTime = evaluation.DateTime;
            Store(evaluation);
        }

        /// <summary>
        /// Sets one field of one ear of the active evaluation (null clears it). Without an evaluation
        /// a new one is made; an evaluation of an earlier action is left as it is.
        /// </summary>
        public void NewEvaluationEntry(TinnitusEar ear, TinnitusEvalField field, object value)
        {
            var evaluation = GetEditableCopy();
            if (evaluation == null)
                return;
            evaluation[ear][field] = value;
            Store(evaluation);
        }

        /// <summary>Stores the audiometer's present stimulus as the field's measurement condition.</summary>
        public void NewEvaluationEntryFromAudiometer(TinnitusEar ear, TinnitusEvalField field)
        {
            NewEvaluationEntry(ear, field, TinnitusHelper.GetAudiometerTinnitusMeasCond());
        }

        /// <summary>
        /// Stores the residual inhibition time (seconds) typed in. While an audiometer is connected,
        /// its present stimulus is kept as the residual inhibition's measurement condition.
        /// </summary>
        public void NewManualEntryResidualInhibition(double seconds, TinnitusEar ear)
        {
            var evaluation = GetEditableCopy();
            if (evaluation == null)
                return;
            evaluation[ear].ResidualInhibition = seconds;
            var audiometer = AudService.Instance.Audiometer;
            if (audiometer != null && audiometer.Connected)
                evaluation[ear].ResidualInhibitionMeasCond = TinnitusHelper.GetAudiometerTinnitusMeasCond();
            Store(evaluation);
        }

        public void NewEvaluationNote(string note)
        {
            var evaluation = GetEditableCopy();
            if (evaluation == null)
                return;
            evaluation.Note = note ?? string.Empty;
            Store(evaluation);
        }

        /// <summary>
        /// A copy of the active evaluation to change, or a new one when there is none; null when the
        /// active evaluation belongs to an earlier action or no audiogram is open.
        /// </summary>
        private TinnitusEvalData GetEditableCopy()
        {
            if (!ActiveEvaluationEditable)
                return null;
            var evaluation = ActiveEvaluation;
            if (evaluation == null)
            {
                evaluation = new TinnitusEvalData();
                activeEvaluationDateTime = evaluation.DateTime;
                return evaluation;
            }
            return evaluation.CloneTyped();
        }

        private void Store(TinnitusEvalData evaluation)
        {
            // The audiogram has to be editable before ChangeData applies the delegate.
            AudService.Instance.TryToMakeAudiogramEditable(true);
            AudKernelAccess.Instance.ChangeData(DataType.AudiometricData, evaluation, Add_TinnitusEvalData_To_Destination, ResourceStrings.TinnitusEvaluationChange);
            OnDataChanged();
        }

        /// <summary>
        /// Delegate for ChangeData; it throws ArgumentException when the destination or source is
        /// not of the expected type.
        /// </summary>
        private static void Add_TinnitusEvalData_To_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("TinnitusDataHandler.Add_TinnitusEvalData_To_Destination says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            var source = measurementDataSource as TinnitusEvalData;
            if (source == null)
            {
                throw new ArgumentException("TinnitusDataHandler.Add_TinnitusEvalData_To_Destination says: I expected a TinnitusEvalData source, but I got this: " + measurementDataSource.GetType());
            }
            destination.TinnitusData.AddOrChangeTinnitusEvaluation(source.CloneTyped());
        }

        #endregion

        #region Singelton

        private static readonly object dataLock = new object();
        private static TinnitusDataHandler instance;
        public static TinnitusDataHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    return instance ?? (instance = new TinnitusDataHandler());
                }
            }
        }
        #endregion
    }
}
