/*
 * Dialog that restores a saved window position and, on OK, checks the speech calibration state
 * held in its data-context view model before closing with a true dialog result. A successful left
 * channel is required. An unknown or failed right channel is accepted only after the user
 * confirms, unless stimulus is already locked to speaker 1.
 */
using System;
using BriteMex.MeasureControl;
using BriteMex.LowLevelUtility;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using System.Windows;
namespace BriteMex.Plugin.Aud.UI
{

    /// <summary>
    /// PortableSpeechCalibration.xaml 的交互逻辑
    /// </summary>
    public partial class PortableSpeechCalibration : MeasureWindow
    {
        public PortableSpeechCalibration(WindowPositionAndState posInfo)
        {
            this.InitializeComponent();

            // The saved position is applied only when it is valid; otherwise the window keeps its
            // default placement.
            if(posInfo.IsValid)
            {
                this.Left = posInfo.Left;
                this.Top = posInfo.Top;
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // If the data context is not this view model, all checks are skipped and the dialog
            // still closes with true.
            var viewModel = this.DataContext as PortableSpeechViewModel;
            if(viewModel != null)
            {
                if(viewModel.LeftChannelCalibration.CalibrationState != PortableChannelCalibrationState.Success)
                {
                    ExceptionHandler.ShowWarningDialogWpf(WpfStringResource.strCalibrateSpeaker1);
                    return;
                }

                if (viewModel.RightChannelCalibration.CalibrationState == PortableChannelCalibrationState.Unknown ||
                    viewModel.RightChannelCalibration.CalibrationState == PortableChannelCalibrationState.Failure)
                {
                    if(viewModel.LockStimulusToSpeaker1 == false)
                    {
                        if(ExceptionHandler.ShowWarningDialogWpf(WpfStringResource.strSpeaker2NotCalibrated,
                            default(Guid),
                            System.Windows.MessageBoxButton.OKCancel)
                            == System.Windows.MessageBoxResult.Cancel)
                        {
                            // Cancel leaves the dialog open and the right channel unchanged.
                            return;
                        }
                    }

                    // The right channel gets offsets of 180 and the left channel's timestamp.
                    viewModel.RightChannelCalibration.SpeechCalibrationOffset = 180d;
                    viewModel.RightChannelCalibration.SpeechWeightedNoiseCalibrationOffset = 180d;
                    viewModel.RightChannelCalibration.CalibrationTimeStamp = viewModel.LeftChannelCalibration.CalibrationTimeStamp;
                    viewModel.LockStimulusToSpeaker1 = true;
                }
            }

            this.DialogResult = true;
        }
    }
}
