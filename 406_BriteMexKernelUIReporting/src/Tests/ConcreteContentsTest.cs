/*
 * Checks that ConcreteContents can be built from an XHTML page with two images pointing at the
 * same unregistered graph and an empty graph map, still yields a Document, and can be disposed.
 */
using System;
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
	public class ConcreteContentsTest
	{
		[Test, STAThread()]
		public void Create()
		{
			IDictionary<string, object> graphById = new Dictionary<string, object>();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<html xmlns=\"http://www.w3.org/1999/xhtml\"><body><img src=\"gfx://unknowngraph\" /><img src=\"gfx://unknowngraph\" /></body></html>");
			ConcreteContents sut = ConcreteContents.CreateFrom(doc.CreateNavigator(), graphById, null, null, null, null);
			Assert.IsNotNull(sut.Document);
			sut.Dispose();

		}
	}
}
