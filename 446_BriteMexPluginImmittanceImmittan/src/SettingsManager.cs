/*
 * Keeps one lazily created settings object that owns the configuration, measurement and view
 * settings, and exposes them through static properties that each go through Instance. The first
 * read of any of these properties builds the instance. Its constructor fetches the local settings
 * facade and hands it the view's Tymp, Threshold, Decay, ETFP and General sub-settings. Reset
 * clears the view and measurement settings in place.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
  using System;

  /// <summary>
  /// This Manager class is designed as a Singleton and as such it should be
  /// handled with care. Always remember getting hold of items in the hierarchy
  /// and then working on these as the result may be undsefined.
  /// </summary>

  [System.CLSCompliant(false)]
      public class SettingsManager
  {
      static SettingsManager myInstance;
      private ConfigurationSettings myConfigurationSettings;
      private LocalSettingsFacade settingsFacade;

      public static ConfigurationSettings ConfigurationSettings
      {
          get
          {
              return Instance.myConfigurationSettings;
          }
          set
          {
              Instance.myConfigurationSettings = value;
          }
      }
    /// <summary>
    /// Field initializers run before the constructor body, so myView already exists when its parts
    /// are handed to the facade.
    /// </summary>
    private MeasurementSettings myMeasurement = new MeasurementSettings();
    private ViewSettings myView = new ViewSettings();

      protected SettingsManager()
      {
          myConfigurationSettings = new ConfigurationSettings();
          settingsFacade = LocalSettingsFacade.Instance();
          settingsFacade.TympSettings = myView.Tymp;
          settingsFacade.ThresholdSettings = myView.Threshold;
		  settingsFacade.DecaySettings = myView.Decay;
		  settingsFacade.ETFPSettings = myView.ETFP;
		  settingsFacade.TMGeneralSettings = myView.General;
      }

    public static SettingsManager Instance
    {
      get
      {
        // Plain null check with no locking: the first caller creates the instance.
        if ( myInstance == null )
        {
          myInstance = new SettingsManager();
        }
        return myInstance;
      }
    }

    public static ViewSettings View
    {
      get
      {
        SettingsManager sm = Instance;
        return sm.myView;
      }
    }

    public static MeasurementSettings Measurement
    {
      get
      {
        SettingsManager sm = Instance;
        return sm.myMeasurement;
      }
    }

    public static LocalSettingsFacade SettingsFacade
    {
        get
        {
            return Instance.settingsFacade;
        }
        set
        {
            // Replaces only the stored facade; the view sub-settings assigned in the constructor
            // are not set on the new one here.
            Instance.settingsFacade = value;
        }
    }

    #region -> Internal Methods

    public static void Reset()
    {
        // Returning early keeps Reset from creating the instance only to reset it.
        if ( myInstance == null )
        {
            return;
        }

      if ( Instance.myView != null )
        Instance.myView.Reset();

      if ( Instance.myMeasurement != null )
        Instance.myMeasurement.Reset();

    }
    #endregion

  }

}
