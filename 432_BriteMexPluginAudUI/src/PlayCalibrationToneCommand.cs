/*
 * Starts or stops the tone used for portable calibration. When Play is set, it zeroes both
 * channels' free-field HL calibration and applies the chosen routing. It then configures the named
 * sound control for the calibration type, enables a single output channel at the fixed reference
 * level and sends the settings. Otherwise it stops the sound control and sends settings with both
 * channels off.
 */
using System;
using System.IO;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  //used when the user starts a calibration with a sound played by the device.
  internal class PlayCalibrationToneCommand:IAudiometerControlCommand
  {
    /// <summary>
    /// Reference level for the tone, sent as both speech intensities.
    /// </summary>
    private const double referenceSplCalibrationLevel = 70.0; //dB SPL
    private IAudioDevice _audiometer;
    private CalibrationSettings _calibrationSettings;
    private VirtualChannel? _channel;

    internal PlayCalibrationToneCommand(IAudioDevice audiometer, CalibrationSettings calibrationSettings, VirtualChannel? channel)
    {
      _audiometer = audiometer;
      _calibrationSettings = calibrationSettings;
      _channel = channel;
      // The channel is checked only when a tone is to be played, so a stop command may be built
      // with a null channel.
      if (calibrationSettings.Play)
      {
        if (!channel.HasValue)
        {
          throw new ArgumentNullException("channel is null");
        }
        if(!(channel == VirtualChannel.Ch1 || channel == VirtualChannel.Ch2))
        {
          throw new ArgumentOutOfRangeException("channel must be either Ch1 or Ch2");
        }
      }
    }

    bool IAudiometerControlCommand.ExecuteCommand()
    {
      var m = new MeasurementSettings(false);
      IAudSoundControl c = ((IMeasurementDevice)_audiometer).AudSoundControl.Instance("PortableCalibration");
      if(_calibrationSettings.Play)
      {
        double levelInHl = referenceSplCalibrationLevel;

        Channel outputChannel = Channel.Ch1;

        // Ch1 routes the signal to output 1. Ch2, the only other value the constructor accepts
        // when playing, routes it to output 2.
        TSignalOutput sigOut = (_channel == VirtualChannel.Ch1) ? TSignalOutput.Channel1 : TSignalOutput.Channel2;
        //override the cal data to be able to get a signal out
        //can't open output acoustic loop
        _audiometer.OverrideFreeFieldHlCalibrationData(Channel.Ch1, 0.0);
        _audiometer.OverrideFreeFieldHlCalibrationData(Channel.Ch2, 0.0);
        _audiometer.OverrideFreeFieldRouting(_calibrationSettings.OutputSelection);
        // File-based calibration: channel 1 plays the waveform looped at 48000 Hz on the chosen
        // side, while channel 2 is set to the opposite side.
        if (_calibrationSettings.CalibrationType == CalibrationType.NrsCal)
        {
          outputChannel = Channel.Ch1;
          m.MeasCond.SignalType1 =  TSignalType.WaveForm;
          m.MeasCond.SignalOutput1 = sigOut;
          m.MeasCond.SignalOutput2 = sigOut.ChangeSide();
          c.ChangeSetup(SoundSource.File, _calibrationSettings.FileName, 'e', 0, true);
          c.RepeatPlaying = true;
          
          c.SamplerateRequest = 48000;
          c.Play();
        }
        else
        {
          c.Stop(false);
          // Speech-shaped noise goes out on channel 2. Any other calibration type sets no signal
          // and leaves channel 1 as the output.
          if(_calibrationSettings.CalibrationType == CalibrationType.SsnCal)
          {
            outputChannel = Channel.Ch2;
            m.MeasCond.SignalType2 =  TSignalType.NoiseSpeechShape;
            m.MeasCond.PresentType2 = TPresentType.Both; // Both ears; can't open output sound loop
            m.MeasCond.SignalOutput2 = sigOut;
            m.MeasCond.SignalOutput1 = sigOut.ChangeSide();
            c.Play();
          }
        }
        // Both channels are cleared first, so exactly one is on after the branch below.
        m.Channel1On = false;
        m.Channel2On = false;
        m.Channel1Reverse = false;
        m.Channel2Reverse = false;

        if(outputChannel == Channel.Ch1)
        {
          m.Channel1On = true;
        }
        else
        {
          m.Channel2On = true;
        }

        // This two properties corresponds to the property Intensity1/2 found in the Streamed TestTone and the WavFile commands
        m.SpeechPoint.Intensity1 = m.SpeechPoint.Intensity2 = NoahConvert.ToDb10(levelInHl);

        _audiometer.SetMeasurementSettings(m);
      }
      else
      {
        // Stopping leaves both channels off and sends these settings to the device.
        c.Stop(true);
        m.Channel1On = false;
        m.Channel2On = false;
        m.Channel1Reverse = false;
        m.Channel2Reverse = false;
        _audiometer.SetMeasurementSettings(m);
      }
      return true;
    }
  }
}
