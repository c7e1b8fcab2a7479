/*
 * Builds an image from a single XHTML img element whose source is not a key in the graph map,
 * which holds only a GraphMock under its type name; the test passes if no exception is thrown.
 */
using System.Collections.Generic;
using BriteMex.Plugin;

using NUnit.Framework;

using System.Drawing.Printing;

using BriteMex.Utility;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml;

namespace BriteMex.Kernel.UI.Reporting.Tests
{
	[TestFixture()]
	public class ImageBuilderTest
	{
		[Test()]
		public void CreateImage()
		{
			ImageBuilder sut = new ImageBuilder(new Dictionary<string, object>{{typeof(GraphMock).FullName, new GraphMock()}}, null, null, null, null);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<img src=\"gfx://unknowngraph\"  xmlns=\"http://www.w3.org/1999/xhtml\" />");
			// "*" picks the root img element, so CreateImage gets the element rather than the
			// document node.
			XPathNavigator navigator = doc.CreateNavigator().SelectSingleNode("*");
			sut.CreateImage(navigator.CreateNavigator());
		}
	}
}
