/*
 * Writes one calibration level to one free-field channel of the device. The constructor insists on
 * Ch1 or Ch2 and maps it to the physical channel.
 */
using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  internal class SetCalibrationLevelCommand : IAudiometerControlCommand
  {
    private IAudioDevice _audiometer;
    private double _level;
    private Channel _channel;
    private CalibrationType _calibrationType;

    internal SetCalibrationLevelCommand(IAudioDevice audiometer, double level, CalibrationType calibrationType, VirtualChannel? channel)
    {
      _audiometer = audiometer;
      _level = level;
      _calibrationType = calibrationType;
      if (!channel.HasValue)
      {
        throw new ArgumentNullException("channel is null");
      }
      if (!(channel == VirtualChannel.Ch1 || channel == VirtualChannel.Ch2))
      {
        throw new ArgumentOutOfRangeException("channel must be either Ch1 or Ch2");
      }
      _channel = (channel == VirtualChannel.Ch1) ? Channel.Ch1 : Channel.Ch2;
    }

    bool IAudiometerControlCommand.ExecuteCommand()
    {
      // The level fills only the offset that matches the calibration type, and the other offset
      // gets NaN. For example, NrsCal with 95 sends (channel, 95, NaN). A type that is neither of
      // the two sends NaN for both.
      double nrsCalOffset = (_calibrationType == CalibrationType.NrsCal) ? _level : Double.NaN;
      double ssnCalOffset = (_calibrationType == CalibrationType.SsnCal) ? _level : Double.NaN;

      _audiometer.OverrideFreeFieldCalibration(_channel, nrsCalOffset, ssnCalOffset);

      return true;
    }
  }
}
