/*
 * Represents one report template file. When an external reporting provider is attached, Title and
 * Description come from the provider, and every local document operation throws
 * InvalidOperationException. Without a provider, the file is loaded as XHTML, or, when its
 * extension is .xml, passed through ReportElements.xsl, and the result is cached in _document.
 * ProcessXMLFile swaps GNOvalue elements for resolved label text and saves the result to a
 * temporary file. XSLTtoXML transforms that file through _EvaluatedtemplateFile, so ProcessXMLFile
 * has to run before Document is first built if the values are to appear. CreateReport passes this
 * template on to Report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Utility;

//Theme: Reporting
namespace BriteMex.Kernel.UI.Reporting {
	[DebuggerDisplay("Title = {" + "Title" + "}")]
	public class Template : ITemplate {

		/// <summary>
		/// Selects the content attribute of the head meta element named title. The x prefix is
		/// bound to XHTML by the namespace manager from Utility.
		/// </summary>
		private const string _XPathTitle = @"//x:html/x:head/x:meta/@content[../@name='title']";
		private const string _XPathDescription = @"//x:html/x:head/x:meta/@content[../@name='description']";

		//Constuctor
		readonly private string _templateFile;
		private string _EvaluatedtemplateFile;		
		/// <summary>
		/// The extension check is exact and case-sensitive, so "a.XML" is not treated as a
		/// transform source.
		/// </summary>
		private readonly bool _isXSLT = false;
		private const string _xsltFileName = @"ReportElements.xsl";

		private XmlDocument _document;
		private XmlNamespaceManager _nm;

		private string _title = string.Empty;
		private IExternalReportingProvider _reportingProvider;

		public Template(string templateFile, IExternalReportingProvider reportingProvider) {
			_templateFile = templateFile;
			// Starts out as the source file. ProcessXMLFile points it at the temporary evaluated
			// copy.
			_EvaluatedtemplateFile = templateFile;
			_reportingProvider = reportingProvider;

			
			if(Path.GetExtension(_templateFile) == ".xml")
				_isXSLT = true;
		}

		/// <summary>
		/// Returns null for malformed XML. GetLazy does not keep a null result, so the next
		/// Document read tries to load the file again.
		/// </summary>
		private XmlDocument CreateDocument() {
			if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (CreateDocument)");

			XmlDocument xml = new XmlDocument();

			// _nm is set only here, so Document must be built before _nm is used. GetTemplateTitle
			// and Description do this because Document is evaluated before the _nm argument.
			_nm = Utility.CreateXHtmlNamespaceManager(xml.NameTable);

			//to use internal resources in the XHTML
			CachingXmlResolver cachingResolver = new CachingXmlResolver();
			xml.XmlResolver = cachingResolver;

			try {
				if(_isXSLT) {
					xml = XSLTtoXML(xml);
				}
				else
					xml.Load(_templateFile);
			}
			catch(XmlException) {
				return null;
			}

			return xml;
		}

		#region Evaluation

		/// <summary>
		/// Replaces the GNOvalue elements of an old XML file based template with their resolved values
		/// and saves the result as the evaluated template file.
		/// Use ExternalReportingProvider for new reporting.
		/// </summary>
		/// <param name="printElementCache"></param>
		/// <returns></returns>
		public bool ProcessXMLFile(
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings, IPersister configOptions,
			ActionResolve actionResolver) {

			if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (ProcessXMLFile)");
			//Already evaluated 
			if(_document != null) return false;

			XmlDocument xml = new System.Xml.XmlDocument();
			xml.Load(TemplateFile);
			XmlNode rootNode = xml.DocumentElement;
			XmlNamespaceManager nm = new XmlNamespaceManager(xml.NameTable);
			nm.AddNamespace("oto", "urn:schemas-ZalriVio-com:xml-values");

			bool evaulated = ResolveJALVETROValue(rootNode, nm,
				printElementCache, actionCache, userSettings, configOptions, actionResolver);

			if(evaulated) {
				string tempFolder = Path.GetTempPath();
				// The file name is fixed, so every evaluation writes to the same file in the temp
				// folder.
				_EvaluatedtemplateFile = Path.Combine(tempFolder, "OtoReportValueEvaluated.xml");
				xml.Save(_EvaluatedtemplateFile);
			}
			return evaulated;

		}

		private bool ResolveJALVETROValue(XmlNode root, XmlNamespaceManager nml,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings, IPersister configOptions,
			ActionResolve actionResolver) {
			// The "//" axis searches the whole document, whatever node is passed as root.
			XmlNodeList ndList = root.SelectNodes("//oto:GNOvalue", nml);
			if(ndList == null || ndList.Count == 0)
				return false;

			foreach(XmlNode nd in ndList) {
				// RemoveAll on a shared parent detaches any later GNOvalue sibling, which is then
				// skipped here.
				if(nd.ParentNode == null)
					continue;
				string labelText = GetLabelText(nd, printElementCache, actionCache, userSettings, configOptions, actionResolver);

				XmlNode parentNode = nd.ParentNode;
				// Removes the GNOvalue element and all of the parent's other children and
				// attributes. Text starting with "<" is parsed as markup, so "<b>5</b>" becomes an
				// element; other text such as "5 < 6" is escaped.
				parentNode.RemoveAll();
				if(labelText.StartsWith("<"))
					parentNode.InnerXml = labelText;
				else
					parentNode.InnerText = labelText;
			}

			return true;
		}

		private string GetLabelText(XmlNode node,
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings, IPersister configOptions,
			ActionResolve actionResolver) {

			// Accepts either capitalisation of the plugin attribute. If both are missing, the
			// plugin id is the empty string.
			XmlNode attr = node.Attributes.GetNamedItem("Plugin");
			if(attr == null)
				attr = node.Attributes.GetNamedItem("plugin");
			string pluginId = (attr == null) ? "" : attr.InnerText;

			attr = node.Attributes.GetNamedItem("KeyValueName");
			string key = (attr == null) ? "" : attr.InnerText;

			// Every attribute, including Plugin and KeyValueName, is copied as a name/value row in
			// document order.
			string[,] attrs = new string[node.Attributes.Count, 2];
			int cnt = 0;
			foreach(XmlNode attr_node in node.Attributes) {
				attrs[cnt, 0] = attr_node.Name;
				attrs[cnt++, 1] = attr_node.InnerText;
			}

			return ConcreteContents.GetLabel(key, attrs, pluginId, printElementCache, actionCache, userSettings, configOptions, actionResolver);

		}

		#endregion

		/// <summary>
		/// Loads the stylesheet from the default reporting directory and transforms the evaluated
		/// file path. The output is written with four-space indentation to a string, which then
		/// replaces the contents of the passed document.
		/// </summary>
		private XmlDocument XSLTtoXML(XmlDocument xml) {
			XslCompiledTransform xt = new XslCompiledTransform();
			string xsltPath = Path.Combine(Utility.GetDefaultPath(), _xsltFileName);
			xt.Load(xsltPath);

			StringWriter sw = new StringWriter();
			using(XmlTextWriter tw = new XmlTextWriter(sw)) {
				tw.Formatting = Formatting.Indented;
				tw.Indentation = 4;
				xt.Transform(_EvaluatedtemplateFile, tw);
			}

			xml.LoadXml(sw.ToString());
			return xml;
		}


		IXPathNavigable ITemplate.Document {
			get {
				if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (ITemplate.get_Document)");
				// Gives callers a copy, so they cannot change the cached document.
				return Document.Clone(); }
		}

		public string TemplateFile {
			get { return _templateFile; }
		}

		public string EvaluatedTemplateFile {
			get { return _EvaluatedtemplateFile; }
		}

		private XmlDocument Document {
			get {
				if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (get_Document)");
				return Utility.GetLazy(ref _document, CreateDocument);
			}
		}

		/// <summary>
		/// Leave room to control not creating report document
		/// </summary>
		public void ClearDocument() {
			if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (get_Document)");
			// The next Document read rebuilds the document, and ProcessXMLFile can then evaluate
			// again.
			_document = null;
		}

		public string Title {
			get {
				// Derived again on every read. A null or empty title becomes the error text from
				// the string resources.
				if(_reportingProvider != null) return _reportingProvider.GetTitle(_templateFile);

				_title = GetTemplateTitle();
				if(string.IsNullOrEmpty(_title))
					return _title = StringResource.HtmlErrorInTemplate;
				return _title;
			}
			set {
				value = _title;
			}
		}

		private string GetTemplateTitle() {
			XmlNode node;
			string title = null;
			if(_isXSLT) {
				// Reads the metaTitle attribute from the raw source file, not from the evaluated
				// copy, and without a namespace.
				title = GetAttribute(@"Report/HTML", "metaTitle");

			}
			else if(Document != null) {
				node = Document.SelectSingleNode(_XPathTitle, _nm);

				if(node != null)
					title = node.Value;
			}
			return title;
		}

		/// <summary>
		/// Loads the file again on each call. Returns the value of the first attribute whose name
		/// matches exactly, or null.
		/// </summary>
		private string GetAttribute(string xpath, string attributeName) {
			XmlDocument xml = new XmlDocument();
			xml.Load(TemplateFile);
			XmlNode node = xml.SelectSingleNode(xpath);
			if(node != null) {
				XmlAttributeCollection attributes = node.Attributes;
				if(attributes != null) {
					foreach(XmlAttribute attribute in attributes) {
						if(attribute.Name == attributeName)
							return attribute.Value;
					}
				}
			}
			return null;
		}

		public string Description {
			get {
				if(_reportingProvider != null) return _reportingProvider.GetDescription(_templateFile);
				
				if(_isXSLT) {
					return GetAttribute(@"Report/HTML", "description");
				}
				else {
					if(Document == null)
						return null;

					XmlNode node = Document.SelectSingleNode(_XPathDescription, _nm);

					if(node == null)
						return null;

					return node.Value;
				}
			}
		}

		public IReport CreateReport(IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings, IPersister configOptions,
			Control ownerWindow, ActionResolve actionResolver) {

			if(_reportingProvider != null) throw new InvalidOperationException("Use Reporting Provider to create printout (CreateReport)");
			return new Report(this, printElementCache, actionCache, userSettings, configOptions, ownerWindow, actionResolver);
		}

		IExternalReportingProvider ITemplate.ReportingProvider {
			get { return _reportingProvider;}
		}
	}
}
