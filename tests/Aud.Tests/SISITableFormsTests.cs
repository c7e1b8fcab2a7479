/*
 * Shows a SISITableForms on a form and updates it with a three-point SISI curve, then with a
 * one-point curve. It collects every SISIValue row in the control tree and requires exactly one
 * visible row, the one for 500 Hz. Curve builds the test curves, and Rows walks the nested
 * controls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The SISI result table of 430: one row per point of the shown curve.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class SISITableFormsTests
    {
        [Test]
        public void ACurveTwoPointsShorterLeavesNoOldRowsShowing()
        {
            using (var form = new Form())
            {
                var table = new SISITableForms();
                form.Controls.Add(table);
                form.Show();

                table.UpdateViews(Curve(500, 1000, 2000));
                table.UpdateViews(Curve(500));

                // Visible reads false for any control whose parent is hidden, so the form must be
                // shown for this filter to tell rows apart.
                var shown = Rows(table).Where(r => r.Visible).ToList();
                Assert.AreEqual(1, shown.Count);
                Assert.AreEqual((short)500, shown[0].Frequency);
            }
        }

        /// <summary>
        /// Keys each point by its frequency. Every point gets the same other values, so only the
        /// frequencies tell the rows apart.
        /// </summary>
        private static SisiAudiogram Curve(params short[] frequencies)
        {
            var sisi = new SisiAudiogram();
            foreach (short f in frequencies)
                sisi.Curve.Add(f, new SisiPoint(f, 500, 10, 15, 20));
            return sisi;
        }

        /// <summary>
        /// Depth first over the whole control tree, since the rows may sit inside nested containers
        /// rather than directly in the table.
        /// </summary>
        private static IEnumerable<SISIValue> Rows(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is SISIValue)
                    yield return (SISIValue)c;
                foreach (SISIValue r in Rows(c))
                    yield return r;
            }
        }
    }
}
