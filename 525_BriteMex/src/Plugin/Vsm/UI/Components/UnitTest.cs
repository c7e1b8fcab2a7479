/*
 * NUnit fixture giving each test a new, shown Form, created in SetUp and disposed in TearDown.
 */
using NUnit.Framework;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Components
{
    [TestFixture]
    public class UnitTest
    {
        private Form frm;

        [SetUp]
        public void Setup()
        {
            frm = new Form();
            frm.Show();
        }

        [TearDown]
        public void Teardown()
        {
            frm.Dispose();
        }
    }
}
