/*
 * Describes one audiometric measurement that is cloneable and serves as plugin measurement data.
 * It groups every result kind it can hold: tone and speech measurements, SISI, DLI, ABLB, MLD,
 * QuickSIN, lip reading, Bekesy, tinnitus, pediatric, AMTAS, Weber, ANL, Stenger, Rinne,
 * reliability and tone decay results. It also carries tester properties and the action date.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.LowLevelUtility;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudioMeasurement : IMeasurement, ICloneable, IPluginMeasurementData {
        IToneMeasurements Tone { get; }
        ISpeechMeasurementAll Speech { get; }
        SisiAudiograms SisiAudiograms { get; }
        DLIAudiograms DLIAudiograms { get; }
        ABLBAudiogram ABLBAudiogram { get; }
        MLDAudiogram MLDAudiogram { get; }
        List<QuickSINTestData> QuickSinList { get; }
        List<LipReadTestData> LipReadList { get; }
        BekesyTestData BekesyTestData { get; }
        TinnitusData TinnitusData { get; }
        PediatricResponseData PediatricResponseData { get; }
        AmtasTestData AmtasTestData { get; }
        IList<IToneAudiogram> AmtasAudiograms { get; }
        /// <summary>
        /// Lets callers test for AMTAS audiograms without inspecting the AmtasAudiograms list.
        /// </summary>
        bool HasAmtasAudiograms { get; }
        WeberAudiogram WeberAudiogram { get; }
        IANLMeasurementRepository ANLMeasurements { get; }
        WeberResult SimpleWeber { get; }
        StengerResult StengerTone { get; }
        StengerResult StengerSpeech { get; }
        Rinne Rinne { get; }
        ReliabilityResult Reliability { get; }
        ToneDecay ToneDecay { get; }
        IOtoAudiometricProperty AudiometricProperty { get; }
        DateTime ActionDate { get; }
        ToneAudiogramType AudMethod { get; }
        /// <summary>
        /// AudMethod gives the current method, this flag states whether it should be derived
        /// automatically, and CalculateAudMethod returns a derived method.
        /// </summary>
        bool DefineAudMethodAutomatically { get; }
        ToneAudiogramType CalculateAudMethod();
   }
}
