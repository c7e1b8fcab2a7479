using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;

using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Reporting
{
	public class FileHelper
	{
    public static string GetTmpFileFillName(string uriName, XPathNavigator nav)
    {
		  Uri f = new Uri(uriName);

      FileInfo fi = new FileInfo(f.LocalPath);

      fi = new FileInfo(Path.ChangeExtension(fi.FullName, ".temp"));

      StreamWriter writer = new StreamWriter(fi.FullName);

      // The navigator must have been created over an XmlDocument.
      XmlDocument xmlDoc = nav.UnderlyingObject as XmlDocument;

      OdsTrace.Instance.WriteDebug("ViewerForm.GetTmpFileFillName is writing to disk");    
      OdsTrace.Instance.WriteDebug("The filename is: " + fi.FullName);

      writer.Write(xmlDoc.InnerXml);

      writer.Close();

      return fi.FullName;
    }
  }
}
