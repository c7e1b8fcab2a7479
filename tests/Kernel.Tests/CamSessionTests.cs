using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The video otoscopy plug-in of plugins.config and the started program's File menu: a session's pictures
    /// reach the camera plug-in when the kernel makes it after the session was opened.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class CamSessionTests
    {
        /// <summary>
        /// The smallest stand-in for a video otoscopy screen (LiveTm and EditTm are WPF and cannot be made under
        /// Mono): the plug-in is only told that one is shown, and calls none of its members.
        /// </summary>
        sealed class Screen : RealProxy
        {
            public Screen() : base(typeof(ITestModality)) { }
            public override IMessage Invoke(IMessage msg) { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Job: a picture the camera plug-in stored is saved with the session; in a new run the session is opened
        /// before the plug-in exists (the kernel starts sessions only in the plug-ins it has), then a video otoscopy
        /// screen is shown: the plug-in's data handler has the picture.
        /// </summary>
        [Test]
        public void ASavedSessionsPicturesReachTheCameraPluginMadeAfterItIsOpened()
        {
            var folder = Path.Combine(Path.GetTempPath(), "CamSessionTests");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "pictures.gnd");
            File.Delete(file);
            var picture = new byte[] { 1, 2, 3 };

            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "AutoSave=\"false\""))
            {
                // The plug-in made as the kernel makes it on first use, storing a captured picture.
                Assert.IsNotNull(ServiceInterface.Instance.Plugins.FindPluginByType(typeof(CamPlugin).FullName).Instance);
                Assert.AreEqual(Result.Ok, DataHandler.Instance.StoreImageOrChange(new VideoOtoscopyDataImage { Image = picture, Side = EarStates.Left }, "Capture"));
                SessionTests.FileMenu(form, kernelForm, "Save", file);
                form.Close();
            }

            // A new run: the plug-in's static singletons are not made yet, as in a fresh process.
            foreach (var singleton in new[] { typeof(DataHandler).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static),
                typeof(MyKernelAccess).GetField("kernelAccess", BindingFlags.NonPublic | BindingFlags.Static) })
                singleton.SetValue(null, null);

            using (var form = StartTests.Restart(out kernelForm))
            {
                var cam = ServiceInterface.Instance.Plugins.FindPluginByType(typeof(CamPlugin).FullName);
                SessionTests.FileMenu(form, kernelForm, "Open", file);
                Assert.IsFalse(cam.IsInstansiated);

                // Showing a video otoscopy screen, the kernel makes the plug-in and hands it the screen
                // (ServiceInterface.ActiveTestModality): done here as the kernel does it, with the stand-in screen.
                cam.Instance.ActiveTestModality = (ITestModality)new Screen().GetTransparentProxy();

                CollectionAssert.AreEqual(picture, DataHandler.Instance.QueryImages(image => true).Single().Image);
                form.Close();
            }
        }
    }
}
