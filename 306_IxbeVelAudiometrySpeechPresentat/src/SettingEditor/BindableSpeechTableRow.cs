/*
 * Pairs values with display text so a WPF row view model can bind to them, and turns an edited row
 * of such pairs back into a plain SpeechTableRow model. BindableType holds a value and its label
 * and compares itself against raw values. BindableSpeechTableRow keeps its six properties in
 * ViewModelBase's GetValue/SetValue storage and unwraps them in GetSpeechTableRow.
 */
using System;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    /// <summary>
    /// Object for containing an object in the UI. As an example the object could be the Ear where the text could be the description of the ear.
    /// </summary>
    public class BindableType<T> : IEquatable<T>
    {
        /// <summary>
        /// Display label shown for Value; Equals ignores it.
        /// </summary>
        public string Text { get; set; }
        public T Value { get; set; }

        public BindableType(T value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Checks if the contained value equals the given value.
        /// </summary>
        public bool Equals(T other)
        {
            // Two nulls count as equal and a single null as unequal, so Value.Equals is reached
            // only with a non-null Value. For a non-nullable value type such as an enum, these
            // checks are all false and the result comes from Value.Equals. For example, a wrapper
            // of Ears.Left equals Ears.Left whatever its Text is.
            if (Value == null && other == null)
            {
                return true;
            }

            if (Value == null && other != null)
            {
                return false;
            }

            if (other == null && Value != null)
            {
                return false;
            }
            return Value.Equals(other);
        }
    }

    /// <summary>
    /// Editable row of a speech settings table whose properties are backed by ViewModelBase's
    /// GetValue/SetValue storage.
    /// </summary>
    public class BindableSpeechTableRow : ViewModelBase
    {
        public BindableType<Ears> Ear
        {
            get { return GetValue<BindableType<Ears>>(); }
            set { SetValue(value); }
        }
        public BindableType<TransducerType> TransducerType
        {
            get { return GetValue<BindableType<TransducerType>>(); }
            set { SetValue(value); }
        }
        public BindableType<SpeechTestType> TestType
        {
            get { return GetValue<BindableType<SpeechTestType>>(); }
            set { SetValue(value); }
        }
        public BindableType<Aided> HearingAidType
        {
            get { return GetValue<BindableType<Aided>>(); }
            set { SetValue(value); }
        }
        public BindableType<SpeechTestStimulusSource> Stimulus
        {
            get { return GetValue<BindableType<SpeechTestStimulusSource>>(); }
            set { SetValue(value); }
        }
        public bool InNoise
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Assigns through the property setters, so the values go into ViewModelBase storage; noise
        /// becomes InNoise.
        /// </summary>
        public BindableSpeechTableRow(BindableType<Ears> ear, BindableType<TransducerType> transducer, BindableType<SpeechTestType> testType, BindableType<Aided> hearingAid, BindableType<SpeechTestStimulusSource> stimulas, bool noise)
        {
            Ear = ear;
            TransducerType = transducer;
            TestType = testType;
            HearingAidType = hearingAid;
            Stimulus = stimulas;
            InNoise = noise;
        }

        /// <summary>
        /// Unwraps each wrapper's Value into a new SpeechTableRow and leaves the Text labels
        /// behind. Every wrapper property must be non-null here, or the access throws
        /// NullReferenceException.
        /// </summary>
        internal SpeechTableRow GetSpeechTableRow()
        {
            return new SpeechTableRow
            {
                TargetEar = Ear.Value,
                Transducer = TransducerType.Value,
                Aid = HearingAidType.Value,
                SpeechTestType = TestType.Value,
                StimulusSource = Stimulus.Value,
                InNoise = InNoise
            };
        }
    }
}
