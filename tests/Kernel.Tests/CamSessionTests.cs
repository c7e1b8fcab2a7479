using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BriteMex.Data.VideoOtoscopy_0;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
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
        /// The plug-in's static singletons are not made yet, as in a fresh process.
        /// </summary>
        [SetUp]
        public static void FreshProcess()
        {
            foreach (var singleton in new[] { typeof(DataHandler).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static),
                typeof(MyKernelAccess).GetField("kernelAccess", BindingFlags.NonPublic | BindingFlags.Static) })
                singleton.SetValue(null, null);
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

            CollectionAssert.AreEqual(picture, OpenInANewRun(file).Single().Image);
        }

        /// <summary>
        /// Job: a session that holds a session of the old camera software (an OldOTOcamData action: the folder of
        /// its pictures) is saved and opened again: the camera plug-in made afterwards has the folder's picture.
        /// </summary>
        [Test]
        public void AnOpenedSessionsOldCameraPicturesReachTheCameraPlugin()
        {
            var folder = Path.Combine(Path.GetTempPath(), "CamSessionTests", "old");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(Path.GetTempPath(), "CamSessionTests", "old.gnd");
            File.Delete(file);
            using (var bitmap = new Bitmap(20, 20))
                bitmap.Save(Path.Combine(folder, "001L.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            var time = new DateTime(2009, 3, 2, 9, 0, 0);

            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "AutoSave=\"false\""))
            {
                var actionData = new ActionData(new ActionId(DataType.UniversalFileExtension, time), time, 0, 0, OldOTOcamData.OldOTOcamDataModuleShortId, 0, time, "", null);
                ServiceInterface.Instance.SetActionsAndUpdatePlugins(new[] { new NoahAction(actionData, new OldOTOcamData { Path = folder }) });
                SessionTests.FileMenu(form, kernelForm, "Save", file);
                form.Close();
            }

            Assert.AreEqual(EarStates.Left, OpenInANewRun(file).Single().Side);
        }

        /// <summary>
        /// A new run opens the file, then shows a video otoscopy screen; gives the pictures the plug-in then has.
        /// </summary>
        static VideoOtoscopyDataImage[] OpenInANewRun(string file)
        {
            FreshProcess();
            KernelForm kernelForm;
            using (var form = StartTests.Restart(out kernelForm))
            {
                var cam = ServiceInterface.Instance.Plugins.FindPluginByType(typeof(CamPlugin).FullName);
                SessionTests.FileMenu(form, kernelForm, "Open", file);
                Assert.IsFalse(cam.IsInstansiated);

                // Showing a video otoscopy screen, the kernel makes the plug-in and hands it the screen
                // (ServiceInterface.ActiveTestModality): done here as the kernel does it, with the stand-in screen.
                cam.Instance.ActiveTestModality = (ITestModality)new Screen().GetTransparentProxy();

                var images = DataHandler.Instance.QueryImages(image => true).ToArray();
                form.Close();
                return images;
            }
        }
    }
}
