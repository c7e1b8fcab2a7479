/*
 * Abstract command that moves one channel's intensity by a single 1 dB step instead of sending
 * full measurement settings. The bool value picks up or down, and subclasses can flip it through
 * Inverse.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  internal abstract class ChangeLevel : CPCommandBase<bool>
  {
    internal ChangeLevel(IAudioDevice audiometer, bool up, VirtualChannel? channel, IConfiguration config)
      :base(audiometer, up, channel, config)
    {
    }

    protected internal virtual bool Inverse
    {
      get { return false; }
    }

    protected override MeasurementSettings GetMeasurementSettings()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Replaces the base flow, so GetMeasurementSettings is never reached from here and the step
    /// goes through ChangeMeasurementSetting.
    /// </summary>
    protected internal override void Execute()
    {
      if (CanExecute)
      {
        Audiometer.ChangeMeasurementSetting(ChangeType(TheNewValue));
      }
    }

    private MeasurementSettingsChange ChangeType(bool up)
    {
      // For example, up = true with Inverse true on Ch2 yields Decrease1dBChannel2Intensity.
      bool upDown = Inverse ? !up : up;

      switch (Channel)
      {
        case Channel.Ch1:
          return upDown ? MeasurementSettingsChange.Increase1dBChannel1Intensity : MeasurementSettingsChange.Decrease1dBChannel1Intensity;
        case Channel.Ch2:
          return upDown ? MeasurementSettingsChange.Increase1dBChannel2Intensity : MeasurementSettingsChange.Decrease1dBChannel2Intensity;
      }
      throw new Exception("Unexpected channel");
    }

  }
}
