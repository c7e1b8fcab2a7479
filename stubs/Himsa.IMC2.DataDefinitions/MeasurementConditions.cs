// Stands in for HIMSA's IMC2 data definitions: the commands, measurement conditions and points, sound levels, curve clearing, probe calibration and system preparation a fitting module exchanges with the REM plug-in over IMC2.
using System;
using System.Collections.Generic;

namespace Himsa.IMC2.DataDefinitions
{
    public enum IMCCommandEnum
    {
        SetShowModule = 2, GetSignalMeasurementList, GetMeasurementConditions, SetMaxLevel, SetMeasurementConditions, GetAllSupportedMeasurementTypes,
        GetMeasurementCurve, GetTargetCurve, SetTargetCurve, ClearCurves, SetDisplaySide, SetProbeTubeCalibration, StartMeasurement, StopMeasurement,
        RetrieveMeasurement, SetDescription, SetOpenRemMeasurementMode, InitiateOpenRemCalibration, SetChirpResponse, PrepareSystem
    }

    public enum TSide { Left, Right, Both }
    public enum TVocalEffort { Off, ChildMinimum, ChildWeak, Normal, Yell85dbAt1m }
    public enum TMeasurementIdentification { Unclassified, Reur, Reor, Reir, Uir, Rear, Mpo, Recd }
    public enum TMeasurementType { Reur, Reor, Reir, Uir, Rear, ReirUncompensated, Mpo, Recd, SoftPress }
    public enum TCurveTypeCode { Reur, Reug, Reor, Rear, Reag, Reig, Mpo, RecdCoupler, RecdRealEar }
    public enum TMeasurementMode { NotApplicable, Normal }
    public enum TMeasurementResolution { Unclassified, Lo, Hi }
    public enum TAveragingType { Subject }
    public enum TMLECorrection { None }
    public enum TEarPiece { NoSoundHose, SoundHose, Molded }
    public enum TCouplerAdapter { Unclassified, NoCoupler, NoAdapter, MLECoupler }
    public enum TReferenceMicrophonePosition { Unclassified }
    public enum TSignalOutput { Unclassified }
    public enum TSignalType { Unclassified, NotDefinedZ, ASSIA_EMCZ, WhiteNoiseZ, ICRA1Z, ISTSZ, DEMOZ, CITIwaitingZurich, MItSTZurich, MuzakZurich, HearShapeZurich, CITIsfieldZurich, CITIitalian, AudiologyNowFFZ, ICRA7Z }
    public enum TTransducerType { Unclassified, IMC2Mhx171 }
    public enum TPointStatus { Normal, NotDefinedY }
    public enum TMeasurementCalibrationMode { Open }
    public enum ShowMode { SilentMode, FullMode, Normal, Minimized, Maximized, Hide, ShowNoActivate }
    public enum ShowModePrepareSystem { SilentMode, FullMode }
    public enum SubSystemPrepareSystem { RemRealEar, RemCoupler }

    public enum ModulePosition { Top, Bottom, Left, Right }
    public enum DataReadyType { ChirpCalibration, ConfigurationStatus, MeasurementStarted, KeepAlive, MeasurementData, DeviceStatus, SoundLevelCalibration }
    public enum IMCErrorType { DeviceHardwareProblem, CommunicationProblem, PMError_General_NoResponseReceived, CalibrationNeeded, ProbeTubeCalibration, ParamaterError }

    public class MeasurementPoint
    {
        public decimal Frequency { get; set; }
        public decimal Input { get; set; }
        public decimal Output { get; set; }
        public decimal InsertionGain { get; set; }
        public decimal Percentile1 { get; set; }
        public decimal Percentile2 { get; set; }
        public TPointStatus Status { get; set; }
    }

    public class ShowModuleEX
    {
        public object ClientWindowHandle { get; set; }
        public object ServerWindowHandle { get; set; }
        public ModulePosition ModulePosition { get; set; }
        public ShowMode ShowMode { get; set; }
    }

    public class MeasurementTypes
    {
        public IEnumerable<TMeasurementType> MeasTypes { get; set; }
    }

    public class DataReady
    {
        public DataReadyType Status { get; set; }
        public string StatusText { get; set; }
        public TSide Side { get; set; }
        public object Data { get; set; }
    }

    public class ErrorInfo
    {
        public IMCErrorType ErrorType { get; set; }
        public string StatusText { get; set; }
    }

    public class SignalProperty
    {
        public TSignalType SignalType { get; set; }
        public string SignalName { get; set; }
        public double RMSValue { get; set; }
        public int LevelSplMin { get; set; }
        public int LevelSplMax { get; set; }
        public IEnumerable<MeasurementPoint> FrequencySpectrum { get; set; }
        public int FrequencyMin { get; set; }
        public int FrequencyMax { get; set; }
    }

    public class SignalProperties
    {
        public IEnumerable<SignalProperty> Properties { get; set; }
    }

    public class MeasurementConditions
    {
        public int AveragingTime { get; set; }
        public TAveragingType AveragingType { get; set; }
        public TCouplerAdapter CouplerAdapter { get; set; }
        public TCouplerType CouplerType { get; set; }
        public DateTime Date { get; set; }
        public int DevTypeCode { get; set; }
        public TEarPiece EarPiece { get; set; }
        public int FreeFieldAngle { get; set; }
        public int ManufactureCode { get; set; }
        public TMeasurementIdentification MeasurementIdentification { get; set; }
        public TMeasurementMode MeasurementMode { get; set; }
        public TMeasurementResolution MeasurementResolution { get; set; }
        public TMLECorrection MLECorrection { get; set; }
        public int ModuleID { get; set; }
        public int[] Percentiles { get; set; }
        public TReferenceMicrophonePosition ReferenceMicrophonePostion { get; set; }
        public TSide Side { get; set; }
        public int SignalDuration { get; set; }
        public int SignalFrequencyRange { get; set; }
        public int SignalLevel { get; set; }
        public TSignalOutput SignalOutput { get; set; }
        public TSignalType SignalType { get; set; }
        public string TransducerId { get; set; }
        public TTransducerType TransducerType { get; set; }
        public TVocalEffort VocalEffort { get; set; }
    }

    public class SoundLevel
    {
        public TSide Side { get; set; }
        public IEnumerable<MeasurementPoint> MeasurePoints { get; set; }
    }

    public class ClearCurves
    {
        public IEnumerable<Tuple<int, TCurveTypeCode>> Curves { get; set; }
    }

    public class ProbeCalibration
    {
        public ShowMode UIStatus { get; set; }
        public TSide Side { get; set; }
    }

    public class PrepareSystem
    {
        public SubSystemPrepareSystem SubSystem { get; set; }
        public ShowModePrepareSystem UIStatus { get; set; }
    }
}
