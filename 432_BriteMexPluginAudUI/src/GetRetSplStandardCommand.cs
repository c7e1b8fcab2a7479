/*
 * Copies the device's RetSPL standard into the portable speech configuration. It falls back to the
 * headset standard when the device reports none or NotSet, and it always reports success.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
  internal class GetRetSplStandardCommand : IAudiometerControlCommand
  {
    private IAudioDevice _audiometer;
    private IPortableSpeechConfiguration _portableSpeechConfiguration;

    internal GetRetSplStandardCommand(IAudioDevice audiometer, IPortableSpeechConfiguration portableSpeechConfiguration)
    {
      _audiometer = audiometer;
      _portableSpeechConfiguration = portableSpeechConfiguration;
    }

    bool IAudiometerControlCommand.ExecuteCommand()
    {
      RetSplStandard? standard = _audiometer.GetRetSplStandard();
      // A null reply and NotSet are both treated as unset.
      if (!standard.HasValue || standard.Value == RetSplStandard.NotSet)
      {
        standard = RetSplStandard.RetSplHeadSet;
      }
      _portableSpeechConfiguration.RetSplStandard = standard.Value;
      return true;
    }
  }
}
