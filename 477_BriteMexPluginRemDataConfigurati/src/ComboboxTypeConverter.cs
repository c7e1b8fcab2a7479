using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IxbeVel.MediaConfiguration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Base combobox type converter for lists of sound titles taken
    /// from the media configuration directory.  Do not use directly
    /// since it does not filter the sounds for a specific purpose.
    /// Instead derive what you need if it does not already exist.
    /// </summary>
    public abstract class SoundTitleComboboxConverter : ComboboxTypeConverter<string>
    {
        /// <summary>
        /// Only one filter applies. useCategory chooses between category and testModalityFlag, and
        /// each constructor sets it.
        /// </summary>
        private Category category;
        /// <summary>
        /// This initial value only matters when the category constructor is used, and then it is
        /// ignored.
        /// </summary>
        private TestModalityFlag testModalityFlag = TestModalityFlag.ReUR;
        private bool useCategory = false;

        /// <summary>
        /// specify converter by category
        /// </summary>
        /// <param name="category">category as defined in the media configuration</param>
        public SoundTitleComboboxConverter(Category category)
        {
            this.category = category;
            useCategory = true;
        }

        /// <summary>
        /// specify converter by test modality
        /// </summary>
        /// <param name="testModalityFlag">test modality as defined in the media configuration</param>
        public SoundTitleComboboxConverter(TestModalityFlag testModalityFlag)
        {
            this.testModalityFlag = testModalityFlag;
            useCategory = false;
        }

        #region MEMBERS

        /// <summary>
        /// Never read; ItemValues builds a fresh list on every call.
        /// </summary>
        private List<ComboBoxItem<string>> itemValues = new List<ComboBoxItem<string>>();

        #endregion MEMBERS

        #region PROPERTIES

        /// <summary>
        /// Get/Set the available item values
        /// </summary>
        protected override List<ComboBoxItem<string>> ItemValues
        {
            // Queries the media configuration cache on every access, so the choices always reflect
            // the current cache contents.
            get
            {
                Sounds sounds;
                if (useCategory)
                {
                    sounds = ButtonConfig.MediaConfigurationCache.GetSounds(category);
                }
                else
                {
                    sounds = ButtonConfig.MediaConfigurationCache.GetSounds(testModalityFlag);
                }
                List<ComboBoxItem<string>> titles = new List<ComboBoxItem<string>>();
                // Each item pairs the sound's McfId as value with its Title as display text. The
                // list is empty when the filter matches no sounds.
                foreach (Sound sound in sounds)
                {
                    titles.Add(new ComboBoxItem<string>(sound.McfId, sound.Title));
                }
                return titles;
            }
        }

        #endregion PROPERTIES
    }

    /// <summary>
    /// combobox type converter for Reur sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleReurComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleReurComboboxConverter()
            : base(TestModalityFlag.ReUR)
        {
        }
    }

    /// <summary>
    /// combobox type converter for Reor sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleReorComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleReorComboboxConverter()
            : base(TestModalityFlag.ReOR)
        {
        }
    }

    /// <summary>
    /// combobox type converter for Rear sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleRearComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleRearComboboxConverter()
            : base(TestModalityFlag.ReAR)
        {
        }
    }

    /// <summary>
    /// combobox type converter for Noise Reduction sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleNoiseReductionComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleNoiseReductionComboboxConverter()
            : base(TestModalityFlag.REM)
        {
        }
    }

    /// <summary>
    /// combobox type converter for Mpo sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleMPOComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleMPOComboboxConverter()
            : base(Category.Mposweep)
        {
        }
    }

    /// <summary>
    /// combobox type converter for Freestyle (activatable sounds) sound titles
    /// taken from the media configuration directory
    /// </summary>
    public class SoundTitleFreeStyleComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleFreeStyleComboboxConverter()
            : base(TestModalityFlag.Activatable)
        {
        }
    }

    /// <summary>
    /// combobox type converter for free style(activatable sounds) sound titles taken from the media configuration directory
    /// </summary>
    public class SoundTitleFreeStyleFavoritComboboxConverter : SoundTitleComboboxConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SoundTitleFreeStyleFavoritComboboxConverter()
            : base(Category.Unknown)
        {
        }
    }

    /// <summary>
    /// Define unit as "milliseconds" for use with media settings such as signal length
    /// </summary>
    public class MilliSecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MilliSecondConverter()
            : base(StringResource.strMilliSecond)
        {
            // The display unit is registered with a factor of 1, so values are shown without
            // scaling. The same holds for the other unit converters below.
            Add(StringResource.strMilliSecond, 1);
        }
    }

    /// <summary>
    /// Define unit as "second" for use with media settings such as signal length
    /// </summary>
    public class SecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SecondConverter()
            : base(StringResource.strSecond)
        {
            Add(StringResource.strSecond, 1);
        }
    }

    /// <summary>
    /// Define unit as "decibel" for use with media settings
    /// </summary>
    public class DecibelConverter : UnitTypeConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DecibelConverter()
            : base(StringResource.strDecibel)
        {
            Add(StringResource.strDecibel, 1);
        }
    }

    /// <summary>
    /// Define unit as "hertz" for use with media settings
    /// </summary>
    public class HertzConverter : UnitTypeConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HertzConverter()
            : base(StringResource.strHertz)
        {
            Add(StringResource.strHertz, 1);
        }
    }
}
