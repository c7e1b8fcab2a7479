/*
 * Supplies the plug-in types the kernel tests load. TestPlugin implements IPlugin with empty
 * bodies and fixed return values, and OtherTestPlugin inherits it unchanged. LicensedTestPlugin
 * adds a GUID, a licence provider and a constructor that validates its licence. LicenceTests
 * relies on that constructor failing when no licence is installed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteMex.License;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;

namespace KernelBase.Tests
{
    /// <summary>
    /// A plug-in that plugins.config names, for the plug-in manager to load.
    /// </summary>
    public class TestPlugin : IPlugin
    {
        public object ViewOptions { get; set; }
        public object MeasurementSettings { get; set; }
        public object Configuration { get; set; }
        public object PersonalSettings { get; set; }
        public ConnectionStates ConnectionState { get; set; }
        /// <summary>
        /// Always null, because the plug-in has no measurement device.
        /// </summary>
        public Device MeasurementDevice { get { return null; } }
        public ITestModality ActiveTestModality { get; set; }
        /// <summary>
        /// Neither notification event is ever raised by this class.
        /// </summary>
        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;
        public void MakeNewSession(bool loadingData) { }
        /// <summary>
        /// Returns empty arrays rather than null, so callers that enumerate the result simply get
        /// nothing.
        /// </summary>
        public Control[] GetWizardPages() { return new Control[0]; }
        public void WizardOpen(bool open) { }
        public void Stop() { }
        public void Notify(INotification notification) { }
        public NoahAction ToNoah(IAction action) { return null; }
        public IAction FromNoah(NoahAction noahMeasurementData) { return null; }
        public IAction[] GetActionsForExport() { return new IAction[0]; }
        public IAction[] GetActionsForPrinting() { return new IAction[0]; }
        public void PrepareForSaving(IAction action) { }
        public void ActionChanged(IAction action) { }
        public void ActorsChanged(Actors actors) { }
        public void EditingEnded(DataType[] dataTypes) { }
        /// <summary>
        /// Always Ok, so ending an edit is never blocked by this plug-in.
        /// </summary>
        public EndEditingResult CanEndEditing() { return EndEditingResult.Ok; }
        public void Dispose() { }
    }

    /// <summary>
    /// A second plug-in creating the same data type.
    /// </summary>
    public class OtherTestPlugin : TestPlugin
    {
    }

    /// <summary>
    /// A licensed plug-in: its constructor asks the licence provider, as licensed classes do.
    /// </summary>
    [Guid("3C1E8F52-6D1B-4B8C-9E55-2F7A0C1D9B11")]
    [LicenseProvider(typeof(OdsLicenseProvider))]
    public class LicensedTestPlugin : TestPlugin
    {
        public LicensedTestPlugin()
        {
            // Asks the OdsLicenseProvider named on the class for a licence for this instance. When
            // none is granted the call throws, so the object is never fully constructed.
            LicenseManager.Validate(typeof(LicensedTestPlugin), this);
        }
    }
}
