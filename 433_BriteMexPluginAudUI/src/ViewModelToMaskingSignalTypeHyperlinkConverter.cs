using System;
using System.Text;
using System.Windows.Data;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Builds the masking summary text from the view model that comes first in the multi-binding.
    /// </summary>
    class ViewModelToMaskingSignalTypeHyperlinkConverter : IMultiValueConverter
    {
        public string StringForWN { get; set; }
        /// <summary>
        /// String to show for "NBN" masking signal
        /// </summary>
        public string StringForNBN { get; set; }

        public string StringForTEN { get; set; }
        /// <summary>
        /// String to show for "Tones" masking signal
        /// </summary>
        public string StringForTone { get; set; }
        /// <summary>
        /// String to show for "SN" masking signal
        /// </summary>
        public string StringForSN { get; set; }
        /// <summary>
        /// String to show for "Warble" masking signal
        /// </summary>
        public string StringForWarble { get; set; }

        public string StringForFresh { get; set; }

        public string StringForSourceA { get; set; }

        public string StringForSourceB { get; set; }

        public string StringForMic { get; set; }

        public string StringForDefault { get; set; }
        /// <summary>
        /// String to show for ipsilateral masking
        /// </summary>
        public string StringForIpsi { get; set; }
        /// <summary>
        /// String to disignate a binaural masking with accompaning ipsilateral masking
        /// </summary>
        public string StringForBinaural { get; set; }       

        /// <summary>
        /// Only value[0] is read. The other bound values probably exist so that their changes
        /// trigger a new conversion.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var viewModel = value[0] as EasyControlPanelViewModel;
            // Returns a fixed placeholder when the first value is not the view model, for example
            // while a binding is not yet resolved.
            if (viewModel == null)
            {
                return "Ups";
            }
            // When there are several speakers, no masking text is shown.
            if (viewModel.IsMultiSpeaker)
            {
                return string.Empty;
            }

            // The order of these arguments must match the EnumConverter constructor, because every
            // argument is a string and a swap would not cause a compile error.
            var enumConverter = new EnumConverter(StringForTone, StringForWarble, StringForDefault, StringForFresh, StringForNBN, 
                                                  StringForSN, StringForTEN, StringForWN, StringForSourceA, StringForSourceB, StringForMic);
            var maskingSignalString = enumConverter.Convert(viewModel.MaskingSignal, viewModel.TestModality, true);

            // adding ipsi and binaural
            if (viewModel.IsIpsiMasking)
            {
                // The ", " separator is added only when there is earlier text. For example, "NBN"
                // becomes "NBN, Ipsi", and empty text becomes "Ipsi".
                maskingSignalString = maskingSignalString == "" ? StringForIpsi : maskingSignalString + ", " +
                                                                                  StringForIpsi;
            }
            // Binaural is added last, so with both flags set the result ends in ", Ipsi,
            // Binaural".
            if(viewModel.IsBinauralMasking)
            {
                maskingSignalString = maskingSignalString == "" ? StringForBinaural : maskingSignalString + ", " + StringForBinaural;
            }

            return maskingSignalString;

        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
