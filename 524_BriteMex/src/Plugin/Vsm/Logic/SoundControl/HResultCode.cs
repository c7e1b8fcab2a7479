namespace BriteMex.Plugin.Vsm.Logic.SoundControl {
  /// <summary>
  /// License Hresults
  /// </summary>
  internal enum HResultCode : uint {

    /// <summary>
    /// HRESULT for a missing license, held unsigned because its high bit is set.
    /// </summary>
    E_LICENSE_REQUIRED = 0xC00D0BBE,
  }
}
