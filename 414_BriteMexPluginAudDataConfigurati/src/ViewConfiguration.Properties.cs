/*
 * Supplies rules that decide whether a configuration property is shown, each as an
 * IPropertyVisibility whose Visible getter reads shared state on every call rather than caching
 * it. The device rules read RuntimeState.DeviceCapabilities, the test rules read flags on
 * RuntimeState.Instance, one rule reads the feature license and one reads
 * PluginConfiguration.Instance, so one property can show or hide as that state changes.
 */
using System.Drawing.Design;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using BriteMex.Plugin.Aud;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Hides a property unconditionally, since Visible returns false whatever the runtime state.
    /// </summary>
    public class Invisible : IPropertyVisibility
    {
        public bool Visible
        {
            get { return false; }
        }
    }

    public class VisibleWithAsteraOrDemo : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // While DeviceCapabilities is null every device rule returns true, so all
                // device-specific properties show; once it is set, this rule shows the property
                // only for an AsteraD106 or Demo audiometer.
                return ((RuntimeState.DeviceCapabilities == null) ||
                        ((RuntimeState.DeviceCapabilities.Audiometer == Audiometers.AsteraD106) ||
                         ((RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Demo))));
            }
        }
    }

    public class VisibleWithItera : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return ((RuntimeState.DeviceCapabilities == null) ||
                        (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.IteraD210));
            }
        }
    }
    public class VisibleWithXeta : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return ((RuntimeState.DeviceCapabilities == null) ||
                        (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Xeta));
            }
        }
    }

    public class VisibleWithManual : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return ((RuntimeState.DeviceCapabilities == null) ||
                        (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Manual));
            }
        }
    }

    public class VisibleWithSparc : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Groups four audiometer models under one rule; any other model hides the property
                // unless capabilities are still null.
                return ((RuntimeState.DeviceCapabilities == null) ||
                        ((RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Clarinova) ||
                         (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.D208) ||
                         (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Callisto) ||
                         (RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Cruncher)));
            }
        }
    }


    public class VisibleWithAnlLicense : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // IsFeatureEnabled yields a nullable result, and a null result hides the property
                // just as false does.
                return FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.Norm) ?? false;
            }
        }
    }

    public class VisibleWhenQuickSINIsNotRunning : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Shows the property only while the flag equals false, which hides it during a
                // QuickSIN test; the sibling rules below do the same for their own tests.
                return (RuntimeState.Instance.IsAQuickSINTestUnderway == false);
            }
        }
    }

    public class VisibleWhenLoudnessScalingIsNotRunning : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return (RuntimeState.Instance.IsALoudnessScalingTestUnderway == false);
            }
        }
    }

    public class VisibleWhenLipReadIsNotRunning : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return (RuntimeState.Instance.IsALipReadTestUnderway == false);
            }
        }
    }

    public class VisibleWhenBekesyIsNotRunning : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return (RuntimeState.Instance.IsABekesyTestUnderway == false);
            }
        }
    }

    public class VisibleWhenAmbientNoiseAssessorEnabled : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Shows the property only when the setting equals true, so any other value hides
                // it.
                return PluginConfiguration.Instance.EnableAmbientNoiseAssessor == true;
            }
        }
    }
}
