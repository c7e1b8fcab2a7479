using System;
using System.IO;
using System.Linq;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using GndType = IxbeVel.Solnotia.SyraRix.Interface.DataType;
using DataType = NorsaVel.NoahDataTypeCodes.DataType;
using NUnit.Framework;
using Tests.Shared;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class KernelSessionFileTests
    {
        // A session file as the kernel saves it (File > Save: 399's serializer) opened by the modules'
        // session-file reader (233, as the viewer's Load Data does): the action keeps its data type,
        // time and session group.
        [Test]
        public void SessionSavedByTheKernelIsOpenedByTheSessionFileReader()
        {
            var measured = new DateTime(2022, 5, 6, 10, 40, 0);
            var session = measured.AddMinutes(-5);
            var action = new FftConverters.Action(new ActionData(new ActionId(DataType.FftUncalibrated, measured), session, 0, 0, 9651, 2, measured, "", null),
                VsmData.CreateInstanceOfRecordedFftDataOneEar());
            var file = new MemoryStream();
            ActionListSerializer.Serialize(new[] { FftConverters.FftToNoah(action) }, new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), session, file);

            using (var modules = new ModuleSession())
            {
                modules.Load(System.Text.Encoding.UTF8.GetString(file.ToArray()).TrimStart('\uFEFF'));

                var group = modules.Container.Resolve<ISolnotiaActionSupplier>().GetActionGroupsContaining(new[] { GndType.OtherMeasurement_L }).Single();
                Assert.AreEqual(session, group.GroupId);
                Assert.AreEqual(measured, group.Actions.Single().ActionTime);
            }
        }
    }
}
