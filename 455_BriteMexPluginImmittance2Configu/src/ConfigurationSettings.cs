/*
 * Holds the plugin's persisted device, sound, calibration and probe-tone settings. Each property
 * accessor passes its backing field and its own running method to the base class, which resolves
 * the setting id through PropertyHelper.GetId and reads or writes the value. The probe-tone
 * property is different: its stored value is a bool array, which every read copies into one cached
 * helper object. GetAllSettings and Clone expose the whole set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Xml.Serialization;
using BriteMex.Utility;
using BriteMex.Plugin;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Interface;
using NorsaVel.BinarySerializer;


namespace BriteMex.Plugin.Immittance2.Configuration
{
  [Serializable]
  [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration")]
  public sealed class ConfigurationSettings : Imm2BaseOptions<ConfigurationSettingId>
  {
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor; this one passes a null configuration
    /// to both the base class and the probe-tone helper.
    /// </summary>
    public ConfigurationSettings()
      : base(null)
    {
      // The helper is built here rather than as a field initializer because it needs the
      // constructor's configuration argument. The probe-tone getter relies on it being non-null.
      _probeToneFrequencyToggleFrequenciesAvailable = new ProbeToneFrequencyToggleAvailable(null);
    }

    public ConfigurationSettings(IConfigurationBase configuration)
      : base(configuration)
    {
      _probeToneFrequencyToggleFrequenciesAvailable = new ProbeToneFrequencyToggleAvailable(configuration);
    }
    [GlobalizedProperty("SelectedDevice", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "General")]
    [Browsable(false)]
    [DiscardAtExport]
    [ConfigurationSettingPropertyId(ConfigurationSettingId.SelectedDevice)]
    public PersistedDeviceInfo SelectedDevice
    {
      // The field is handed to GetPropertyValue together with the id. The result comes from the
      // base class, so it can differ from the field's contents.
      get { return GetPropertyValue(_selectedDevice, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      // SetPropertyValue receives the field by ref, so the base class decides whether and how the
      // field is updated for this id.
      set { SetPropertyValue(ref _selectedDevice, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [GlobalizedProperty("KnownDevices", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "General")]
    [Browsable(false)]
    [DiscardAtExport]
    [ConfigurationSettingPropertyId(ConfigurationSettingId.KnownDevices)]
    public PersistedDeviceList KnownDevices
    {
      get { return GetPropertyValue(_knownDevices, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      set { SetPropertyValue(ref _knownDevices, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [ConfigurationSettingPropertyId(ConfigurationSettingId.DeviceSoundOptions)]
    public DeviceSoundOptions DeviceSoundOptions
    {
      get { return GetPropertyValue(_deviceSoundOptions, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      set { SetPropertyValue(ref _deviceSoundOptions, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [ConfigurationSettingPropertyId(ConfigurationSettingId.AutoStartHighSensitivityEnabled)]
    public bool AutoStartHighSensitivityEnabled
    {
      get { return GetPropertyValue(_autoStartHighSensitivityEnabled, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      set { SetPropertyValue(ref _autoStartHighSensitivityEnabled, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [ConfigurationSettingPropertyId(ConfigurationSettingId.AnnualCalibrationSettings)]
    public PersistedCalibrationSettings AnnualCalibrationSettings
    {
      get { return GetPropertyValue(_annualCalibrationSettings, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      set { SetPropertyValue(ref _annualCalibrationSettings, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [ConfigurationSettingPropertyId(ConfigurationSettingId.UseOnlyOtoAir)]
    public bool UseOnlyOtoAir
    {
      get { return GetPropertyValue(_useOnlyOtoAir, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
      set { SetPropertyValue(ref _useOnlyOtoAir, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    [GlobalizedProperty("ProbeToneFrequencyToggleFrequenciesAvailable", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "General")]
    [Browsable(false)]
    [ConfigurationSettingPropertyId(ConfigurationSettingId.ProbeToneFrequencyToggleFrequenciesAvailable)]
    public ProbeToneFrequencyToggleAvailable ProbeToneFrequencyToggleFrequenciesAvailable
    {
      // The base class is asked for a bool array under this id, not for the helper object. That
      // array is copied into the cached helper, and the same instance is returned on every read.
      get
      {
        var propertyId = PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod());
        // The typed null local fixes GetPropertyValue's type argument to bool[], so the fallback
        // is a null array.
        bool[] nullValue = null;
        var current = GetPropertyValue(nullValue, propertyId);
        // Each read overwrites the helper's state from the stored array, so changes made directly
        // on a previously returned instance are replaced at the next get.
        _probeToneFrequencyToggleFrequenciesAvailable.SetAllProbeToneFrequencyToggleAvailable(current, false);
        return _probeToneFrequencyToggleFrequenciesAvailable;
      }
      // The setter replaces the helper instance itself. Later gets then refresh and return the new
      // instance.
      set { SetPropertyValue(ref _probeToneFrequencyToggleFrequenciesAvailable, value, PropertyHelper.GetId<ConfigurationSettingId>(MethodBase.GetCurrentMethod())); }
    }

    /// <summary>
    /// The returned values are the raw backing fields, so nothing passes through GetPropertyValue.
    /// The probe-tone entry is the helper object as last refreshed by its getter, not a bool array.
    /// </summary>
    public Dictionary<ConfigurationSettingId, object> GetAllSettings()
    {
      return new Dictionary<ConfigurationSettingId, object>
      {
        { ConfigurationSettingId.UseOnlyOtoAir, _useOnlyOtoAir },
        { ConfigurationSettingId.SelectedDevice, _selectedDevice },
        { ConfigurationSettingId.KnownDevices, _knownDevices},
        { ConfigurationSettingId.ProbeToneFrequencyToggleFrequenciesAvailable, _probeToneFrequencyToggleFrequenciesAvailable },
        { ConfigurationSettingId.AnnualCalibrationSettings, _annualCalibrationSettings },
        { ConfigurationSettingId.DeviceSoundOptions, _deviceSoundOptions },
        { ConfigurationSettingId.AutoStartHighSensitivityEnabled, _autoStartHighSensitivityEnabled }
      };
    }


    /// <summary>
    /// Delegates to the base class's Clone overload, passing this instance.
    /// </summary>
    public override object Clone()
    {
      return Clone(this);
    }


    #region private fields

    /// <summary>
    /// Stays null until a device is assigned.
    /// </summary>
    private PersistedDeviceInfo _selectedDevice;

    /// <summary>
    /// Starts as an empty list, so callers can enumerate it before any device is known.
    /// </summary>
    private PersistedDeviceList _knownDevices = new PersistedDeviceList();

    /// <summary>
    /// All three sound notifications are on by default.
    /// </summary>
    private DeviceSoundOptions _deviceSoundOptions = new DeviceSoundOptions { MeasurementCompleted = true, MeasurementFailed = true, System = true };

    private bool _autoStartHighSensitivityEnabled;

    /// <summary>
    /// Null until calibration settings are assigned.
    /// </summary>
    private PersistedCalibrationSettings _annualCalibrationSettings;

    /// <summary>
    /// Defaults to true, whereas the auto-start flag above defaults to false.
    /// </summary>
    private bool _useOnlyOtoAir = true;

    private ProbeToneFrequencyToggleAvailable _probeToneFrequencyToggleFrequenciesAvailable;

    #endregion
  }
}
