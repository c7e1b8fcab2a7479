/*
 * Holds one ear's values at one frequency for display: the frequency, the intensity level, the
 * masking level when masking was applied, and a localized response-status text. All setters are
 * private, so UpdateValues is the only way to change these properties, and it copies them from a
 * TonePoint.
 */
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// These keys match the lookups in the nested Lang class below.
    /// </summary>
    [GenerateLangText("Normal", "No Status")]
    [GenerateLangText("Always", "Always Response")]
    [GenerateLangText("None", "No Response")]
    public class MonauralToneThresholdPointViewModel : ViewModelBase, IMonauralToneThresholdPointViewModel, INotifyPropertyChanged
    {
        public double Frequency
        {
            get { return GetValue<double>("Frequency"); }
            private set { SetValue("Frequency", value); }
        }

        public double? Intensity
        {
            get { return GetValue<double?>("Intensity"); }
            private set { SetValue("Intensity", value); }
        }

        public double? Mask
        {
            get { return GetValue<double?>("Mask"); }
            private set { SetValue("Mask", value); }
        }

        public string State
        {
            get { return GetValue<string>("State"); }
            private set { SetValue("State", value); }
        }

        /// <summary>
        /// Mask is reset to null before the masking check, so a point without masking does not keep
        /// the masking level of a point shown earlier.
        /// </summary>
        internal void UpdateValues(TonePoint value)
        {
            Frequency = value.Frequency;
            Intensity = value.Intensity.Level;
            Mask = null;

            if (value.MaskingApplied)
            {
                Mask = value.Masking.Level;
            }

            // NoResponse shows the text under the Normal key, Always shows the Always text, and
            // None shows the None text; any other response value leaves State unchanged from the
            // previous point.
            switch (value.Response)
            {
                case Response.NoResponse:
                    State = Lang.Normal();
                    break;
                case Response.Always:
                    State = Lang.Always();
                    break;
                case Response.None:
                    State = Lang.None();
                    break;
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resources are looked up under this class's full type name in its own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable.MonauralToneThresholdPointViewModel", typeof(MonauralToneThresholdPointViewModel).Assembly);
            
            /// <summary>
            /// Throws InvalidOperationException rather than returning null when the resource key is
            /// missing.
            /// </summary>
            public static string Normal()
            {
                string str = _rm.GetString("Normal");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Normal");
                }

                return str;
            }

            public static string Always()
            {
                string str = _rm.GetString("Always");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Always");
                }

                return str;
            }

            public static string None()
            {
                string str = _rm.GetString("None");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: None");
                }

                return str;
            }
        }
    }
}
