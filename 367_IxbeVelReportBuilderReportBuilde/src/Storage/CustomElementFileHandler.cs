/*
 * Stores custom elements as text files with the .otoele extension in a fixed subfolder of the
 * common application data folder, which is shared by all users. The folder path is resolved once
 * in the constructor. Reading returns the full text of every top-level .otoele file and creates
 * the folder first if it is absent. Save, delete and existence checks all pass the caller's name
 * through CheckFilename, so a bare name and the same name ending in .otoele refer to one file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    [RegisterType(typeof(ICustomElementFileHandler))]
    [ExcludeFromCodeCoverage]
    public class CustomElementFileHandler : ICustomElementFileHandler, ISingletonInScopeDependency
    {

	    private const string OTODOCS_COMMON_FOLDER = @"Jaltatec\ZalriVio REPORTS\CustomElements";
	    private string _customElementPath;

	    public CustomElementFileHandler()
	    {
		    _customElementPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OTODOCS_COMMON_FOLDER);
        }

	    public IEnumerable<string> GetCustomElements()
	    {
		    List<string> files = new List<string>();
		    // Create the folder if it doesn't already exist
		    if(!Directory.Exists(_customElementPath))
		    {
			    Directory.CreateDirectory(_customElementPath);
		    }
		    var list = Directory.EnumerateFiles(_customElementPath, "*.otoele", SearchOption.TopDirectoryOnly);
		    foreach(var file in list)
		    {
			    files.Add(File.ReadAllText(file));
		    }

		    return files;
        }

	    public bool DeleteCustomElement(string filename)
	    {
			// The existence check comes first, so a missing file returns false instead of
			// attempting a delete. The caller uses that result to decide whether to remove the
			// element from its repository.
			if (FileExists(filename))
			{
				File.Delete(Path.Combine(_customElementPath, CheckFilename(filename)));
				return true;
			}

			return false;
        }

	    public void SaveCustomElement(string filename, string xmlContent)
	    {
			File.WriteAllText(Path.Combine(_customElementPath, CheckFilename(filename)), xmlContent);
        }

	    public bool FileExists(string filename)
	    {
		    var name = CheckFilename(filename);
		    var check = Path.Combine(_customElementPath, name);
			
			if (File.Exists(check))
			    return true;

			return false;
	    }

	    /// <summary>
	    /// Trims the name and appends .otoele unless it is already there. For example, " Logo "
	    /// becomes "Logo.otoele" and "Logo.otoele" is left as is. The suffix test is
	    /// case-sensitive, and a null name throws on Trim.
	    /// </summary>
	    private string CheckFilename(string filename)
	    {
		    var name = filename.Trim();
			if (!name.EndsWith(".otoele"))
			{
				name += ".otoele";
			}

			return name;
		}

    }

}
