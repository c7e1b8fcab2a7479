/*
 * Holds a list of speech measurements together with device info and the current aided condition,
 * and builds legend text for a measurement from its conditions. Code inside the assembly adds,
 * removes and clears measurements. Outside code sees the same list through the public property or,
 * typed as read-only, through the interface. Legend text takes the signal type of the stimulus
 * channel, maps it to a label, and appends the speech-in-noise label when noise is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Logic
{
  public class SpeechMeasurementAll : ISpeechMeasurementAll, ICloneable
  {
    readonly List<SpeechMeasurement> speechMeasurements;

    private IDeviceInfo deviceInfo;

    public SpeechMeasurementAll(IDeviceInfo deviceInfo)
    {
      speechMeasurements = new List<SpeechMeasurement>();
      this.deviceInfo = deviceInfo;
    }
    /// <summary>
    /// Deep copy: each measurement is cloned, and the device info must implement ICloneable or the
    /// cast throws. A clone that is not a SpeechMeasurement is added as null.
    /// </summary>
    internal SpeechMeasurementAll(SpeechMeasurementAll objToClone)
    {
      speechMeasurements = new List<SpeechMeasurement>(objToClone.speechMeasurements.Count);
      foreach (var speechMeas in objToClone.speechMeasurements)
      {
        speechMeasurements.Add(speechMeas.Clone() as SpeechMeasurement);
      }
      this.deviceInfo = (IDeviceInfo)((ICloneable)objToClone.deviceInfo).Clone();
      PresentAidedCondition = objToClone.PresentAidedCondition;
    }

    public IList<SpeechMeasurement> SpeechMeasurements { get { return this.speechMeasurements; } }

    /// <summary>
    /// This is the same list object as the public property, so changes made through either one are
    /// seen by both.
    /// </summary>
    IEnumerable<ISpeechMeasurement> ISpeechMeasurementAll.SpeechMeasurements { get { return this.speechMeasurements; } }

    internal void AddSpeechMeasurement(SpeechMeasurement meas)
    {
      this.speechMeasurements.Add(meas);
    }

    internal void RemoveSpeechMeasurement(SpeechMeasurement meas)
    {
      this.speechMeasurements.Remove(meas);
    }

    internal void ClearSpeechMeasurements()
    {
      this.speechMeasurements.Clear();
    }

    public IDeviceInfo DeviceInfo
    {
      get { return this.deviceInfo; }
      set { this.deviceInfo = value; }
    }

    IDeviceInfo ISpeechMeasurementAll.DeviceInfo
    {
      get { return this.deviceInfo; }
    }

    public AidedCondition PresentAidedCondition { get; set; }

    public bool IsEmpty { get { return this.speechMeasurements.Count == 0; } }

    string ISpeechMeasurementAll.GetDefaultDescription(ISpeechMeasurement speechMeas)
    {
      return CreateLegendTextEx(speechMeas.MeasCond, addStimulusTypeToOutput: true, returnWordListNameIfPresent: false);
    }

    /// <summary>
    /// Example: the stimulus channel is Left with SignalType1 liveMono, the stimulus type is
    /// requested, and the measurement is speech in noise with any SNR mode but NoNoise. The result
    /// is the live label, a comma and space, then the speech-in-noise label.
    /// </summary>
    public static string CreateLegendTextEx(IMeasCond imc, bool addStimulusTypeToOutput, bool returnWordListNameIfPresent)
    {
      // get the stimulus channel
      var stimulus = MeasCondHelper.GetStimulusChannel(imc) == Channel.Left ? imc.SignalType1 : imc.SignalType2;

      // special case - when WordListName has a value, and stimulus is file
      if (returnWordListNameIfPresent && !String.IsNullOrWhiteSpace(imc.WordListName) && stimulus == TSignalType.fileMono)
        return imc.WordListName;

      var speechLegendText = "";

      // append the stimulus type to output when requested
      if (addStimulusTypeToOutput)
      {
        var text = GetResourceString(stimulus);
        // An unmapped signal type makes the whole legend empty, even for speech in noise.
        if (!text.Item2)
          return string.Empty;
        speechLegendText = text.Item1;
      }

      var returnValue = speechLegendText;

      // When the stimulus label was not requested, the result is the speech-in-noise label alone,
      // with no leading comma.
      if (imc.SpeechMeasurementSnrMode != SnrMode.NoNoise && imc.SpeechMeasurementType == SpeechMeasurementType.SpeechInNoise)
        returnValue = AddCommaSpaceIfNotEmpty(speechLegendText) + ResourceStrings.SpeechInNoise;

      return returnValue;
    }

    /// <summary>
    /// Gets the resource string.
    /// </summary>
    /// <param name="signalType"></param>
    /// <returns></returns>
    internal static Tuple<string, bool> GetResourceString(TSignalType signalType)
    {
      // The flag tells whether the signal type has a label. All four file variants share one
      // label.
      switch (signalType)
      {
        case TSignalType.liveMono:
          return new Tuple<string, bool>(ResourceStrings.SpeechLive, true);

        case TSignalType.lineMono:
          return new Tuple<string, bool>(ResourceStrings.SpeechLineIn, true);

        case TSignalType.cdMono:
          return new Tuple<string, bool>(ResourceStrings.SpeechCD, true);

        case TSignalType.fileMono:
        case TSignalType.fileMonoFilt:
        case TSignalType.fileStereo:
        case TSignalType.fileStereoFilt:
          return new Tuple<string, bool>(ResourceStrings.SpeechFile, true);

        default:
          return new Tuple<string, bool>(string.Empty, false);
      }
    }

    private static string AddCommaSpaceIfNotEmpty(string str)
    {
      // Null or empty input is returned as it is, so no stray separator appears.
      if (string.IsNullOrEmpty(str))
        return str;
      return str + ", ";
    }

    public object Clone()
    {
      return new SpeechMeasurementAll(this);
    }

    /// <summary>
    /// This will get called my ModuleBusinessLogicHandleOpen.SpeechMeasurementAll.cs to avoid having multiple
    /// string translations.
    /// </summary>
    /// <returns></returns>
    internal static string GetSpeechInNoiseStringResource()
    {
      return ResourceStrings.SpeechInNoise;
    }
  }
}
