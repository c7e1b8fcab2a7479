using System;
using BriteMex.Plugin;

namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel
{
    /// <summary>
    /// A row of radio buttons of which at most one is chosen; the chosen button's index is the
    /// row's value. UpdateDate is the day of the last choice.
    /// </summary>
    public class ValueRow
    {
        private int? _selectedValue;

        public event EventHandler<EventArgs<int>> SelectedValueChanged;

        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Null when no button is chosen.
        /// </summary>
        public int? SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                if (_selectedValue == value)
                {
                    return;
                }

                _selectedValue = value;
                UpdateDate = DateTime.Today;
                if (value.HasValue && SelectedValueChanged != null)
                {
                    SelectedValueChanged(this, new EventArgs<int>(value.Value));
                }
            }
        }

        /// <summary>
        /// True for the chosen button; choosing a button unchooses the others.
        /// </summary>
        public bool this[int index]
        {
            get { return _selectedValue == index; }
            set
            {
                if (value)
                {
                    SelectedValue = index;
                }
                else if (_selectedValue == index)
                {
                    SelectedValue = null;
                }
            }
        }

        /// <summary>
        /// Enum rows keep the enum's number as the button index; the enum's "no answer" member
        /// (0) is no choice.
        /// </summary>
        protected int GetEnumValue()
        {
            return _selectedValue ?? 0;
        }

        protected void SetEnumValue(int value)
        {
            SelectedValue = value == 0 ? (int?)null : value;
        }
    }

    /// <summary>
    /// One question row of the evaluation table; Id is the question number (1 to 6).
    /// </summary>
    public sealed class ValueRowWithIntId : ValueRow
    {
        public ValueRowWithIntId(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }

    public sealed class TinnitusEarValueRow : ValueRow
    {
        public Ear GetTinnitusEar()
        {
            return (Ear)GetEnumValue();
        }

        public void SetValue(Ear ear)
        {
            SetEnumValue((int)ear);
        }
    }

    public sealed class BinauralStatusValueRow : ValueRow
    {
        public BinauralStatus GetBinauralStatus()
        {
            return (BinauralStatus)GetEnumValue();
        }

        public void SetValue(BinauralStatus status)
        {
            SetEnumValue((int)status);
        }
    }

    public sealed class PatientHandValueRow : ValueRow
    {
        public Hand GetPatientHand()
        {
            return (Hand)GetEnumValue();
        }

        public void SetValue(Hand hand)
        {
            SetEnumValue((int)hand);
        }
    }

    public sealed class DoesThePatientHaveTinnitusValueRow : ValueRow
    {
        public DoesThePatientHaveTinnitus GetDoesThePatientHaveTinnitus()
        {
            return (DoesThePatientHaveTinnitus)GetEnumValue();
        }

        public void SetValue(DoesThePatientHaveTinnitus answer)
        {
            SetEnumValue((int)answer);
        }
    }

    public sealed class EvaluationResultValueRow : ValueRow
    {
        public EvaluationResult GetEvaluationResult()
        {
            return (EvaluationResult)GetEnumValue();
        }

        public void SetValue(EvaluationResult result)
        {
            SetEnumValue((int)result);
        }
    }
}
