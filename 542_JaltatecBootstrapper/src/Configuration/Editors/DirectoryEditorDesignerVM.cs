/*
 * Turns a directory designer row into a path property view model, re-scoping the row's path
 * variables into the package's own namespace so that variables from different packages do not
 * collide.
 */
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jaltatec.Bootstrapper.Configuration.Editors
{
    public class DirectoryEditorDesignerVM : EditorDesignerVM
    {
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <returns>
        /// IPropertyBase.
        /// </returns>
        public override IPropertyBase GetProperty(string packageId)
        {
            var propertyBase = Create<PathPropertyVM>();
            propertyBase.EditorType = EditorType.Directory;
            propertyBase.SelectedPath = Default;
            // PathPropertyVariables must be non-null, or Select throws.
            propertyBase.PathPropertyVariables =
                new ObservableCollection<IPathPropertyVariable>(
                PathPropertyVariables.Select(GetScoped));

            return propertyBase;
        }

        public ObservableCollection<IPathPropertyVariable> PathPropertyVariables { get; set; }

        private IPathPropertyVariable GetScoped(IPathPropertyVariable variable)
        {
            if (variable is WixPathVariable)
            {
                return variable;
            }
            else
            {
                PathPropertyVariable ppv = variable as PathPropertyVariable;
                if (ppv != null)
                {
                    // Only names made wholly of upper-case letters, digits, '_' and '.', and not
                    // starting with '_', are prefixed. For package "app", "INSTALLDIR" becomes
                    // "APP_INSTALLDIR", while "InstallDir" and "_X" stay unchanged.
                    Regex varRegex = new Regex("^(?<varname>(?!_)[A-Z0-9_.]+)$");
                    string newVar = varRegex.Replace(variable.directory, PackageId.ToUpper() + "_${varname}");
                    string defauldir = PrefixVariables(ppv.defaultDir) ?? ppv.defaultDir;
                    // Keeps only the part after the last '|', so "SHORT~1|Long Name" becomes "Long
                    // Name".
                    defauldir = new Regex(@"(?<shortPath>.*)\|(?<longPath>.+)").Replace(defauldir, "${longPath}");
                    // A default of "." or "\." means the current directory and is reduced to an
                    // empty string.
                    defauldir = new Regex(@"^\\?\.$").Replace(defauldir, string.Empty);
                    return new PathPropertyVariable(newVar, PrefixVariables(ppv.directory_parent), defauldir);
                }
                else
                {
                    // Any other variable type is placed into the collection as null.
                    return null;
                }
            }
        }
    }
}
