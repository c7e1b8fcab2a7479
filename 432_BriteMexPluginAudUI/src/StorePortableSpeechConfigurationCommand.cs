/*
 * Commits edited portable speech settings into the plugin configuration and pushes any calibrated
 * channel to the device. It copies the scalar settings, then each channel's offsets and timestamp.
 * It looks up the RetSPL value for the newly stored standard and orientation and writes free-field
 * calibration and HL data for each channel whose timestamp is set. Finally it marks an unknown
 * state as known.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  internal class StorePortableSpeechConfigurationCommand : RetSpl, IAudiometerControlCommand
  {
    private IConfiguration _configuration;
    private IPortableSpeechConfiguration _portableSpeechConfiguration;
    private IAudioDevice _audiometer;
    

    internal StorePortableSpeechConfigurationCommand(IAudioDevice audiometer,IPortableSpeechConfiguration portableSpeechConfiguration, IConfiguration configuration)
    {
      _audiometer = audiometer;
      _configuration = configuration;
      _portableSpeechConfiguration = portableSpeechConfiguration;
    }


    bool IAudiometerControlCommand.ExecuteCommand()
    {
      _configuration.PluginConfiguration.PortableSpeechConfiguration.RetSplStandard = _portableSpeechConfiguration.RetSplStandard;
      _configuration.PluginConfiguration.PortableSpeechConfiguration.PatientOrientation = _portableSpeechConfiguration.PatientOrientation;
      _configuration.PluginConfiguration.PortableSpeechConfiguration.FreeFieldOutputSelection = _portableSpeechConfiguration.FreeFieldOutputSelection;
      _configuration.PluginConfiguration.PortableSpeechConfiguration.LockStimulusToChannel1 = _portableSpeechConfiguration.LockStimulusToChannel1;
      
      // Values are written into the configuration's existing channel objects rather than replacing
      // those objects.
      UpdateChannelConfiguration(_portableSpeechConfiguration.ChannelLeftCalibration, _configuration.PluginConfiguration.PortableSpeechConfiguration.ChannelLeftCalibration);
      UpdateChannelConfiguration(_portableSpeechConfiguration.ChannelRightCalibration, _configuration.PluginConfiguration.PortableSpeechConfiguration.ChannelRightCalibration);

      //only save if the calibration procedure has actually done some adjusting and writing to the fields.
      IPortableSpeechConfiguration speechConfig = _configuration.PluginConfiguration.PortableSpeechConfiguration;
      // Read after the copies above, so it reflects the standard and orientation just stored.
      double retSPLvalue = GetRetSplValue(_configuration.PluginConfiguration.PortableSpeechConfiguration.RetSplStandard, _configuration.PluginConfiguration.PortableSpeechConfiguration.PatientOrientation);
      //only write back to device if it has been calibrated, otherwise use the portable default
      if (speechConfig.ChannelLeftCalibration.CalibrationTimeStamp != default(DateTime))
      {
        // A default timestamp marks a channel that was never calibrated, and such a channel is
        // left untouched on the device.
        SetupOneChannel(Channel.Ch1, speechConfig.ChannelLeftCalibration, retSPLvalue);
      }
      if (speechConfig.ChannelRightCalibration.CalibrationTimeStamp != default(DateTime))
      {
        SetupOneChannel(Channel.Ch2, speechConfig.ChannelRightCalibration, retSPLvalue);
      }

      //when storing the settings remember the state is now set.
      if (_configuration.PluginConfiguration.PortableSpeechState == PortableSpeechState.Unknown_Will_Not_Be_Stored)
      {
        // Only Unknown_Will_Not_Be_Stored is promoted to Known; other states stay as they are.
        _configuration.PluginConfiguration.PortableSpeechState = PortableSpeechState.Known;
      }


        return true;
    }
    private void UpdateChannelConfiguration(ChannelCalibration source, ChannelCalibration destination)
    {
      destination.SpeechCalibrationOffset = source.SpeechCalibrationOffset;
      destination.SpeechWeightedNoiseCalibrationOffset = source.SpeechWeightedNoiseCalibrationOffset;
      destination.CalibrationTimeStamp = source.CalibrationTimeStamp;
    }
    //for one channel, find the values in the configuration.
    private void SetupOneChannel(Channel channel, ChannelCalibration channelCalibration, double currentRetSpl)
    {
      // Sends both offsets first, then the RetSPL value as HL calibration data for the same
      // channel.
      _audiometer.OverrideFreeFieldCalibration(channel, channelCalibration.SpeechCalibrationOffset, channelCalibration.SpeechWeightedNoiseCalibrationOffset);
      _audiometer.OverrideFreeFieldHlCalibrationData(channel, currentRetSpl);
    }
  }
}
