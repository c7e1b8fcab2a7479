using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// This unit test when run from NUnit check if Noah 3.x ModuleServerClass works.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class NoahUnitTest
    {
        /// <summary>
        /// Hosts the ModuleServer for every test in this fixture and lives until teardown.
        /// </summary>
        private ModuleServerForm _frm;
        /// <summary>
        /// We need to create a window before consuming com rot object
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetUp()
        {
            // A window must exist before the COM ROT object is used. It is minimized so it stays
            // out of view.
            _frm = new ModuleServerForm();
            _frm.WindowState = FormWindowState.Minimized;
            _frm.Show();
            _frm.Refresh();
        }

        [TestFixtureTearDown]
        public void TestFixtureTearDown()
        {
            _frm.Dispose();
            _frm = null;
        }

        [Test]
        public void ModuleServerFormCall()
        {
            // COM calls here rely on a single-threaded apartment, which RequiresSTA provides.
            Assert.AreEqual(ApartmentState.STA, Thread.CurrentThread.GetApartmentState());
            Assert.Throws<COMException>(() => { string curuser = _frm.ModuleServer.CurrentUser; });
        }

        [Test]
        public void NoahExceptionTest()
        {
            Assert.AreEqual(ApartmentState.STA, Thread.CurrentThread.GetApartmentState());
            // Passes only if FormatNoahException returns a COMException for this HRESULT.
            Assert.Throws<COMException>(() => { throw Noah.NoahException.FormatNoahException(new COMException("fake", unchecked((int)0x8004050A))); });
        }
    }
}
