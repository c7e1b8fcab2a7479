/*
 * Commands that open windows from the plugin's UI. The two wizards run modally inside a wizard
 * form that a using block disposes, and their CleanUp sits in a finally block. The two About forms
 * are each kept as one static instance until they close. The symbol dialog writes its choice back
 * to configuration only on OK. The fetch-results wizard can hand over to the subject-setup command
 * through an executer. Each command stores a parent control in its constructor and passes it as
 * owner to the window it shows.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Logic;

/* ============================================================================ */
namespace BriteMex.Plugin.Aud.UI
/* ============================================================================ */
{
  /* ========== AcpFirmwareUpgradeAvailableCommand ========== */
  internal class AcpFirmwareUpgradeAvailableCommand : ServiceCommand
  {
    /// <summary>
    /// Owner for the dialog shown in Execute, stored once at construction.
    /// </summary>
    Control _parentControl;

    public AcpFirmwareUpgradeAvailableCommand(AudService service, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
    }

    override public void Execute()
    {
      using (BriteMex.Utility.WizardForm wizardForm = new BriteMex.Utility.WizardForm())
      {
        // The wizard is built over the ACP firmware object and the form that will host its pages.
        FwUpgradeWizard wizard = new FwUpgradeWizard(service.Acp.Firmware, wizardForm);
        try
        {
          wizardForm.Text = StringResource.NewFirmwareWizard;
          wizardForm.Icon = null;
          // The help keyword comes from the audiometer capabilities in the runtime state. Pages
          // must be assigned before ShowDialog, or the form has nothing to show.
          wizardForm.Pages = wizard.GetWizardPages(BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, EnumUtil.GetFwUpgradeHelpKeyword(service.Configuration.RuntimeState.DeviceCapabilities.Audiometer));
          wizardForm.ShowDialog(_parentControl);
        }
        finally
        {
          // Running in finally, cleanup also happens when building the pages or showing the dialog
          // throws; the using block disposes the form only after this.
          wizard.CleanUp();
        }
      }
    }
  }

  /* ========== AboutDeviceCommand ========== */
  internal class AboutDeviceCommand : ServiceCommand
  {
    Control _parentControl;
    /// <summary>
    /// Static, so it is shared by every instance of this command. A second Execute reuses the
    /// existing form instead of opening another, and the close handler resets it to null.
    /// </summary>
    static AboutDeviceForm _aboutDevice;

    public AboutDeviceCommand(AudService service, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
    }

    override public void Execute()
    {
      Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudCmd.About device");

      // The form is built and filled only when none exists, so a form that is still open keeps the
      // data it was created with.
      if (_aboutDevice == null)
      {
        _aboutDevice = new AboutDeviceForm();
        // When the audiometer is not connected, the form is shown without a header or properties.
        if (service.Audiometer.Connected)
        {
          _aboutDevice.Header = service.Audiometer.Status.Name;
          // Copies the device strings so the additions and removals below leave the audiometer's
          // own dictionary unchanged.
          Dictionary<string, string> deviceInfo = new Dictionary<string, string>(service.Audiometer.DeviceInfoStrings);
          
          if(service.Audiometer.DeviceCapabilities.SupportLicensing)
          {
            string schemaName = service.Audiometer.GetDeviceLicensingSchemaName();
            if(schemaName != null)
            {
              // A null schema name adds nothing. Dictionary.Add requires that the Capabilities key
              // is not already in the device strings.
              deviceInfo.Add(StringResource.Capabilities, schemaName);
            }
          }

          // The Brand entry is dropped from the list the form displays.
          if(deviceInfo.ContainsKey("Brand"))
          {
            deviceInfo.Remove("Brand");          
          }
          _aboutDevice.Properties = deviceInfo;
        }

        // Attached once per created form, so each form gets exactly one handler.
        _aboutDevice.FormClosed += new System.Windows.Forms.FormClosedEventHandler(aboutDevice_FormClosed);
      }
      // Shown non-modally. If the form is already visible, nothing happens.
      if (!_aboutDevice.Visible)
      {
        _aboutDevice.Show(_parentControl);
      }
    }

    private void aboutDevice_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Detaching, disposing and clearing the static field together make the next Execute build a
      // fresh form with current device data.
      _aboutDevice.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(aboutDevice_FormClosed);
      _aboutDevice.Dispose();
      _aboutDevice = null;
    }
  }

  /* ========== AboutACPCommand ========== */
  internal class AboutACPCommand : ServiceCommand
  {
    Control _parentControl;
    static AboutACPForm _aboutAcp;

    public AboutACPCommand(AudService service, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
    }

    override public void Execute()
    {
      if (_aboutAcp == null)
      {
        _aboutAcp = new AboutACPForm();
        if (service.Acp.Connected)
        {
          // Assigned directly from the ACP without a copy, unlike the device form.
          _aboutAcp.Properties = service.Acp.DeviceInfoStrings;
        }

        _aboutAcp.FormClosed += new System.Windows.Forms.FormClosedEventHandler(aboutAcp_FormClosed);
      }
      if (!_aboutAcp.Visible)
      {
        _aboutAcp.Show(_parentControl);
      }
    }

    private void aboutAcp_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Same teardown as the device form, so the next Execute rebuilds the form.
      _aboutAcp.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(aboutAcp_FormClosed);
      _aboutAcp.Dispose();
      _aboutAcp = null;
    }
  }

  /* ========== CurveSymbolsCommand ========== */
  internal class CurveSymbolsCommand : ServiceCommand
  {
    Control _parentControl;

    public CurveSymbolsCommand(AudService service, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
    }

    override public void Execute()
    {
      Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudCmd.Curves and symbols");

      // The dialog starts from the configured symbol selection and is limited by the audiometer
      // capabilities.
      CurveSymbolSelection symbolSelection = new CurveSymbolSelection(service.Configuration.PluginConfiguration.SymbolSelection,
                                                                      service.Configuration.RuntimeState.DeviceCapabilities.Audiometer);

      // Cancel or any result other than OK leaves the configuration unchanged.
      if (symbolSelection.ShowDialog(_parentControl) == DialogResult.OK)
      {
        service.Configuration.PluginConfiguration.SymbolSelection = symbolSelection.SymbolDir;
      }
    }
  }
  
  /* ========== SetupSubjectsCommand ========== */
  internal class SetupSubjectsCommand : ServiceCommand
  {
    Control _parentControl;

    public SetupSubjectsCommand(AudService service, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
    }

    override public void Execute()
    {
      using (BriteMex.Utility.WizardForm wizardForm = new BriteMex.Utility.WizardForm())
      {
        SetupSubjectWizard wizard = new SetupSubjectWizard(service, wizardForm);
        try
        {
          // The title is built from a resource format string and the client term, using invariant
          // culture.
          wizardForm.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                              StringResource.SetupSubjectList, ClientProvider.AlternativeClientInitialCap);
          wizardForm.Icon = null;
          wizardForm.Pages = wizard.GetWizardPages(BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, HelpInfo.XetaSetupSubjectWizardHelp);
          wizardForm.ShowDialog(_parentControl);
        }
        finally
        {
          wizard.CleanUp();
        }
      }
    }
  }

  /* ========== FetchResultsCommand ========== */
  internal class FetchResultsCommand : ServiceCommand
  {
    Control _parentControl;
    ICommandExecuter _commandExecuter;

    public FetchResultsCommand(AudService service, ICommandExecuter commandExecuter, Control parentControl)
      : base(service)
    {
      OdsTrace.Instance.WriteInfo(System.Reflection.MethodBase.GetCurrentMethod().Name);
      _parentControl = parentControl;
      _commandExecuter = commandExecuter;
    }

    override public void Execute()
    {
      Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudCmd.Fetch Results");

      using (BriteMex.Utility.WizardForm wizardForm = new BriteMex.Utility.WizardForm())
      {
        GetOfflineMeasurementsWizard wizard = new GetOfflineMeasurementsWizard(service, wizardForm);
        try
        {
          wizardForm.Text = StringResource.GetOffline;
          wizardForm.Icon = null;
          wizardForm.Pages = wizard.GetWizardPages(BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, HelpInfo.XetaGetOfflineMeasurementsWizardHelp);
          wizardForm.ShowDialog(_parentControl);
          // On this path the wizard is cleaned up early and the subject wizard opens while the
          // outer form is still inside its using block. CleanUp then runs a second time in
          // finally.
          if (wizard.OpenSubjectWizard)
          {
            wizard.CleanUp();
            // The executer looks the command up by its type.
            _commandExecuter.Execute(typeof(SetupSubjectsCommand));
          }

        }
        finally
        {
          wizard.CleanUp();
        }
      }
    }
  }
}
