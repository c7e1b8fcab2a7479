/*
 * Writes Rinne results for both ears and a tone Stenger result into one session file. It loads the
 * file with the deserializer and the minor-tests assemblies, then reads the minor-tests read model
 * stored under the Measured time. Plus maps to Positive and Minus to Negative. The Stenger speech
 * result is never set and comes back Undefined.
 */
using System;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using NUnit.Framework;
using Tests.Shared;
using Aud200_2 = BriteMex.Data.Audiogram.Aud200_2;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class MinorTestsTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 10, 5, 0);

        [Test]
        public void RinneAndStengerOfTheSessionReachTheMinorTestsReadModel()
        {
            var xml = new Aud200_12XML.TAudioSession();
            xml.Rinne.Left = Aud200_2.RinneResult.Plus;
            xml.Rinne.Right = Aud200_2.RinneResult.Minus;
            xml.StengerTone.Value = Aud200_2.StengerResult.Minus;

            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.RenveRel.dll", "IxbeVel.Audiometry.MinorTestsModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)xml)));

                var repository = session.Container.Resolve<IMinorTestsRepository>();
                // The descriptors are keyed by measurement time, so Measured must be the time the
                // action was stored under in the file.
                var minorTests = repository.GetReadModel(repository.GetDescriptors()[Measured]).DataSet;

                Assert.AreEqual(Result.Positive, minorTests.Rinne.Left);
                Assert.AreEqual(Result.Negative, minorTests.Rinne.Right);
                Assert.AreEqual(Result.Negative, minorTests.Stenger.Tone);
                // Nothing was written for the speech Stenger, so the read model reports it as
                // Undefined rather than failing.
                Assert.AreEqual(Result.Undefined, minorTests.Stenger.Speech);
            }
        }
    }
}
