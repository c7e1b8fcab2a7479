/*
 * Defines the contract for an audiometer that is both a measurement device and a component. It
 * exposes capabilities, the current client and measurement settings. It raises events when
 * settings, VU meter levels, sound status, patient responses, the client or measured data change.
 * Callers read or change settings, then store, delete or swap measured points and curves through
 * the StoreData, DeleteData and DeleteCurve forms, and flag clients as saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudioDevice : IMeasurementDevice, IComponent {
        IDeviceCapabilities DeviceCapabilities { get; }

        bool ManualEntry { get; set; }
        event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
        event EventHandler<VUMeterChangedEventArgs> VuMeterChanged;
        event EventHandler<SoundStatusEventArgs> SoundStatusChanged;
        event EventHandler<PatientResponseEventArgs> PatientResponse;

        void SimulateResponder(PatientResponseEventArgs e);

        void FlagCurrentClientAsSaved();
        bool IsStoreForbidden { get; }

        Client Client { get; }

        event EventHandler ClientChanged;

        /// <summary>
        /// Settings come in two forms, through an out parameter or as a return value;
        /// GetRawMeasurementSettings below returns the concrete MeasurementSettings type instead.
        /// </summary>
        void GetMeasurementSettings(out IMeasurementSettings measurementSettings);
        IMeasurementSettings GetMeasurementSettings();
        ICustomCorrector GetCustomCorrector();
        double GetSpeechRetSpl_dB(Transducers transducer);
        MeasurementSettings GetRawMeasurementSettings();
        IMeasurementSettings PreviewMeasurementSettings();
        void SetMeasurementSettings(MeasurementSettings measurementSettings);
        void SetSpeechMeasurementType(SpeechTypeMeasurementSettings speechTypeMeasurementSettings);
        /// <summary>
        /// Fills two SoundStatus values in one call; GetCachedSoundStatus below has the identical
        /// out-parameter shape.
        /// </summary>
        void GetSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2);
        void GetCachedSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2);
        void DeactivateAudiometer();
        void ActivateAudiometer();
        Channel GetStimulusChannel();
        void GetTransducerInfo(out Dictionary<Transducers, TransducerInfo> transducerInfoList);
        
        void ChangeMeasurementSetting(MeasurementSettingsChange change);
        void GetToneData(string clientId, out ToneAudiogramSortedList toneAudiograms);
        void NewSession();
        void StoreMaskingThreshold(short intensity);
        void DeleteMaskingThreshold();
        void StoreData();
        void StoreSpeechData();
        /// <summary>
        /// StoreData has four overloads: no arguments, a point status, a full set of condition and
        /// point objects, and a condition with optional tone and speech points.
        /// </summary>
        void StoreData(TPointStatus storePointStatus);
        void StoreData(IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint, ISisiPoint sisiPoint, IDLIPoint dliPoint, IMldPoint mldPoint);
        /// <summary>
        /// Both point parameters default to null, so a call may pass only the measurement
        /// condition.
        /// </summary>
        void StoreData(IMeasCond measCond, ITonePoint tonePoint = null, ISpeechPoint speechPoint = null);
        /// <summary>
        /// Takes a DataModifyType along with the same six condition and point arguments as the full
        /// StoreData overload.
        /// </summary>
        void StoreDataManual(DataModifyType dataModifyType, IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint, ISisiPoint sisiPoint, IDLIPoint dliPoint, IMldPoint mldPoint);
        void DeleteData(IMeasurementSettings measurementSettings);
        void DeleteCurve();
        void DeleteCurve(IMeasurementSettings measurementSettings);
        void SwapCurves(IMeasurementSettings measurementSettings, bool all);
        
        bool MeasurementSettingsChangeEnabled { get; set; }
        event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;
        event EventHandler DeviceValidated;
        /// <summary>
        /// FlagAsSaved accepts either a single client id or a collection of them.
        /// </summary>
        void FlagAsSaved(ICollection<string> clientIds);
        void FlagAsSaved(string clientId);
        ICollection<string> GetTestedClientIds();
        void ClearClientList();
        void AddClient(ClientTested clientTested);

        string CurrentClientID { get; }
        bool RealConnectedControllable { get; }
        void PossiblyStoreSpeechPoint(short intensity, short score);
        short GetNewFrequency(MeasurementSettingsChange change);
        void OverrideFreeFieldRouting(FreeFieldOutputSelection outputSelection);
        void OverrideInputRouting(InputRouting inputSelection);
        void OverrideFreeFieldCalibration(Channel channel, double speechOffset, double speechWeightedNoiseOffset);
        void ReadTransducerStatus();
        void OverrideFreeFieldToneCalibration();

        /// <summary>
        /// Do not go beyond (-11,20) dB HL or speech ret spl > 90 at the same time!
        /// It is very similar to OverrideFreeFieldCalibration() with the difference
        /// that we use dB HL instead of relative dB.
        /// </summary>
        void OverrideFreeFieldHlCalibrationData(Channel channel, double retSplValue);
        void ReloadNvSettings();
        /// <summary>
        /// Returns a nullable value, so callers must handle the case where no standard is given.
        /// </summary>
        RetSplStandard? GetRetSplStandard();
        void SetSpeakerMode();
        void SetPortableSpeechCalibrationFlag(bool flag);
        void SetLevels(int levelA, int levelB, IMeasurementSettings ms);
    }

}
