/*
 * Opens one shared, non-modal about box with licensing, plug-in version and log tabs. It is built
 * on first use from the installed license key, the valid licensed functions, the loaded plug-ins'
 * assembly versions and the current log level. While the box exists, later invocations only show
 * it again if it is hidden, and do not rebuild it. When it closes with OK, the log level chosen on
 * the log tab is written back to the kernel options and those options are saved. On any close, the
 * box and its log control are disposed and the static reference is cleared, so the next invocation
 * builds everything afresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
  /// <summary>
  /// A command that shows the about box
  /// </summary>
  internal class AboutBoxCommand : CommandBase
  {
    /// <summary>
    /// Static, so one about box is shared across command instances; null means none is open and
    /// ShowDialog must build it.
    /// </summary>
    private static AboutBox _frmAbout;
    /// <summary>
    /// Log tab of the open box; it is read back on an OK close, then disposed and cleared.
    /// </summary>
    private AboutLogCtrl _ctrlLog;
    /// <summary>
    /// Options the open box edits, kept so the close handler writes the log level into the same
    /// object it was read from.
    /// </summary>
    private Options _options;

    /// <summary>
    /// Maps each plug-in's display text to its assembly version and an empty label. Name clashes
    /// are made unique by appending underscores: two plug-ins called Audio become Audio and Audio_,
    /// and a third becomes Audio__.
    /// </summary>
    private IDictionary<string, Tuple<Version, string>> GetPluginVersions()
    {
      var pluginVersions = new Dictionary<string, Tuple<Version, string>>();
      foreach (var plugin in Service.Plugins)
      {
        string name;
        // A configured plug-in whose assembly is missing is left out, as the kernel leaves it out at start.
        try { name = plugin.Meta.Text; } catch (System.IO.FileNotFoundException) { continue; }
        if (name.IndexOf("[") >= 0 || name.IndexOf("]") >= 0)
        {
          // Skip plugins whose name contains brackets.
          continue;
        }
        // The version comes from the assembly that defines the plug-in's class type, not from the
        // plug-in's metadata.
        var versionInfo = new Tuple<Version, string>(AssemblyVersionOfType(plugin.ClassType).Item1,
          AssemblyVersionOfType(plugin.ClassType).Item2);
        while (pluginVersions.ContainsKey(name))
        {
          name += "_";
        }
        pluginVersions.Add(name, versionInfo);
      }
      return pluginVersions;
    }

    /// <summary>
    /// The label half of the returned pair is always an empty string.
    /// </summary>
    private static Tuple<Version, string> AssemblyVersionOfType(Type type)
    {
      var label = String.Empty;
      return new Tuple<Version, string>(type.Assembly.GetName().Version, label);
    }

    public override void Invoke()
    {
      TrackingAnalyst.Instance.TrackFeature("KrnlCmd.About Box");
      ShowDialog(this.KernelForm, Service.Options);
    }

    private void ShowDialog(Control owner, Options options)
    {
      if (_frmAbout == null)
      {
        // The box is built with a fixed width of 500.
        _frmAbout = new AboutBox() {Width = 500};

        AboutLicenseCtrl aboutLicense = new AboutLicenseCtrl();
        // FormatKey yields an empty string unless the installed key is exactly 12 characters, and
        // in that case the licensing tab below is left out.
        aboutLicense.Customer = FormatKey(BaseLicense.InstalledKey);

        if (FunctionLicense.Functions != null)
        {
          foreach (Function function in FunctionLicense.Functions)
          {
            if (function.IsValid)
              aboutLicense.Applications += function.Name + "\t" + FormatKey(function.Key) + "\r\n";
          }
        }

        if (aboutLicense.Customer != "")
          _frmAbout.AddTab(aboutLicense, ResourceStrings.Licensing);

        AboutPluginsCtrl aboutPlugins = new AboutPluginsCtrl();
        aboutPlugins.SetPluginVersions(GetPluginVersions());
        _frmAbout.AddTab(aboutPlugins, ResourceStrings.Applications);

        _ctrlLog = new AboutLogCtrl();
        InitSettings(_ctrlLog, options);
        _ctrlLog.Level = options.LogLevel;
        _frmAbout.AddTab(_ctrlLog, ResourceStrings.Log);

        _frmAbout.AppEntryAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        // Set image version to the version of the CD image
        _frmAbout.ImageVersion = Service.VersionInfo.CDImage.ToString();


        try
        {
          // Any exception while reading the installed version shows the Unknown resource text
          // instead of failing the about box.
          _frmAbout.SoftwareVersion = ReleaseInfo.GetUnformattedInstalledZalriVioVersion().ToString();
        }
        catch
        {
          _frmAbout.SoftwareVersion = ResourceStrings.Unknown;
        }

        _frmAbout.FormClosed += frmAbout_FormClosed;

        _options = options;
      }

      // The box is shown non-modally with the kernel form as owner; a second invocation while it
      // is visible does nothing.
      if (!_frmAbout.Visible)
      {
        _frmAbout.Show(owner);
      }
    }

    private void frmAbout_FormClosed(object sender, FormClosedEventArgs e)
    {
      _frmAbout.FormClosed -= frmAbout_FormClosed;

      // Only an OK result keeps the edited log level; any other way of closing discards it.
      if (_frmAbout.DialogResult == DialogResult.OK)
      {
        // Save the settings
        ApplySettings(_ctrlLog, _options);

        // We must make sure these settings are saved
        Service.SaveKernelOptions();
      }

      // These are disposed and nulled so the next Invoke rebuilds every tab with current license
      // and plug-in data.
      _ctrlLog.Dispose();
      _ctrlLog = null;

      _frmAbout.Dispose();
      _frmAbout = null;

      _options = null;

      KernelForm.FocusTabControl();
    }

    private static string FormatKey(string key)
    {
      // Groups a 12-character key into three blocks of four, so 123456789012 becomes
      // 1234-5678-9012; null or any other length gives an empty string.
      if (key != null && 12 == key.Length)
        return key.Substring(0, 4) + "-" + key.Substring(4, 4) + "-" + key.Substring(8, 4);
      return String.Empty;
    }

    private static void InitSettings(
      AboutLogCtrl ctrlLog,
      Options options)
    {
      ctrlLog.LogFileFolder = OdsTrace.LogFileFolder;
      ctrlLog.Level = options.LogLevel;
    }

    private static void ApplySettings(
      AboutLogCtrl ctrlLog,
      Options options)
    {
      options.LogLevel = ctrlLog.Level;
    }
  }
}
