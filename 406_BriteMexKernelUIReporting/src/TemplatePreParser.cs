/*
 * Collects the distinct plugin type names a template refers to. It reads the plugin attribute of
 * graph images, of every element with attributes and of gnovalue elements, using ConcreteContents'
 * queries. Tags without that attribute contribute the default type name, and names keep the order
 * in which they were first seen. It has to run on the template before ConcreteContents.CreateFrom,
 * which edits the document in place and deletes the plugin attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace BriteMex.Kernel.UI.Reporting
{
    public class TemplatePreParser
    {
        public static List<string> ParseForPlugins(XPathNavigator templateDocument)
        {
            List<string> pluginList = new List<string>();
            XmlNamespaceManager nm = Utility.CreateXHtmlNamespaceManager(templateDocument.NameTable);
            foreach (XPathNavigator graphTag in ConcreteContents.GetGraphTags(templateDocument, nm))
            {
                string pluginName = ConcreteContents.GetPluginTypeName(graphTag);
                // Contains compares case-sensitively, so names that differ only in case are both
                // kept.
                if (!pluginList.Contains(pluginName))
                {
                    pluginList.Add(pluginName);
                }
            }

            foreach (XPathNavigator tag in ConcreteContents.GetAllTags(templateDocument, nm))
            {
                string pluginName = ConcreteContents.GetPluginTypeName(tag);
                if (!pluginList.Contains(pluginName))
                {
                    pluginList.Add(pluginName);
                }
            }

            foreach (XPathNavigator tag in ConcreteContents.GetAllTags(templateDocument, nm))
            {
                string pluginName = ConcreteContents.GetPluginTypeName(tag);
                if (!pluginList.Contains(pluginName))
                {
                    pluginList.Add(pluginName);
                }
            }

            foreach (XPathNavigator labelTag in ConcreteContents.GetLabelTags(templateDocument, nm))
            {
                string pluginName = ConcreteContents.GetPluginTypeName(labelTag);
                if (!pluginList.Contains(pluginName))
                {
                    pluginList.Add(pluginName);
                }
            }
            return pluginList;
        }
    }
}
