using System;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>
    /// What an OAE device reports while it measures: its state, the live curves and spectra, the
    /// progress and the end of a measurement.
    /// </summary>
    public interface IOaeDeviceEvents
    {
        event EventHandler<EventArgs<DeviceState>> DeviceStateChanged;

        event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged;

        event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged;

        event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded;

        event EventHandler<EventArgs<int>> MeasurementProgressChanged;

        event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged;

        event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;
    }

    /// <summary>
    /// An OAE measuring device (the USB-Lite device control, the Zodiac OAE device): DP-gram,
    /// DP-I/O, TE and SE measurements, probe fit and the meatal response.
    /// </summary>
    public interface IOaeDevice : IOaeDeviceEvents, IDisposable
    {
        DeviceState DeviceState { get; }

        DeviceInfo GetDeviceInfo();

        int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit);

        int RemeasureDpPoint(DpCurve curve, int pointIndex, bool doProbeFit);

        int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit);

        int StartTeMeasurement(TeMeasurementSetup teMeasurementSetup, bool doProbeFit);

        int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit);

        int SetTeArtifactRejectLevel(double artifactRejectLevel);

        void StopMeasurement();

        void AbortMeasurement();

        int PauseMeasurement();

        int ResumeMeasurement(int index);

        int StartProbeFit();

        int EndProbeFit();

        MeatalResponse GetLiveMeatalResponse();

        MeatalResponse GetMeasurementMeatalResponse();

        DpCurve GetDpCurve();

        FrequencySpectrum GetDpPointSpectrum(int pointIndex);

        TeSeOaeData GetTeSeData();
    }

    /// <summary>
    /// Connection of the USB-Lite device, as its handler polls it.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
    }

    /// <summary>
    /// Where a USB-Lite measurement stands; the device control maps it onto DeviceState.
    /// </summary>
    internal enum MeasurementState
    {
        Undefined,
        Connecting,
        Idle,
        Starting,
        Measuring,
        Paused,
        StopPending,
        Stopping,
    }

    /// <summary>
    /// Where the probe fit of the USB-Lite device stands.
    /// </summary>
    internal enum ProbeFitState
    {
        NotRunning,
        Starting,
        Measuring,
        Stop,
        Stopping,
    }

    /// <summary>
    /// The USB-Lite OAE device as its wrapper DLL presents it: UsbLiteDevice passes the calls on to
    /// the native IHS_USB_LiteWrapper, UsbLiteTestDevice simulates them.
    /// </summary>
    internal interface IUsbLite : IDisposable
    {
        void LoadDll(string dllLocation);

        DeviceType DeviceType { get; }

        string Name { get; }

        int IHSOtoInitialize(SetupParameters setupParameters);

        bool IHSOtoDeviceAvailable(System.Text.StringBuilder dllLocation, ref int productType, ref int deviceSerialNum);

        int IHSOtoDeviceStop();

        string IHSOtoVer();

        string IHSOtoDSPFileVer();

        string IHSOtoFirmwareVer();

        int IHSOtoFSet();

        int IHSOtoReadEPROMCalibration(IHSOtoCalType iHSOtoCalType);

        int IHSOtoDpTestStart(DpSetUpShort dpSetup, bool doProbeFit);

        int IHSOtoDPReTestRequest(int dpIndexRequest, int ClearAverage, int ReCalibrate);

        int IHSOtoDpTestResults(DpResult dpTestResult, int index);

        int IHSOtoDpFrequencySpectrum(int frequencyIndex, DpFrequencySpectrum spectrum);

        int IHSOtoDpTimeData(int frequencyIndex, DpTimeSpectrum spectrum);

        int IHSOtoDpTestStop();

        int IHSOtoLastMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum);

        int IHSOtoTETestStart(TeSetup teSetup, bool doProbeFit);

        int IHSOtoTETestPause();

        int IHSOtoTETestContinue();

        int IHSOtoTETestResults(TeResult teResult);

        int IHSOtoSpecialCC(double StartMs, double EndMs, ref double CC);

        int IHSOtoTEMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum);

        int IHSOtoTETestStop();

        int IHSOtoSetArtifactRejectLevel(double artifactLevel);

        int IHSOtoProbeFit(ref double level, ref double measurement, ref double volume);

        int IHSOtoProbeFitStart(ref double level, ref double measurement, ref double volume);

        int IHSOtoProbeFitRead(ref double level, ref double measurement, ref double volume);

        int IHSOtoProbeFitFinish();
    }
}
