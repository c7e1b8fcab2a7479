/*
 * Creates designer view models for package property editors. A property name found in the built-in
 * suggestion table gets that prepared editor; currently that is only ALLUSERS, a radio choice
 * between three installation contexts. Any other name gets a plain textbox editor, and directory
 * properties get a separate dir editor. Both methods reject a null or empty property name or
 * default value, then stamp the package id, name and defaults onto the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class PropertyDesignerVMFactory
    {
        /// <summary>
        /// Keyed with the default case-sensitive comparer, so only the exact name "ALLUSERS"
        /// matches; the option values "0", "1" and "2" are the values the radio editor offers.
        /// </summary>
        private readonly Dictionary<string, PropertyEditorDesignerVM> _propertyDefaultSuggestions = new Dictionary<string, PropertyEditorDesignerVM>()
        {
            {"ALLUSERS", new PropertyEditorDesignerVM(new List<OptionsVM>()
            {
                new OptionsVM()
                {
                    DisplayValue = "Current user (installing user)",
                    Value = "0",
                    Description = "The products navigation shortcuts and userspeific files will only be installed for the current user."
                },
                new OptionsVM()
                {
                    DisplayValue = "All users",
                    Value = "1",
                    Description = "The products navigation shortcuts and userspeific files will be available for all users on the current computer."
                },
                new OptionsVM()
                {
                    DisplayValue = "Existing users",
                    Value = "2",
                    Description = "The products navigation shortcuts and userspeific files will be available for all existing userprofiles currently on the current computer."
                }
            })
                {
                    EditorType = EditorType.radio,
                    DisplayText = "Installation context",
                    Description = "The user contest in wich the installation will be performed."
                }
            }
        };

        /// <summary>
        /// propertyDefaultExample is optional and is stored as given, null included.
        /// </summary>
        public PropertyEditorDesignerVM CreatePropertyEditor(string packageId, string propertyName, string propertyDefaultValue, string propertyDefaultExample = null)
        {
            // ArgumentNullException is thrown for an empty string as well as for null.
            if(string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");
            if(string.IsNullOrEmpty(propertyDefaultValue))
                throw new ArgumentNullException("propertyDefaultValue");

            PropertyEditorDesignerVM result;
            // Check if there is any pre-suggestions
            if (_propertyDefaultSuggestions.ContainsKey(propertyName))
            {
                // Each call takes the suggestion from a freshly built table, so every caller
                // gets its own object and its PackageId, PropertyName, Default and
                // DefaultExample are not seen by other callers.
                result = new PropertyDesignerVMFactory()._propertyDefaultSuggestions[propertyName];
            }
            else
            {
                // Example: property name "INSTALLDIR" gives the display text and description
                // "{INSTALLDIR}".
                result = new PropertyEditorDesignerVM()
                {
                    EditorType = EditorType.textbox,
                    Description = "{" + propertyName + "}",
                    DisplayText = "{" + propertyName + "}",
                };
            }
            // These four assignments apply to both branches and overwrite whatever the suggestion
            // held.
            result.PackageId = packageId;
            result.PropertyName = propertyName;
            result.Default = propertyDefaultValue;
            result.DefaultExample = propertyDefaultExample;
            return result;
        }

        /// <summary>
        /// Unlike CreatePropertyEditor, this uses the name unchanged as display text and
        /// description, and passes the path variable collection through as given, null included.
        /// </summary>
        public DirectoryEditorDesignerVM CreateDirectoryEditor(string packageId, string propertyName, string propertyDefaultValue, ObservableCollection<IPathPropertyVariable> argPathPropertyVariables = null, string propertyDefaultExample = null)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");
            if (string.IsNullOrEmpty(propertyDefaultValue))
                throw new ArgumentNullException("propertyDefaultValue");
            
            return new DirectoryEditorDesignerVM()
            {
                PackageId = packageId,
                PropertyName = propertyName,
                Default = propertyDefaultValue,
                EditorType = EditorType.dir,
                Description = propertyName,
                DisplayText = propertyName,
                DefaultExample= propertyDefaultExample,
                PathPropertyVariables = argPathPropertyVariables
            };
        }
    }
}
