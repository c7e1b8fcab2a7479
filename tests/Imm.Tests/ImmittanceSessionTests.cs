/*
 * Builds an ImpedanceSession record holding one tymp test and loads it into a ModuleSession under
 * the action name "Impedance_L" with its measurement time. It then resolves the action supplier
 * from the session's container and checks that the single action group has no right action and
 * that the left action's tymp values match the record.
 */
using System;
using System.Linq;
using BriteMex.Data.Impedance100_3;
using IxbeVel.Immittance.ActionDeserializer.Interface;
using NUnit.Framework;
using Tests.Shared;

namespace Imm.Tests
{
    [TestFixture]
    public class ImmittanceSessionTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 10, 5, 0);

        [Test]
        public void TheTympOfTheLeftEarIsReadBackFromTheSessionRecord()
        {
            var record = new ImpedanceSession { DateOfMeasurement = Measured };
            record.TympTests.Add(new TympTest { ProbeToneFrequency = 226, Tpp = -20, StaticAdmittance = 0.7, Ecv = 1.1 });

            using (var session = new ModuleSession("IxbeVel.Immittance.ActionDeserializer.dll"))
            {
                // Only one entry is loaded, so the supplier must return exactly one group, and
                // Single throws if it returns none or several.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Impedance_L", Measured, (object)record)));

                var group = session.Container.Resolve<IGndImmittanceActionSupplier>().GetImmittanceActions().Single();

                Assert.IsNull(group.RightAction);
                var tymp = group.LeftAction.DataContent.TympTests.Single();
                Assert.AreEqual(226, tymp.ProbeToneFrequency);
                Assert.AreEqual(-20, tymp.Tpp);
                Assert.AreEqual(0.7, tymp.StaticAdmittance);
            }
        }
    }
}
