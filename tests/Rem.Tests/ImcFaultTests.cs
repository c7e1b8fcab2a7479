using System;
using BriteMex.Plugin.Rem;
using NUnit.Framework;

namespace Rem.Tests
{
    [TestFixture]
    public class ImcFaultTests
    {
        // An error reaches the IMC client by its number (486 SendErrorEvent) and the trace names it from that number:
        // the title dialog's close failure had the number of "stop the measurement before closing the dialog".
        [Test]
        public void TheTitleDialogsCloseFailureIsNamedByItsOwnNumber()
        {
            Assert.AreEqual("ChangeTitleDialogCloseFailure", Enum.GetName(typeof(ErrorCode), (int)ErrorCode.ChangeTitleDialogCloseFailure));
            Assert.AreEqual("StopMeasurementBeforeClosingDialog", Enum.GetName(typeof(ErrorCode), (int)ErrorCode.StopMeasurementBeforeClosingDialog));
        }
    }
}
