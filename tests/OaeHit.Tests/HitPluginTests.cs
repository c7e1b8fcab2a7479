using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit;
using BriteMex.Plugin.Hit.Logic.Data;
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
    }
}
