using System.ComponentModel;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using IxbeVel.Immittance.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Defines an <see cref="ExpandableObject"/> and <see cref="ImmittanceConfigurationSettingsPropertyId"/>
    /// used for determining whether a probe tone frequency toggle is shown and can be toggled via the application GUI.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ProbeToneFrequencyToggleAvailable, ConfigurationSettingId>))]
    public sealed class ProbeToneFrequencyToggleAvailable : Imm2ExpandableOption<ConfigurationSettingId>
    {
        /// <summary>
        /// The array length every caller must match: one flag per frequency property (226, 678, 800
        /// and 1000 Hz), indexed 0 to 3 in that order.
        /// </summary>
        private const int FrequenceCount = 4;

        private const bool DefaultShowFrequency = true;

        /// <summary>
        /// Replaced as a whole rather than edited in place, so an array already handed out is never
        /// changed behind its holder's back.
        /// </summary>
        private bool[] _frequenciesEnabled = new bool[FrequenceCount];

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbeToneFrequencyToggleAvailable"/> class
        ///  with sub-option defaults.
        /// </summary>
        public ProbeToneFrequencyToggleAvailable()
            : base(null, null, (ConfigurationSettingId) 0)
        {
            // Every flag starts true, so all four frequency buttons are offered until a setting
            // says otherwise.
            SetDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbeToneFrequencyToggleAvailable"/> class
        ///  using the specified values.
        /// </summary>
        /// <param name="configuration">Parent sub-option.</param>
        public ProbeToneFrequencyToggleAvailable(IConfigurationBase configuration)
            : base(configuration, null, (ConfigurationSettingId) 0)
        {
            SetDefaultValues();    
        }

        private void SetDefaultValues()
        {
            var defaultProbeToneFrequencyToggleAvailable = new bool[FrequenceCount];
            for (var i = 0; i < defaultProbeToneFrequencyToggleAvailable.Length; i++)
            {
                defaultProbeToneFrequencyToggleAvailable[i] = DefaultShowFrequency;
            }
            // setDefault forces the assignment, because a new array of defaults would otherwise be
            // compared against the all-false array the field starts with.
            SetAllProbeToneFrequencyToggleAvailable(defaultProbeToneFrequencyToggleAvailable, true);
        }

        /// <summary>
        /// The index must lie in 0 to 3; a larger value throws IndexOutOfRangeException on the
        /// copy.
        /// </summary>
        private void SetProbeToneFrequencyToggleAvailable(int index, bool frequencyEnabled)
        {
            // Do not set the _frequenciesEnabled member directly; work on a copy instead.
            var setValue = (bool[]) _frequenciesEnabled.Clone();
            // Changing only the clone keeps the current array intact, so the comparison below
            // still sees the old flags.
            setValue[index] = frequencyEnabled;

            // This call will set the _frequenciesEnabled member only if the new value is different from the last value.
            SetAllProbeToneFrequencyToggleAvailable(setValue);
        }

        internal void SetAllProbeToneFrequencyToggleAvailable(bool[] frequenciesEnabled, bool setDefault = false)
        {
            // An array of the wrong length, or a null one, is ignored without notice and the
            // current flags stay as they are.
            if (frequenciesEnabled == null || frequenciesEnabled.Length != FrequenceCount)
            {
                return;
            }

            // Check to see if the frequency show flags have changed.
            if (!setDefault && _frequenciesEnabled.AreEqual(frequenciesEnabled))
            {
                return;
            }
            // The caller's array is stored as is, not copied; later writes to it through that
            // reference change these flags.
            _frequenciesEnabled = frequenciesEnabled;
        }

        /// <summary>
        /// Gets or sets a value determining whether the 226 Hz frequency button is shown in the main frequency section of the GUI.
        /// </summary>
        [GlobalizedProperty("Frequency226HzEnabled", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [PropertyOrder(1)]
        [DefaultValue(DefaultShowFrequency)]
        public bool Frequency226HzEnabled
        {
            get { return _frequenciesEnabled[0]; }
            set
            {
                // The local array is updated first, so the value handed to SetPropertyValue below
                // already holds the new flag.
                SetProbeToneFrequencyToggleAvailable(0, value);
                SetPropertyValue(ref _frequenciesEnabled, _frequenciesEnabled, ConfigurationSettingId.ProbeToneFrequencyToggleAvailable);
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether the 678 Hz frequency button is shown in the main frequency section of the GUI.
        /// </summary>
        [GlobalizedProperty("Frequency678HzEnabled", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [PropertyOrder(2)]
        [DefaultValue(DefaultShowFrequency)]
        public bool Frequency678HzEnabled
        {
            get { return _frequenciesEnabled[1]; }
            set
            {
                SetProbeToneFrequencyToggleAvailable(1, value);
                SetPropertyValue(ref _frequenciesEnabled, _frequenciesEnabled, ConfigurationSettingId.ProbeToneFrequencyToggleAvailable);
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether the 800 Hz frequency button is shown in the main frequency section of the GUI.
        /// </summary>
        [GlobalizedProperty("Frequency800HzEnabled", Table="BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [PropertyOrder(3)]
        [DefaultValue(DefaultShowFrequency)]
        public bool Frequency800HzEnabled
        {
            get { return _frequenciesEnabled[2]; }
            set
            {
                SetProbeToneFrequencyToggleAvailable(2, value);
                SetPropertyValue(ref _frequenciesEnabled, _frequenciesEnabled, ConfigurationSettingId.ProbeToneFrequencyToggleAvailable);
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether the 1000 Hz frequency button is shown in the main frequency section of the GUI.
        /// </summary>
        [GlobalizedProperty("Frequency1000HzEnabled", Table="BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [PropertyOrder(4)]
        [DefaultValue(DefaultShowFrequency)]
        public bool Frequency1000HzEnabled
        {
            get { return _frequenciesEnabled[3]; }
            set
            {
                SetProbeToneFrequencyToggleAvailable(3, value);
                SetPropertyValue(ref _frequenciesEnabled, _frequenciesEnabled, ConfigurationSettingId.ProbeToneFrequencyToggleAvailable);
            }
        }

        /// <summary>
        /// Clones the current <see cref="ProbeToneFrequencyToggleAvailable"/>.
        /// </summary>
        /// <returns>A new <see cref="ProbeToneFrequencyToggleAvailable"/> containing the values of the current <see cref="ProbeToneFrequencyToggleAvailable"/>.</returns>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
