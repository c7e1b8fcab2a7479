/*
 * Fills a static list of combobox items, shared by every converter instance, with one entry per
 * visible test modality across all plugins. Each entry's value is the modality's TypeName, and its
 * text is the plugin text, a space and the modality text, so plugin "Audio" with modality "Tone"
 * shows "Audio Tone".
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
	#region Using
using System.Collections.Generic;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
	#endregion

	/// <summary>
	/// Combobox converter listing the visible test modalities of all plugins.
	/// </summary>
	public class TMComboboxConverter : ComboboxTypeConverter<string>
    {
        /// <summary>
        /// Static, so every converter instance, such as the one on ViewOptions.SelectedTM, lists
        /// the same items.
        /// </summary>
        private static readonly List<ComboBoxItem<string>> SharedValues = new List<ComboBoxItem<string>>();

        protected override List<ComboBoxItem<string>> ItemValues
        {
	        get { return SharedValues; }
        }

        /// <summary>
        /// Appends without clearing, so calling this twice lists each modality twice.
        /// </summary>
        public static void Initialize(PluginCollection plugins)
        {
            foreach (Plugin plugin in plugins)
            {
                foreach (TestModality testModality in plugin.TestModalities)
                {
                    if (testModality.Visible)
                    {
                        SharedValues.Add(new ComboBoxItem<string>(testModality.TypeName, plugin.Meta.Text + " " + testModality.Meta.Text, null));
                    }
                }
            }
        }
    }
}
