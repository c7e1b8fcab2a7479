using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  //sets up the audiometer before going into/out of caibration
  internal class SetupAudiometerForPortableSpeechCommand : RetSpl, IAudiometerControlCommand
  {
    private IAudioDevice _audiometer;
    private bool _portableSpeech;
    private IConfiguration _configuration;

    internal SetupAudiometerForPortableSpeechCommand(IAudioDevice audiometer, bool portableSpeech, IConfiguration configuration)
    {
      _audiometer = audiometer;
      _portableSpeech = portableSpeech;
      _configuration = configuration;
    }

    bool IAudiometerControlCommand.ExecuteCommand()
    {
      if(_portableSpeech)//entering portable speech mode
      {
        //save off the previous measurement settings. No need to use the results, so use the spec'ed version of execute
        ((IAudiometerControlCommand)new StoreMeasurementSettings(_audiometer, StoreOption.Store)).ExecuteCommand();

        IPortableSpeechConfiguration speechConfig = _configuration.PluginConfiguration.PortableSpeechConfiguration;
        double retSPLvalue = GetRetSplValue(_configuration.PluginConfiguration.PortableSpeechConfiguration.RetSplStandard, _configuration.PluginConfiguration.PortableSpeechConfiguration.PatientOrientation);

        // Set before the per-channel overrides that follow.
        _audiometer.SetPortableSpeechCalibrationFlag(true);

        //For each channel, check to see if the configuration has calibration values. 
        //If not, use the default 179.5.
        //Then override nv RAM with values, using the RetSpl value
        SetupOneChannel(Channel.Ch1, speechConfig.ChannelLeftCalibration, retSPLvalue);
        SetupOneChannel(Channel.Ch2, speechConfig.ChannelRightCalibration, retSPLvalue);

        _audiometer.ReadTransducerStatus();

        _audiometer.OverrideFreeFieldRouting(speechConfig.FreeFieldOutputSelection);
        //assume that the calibration was performed or configuration loaded and that
        //the calibration is now known
        _configuration.PluginConfiguration.PortableSpeechState = 
          PortableSpeechState.Known; 
      }
      else //exiting
      {
        //need to restore the previous configuration.
        ((IAudiometerControlCommand)new StoreMeasurementSettings(_audiometer, StoreOption.Restore)).ExecuteCommand();

        _audiometer.ReloadNvSettings(); 
      }
      return true;
    }
    //for one channel, find the values in the configuration.
    private void SetupOneChannel(Channel channel, ChannelCalibration channelCalibration, double currentRetSpl )
    {
      // An uncalibrated channel gets 179.5 for both offsets instead of its zero or unset
      // configuration values.
      if(channelCalibration.CalibrationTimeStamp == default(DateTime))
      {
        //never been calibrated
        _audiometer.OverrideFreeFieldCalibration(channel, 179.5, 179.5);
      }
      else
      {
        _audiometer.OverrideFreeFieldCalibration(channel, channelCalibration.SpeechCalibrationOffset, channelCalibration.SpeechWeightedNoiseCalibrationOffset);
      }
      // The HL data is always overridden with the RetSpl value, whether or not the channel was
      // calibrated.
      _audiometer.OverrideFreeFieldHlCalibrationData(channel, currentRetSpl);
    }
  }

}
