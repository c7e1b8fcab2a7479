using System;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The VRA reward that the control panel's reward keys start (423 ACPHandler calls
    /// VraDevices.Instance.Start) with the default pediatric configuration, whose reward device
    /// type no driver serves.
    /// </summary>
    [TestFixture]
    public class VraDevicesTests
    {
        [Test]
        public void ARewardWithoutADeviceGivesTheDemoReward()
        {
            VraAction? started = null;
            Action<VraAction> onStarted = a => started = a;
            VraDevices vra = VraDevices.Instance;
            vra.DemoBehaviour = true;
            vra.Started += onStarted;
            try
            {
                vra.Start(1, 2, VraLocation.Left);

                Assert.IsTrue(started.HasValue);
                Assert.AreEqual(VraLocation.Left, started.Value.Location);
            }
            finally
            {
                vra.Started -= onStarted;
                vra.Stop(false);
                vra.DemoBehaviour = false;
            }
        }
    }
}
