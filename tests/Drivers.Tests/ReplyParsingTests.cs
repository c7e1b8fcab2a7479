/*
 * Checks how replies are parsed when fed to the receive buffer as a port would deliver them.
 * Replies split across two reads must still end up in the shared members. A malformed version
 * reply must throw without changing what was stored. The event handler counts data replies, so the
 * tests can see how many were handled.
 */
using System;
using System.IO;
using System.Text;
using BriteMex.Drivers;
using NUnit.Framework;

namespace Drivers.Tests
{
    /// <summary>
    /// Replies of the USB audiometer family as the driver base reads them from its port: the
    /// receive buffer splits them into tokens and hands them to the token handler, which stores
    /// the values in the shared members.
    /// </summary>
    [TestFixture]
    public class ReplyParsingTests
    {
        BaseTokenHandler handler;
        ReceiveBuffer buffer;
        int dataReplies;

        [SetUp]
        public void MakeBuffer()
        {
            handler = new BaseTokenHandler();
            // Subscribed before the buffer is made so no reply is missed; the count is reset for
            // each test.
            handler.GotDataReply += (s, e) => dataReplies++;
            buffer = new ReceiveBuffer(handler);
            dataReplies = 0;
        }

        void Receive(string text)
        {
            // Each call hands the buffer one read's worth of ASCII bytes.
            buffer.ReceiveData(new MemoryStream(Encoding.ASCII.GetBytes(text)));
        }

        [Test]
        public void RepliesSplitAcrossReadsAreParsedIntoTheirValues()
        {
            // The first read ends inside the VER reply, so the buffer must hold the partial text
            // until the second read completes it. The quoted link date holds escaped quotes and a
            // semicolon, which must not split it.
            Receive("i 1 0 2012345;g \"1.4.2\" 3 \"Mar 3 2015 \\\"rc\\\"; 10:00\" 7;VER \"T1 D");
            Receive("SP\" 1.02.0005 \"Jan 12 2015\"\r\nNAK 80;");

            var device = handler.sharedMembers.silabsDevice;
            Assert.IsTrue(device.MainApplRunning);
            Assert.IsFalse(device.PowerOnErrorStatus);
            Assert.AreEqual(2012345L, device.SerialNo);
            Assert.AreEqual(new Version(1, 4, 2), device.ProgVer);
            Assert.AreEqual(3, device.HWVer);
            Assert.AreEqual("Mar 3 2015 \"rc\"; 10:00", device.LinkDateTime);
            Assert.AreEqual(7, device.DeviceCode);
            Assert.AreEqual("T1 DSP", handler.sharedMembers.dspDevice.brandStr);
            // The version text 1.02.0005 is read as numbers, giving 1.2.5.
            Assert.AreEqual(new Version(1, 2, 5), handler.sharedMembers.dspDevice.version);
            // The i, g and VER replies each raise one data reply. NAK 80 raises none, but it sets
            // the last error and the DSP restart check.
            Assert.AreEqual(3, dataReplies);
            Assert.AreEqual(80, handler.lastErrorID);
            Assert.IsTrue(handler.sharedMembers.CheckDspRestart);
        }

        [Test]
        public void AVersionReplyThatIsNoVersionIsRefusedAndChangesNothing()
        {
            Receive("g \"1.4.2\" 3 \"Mar 3 2015\" 7;");

            // The second version does not parse, so the reply throws with its text, quotes
            // stripped, in the message. The values from the first reply stay, and only one data
            // reply is counted.
            var error = Assert.Throws<DeviceException>(() => Receive("g \"1.x\" 4 \"May 1 2016\" 9;"));

            StringAssert.Contains("g 1.x 4", error.Message);
            Assert.AreEqual(new Version(1, 4, 2), handler.sharedMembers.silabsDevice.ProgVer);
            Assert.AreEqual(7, handler.sharedMembers.silabsDevice.DeviceCode);
            Assert.AreEqual(1, dataReplies);
        }
    }
}
