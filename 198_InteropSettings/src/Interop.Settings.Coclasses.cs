namespace Interop.Settings {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Coclass interface of the local settings: new CLocalSettings() makes a CLocalSettingsClass.
    /// </summary>
    [ComImport()]
    [Guid("0F20B6CE-A1EA-4137-B8D0-62D512D4F8C9")]
    [CoClass(typeof(CLocalSettingsClass))]
    public interface CLocalSettings : ILocalSettings, _ILocalSettingsEvents_Event {
    }
    
    /// <summary>
    /// Coclass interface of the measurement setup: new CMeasurementSetup() makes a CMeasurementSetupClass.
    /// </summary>
    [ComImport()]
    [Guid("E93E8D48-E66C-4D2A-B97E-A3E93B5D9260")]
    [CoClass(typeof(CMeasurementSetupClass))]
    public interface CMeasurementSetup : IMeasurementSetup, _IMeasurementSetupEvents_Event {
    }
    
    /// <summary>
    /// Event source of the local settings; subscribing goes through the event provider's
    /// add_/remove_ methods, which advise a sink helper on the connection point.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_ILocalSettingsEvents), typeof(_ILocalSettingsEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ILocalSettingsEvents_Event {
    }
    
    /// <summary>
    /// Event source of the measurement setup (see _ILocalSettingsEvents_Event).
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IMeasurementSetupEvents), typeof(_IMeasurementSetupEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IMeasurementSetupEvents_Event {
    }
    
    internal sealed partial class _ILocalSettingsEvents_EventProvider {
        
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        ~_ILocalSettingsEvents_EventProvider() {
            this.Teardown();
        }
        
        private void Teardown() {
            lock (this) {
                try {
                    if ((this.m_ConnectionPoint != null)) {
                        foreach (_ILocalSettingsEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers) {
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                        this.m_aEventSinkHelpers.Clear();
                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    }
                }
                catch (System.Exception) {
                }
                finally {
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }

    internal sealed partial class _IMeasurementSetupEvents_EventProvider {
        
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        ~_IMeasurementSetupEvents_EventProvider() {
            this.Teardown();
        }
        
        private void Teardown() {
            lock (this) {
                try {
                    if ((this.m_ConnectionPoint != null)) {
                        foreach (_IMeasurementSetupEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers) {
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                        this.m_aEventSinkHelpers.Clear();
                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    }
                }
                catch (System.Exception) {
                }
                finally {
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
