/*
 * Exercises BriteMex.Utility helpers. A WizardForm steps through pages derived from WizardBase, a
 * unit converter formats and parses values with a unit suffix, and numeric helpers compare values
 * and round down to a list. The Page subclass records its activations and can veto moving on,
 * which the wizard test toggles between steps.
 */
using System.ComponentModel;
using System.Globalization;
using BriteMex.Utility;
using NUnit.Framework;

namespace KernelBase.Tests
{
    /// <summary>
    /// BriteMex.Utility pieces the plug-ins build on: the wizard (page order, pages passed over,
    /// a page refusing to go on) and the unit converters of the option grids.
    /// </summary>
    [TestFixture]
    public class UtilityTests
    {
        /// <summary>
        /// Next reports whether the wizard may leave the page. Activate counts how often the wizard
        /// shows it, so the test can tell a skipped page from a visited one.
        /// </summary>
        private class Page : WizardBase
        {
            public bool AllowNext = true;
            public int Activations;

            public override bool Next()
            {
                return AllowNext;
            }

            public override void Activate()
            {
                Activations++;
            }
        }

        /// <summary>
        /// WizardForm is a Windows Forms form, so the test runs on an STA thread.
        /// </summary>
        [Test, Apartment(System.Threading.ApartmentState.STA)]
        public void WizardGoesThroughShownPagesOnly()
        {
            var first = new Page();
            var hidden = new Page { ShowMe = false };
            var last = new Page();
            using (var form = new WizardForm())
            {
                form.Pages = new ControlCollection { first, hidden, last };
                // The first GoNext lands on the first page and activates it exactly once.
                form.GoNext();
                Assert.AreSame(first, form.CurrentPage);
                Assert.AreEqual(1, first.Activations);

                first.AllowNext = false;
                form.GoNext();
                Assert.AreSame(first, form.CurrentPage, "the page refused");

                first.AllowNext = true;
                form.GoNext();
                Assert.AreSame(last, form.CurrentPage, "the hidden page is passed over");
                Assert.AreEqual(0, hidden.Activations);

                // Going back also passes over the hidden page and returns straight to the first
                // page.
                form.GoBack();
                Assert.AreSame(first, form.CurrentPage);
            }
        }

        [Test]
        public void UnitConverterShowsAndReadsTheUnit()
        {
            var converter = new UnitTypeConverter("ms");
            converter.Add("ms", 1);
            converter.Add("s", 1000);
            Assert.AreEqual("250 ms", converter.ConvertTo(null, CultureInfo.InvariantCulture, 250.0, typeof(string)));
            Assert.AreEqual(250.0, converter.ConvertFrom(null, CultureInfo.InvariantCulture, "250 ms"));
            // The number is scaled by the factor registered for its unit: 1.5 times 1000 gives
            // 1500 in the base unit ms. The invariant culture makes the dot the decimal separator.
            Assert.AreEqual(1500.0, converter.ConvertFrom(null, CultureInfo.InvariantCulture, "1.5 s"));
            Assert.Throws<System.FormatException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "soon"));
        }

        [Test]
        public void NumberHelpers()
        {
            // In double arithmetic 0.1 + 0.2 is not exactly 0.3, so the approximate comparison is
            // what makes this pass.
            Assert.IsTrue(0.1 + 0.2 == 0.3 || (0.1 + 0.2).AreApproxEqual(0.3));
            Assert.IsTrue(NumberUtil.NanEquality(double.NaN, double.NaN));
            // 1499 lies between 1000 and 2000, and the lower neighbour 1000 is returned.
            Assert.AreEqual(1000, NumberUtil.GetNearestLowerInt(1499, new[] { 125, 250, 500, 1000, 2000 }));
            // 100 lies below every entry, so the smallest entry, 125, comes back.
            Assert.AreEqual(125, NumberUtil.GetNearestLowerInt(100, new[] { 125, 250 }));
            // Two true values make an even count and give true. A single true value is odd and
            // gives false.
            Assert.IsTrue(NumberUtil.AnEvenNumberIsTrue(true, true, false));
            Assert.IsFalse(NumberUtil.AnEvenNumberIsTrue(true, false));
        }
    }
}
