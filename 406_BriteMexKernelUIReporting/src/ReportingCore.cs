/*
 * Finds report template files in the configured directories, keeps those whose extension is a
 * built-in one or one offered by the external reporting provider, and wraps each file in a
 * Template. Matches the print templates chosen in the service options against that list. The list
 * is built on first use and cached in _templates. SelectedTemplates clears the cache on every
 * read, so the directories are scanned again. A file named MissingTemplate.html is kept out of the
 * list and stored in _missingTemplate, which DefaultTemplate falls back to when no selection
 * matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Utility;

//Theme: Reporting
namespace BriteMex.Kernel.UI.Reporting {
	public class ReportingCore : IReportingCore {

		/// <summary>
		/// Filled on the first read of TemplateFilters and then reused. Each entry pairs an
		/// extension with the provider that handles it.
		/// </summary>
		private List<Tuple<string, IExternalReportingProvider>> _allTemplateFilters;
		private readonly string[] _internalTemplateFilters = new string[] { ".htm", ".html", ".xml" };

		public IEnumerable<Tuple<string, IExternalReportingProvider>> TemplateFilters {
			get {
				if(_allTemplateFilters != null) return _allTemplateFilters;

				// Built-in extensions are paired with a null provider, which Template takes to
				// mean it loads and evaluates the file itself.
				_allTemplateFilters = new List<Tuple<string, IExternalReportingProvider>>(_internalTemplateFilters.Select(x => Tuple.Create(x, default(IExternalReportingProvider))));

				if(ServiceInterface.Instance != null && ServiceInterface.Instance.ExternalReportingProvider != null)
					_allTemplateFilters.AddRange(ServiceInterface.Instance.ExternalReportingProvider.SupportedReportTemplateExtensions.Select(x => Tuple.Create(x, ServiceInterface.Instance.ExternalReportingProvider)));
				
				return _allTemplateFilters;
			}
		}

		//constructors
		readonly string[] _templatePaths;

		private string TitleNoSelectedTemplate = "MissingTemplate.html";

		/// <summary>
		/// Rewrites the caller's array in place, resolving relative entries against the install
		/// base directory. A missing directory is only logged here, and CreateTemplates skips it
		/// later. A null array or a null entry throws.
		/// </summary>
		private ReportingCore(string[] templatePaths) {
			if(templatePaths == null) throw new ArgumentNullException("templatePaths");

			for(int i = 0; i < templatePaths.Length; i++) {
				if(templatePaths[i] == null) throw new ArgumentNullException("templatePaths");
				if(!Path.IsPathRooted(templatePaths[i]))
					templatePaths[i] = Path.Combine(InstalledInfo.BaseDirectory, templatePaths[i]);
				if(!Directory.Exists(templatePaths[i]))
					OdsTrace.Instance.WriteError(String.Format("Directory not found {0}", templatePaths[i]));
			}
			_templatePaths = templatePaths;
		}

		public ReportingCore(string templatePath)
			: this(new string[] { templatePath }) 
		{

		}

		/// <summary>
		/// With no directories, Templates is empty and DefaultTemplate returns null.
		/// </summary>
		public ReportingCore()
			: this(new string[] { }) 
		{

		}

		public ReportingCore(IEnumerable<string> templatePaths, bool addDefaultPath)
			: this(addDefaultPath ? AddDefaultPath(templatePaths) : templatePaths.ToArray()) {			
		}

		/// <summary>
		/// Puts the default path first unless the exact same string is already present. For
		/// example, ["C:\A"] with a default of "D:\Reporting\en" gives ["D:\Reporting\en", "C:\A"].
		/// </summary>
		private static string[] AddDefaultPath(IEnumerable<string> paths) {
			var defaultPath = DefaultPath();
			var list = new List<string>();
			list.AddRange(paths);
			if(!list.Contains(defaultPath))
				list.Insert(0, defaultPath);
			return list.ToArray();
		}

		//properties

		private static string DefaultPath() {
			return Utility.GetDefaultPath();
		}

		/// <summary>
		/// Only the first selected template counts. The title shown comes from the options, not
		/// from the file.
		/// </summary>
		public ICustomTemplate DefaultTemplate {
			get {
				ICustomTemplate defaultTemplate = null;

				string selectedTemplate = string.Empty;
				string selectedTemplateTitle = string.Empty;
				bool templateFound = false;

				if(ValidateSelectedTemplates()) {
					selectedTemplate = ServiceInterface.Instance.Options.SelectedPrintTemplates[0].Path;
					selectedTemplateTitle = ServiceInterface.Instance.Options.SelectedPrintTemplates[0].Title;
					
					foreach(ITemplate template in Templates) {
						// Compares full paths ignoring case, while SelectedTemplates compares file
						// names only.
						if(string.Compare(selectedTemplate, template.TemplateFile, true) == 0) {
							defaultTemplate = new CustomTemplate(selectedTemplateTitle, template);
							templateFound = true;
							break;
						}
					}
				}

				// If nothing matches, the result is the MissingTemplate.html wrapper, or null when
				// that file was not found.
				if(!templateFound)
					defaultTemplate = GetMissingTemplate();

				return defaultTemplate;
			}
		}

		public IEnumerable<ITemplate> Templates {
			get {
				return GenerateTemplates();
			}
		}

		private IEnumerable<ITemplate> GenerateTemplates() {
			return Utility.GetLazy(ref _templates, CreateTemplates);
		}

		private List<ICustomTemplate> _selectedTemplates;

		/// <summary>
		/// The same list instance is cleared and refilled on every read, so a list returned earlier
		/// changes too.
		/// </summary>
		public List<ICustomTemplate> SelectedTemplates {
			get {
				if(_selectedTemplates == null)
					_selectedTemplates = new List<ICustomTemplate>();

				_selectedTemplates.Clear();

				_templates = null; //Must regenerate _templates

				if(ValidateSelectedTemplates()) {
					foreach(TemplateMetaData selectedTemplate in ServiceInterface.Instance.Options.SelectedPrintTemplates)
						foreach(ITemplate template in Templates) {
							// If the file names differ, a second rule compares a shortened form of
							// the stored path with the end of the template path.
							if(String.Compare(Path.GetFileName(selectedTemplate.Path), Path.GetFileName(template.TemplateFile), true) == 0)
								_selectedTemplates.Add(new CustomTemplate(selectedTemplate.Title, template));
							else {
								try {
									// For "C:\App\Reporting\de\sub\X.html" the segments at
									// Length-3 and Length-1 are "de" and "X.html", which gives
									// "Reporting\de\X.html". A path with fewer than three segments
									// throws IndexOutOfRangeException, and the empty catch turns
									// that into no match.
									String[] pathElements = selectedTemplate.Path.Split('\\');
									String relevantPath = ("Reporting\\" + pathElements[pathElements.Length - 3] + "\\" + pathElements[pathElements.Length - 1]);
									if(template.TemplateFile.ToLower().EndsWith(relevantPath.ToLower()))
										_selectedTemplates.Add(new CustomTemplate(selectedTemplate.Title, template));
								}
								catch { }
							}
						}
				}

				return _selectedTemplates;
			}
		}


		//methods
		private List<ITemplate> _templates;
		private Template _missingTemplate;

		/// <summary>
		/// Scans each existing directory once for each filter extension. It returns an empty list
		/// when nothing is found, and GetLazy caches that empty list.
		/// </summary>
		private List<ITemplate> CreateTemplates() {
			var templates = new List<ITemplate>();
			foreach(string templatePath in _templatePaths) {
				if(!Directory.Exists(templatePath)) {
					OdsTrace.Instance.WriteError(String.Format("Directory not found {0}", templatePath));
					continue;
				}

				foreach(var filter in TemplateFilters) {
					string[] files = Directory.GetFiles(templatePath, "*" + filter.Item1);

					for(int i = 0; i < files.Length; i++) {
						// Checked again because on Windows a search pattern with a three-letter
						// extension also matches longer ones, so "*.htm" returns "a.html".
						if(files[i].ToLower().EndsWith(filter.Item1.ToLower())) {
							// Compares the full path with MissingTemplate.html ignoring case. If
							// several directories contain that file, the last one scanned is kept.
							if(Path.Combine(templatePath, TitleNoSelectedTemplate).ToLower() != files[i].ToLower()) {
								templates.Add(new Template(files[i], filter.Item2));
							}
							else {
								_missingTemplate = new Template(Path.Combine(templatePath, TitleNoSelectedTemplate), null);
							}
						}
					}
					files = null;
				}
			}

			if(templates.Count == 0)
				OdsTrace.Instance.WriteError("No report templates found");

			return templates;
		}

		/// <summary>
		/// Checks whether any templates are selected in the options
		/// </summary>
		/// <returns>Returns true if the list of selected templates has entries else returns false</returns>
		private bool ValidateSelectedTemplates() {
			// Reads ServiceInterface.Instance without a null check, so this requires the service
			// to exist.
			if(ServiceInterface.Instance.Options != null &&
				ServiceInterface.Instance.Options.SelectedPrintTemplates != null &&
				ServiceInterface.Instance.Options.SelectedPrintTemplates.Count > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Forces a scan if the fallback file has not been seen yet. The wrapper's title comes from
		/// Template.Title.
		/// </summary>
		private ICustomTemplate GetMissingTemplate() {
			if(_missingTemplate == null)
				GenerateTemplates();
			if(_missingTemplate != null)
				return new CustomTemplate(_missingTemplate.Title, _missingTemplate);
			return null;
		}
	}
}
