using BriteMex.Kernel.RemoteKernel;
using BriteMex.Kernel.UI.Forms;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The remote audiometer client (545) connects to the kernel through its remote interface (403 RemoteKernel) and
    /// asks it for its tray mode: it works with a kernel started for AuditBase (/AuditBase, the AuditBase panel's mode).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class RemoteTrayModeTests
    {
        [Test]
        public void AnAuditBaseStartReportsTheAuditBasePanelsModeToRemoteClients()
        {
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "", "/AuditBase"))
            {
                Assert.AreEqual(BriteMex.Kernel.RemoteKernel.Types.TrayModeType.eTrayModeTypeAB, new RemoteKernel().GetTrayModeType());
                // in this mode closing the window only hides it in the tray
                form.Dispose();
            }
        }
    }
}
