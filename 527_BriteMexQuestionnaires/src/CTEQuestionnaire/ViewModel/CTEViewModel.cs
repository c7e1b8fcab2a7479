/*
 * Holds the data for a questionnaire of up to five dated evaluations, each with six question
 * scores and a result, plus four patient attributes that each keep the date they were last
 * updated. CTEDataModel is the stored form. CTEDataViewModel is built either blank or from a
 * CTEDataModel: it lays loaded evaluations over five blank slots and edits the slot after the last
 * one dated before today. Question and result rows raise change events that write into that
 * current slot, and CTEDataModel's constructor copies the edited state back. EvaluationHistory
 * compares the evaluation dates of two models, and CTEViewModel gives the view model and texts to
 * the view with change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel
{
    [Serializable]
    public sealed class CTEAnswer
    {
        public string Text { get; set; }
    }

    public sealed class CTEDataModel
    {
        /// <summary>
        /// Copies each attribute together with its update date. Only evaluations that are non-null
        /// and pass HasValidDate are kept, and the array keeps the view model's length, so skipped
        /// slots stay null.
        /// </summary>
        public CTEDataModel(CTEDataViewModel vm)
        {
            Comments = vm.Comments;
            TinnitusEar = vm.TinnitusEar.GetTinnitusEar();
            DateOfTinnitusEar = vm.TinnitusEar.UpdateDate;
            TheBinauralStatus = vm.TheBinauralStatus.GetBinauralStatus();
            DateOfBinauralStatus = vm.TheBinauralStatus.UpdateDate;
            PatientHand = vm.PatientHand.GetPatientHand();
            DateOfPatientHand = vm.PatientHand.UpdateDate;

            this.DoesThePatientHaveTinnitus = vm.DoesThePatientHaveTinnitus.GetDoesThePatientHaveTinnitus();
            DateOfDoesThePatientHaveTinnitus = vm.DoesThePatientHaveTinnitus.UpdateDate;
            Evaluations = new Evaluation[vm.Evaluations.Length];

            for (int i = 0; i < Evaluations.Length; ++i)
            {
                if (vm.Evaluations[i] != null && vm.Evaluations[i].HasValidDate())
                {
                    Evaluations[i] = new Evaluation(vm.Evaluations[i]);
                }
            }
        }

        /// <summary>
        /// Public parameterless constructor, as XmlSerializer needs for the XmlArray-marked data;
        /// all five slots start null.
        /// </summary>
        public CTEDataModel()
        {
            Evaluations = new Evaluation[5];
        }

        public string Comments { get; set; }

        public Ear TinnitusEar { get; set; }

        public DateTime DateOfTinnitusEar { get; set; }

        public BinauralStatus TheBinauralStatus { get; set; }

        public DateTime DateOfBinauralStatus { get; set; }

        public Hand PatientHand { get; set; }

        public DateTime DateOfPatientHand { get; set; }

        public DoesThePatientHaveTinnitus DoesThePatientHaveTinnitus { get; set; }

        public DateTime DateOfDoesThePatientHaveTinnitus { get; set; }

        [System.Xml.Serialization.XmlArray()]
        public Evaluation[] Evaluations { get; set; }

        /// <summary>
        /// True only when exactly five evaluations are non-null and dated before today; a null
        /// array gives false.
        /// </summary>
        public bool IsReadOnly()
        {
            if (Evaluations == null)
            {
                return false;
            }

            return Evaluations.Count(ev => ev != null && ev.IsOld()) == 5;
        }

        /// <summary>
        /// Returns -1 when no evaluation is old. For example, if slots 0 and 2 are old and slot 1
        /// is null or dated today, the result is 2.
        /// </summary>
        public int GetOldEvaluationWithHighestIndex()
        {
            List<int> validIndeces = Evaluations.IndexesWhere(ev => ev != null && ev.IsOld()).ToList();
            if (!validIndeces.Any())
            {
                return -1;
            }

            return validIndeces.Max();
        }

        /// <summary>
        /// Compares only the dates of valid evaluations, through EvaluationHistory.IsAncestorOf.
        /// </summary>
        public bool IsAncestorOf(CTEDataModel other)
        {
            var ourHistory = new EvaluationHistory(Evaluations);
            var otherHistory = new EvaluationHistory(other.Evaluations);
            return ourHistory.IsAncestorOf(otherHistory);
        }
    }

    public sealed class CTEDataViewModel
    {
        public CTEDataViewModel()
        {
            // The current index stays 0, so the blank first slot is the one being edited.
            BasicSetup();
            UpdateRadioButtons();
        }

        public CTEDataViewModel(CTEDataModel data, CTETextModel texts)
        {
            // BasicSetup must run first: it creates the five blank slots and the rows that the
            // loaded values are written into.
            BasicSetup(texts);
            Comments = data.Comments;

            TinnitusEar.SetValue(data.TinnitusEar);
            TinnitusEar.UpdateDate = data.DateOfTinnitusEar;

            TheBinauralStatus.SetValue(data.TheBinauralStatus);
            TheBinauralStatus.UpdateDate = data.DateOfBinauralStatus;

            PatientHand.SetValue(data.PatientHand);
            this.PatientHand.UpdateDate = data.DateOfPatientHand;

            this.DoesThePatientHaveTinnitus.SetValue(data.DoesThePatientHaveTinnitus);
            this.DoesThePatientHaveTinnitus.UpdateDate = data.DateOfDoesThePatientHaveTinnitus;
            for (int i = 0; i < data.Evaluations.Length; ++i)
            {
                if (data.Evaluations[i] != null)
                {
                    // Slots with no stored evaluation keep the blank ones from BasicSetup, so
                    // every slot stays non-null.
                    Evaluations[i] = new EvaluationVm(data.Evaluations[i], texts);
                }
            }

            // One past the last old slot. For example, with slots 0 and 1 dated before today the
            // index is 2; if slot 4 is old the index is 5 and no slot is editable.
            _currentEvaluationIndex = GetOldEvaluationWithHighestIndex() + 1;
            // Must follow the index assignment, because it marks slots relative to that index.
            UpdateDateAndIsFuture();
            UpdateRadioButtons();
        }

        /// <summary>
        /// With index 2: slots 0 and 1 are marked past, slot 2 gets today's date, and slots 3 and 4
        /// are marked future. With index 5, only the first loop runs.
        /// </summary>
        private void UpdateDateAndIsFuture()
        {
            for (int i = 0; i <= _currentEvaluationIndex - 1; ++i)
            {
                Evaluations[i].IsFuture = false;
            }

            if (_currentEvaluationIndex < 5)
            {
                Evaluations[_currentEvaluationIndex].IsFuture = false;
                Evaluations[_currentEvaluationIndex].Date = DateTime.Today;
            }

            for (int i = _currentEvaluationIndex + 1; i < 5; ++i)
            {
                Evaluations[i].IsFuture = true;
            }
        }

        /// <summary>
        /// Shows the current slot's stored scores and result in the question and result rows. Each
        /// score is cast to int, which selects that position in its row.
        /// </summary>
        private void UpdateRadioButtons()
        {
            if (_currentEvaluationIndex >= 5)
            {
                return;
            }

            EvaluationVm vm = Evaluations[_currentEvaluationIndex];
            if (vm == null)
            {
                return;
            }

            if (vm.Score1.HasValue)
            {
                Question1[(int)vm.Score1.Value] = true;
            }
            if (vm.Score2.HasValue)
            {
                Question2[(int)vm.Score2.Value] = true;
            }
            if (vm.Score3.HasValue)
            {
                Question3[(int)vm.Score3.Value] = true;
            }
            if (vm.Score4.HasValue)
            {
                Question4[(int)vm.Score4.Value] = true;
            }
            if (vm.Score5.HasValue)
            {
                Question5[(int)vm.Score5.Value] = true;
            }
            if (vm.Score6.HasValue)
            {
                Question6[(int)vm.Score6.Value] = true;
            }

            this.CurrentEvaluation.SetValue(vm.GetEvaluationResult());
        }

        private void BasicSetup(CTETextModel texts = null)
        {
            // Slot 0 is created as not future and slots 1 to 4 as future. texts is null when this
            // is called from the parameterless constructor.
            Evaluations = new EvaluationVm[5]; 
            Evaluations[0] = new EvaluationVm(texts, false);
            Evaluations[1] = new EvaluationVm(texts, true);
            Evaluations[2] = new EvaluationVm(texts, true);
            Evaluations[3] = new EvaluationVm(texts, true);
            Evaluations[4] = new EvaluationVm(texts, true);

            TinnitusEar = new TinnitusEarValueRow();
            TheBinauralStatus = new BinauralStatusValueRow();
            PatientHand = new PatientHandValueRow();
            this.DoesThePatientHaveTinnitus = new DoesThePatientHaveTinnitusValueRow();
            // Each row's id, 1 to 6, is passed to SetScore by UpdateScores and picks which score
            // is changed.
            Question1 = new ValueRowWithIntId(1);
            Question1.SelectedValueChanged += UpdateScores;
            Question2 = new ValueRowWithIntId(2);
            Question2.SelectedValueChanged += UpdateScores;
            Question3 = new ValueRowWithIntId(3);
            Question3.SelectedValueChanged += UpdateScores;
            Question4 = new ValueRowWithIntId(4);
            Question4.SelectedValueChanged += UpdateScores;
            Question5 = new ValueRowWithIntId(5);
            Question5.SelectedValueChanged += UpdateScores;
            Question6 = new ValueRowWithIntId(6);
            Question6.SelectedValueChanged += UpdateScores;
            CurrentEvaluation = new EvaluationResultValueRow();
            CurrentEvaluation.SelectedValueChanged += UpdateCurrentEvaluation;
        }

        internal void SetTextState(CTETextModel textModel)
        {
            foreach (EvaluationVm vm in Evaluations.Where(eval => eval != null))
            {
                vm.SetEvaluationStringValues(textModel);
            }
        }

        public string Comments { get; set; }

        public TinnitusEarValueRow TinnitusEar { get; set; }

        public BinauralStatusValueRow TheBinauralStatus { get; set; }

        public PatientHandValueRow PatientHand { get; set; }

        public DoesThePatientHaveTinnitusValueRow DoesThePatientHaveTinnitus { get; set; }

        public ValueRowWithIntId Question1 { get; set; }

        public ValueRowWithIntId Question2 { get; set; }

        public ValueRowWithIntId Question3 { get; set; }

        public ValueRowWithIntId Question4 { get; set; }

        public ValueRowWithIntId Question5 { get; set; }

        public ValueRowWithIntId Question6 { get; set; }

        public EvaluationResultValueRow CurrentEvaluation { get; set; }

        public EvaluationVm[] Evaluations { get; set; }

        /// <summary>
        /// Set only in the constructor, so the edited slot is fixed for the life of this object.
        /// </summary>
        private readonly int _currentEvaluationIndex;

        /// <summary>
        /// Ignores senders that are not ValueRowWithIntId. Otherwise it stores the selected value
        /// as the score of question valueRow.Id in the current slot.
        /// </summary>
        private void UpdateScores(object sender, EventArgs<int> eventArgs)
        {
            var valueRow = sender as ValueRowWithIntId;
            if (valueRow == null)
            {
                 return;
            }

            Evaluations[_currentEvaluationIndex].SetScore(valueRow.Id, (int) eventArgs.Value);
        }

        private void UpdateCurrentEvaluation(object sender, EventArgs<int> eventArgs)
        {
            var evaluationResultValueRow = sender as EvaluationResultValueRow;
            if (evaluationResultValueRow == null)
            {
                return;
            }

            Evaluations[_currentEvaluationIndex].SetEvaluationResult(evaluationResultValueRow);
        }

        /// <summary>
        /// The ear is locked once it has a value set before today. An undefined ear, or one set
        /// today, stays editable.
        /// </summary>
        internal bool HasReadonlyEar()
        {
            if (TinnitusEar.GetTinnitusEar() == Ear.Undefined)
            {
                return false;
            }

            return TinnitusEar.UpdateDate < DateTime.Today;
        }

        internal bool HasReadonlyBinauralStatus()
        {
            if (TheBinauralStatus.GetBinauralStatus() == BinauralStatus.Undefined)
            {
                return false;
            }

            return TheBinauralStatus.UpdateDate < DateTime.Today;
        }

        internal bool HasReadonlyHand()
        {
            if (PatientHand.GetPatientHand() == Hand.Undefined)
            {
                return false;
            }

            return PatientHand.UpdateDate < DateTime.Today;
        }

        internal bool HasReadonlyTinnitusQuestion()
        {
            if (this.DoesThePatientHaveTinnitus.GetDoesThePatientHaveTinnitus() == ViewModel.DoesThePatientHaveTinnitus.NoAnswer)
            {
                return false;
            }

            return this.DoesThePatientHaveTinnitus.UpdateDate < DateTime.Today;
        }

        /// <summary>
        /// True once the last slot, index 4, is dated before today.
        /// </summary>
        internal bool IsReadonly()
        {
            return GetOldEvaluationWithHighestIndex() >= 4;
        }

        private int GetOldEvaluationWithHighestIndex()
        {
            // No null check is needed here, because BasicSetup fills every slot and the
            // constructor replaces slots only with non-null view models.
            List<int> validIndeces = Evaluations.IndexesWhere(ev => ev.IsOld()).ToList();
            if (!validIndeces.Any())
            {
                return -1;
            }

            return validIndeces.Max();
        }
    }

    public class Evaluation
    {
        /// <summary>
        /// Number of entries GetSum requires in _scores; any other length sums to 0.
        /// </summary>
        private const int NumberOfQuestions = 6;

        private double?[] _scores;

        private double? _rating;

        private EvaluationResult _evaluationResult;

        private DateTime _date;

        public Evaluation()
        {
        }

        public Evaluation(EvaluationVm vm)
        {
            Date = vm.Date;
            EvaluationResult = vm.GetEvaluationResult();
            Rating = vm.Rating;
            _scores = new double?[NumberOfQuestions];
            _scores[0] = vm.Score1;
            _scores[1] = vm.Score2;
            _scores[2] = vm.Score3;
            _scores[3] = vm.Score4;
            _scores[4] = vm.Score5;
            _scores[5] = vm.Score6;
        }

        public double?[] Scores
        {
            get
            {
                return _scores;
            }
            set
            {
                _scores = value;
            }
        }

        public double? Rating
        {
            get
            {
                return _rating;
            }

            set
            {
                _rating = value;
            }
        }

        public EvaluationResult EvaluationResult
        {
            get
            {
                return _evaluationResult;
            }

            set
            {
                _evaluationResult = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return _date;
            }

            set
            {
                _date = value;
            }
        }

        /// <summary>
        /// For example, scores 2, null, 3, 1, null and 4 give the date followed by ": 10", since
        /// missing scores count as 0.
        /// </summary>
        public string GetDescription()
        {
            return Date.ToShortDateString() + @": " + GetSum();
        }

        private double GetSum()
        {
            if (_scores == null || _scores.Length != NumberOfQuestions)
            {
                return 0;
            }

            return Convert(_scores[0], 0) +
                   Convert(_scores[1], 0) +
                   Convert(_scores[2], 0) +
                   Convert(_scores[3], 0) +
                   Convert(_scores[4], 0) +
                   Convert(_scores[5], 0);
        }

        private static double Convert(double? input, double fallback)
        {
            if (input.HasValue)
            {
                return input.Value;
            }

            return fallback;
        }

        /// <summary>
        /// An evaluation counts if it has a result, or if it is dated before today even without
        /// one.
        /// </summary>
        public bool IsValid()
        {
            return EvaluationResult != EvaluationResult.NoEvaluation || IsOld();
        }

        public bool IsOld()
        {
            // Uses Date.Date so the time of day is ignored; an evaluation dated today is never
            // old.
            return Date.Date < DateTime.Today;
        }
    }

    public sealed class EvaluationHistory
    {
        /// <summary>
        /// Keeps the dates of non-null valid evaluations in array order, so null or invalid slots
        /// do not leave gaps.
        /// </summary>
        public EvaluationHistory(Evaluation[] evaluations)
        {
            var dates = new List<DateTime>();
            foreach (Evaluation eval in evaluations.Where(eval => eval != null && eval.IsValid()))
            {
                dates.Add(eval.Date);
            }
            _dates = dates.ToArray();
        }

        /// <summary>
        /// True only when our dates form a strict, non-empty prefix of the other's. For example,
        /// [d1, d2] is an ancestor of [d1, d2, d3], but not of [d1, d2] or [d1, d3, d4].
        /// </summary>
        public bool IsAncestorOf(EvaluationHistory other)
        {
            if (_dates.Length == 0)
            {
                return false;
            }
            
            if (_dates.Length >= other._dates.Length)
            {
                return false;
            }

            for (int i = 0; i < _dates.Length; ++i)
            {
                if (_dates[i] != other._dates[i])
                {
                    return false;
                }
            }

            return true;
        }

        private readonly DateTime[] _dates;
    }

    [Serializable]
    public class EvaluationText
    {
        public string ShortText { get; set; } 

        public string LongText { get; set; } 
    }
}

namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel
{
    /// <summary>
    /// The view's data context: the questionnaire's texts and the data shown. Both arrive after the view is made
    /// (InitializeTexts, DataPayload), so the view is told when they change.
    /// </summary>
    public sealed class CTEViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private CTEDataViewModel _dataInView;

        public CTEViewModel()
        {
            DataInView = new CTEDataViewModel();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public CTETextModel Texts { get; private set; }

        public CTEDataViewModel DataInView
        {
            get { return _dataInView; }
            // Raising PropertyChanged makes the view rebind when a whole new data view model is
            // assigned.
            set
            {
                _dataInView = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DataInView)));
            }
        }

        public void SetTexts(CTETextModel texts)
        {
            Texts = texts;
            // The texts are pushed into the evaluations before Texts is announced, so bindings
            // that refresh on the event see the updated strings.
            DataInView.SetTextState(texts);
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Texts)));
        }
    }
}
