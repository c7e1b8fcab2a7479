using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Data.RemHit.Hit200_2;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Action = BriteMex.Plugin.Action;

namespace OaeHit.Tests
{
    /// <summary>
    /// The HIT plug-in entry (751) as the kernel calls it. plugins.config lists it; the Mono start
    /// turns it off (its test screens are WPF, which Mono cannot create), so the test makes it itself. Reading Noah
    /// data in (DataHandler.FromNoah) loads the free-style colour scheme (PresentationCore) and
    /// cannot run under Mono.
    /// </summary>
    [TestFixture]
    public class HitPluginTests
    {
        static ActionData ActionDataOf(DataType dataType)
        {
            var date = new DateTime(2026, 3, 4, 9, 0, 0);
            return new ActionData(new ActionId(dataType, date), date, 0, 0, 9651, (short)PluginId.HIT, DateTime.Now, "", null);
        }

        /// <summary>
        /// Rule: only HIT actions go to Noah through this plug-in; others give null.
        /// </summary>
        [Test]
        public void AnActionOfAnotherModuleIsNotConverted()
        {
            using (var plugin = new HitPlugin())
            {
                Assert.IsNull(plugin.ToNoah(new Action(ActionDataOf(DataType.Audiogram), new HiData())));
            }
        }

        /// <summary>
        /// Job: a battery current of 0.29 mA goes to Noah as 29 hundredths of a mA (0.29 * 100 is
        /// 28.999..., which a cast alone cuts to 28).
        /// </summary>
        [Test]
        public void BatteryCurrentGoesToNoahInWholeHundredthsOfAMilliampere()
        {
            var hitData = new HitData(9651, new DateTime(2026, 3, 4, 9, 0, 0)) { BatteryCurrent = 0.29 };
            using (var plugin = new HitPlugin())
            {
                NoahAction noah = plugin.ToNoah(new Action(ActionDataOf(DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR), hitData));
                Assert.AreEqual(29, ((HitSession)noah.PublicData).Battery[0].BatCrv[0].Current);
            }
        }
    }
}
