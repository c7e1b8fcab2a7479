/*
 * Builds a comma-separated summary of the signal settings of an EasyControlPanelViewModel for a
 * multi-binding. Each set flag adds its configured string in a fixed order, and some flags count
 * only inside or only outside speech testing. The trailing separator is cut at the end, and a
 * missing view model yields a fixed placeholder.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI
{
    class ViewModelToSignalTypeHyperlinkConverter : IMultiValueConverter
    {
        /// <summary>
        /// String to show for  1 dB step size
        /// </summary>
        public string StringFor1dB { get; set; }
        /// <summary>
        /// String to show for "2 dB" step size
        /// </summary>
        public string StringFor2dB { get; set; }

        public string StringForIntCd { get; set; }
        /// <summary>
        /// String to show for "Line In" as signal type input
        /// </summary>
        public string StringForLineIn { get; set; }
        /// <summary>
        /// String to show for pulsed tone
        /// </summary>
        public string StringForPulsed { get; set; }
        /// <summary>
        /// String to show for "StimLock" 
        /// </summary>
        public string StringForStimLock { get; set; }
        /// <summary>
        /// String to show for "Tracking" mode
        /// </summary>
        public string StringForTracking { get; set; }

        /// <summary>
        /// Only value[0] is read, so an empty array throws. Example: with Is2dBStep and IsStimLock
        /// set outside speech testing, the result is StringFor2dB + ", " + StringForStimLock.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var viewModel = value[0] as EasyControlPanelViewModel;

            // Anything that is not the view model, including null, returns "Ups".
            if (viewModel != null)
            {
                var signalTypeString = "";

                if (viewModel.Is1dBStep)
                {
                    signalTypeString += StringFor1dB + ", ";
                }

                if (viewModel.Is2dBStep)
                {
                    signalTypeString += StringFor2dB + ", ";
                }

                // The pulsed string is added in every test mode except speech testing.
                if (viewModel.IsPulsed && viewModel.TestMode != AudiometerTestMode.SpeechTesting)
                {
                    signalTypeString += StringForPulsed + ", ";
                }

                if(viewModel.IsStimLock)
                {
                    signalTypeString += StringForStimLock + ", ";
                }

                if (viewModel.IsTracking)
                {
                    signalTypeString += StringForTracking + ", ";
                }

                // The CD and Line In inputs are listed only in speech testing, the reverse of the
                // pulsed rule.
                if (viewModel.IsInputCD && (viewModel.TestMode == AudiometerTestMode.SpeechTesting))
                {
                    signalTypeString += StringForIntCd + ", ";
                }

                if (viewModel.IsInputLineIn && (viewModel.TestMode == AudiometerTestMode.SpeechTesting))
                {
                    signalTypeString += StringForLineIn + ", ";
                }

                // Every appended part ends in ", ", so removing the last two characters drops the
                // final separator. With no flags set, the string stays empty.
                if (signalTypeString.Length > 0)
                {
                        signalTypeString = signalTypeString.Substring(0, signalTypeString.Length - 2);
                    }

                return signalTypeString;
            }
            else
                return "Ups";

        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
