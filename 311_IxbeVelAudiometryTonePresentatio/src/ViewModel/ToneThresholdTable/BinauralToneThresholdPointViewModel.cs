/*
 * Holds the left-ear and right-ear threshold values shown for one frequency, filled from TonePoint
 * data. The setters are private, so values change only through Initialize or the internal update
 * methods. Each update method copies a point's frequency, intensity, masking and response text for
 * its side. Response text comes from the nested Lang class, which reads this class's resources and
 * throws when a key is missing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using NorsaVel.WpfMvvm;
using Jalvetro.Tools.CustomTool.Interface;


namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    /// <summary>
    /// Each attribute names a resource key with its English text, and Lang below looks up these
    /// same keys.
    /// </summary>
    [GenerateLangText("NoStatus", "No Status")]
    [GenerateLangText("NoResponse", "No Response")]
    [GenerateLangText("AlwaysResponse", "Always Response")]
    public class BinauralToneThresholdPointViewModel : ViewModelBase, IBinauralToneThresholdPointViewModel
    {
        #region Public properties

        public double Frequency
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double? IntensityLeft
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        public double? IntensityRight
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        public double? MaskLeft
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        public double? MaskRight
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        public String StateLeft
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public String StateRight
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes values.
        /// </summary>
        public void Initialize(double frequency, TonePoint leftValue, TonePoint rightValue)
        {
            // Frequency is set first, but each update method overwrites it with its own point's
            // frequency. For example, Initialize(1000, left at 1000, right at 2000) ends with
            // Frequency 2000 because the right side runs last.
            Frequency = frequency;
            UpdateLeftValues(leftValue);
            UpdateRightValues(rightValue);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Updates left values.
        /// </summary>
        internal void UpdateLeftValues(TonePoint leftValue)
        {
            // A null point leaves every left-side value unchanged, including a state set by an
            // earlier call.
            if (leftValue != null)
            {
                Frequency = leftValue.Frequency;
                IntensityLeft = leftValue.Intensity.Level;

                // Masking is cleared before the check, so a point without masking does not keep
                // the level from an earlier update.
                MaskLeft = null;
                if (leftValue.MaskingApplied)
                {
                    MaskLeft = leftValue.Masking.Level;
                }
                // Response values other than these three match no case and leave StateLeft as it
                // was.
                switch (leftValue.Response)
                {
                    case Response.NoStatus:
                        StateLeft = Lang.NoStatus();
                        break;

                    case Response.AlwaysResponse:
                        StateLeft = Lang.AlwaysResponse();
                        break;

                    case Response.NoResponse:
                        StateLeft = Lang.NoResponse();
                        break;
                }
            }
        }

        /// <summary>
        /// Updates right values.
        /// </summary>
        internal void UpdateRightValues(TonePoint rightValue)
        {
            // Follows the same steps as the left side; a null point leaves the right-side values
            // unchanged.
            if (rightValue != null)
            {
                Frequency = rightValue.Frequency;
                IntensityRight = rightValue.Intensity.Level;

                // Cleared first for the same reason as MaskLeft, so a stale masking level cannot
                // survive.
                MaskRight = null;
                if (rightValue.MaskingApplied)
                {
                    MaskRight = rightValue.Masking.Level;
                }

                // Unlisted response values leave StateRight unchanged.
                switch (rightValue.Response)
                {
                    case Response.NoStatus:
                        StateRight = Lang.NoStatus();
                        break;

                    case Response.AlwaysResponse:
                        StateRight = Lang.AlwaysResponse();
                        break;

                    case Response.NoResponse:
                        StateRight = Lang.NoResponse();
                        break;
                }
            }
        }

        #endregion

        #region Localized texts

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is this class's full name, so lookups read the resources compiled for
            /// this class in its assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable.BinauralToneThresholdPointViewModel", typeof(BinauralToneThresholdPointViewModel).Assembly);

            public static string NoStatus()
            {
                return GetText("NoStatus");
            }

            public static string NoResponse()
            {
                return GetText("NoResponse");
            }

            public static string AlwaysResponse()
            {
                return GetText("AlwaysResponse");
            }

            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    // A missing key throws instead of returning null, so a missing resource
                    // surfaces at the update call rather than showing an empty state.
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }

        #endregion
    }
}
