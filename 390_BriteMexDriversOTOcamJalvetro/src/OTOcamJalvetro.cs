using DirectShowLib;
using System;
using System.Windows.Forms;

namespace BriteMex.Drivers.OTOcamJalvetro
{
  #region Enum

  /// <summary>
  /// Success is the first member, so it equals zero, and a default or uninitialised AlcStatus reads
  /// as Success.
  /// </summary>
  public enum AlcStatus
  {
    Success,
    DeviceNotFound,
    MultipleDevicesFound,
    UnknownError,
  }

  /// <summary>
  /// As with AlcStatus, a default Cam300dllStatus reads as Success because that member is zero.
  /// </summary>
  enum Cam300dllStatus
  {
    Success,
    Cam300HasBeenDisconnected,
    Hresult0x80070001_IncorrectFunction,
    OtherFailure,
  }

  public enum CamEvent
  {
    LeftButtonPressed,
    LeftButtonPressedWithLightOff,
    LeftButtonReleased,
    RightButtonPressed,
    RightButtonPressedWithLightOff,
    RightButtonReleased,
    EnterCradle,
    // 拾い上げ
    ExitCradle,
    // The camera events the live and edit views (438) handle.
    MagnifyZoomIn,
    MagnifyZoomOut,
    LeftButtonHeldDownOn,
    LeftButtonHeldDownOff,
    RightButtonHeldDownOn,
    RightButtonHeldDownOff,
    CamLeft,
    UsbHidDeviceLost,
    ConnectionLost,
    SimulationRequestSucceded,
    SimulationEnded,
    UsbCamLikelyUsedByAnotherApplication,
    VentActivated,
    VentDeactivated,
    // Names 410 uses (other version)
    RunningStatusChanged = 28672, CameraStatusChanged = 28673, CameraPluggedIn = 28674, ConnectRequested = 28675
  }

  /// <summary>
  /// Cancelled is zero, so an unset MonitorResult reads as Cancelled.
  /// </summary>
  enum MonitorResult
  {
    Cancelled,
    AlcReadError,
    CamHasBeenConnected,
    CamHasBeenDisconnected,
  }

  /// <summary>
  /// Disconnected is zero, so a new or default connection state starts as Disconnected.
  /// </summary>
  public enum OTOcamConnectionState
  {
    Disconnected,
    Cam300Connected,
    Cam300StrangeConnected,
    Cam300M1Connected,
    Cam300M2Connected,
    // The names the live and edit views (438) show the OTOcam about entry for: the M2 camera,
    // the one with firmware.
    Connected = Cam300M2Connected,
    Available = Cam300M2Connected,
  }

  #endregion

  public delegate void CamEventHandler(object sender, CamEventArgs e);

}
