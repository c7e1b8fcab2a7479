/*
 * Saves a tymp whose curve never completed, passing it through the Immittance2 plug-in's ToNoah
 * and the kernel's action list serializer into a stream. It then reads the session back and
 * converts it with FromNoah, and checks that the curve's admittances survived. The data holds one
 * tymp with two points and no reflex or ETFP tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// A tymp whose baseline was never derived (NaN, as a test has it before its curve completes)
    /// saved through the plug-in's ToNoah and the kernel's session serializer, and opened again.
    /// </summary>
    [TestFixture]
    public class Imm2BaselineSaveTests
    {
        [Test]
        public void ATympWithNoBaselineKeepsItsAdmittancesInTheSavedSession()
        {
            var measured = new DateTime(2026, 12, 14, 9, 30, 0);
            var tymp = new TympTest(1, Ear.Left);
            // The curve is never completed, so its baseline stays underived.
            tymp.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.4, 0), new AdmittancePressurePoint(0, 1.1, 0) });
            var data = new ImmittanceData(new ITympTest[] { tymp }, new IReflexTest[0], new IETFPTest[0], DataOrigin.FreshDataForRecording, measured, measured);

            using (var plugin = new Immittance2Plugin())
            {
                // The action data ties the measurement to the left OTOflex data type, the
                // measurement time and the Immittance2 plug-in number.
                var saved = plugin.ToNoah(new BriteMex.Plugin.Action(new ActionData(new ActionId(DataType.DataTypeImmOtoflexLeft, measured), measured, 100, 3, PluginNumber.Immittance2, 0, measured, ""), data));
                NoahAction[] read;
                using (var file = new MemoryStream())
                {
                    ActionListSerializer.Serialize(new[] { saved }, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), measured, file);
                    var document = new XmlDocument();
                    // The stream is rewound once to load the XML document, and again so
                    // Deserialize reads from the start; Deserialize takes both the stream and the
                    // document's text.
                    file.Position = 0;
                    document.Load(file);
                    file.Position = 0;
                    Actors actors;
                    DateTime created;
                    ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
                }

                // The read action goes back through the same plug-in, and its only tymp's curve is
                // listed.
                var curve = ((ImmittanceData)plugin.FromNoah(read.Single()).MeasurementData).TympTests.Single().Curve.ToList();
                // Real parts are rounded to nine decimals so tiny floating-point differences from
                // the save do not fail the comparison with 0.4 and 1.1.
                Assert.AreEqual(new[] { 0.4, 1.1 }, curve.Select(p => Math.Round(p.Admittance.Real, 9)).ToArray());
            }
        }
    }
}
