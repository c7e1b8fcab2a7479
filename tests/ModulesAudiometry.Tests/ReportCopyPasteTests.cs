using System;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.CopyPaste;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The report builder's copy and paste (367 CopyPasteHandler) puts the copied elements on the
    /// clipboard as bytes of its model serializer and reads them back from there on paste. Element
    /// descriptors take a WPF margin, which Mono cannot load, so the pages here are empty.
    /// </summary>
    [TestFixture]
    public class ReportCopyPasteTests
    {
        [Serializable]
        class OtherProgramsPayload : ModelPayload
        {
        }

        [Test]
        public void CopiedPagesComeBackOnPasteAndBytesOfOtherTypesAreNoPayload()
        {
            var serializer = new ModelSerializer();
            var payload = new ModelPayload();
            payload.AddPage(new List<ElementDescriptor>());
            payload.AddPage(new List<ElementDescriptor>());

            ModelPayload pasted;
            Assert.IsTrue(serializer.TryDeserialize(serializer.Serialize(payload), out pasted));
            Assert.AreEqual(2, pasted.ElementsInPages.Count);

            // bytes another program left on the clipboard, of a type that no copy of elements makes
            Assert.IsFalse(serializer.TryDeserialize(serializer.Serialize(new OtherProgramsPayload()), out pasted));
            Assert.IsNull(pasted);
        }
    }
}
