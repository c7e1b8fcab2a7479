using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The custom ERA conversion dialog of 430 (tables in tenths of a dB, boxes in whole dB).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ERACustomConversionDialogTests
    {
        [Test]
        public void ValidatingAnUneditedBoxKeepsTheStoredTenths()
        {
            var abr = new ERAConversionTable();
            abr.Add(500, 45);
            var assr = new ERAConversionTable();
            assr.Add(500, -25);

            using (var dialog = new ERACustomConversionDialog(abr, assr))
            {
                dialog.ValidateChildren();

                Assert.AreEqual(45, dialog.EraConversionTableABR[500]);
                Assert.AreEqual(-25, dialog.EraConversionTableASSR[500]);
            }
        }
    }
}
