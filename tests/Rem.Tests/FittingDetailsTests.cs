/*
 * Tests the REM fitting details and curve helpers. They cover upgrading an older session's fitting
 * details to the 200_5 format and deriving RECD, REUG and earpiece values from the target rule.
 * They also cover XML round trips of the rule and the fitting details, client changes on the
 * measurement settings, and storage resolutions. The last two tests resample curves between 161,
 * 19 and 21 points. Tests that change a new Configuration's RemMeasurementSettings put the
 * previous rule or actors back in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Utility;
using NUnit.Framework;
using Resolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution;
using Fd200_2 = BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using Fd200_5 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using Mmd = IxbeVel.MeasurementMetaData.Interface;

namespace Rem.Tests
{
    [TestFixture]
    public class FittingDetailsTests
    {
        [Test]
        public void SessionOfAnOlderFormatGetsItsFittingDetailsUpgraded()
        {
            var old = new Fd200_2.FittingDetailsNalNl2();
            old.NalNl2BoneConduction = true;
            var session = new BriteMex.Data.RemHit.Rem200_5.RemSession();
            // The 200_2 object sits in slot 0 of a 200_5 session, wrapped in a TBlob200. The
            // converter must replace it with a 200_5 object that keeps the bone conduction flag.
            session.FittingRuleSettings[0] = new TBlob200 { Object = old };

            Fd200_5.Converter.UpgradeFittingDetailsFromFormat200_X(session);

            // The as cast gives null if the slot still holds the 200_2 type, so IsNotNull shows
            // that the upgrade did not happen.
            var upgraded = session.FittingRuleSettings[0].Object as Fd200_5.FittingDetailsNalNl2;
            Assert.IsNotNull(upgraded);
            Assert.IsTrue(upgraded.NalNl2BoneConduction);
        }

        [Test]
        public void DslRecdTypeFollowsTheCouplerAdapterAndEarpiece()
        {
            var dsl = new Fd200_2.FittingDetailsDsl();

            // This coupler adapter and earpiece pair must map to the TDH50P_OLIVE6_V2 RECD type.
            dsl.SetRecdType(TCouplerAdapter.NAA_CA1_0006, TEarpiece.TDH50_NS50);

            Assert.AreEqual(DslRecdType.TDH50P_OLIVE6_V2, dsl.DslRecdType);
        }

        // The DSL v4 rule takes the DSL v4 applied RECD default (the REM configuration named the
        // rule SsplDsl50 there), not DSL v5's predicted one.
        [Test]
        public void Dsl4RuleTakesTheDsl4AppliedRecdDefault()
        {
            var fittingDetails = new BriteMex.Plugin.Rem.Data.Configuration.FittingDetailsSettings();

            fittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL4);

            Assert.AreEqual(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.DSL4_0_MAX, fittingDetails.AppliedRecd.AppliedRecd);
        }

        // The configuration stores the target rule by the name ToString() gives, which for DSL v4
        // is one of its other names: it reads back as DSL v4, not as the DSL v5 fallback.
        [Test]
        public void Dsl4RuleSavedAsXmlReadsBackAsDsl4()
        {
            var text = new StringWriter();
            // The rule's own XML is wrapped in a TargetRule element with the rem prefix and
            // namespace, so ReadXml meets the same element shape as in a saved configuration.
            using (var writer = new System.Xml.XmlTextWriter(text))
            {
                writer.WriteStartElement("rem", "TargetRule", "BriteMex.Plugin.Rem.Data.Configuration");
                new TargetRuleType(TargetRule.DSL4).WriteXml(writer);
                writer.WriteEndElement();
            }
            // Starting from Manual rather than DSL4 makes the assertion prove that ReadXml set the
            // rule.
            var read = new TargetRuleType(TargetRule.Manual);
            var reader = System.Xml.XmlReader.Create(new StringReader(text.ToString()));
            // MoveToContent skips the XML declaration and puts the reader on the TargetRule
            // element that ReadXml expects.
            reader.MoveToContent();

            read.ReadXml(reader);

            Assert.AreEqual(TargetRule.DSL4, read.Rule);
        }

        [Test]
        public void CustomRuleWithThe2ccCouplerReportsThe2ccCouplerAdapter()
        {
            var fittingDetails = new BriteMex.Plugin.Rem.Data.Configuration.FittingDetailsSettings();
            fittingDetails.TargetRule = new TargetRuleType(TargetRule.Custom);

            // Only the custom adapter is set, and CommonCouplerAdapter must give back the
            // TCouplerAdapter of the same name.
            fittingDetails.CustomCouplerAdapter = CustomCouplerAdapter.IEC318_2cc;

            Assert.AreEqual(TCouplerAdapter.IEC318_2cc, fittingDetails.CommonCouplerAdapter);
        }

        [Test]
        public void ARuleWithoutEarpieceChoiceLeavesTheMeasurementEarpieceAtItsDefault()
        {
            var settings = new BriteMex.Plugin.Rem.Data.Configuration.Configuration().RemMeasurementSettings;
            // The current rule is kept so that the finally block can restore it after switching to
            // NAL1.
            var rule = settings.FittingDetails.TargetRule;
            try
            {
                settings.FittingDetails.TargetRule = new TargetRuleType(TargetRule.NAL1);

                // NAL1 offers no earpiece choice, so the measurement earpiece must still be CRic
                // after the rule change.
                Assert.AreEqual(TEarpiece.CRic, settings.Earpiece);
            }
            finally
            {
                settings.FittingDetails.TargetRule = rule;
            }
        }

        [Test]
        public void AClientWhoseBirthDateCannotBeReadIsStillTakenOver()
        {
            var settings = new BriteMex.Plugin.Rem.Data.Configuration.Configuration().RemMeasurementSettings;
            var before = new Mmd.Actors("ab", new Mmd.Client("1", "Doe", "Jane", "1950-01-01", Mmd.Gender.Female));
            var changed = new List<ClientDetails>();
            // The handler only records which client details were reported as changed. The ref
            // parameter matches the ClientChanged delegate's signature.
            ClientChanged handler = (ref Mmd.Client client, List<ClientDetails> details) => changed.AddRange(details);
            settings.ClientChanged += handler;
            try
            {
                // The first assignment sets a client with a readable birth date. Clearing the list
                // afterwards means only the events from the second assignment are checked.
                settings.Actors = before;
                changed.Clear();
                // The birth date 31.31.1960 has no valid month. The second client must still be
                // taken over, with BirthDate reported as changed.
                settings.Actors = new Mmd.Actors("ab", new Mmd.Client("2", "Roe", "Rick", "31.31.1960", Mmd.Gender.Male));

                CollectionAssert.Contains(changed, ClientDetails.BirthDate);
                // The fitting details must not keep 1950-01-01 from the first client when the new
                // date cannot be read.
                Assert.AreNotEqual(new System.DateTime(1950, 1, 1), settings.FittingDetails.BirthDate, "the previous client's birth date");
            }
            finally
            {
                settings.ClientChanged -= handler;
                settings.Actors = before;
            }
        }

        [Test]
        public void FittingDetailsSavedAsXmlReadBackTheSame()
        {
            var nal = new Fd200_2.FittingDetailsNalNl1();
            nal.NalNl1Transducer = NalNl1Transducer.Ar22;
            var serializer = new XmlSerializer(typeof(Fd200_2.FittingDetailsNalNl1));
            var text = new StringWriter();
            // The object is written to text and then read back with the same serializer, so any
            // field missing from the XML shows up as a difference in Equals.
            serializer.Serialize(text, nal);

            var read = (Fd200_2.FittingDetailsNalNl1)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.IsTrue(nal.Equals(read, false));
        }

        // The fitting-details dialog (493 FittingDetailsForm.SetAppliedReur) gives a Manual rule the REUG kind
        // PredictedDsl; the REM service applies it on Measure (489 UpdateAppliedReug): the rule's prediction (KEMAR for Manual).
        [Test]
        public void APredictedReugChosenInTheFittingDetailsIsAppliedAsTheRulesPrediction()
        {
            var service = new RemServiceInterface(null, null, delegate { }, null, null, null, null);
            Assert.IsNotNull(service.Storage); // the session's REM data fetched: the fitting details taken from its record
            var fittingDetails = service.Configuration.RemMeasurementSettings.FittingDetails;
            fittingDetails.TargetRule = new TargetRuleType(TargetRule.Manual);
            fittingDetails.AppliedReur = new AppliedReurType(TAppliedReur.PredictedDsl);

            service.UpdateAppliedReug();

            // Only the right ear's stored REUG FFT points are compared, and they must equal the
            // Kemar21 points, which are Manual's prediction.
            Assert.AreEqual(Constants.Kemar21.cB.FftPoints, service.Storage[Ear.Right].Record.AppliedReugCurve.cB.FftPoints);
        }

        // The REUG kind equal to the rule's default is left out of the saved configuration (477 ShouldSerializeAppliedReur);
        // reading it back sets the rule (XmlElement Order 0) and no REUG kind, which must then be the rule's default.
        [Test]
        public void AReugKindLeftOutOfTheSavedFittingDetailsIsTheRulesDefaultWhenReadBack()
        {
            var read = new FittingDetailsSettings();
            // Assigning only the rule must already set the REUG kind to the rule's default. By the
            // XmlSerializer ShouldSerialize convention, returning false leaves AppliedReur out of
            // the XML.
            read.TargetRule = new TargetRuleType(TargetRule.NAL2);

            Assert.AreEqual(TAppliedReur.PredictedNalNl2, read.AppliedReur.AppliedReur);
            Assert.IsFalse(read.ShouldSerializeAppliedReur());
        }

        [Test]
        public void StoredTargetCurvesGetTheTargetResolution()
        {
            // The first resolution applies to measured curves and the second to target curves. The
            // aided response and MeasMlAP_CP get R161, while Target_SPL and UnaidedStimTarget get
            // R145.
            var table = new Storage.MeasurementTable(Resolution.R161, Resolution.R145);

            Assert.AreEqual(Resolution.R161, table[StorageCurveType.AidedResponse].Resolution);
            Assert.AreEqual(Resolution.R145, table[StorageCurveType.Target_SPL].Resolution);
            Assert.AreEqual(Resolution.R145, table[StorageCurveType.UnaidedStimTarget].Resolution);
            Assert.AreEqual(Resolution.R161, table[StorageCurveType.MeasMlAP_CP].Resolution);
        }

        [Test]
        public void A161PointCurveIsReducedToEveryEighthPoint()
        {
            var curve = new Curve(Resolution.R161);
            // Each point's value equals its index, so each output value names the source point it
            // came from.
            for (int i = 0; i < 161; i++)
                curve.cB[i] = i;
            var output = new double[19];

            CurveHelpers.Cast161To19(curve, output);

            // Output 0 is point 8 and output 18 is point 152, so output k takes point 8 × (k + 1).
            Assert.AreEqual(8, output[0]);
            Assert.AreEqual(152, output[18]);
        }

        [Test]
        public void A21PointVectorIsInterpolatedTo161PointsUpToTheLastPoint()
        {
            var source = new IntVector21();
            // Source point i holds 80 × i. Each of the 20 gaps spans 8 destination steps, so
            // linear interpolation adds 10 per point.
            for (int i = 0; i < 21; i++)
                source[i] = 80 * i;
            var destination = new IntVector161();

            CurveHelpers.R21_R161(source, destination);

            // Destination point 8 × i equals source point i, and point 160 is 1600, the value of
            // source point 20.
            for (int i = 0; i < 161; i++)
                Assert.AreEqual(10 * i, destination[i], "point " + i);
        }
    }
}
